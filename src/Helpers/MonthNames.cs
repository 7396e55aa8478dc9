/*
 * Gives the localized name of each month for the culture passed in, optionally title-cased. Each
 * property fetches the name by month number from that culture's DateTimeFormat on every access and
 * runs it through Prepare.
 */
using System.Globalization;

namespace SOLVOFEN.NetExtension.Helpers;

public class MonthNames
{
    private readonly CultureInfo _cultureInfo;
    private readonly bool _isTitleCase;

    private string Prepare(string value)
    {
        if (_isTitleCase)
        {
            // Title casing follows the current thread culture, not the stored culture, so casing
            // rules may differ from the language of the month name.
            return CultureInfo.CurrentCulture.TextInfo.ToTitleCase(value);
        }
        return value;
    }

    public MonthNames(CultureInfo cultureInfo, bool isTitleCase)
    {
        _cultureInfo = cultureInfo;
        _isTitleCase = isTitleCase;
    }

    /// <summary>
    /// GetMonthName is 1-based: 1 is January and 12 is December. A thirteenth month, which some
    /// calendars have, is not exposed.
    /// </summary>
    public string January => Prepare(_cultureInfo.DateTimeFormat.GetMonthName(1));

    public string February => Prepare(_cultureInfo.DateTimeFormat.GetMonthName(2));

    public string March => Prepare(_cultureInfo.DateTimeFormat.GetMonthName(3));

    public string April => Prepare(_cultureInfo.DateTimeFormat.GetMonthName(4));

    public string May => Prepare(_cultureInfo.DateTimeFormat.GetMonthName(5));

    public string June => Prepare(_cultureInfo.DateTimeFormat.GetMonthName(6));

    public string July => Prepare(_cultureInfo.DateTimeFormat.GetMonthName(7));

    public string August => Prepare(_cultureInfo.DateTimeFormat.GetMonthName(8));

    public string September => Prepare(_cultureInfo.DateTimeFormat.GetMonthName(9));

    public string October => Prepare(_cultureInfo.DateTimeFormat.GetMonthName(10));

    public string November => Prepare(_cultureInfo.DateTimeFormat.GetMonthName(11));

    public string December => Prepare(_cultureInfo.DateTimeFormat.GetMonthName(12));
}
