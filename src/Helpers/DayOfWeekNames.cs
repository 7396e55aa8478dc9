/*
 * Gives the localized name of each weekday for the culture passed in, optionally title-cased. Each
 * property reads the name from that culture's DateTimeFormat on every access and runs it through
 * Prepare.
 */
using System.Globalization;

namespace SOLVOFEN.NetExtension.Helpers;

public class DayOfWeekNames
{
    private readonly CultureInfo _cultureInfo;
    private readonly bool _isTitleCase;

    private string Prepare(string value)
    {
        if (_isTitleCase)
        {
            // Title casing uses the current thread culture's TextInfo, not the culture given to
            // the constructor, so the casing rules can belong to a different language than the
            // name.
            return CultureInfo.CurrentCulture.TextInfo.ToTitleCase(value);
        }
        return value;
    }

    public DayOfWeekNames(CultureInfo cultureInfo, bool isTitleCase)
    {
        _cultureInfo = cultureInfo;
        _isTitleCase = isTitleCase;
    }

    /// <summary>
    /// With isTitleCase false the name comes back exactly as the culture stores it, for example
    /// lower-case "lundi" for fr-FR.
    /// </summary>
    public string Monday => Prepare(_cultureInfo.DateTimeFormat.GetDayName(DayOfWeek.Monday));

    public string Tuesday => Prepare(_cultureInfo.DateTimeFormat.GetDayName(DayOfWeek.Tuesday));

    public string Wednesday => Prepare(_cultureInfo.DateTimeFormat.GetDayName(DayOfWeek.Wednesday));

    public string Thursday => Prepare(_cultureInfo.DateTimeFormat.GetDayName(DayOfWeek.Thursday));

    public string Friday => Prepare(_cultureInfo.DateTimeFormat.GetDayName(DayOfWeek.Friday));

    public string Saturday => Prepare(_cultureInfo.DateTimeFormat.GetDayName(DayOfWeek.Saturday));

    public string Sunday => Prepare(_cultureInfo.DateTimeFormat.GetDayName(DayOfWeek.Sunday));
}
