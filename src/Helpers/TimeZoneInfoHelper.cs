/*
 * Looks up three system time zones on first use and caches them. On Linux it uses IANA ids, and on
 * any other platform Windows ids.
 */
using System.Runtime.InteropServices;

namespace SOLVOFEN.NetExtension.Helpers;

public static class TimeZoneInfoHelper
{
    /// <summary>
    /// Evaluated once at type initialization. macOS is not Linux here, so it gets the Windows ids.
    /// </summary>
    private static readonly bool IsLinux = RuntimeInformation.IsOSPlatform(OSPlatform.Linux);

    private static TimeZoneInfo? _russianStandardTime;

    public static TimeZoneInfo RussianStandardTime
    {
        // The ??= is not locked, so concurrent first calls may each do the lookup and the last
        // assignment wins. If the id is unknown, FindSystemTimeZoneById throws and nothing is
        // cached.
        get { return _russianStandardTime ??= TimeZoneInfo.FindSystemTimeZoneById(IsLinux ? "Europe/Moscow" : "Russian Standard Time"); }
    }

    #region CentralStandardTime

    private static TimeZoneInfo? _centralStandardTime;

    public static TimeZoneInfo CentralStandardTime
    {
        get { return _centralStandardTime ??= TimeZoneInfo.FindSystemTimeZoneById(IsLinux ? "America/Chicago" : "Central Standard Time"); }
    }

    #endregion CentralStandardTime

    #region EasternStandardTime

    private static TimeZoneInfo? _easternStandardTime;

    public static TimeZoneInfo EasternStandardTime
    {
        get { return _easternStandardTime ??= TimeZoneInfo.FindSystemTimeZoneById(IsLinux ? "America/New_York" : "Eastern Standard Time"); }
    }

    #endregion EasternStandardTime
}
