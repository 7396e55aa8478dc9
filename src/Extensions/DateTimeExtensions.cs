/*
 * Small DateTime helpers. ToUnixTimeSeconds relabels the value's Kind as Utc without shifting the
 * clock, so a Local or Unspecified time is read as if it were already UTC.
 */
namespace SOLVOFEN.NetExtension.Extensions;

public static class DateTimeExtensions
{
    public static long ToUnixTimeSeconds(this DateTime dateTime)
    {
        return new DateTimeOffset(DateTime.SpecifyKind(dateTime, DateTimeKind.Utc)).ToUnixTimeSeconds();
    }

    public static T Convert<T>(this DateTime dateTime, Func<DateTime, T> func)
    {
        return func(dateTime);
    }

    public static TimeOnly GetTimeOnly(this DateTime dateTime) => TimeOnly.FromDateTime(dateTime);
}
