/*
 * Tests the general extension methods and helpers, grouped by topic. The topics are ranges and
 * cloning, dates and time zones, enum names and attributes, exception chains, short ids and
 * hashes, and rounding and comparing numbers. Further tests cover copying and formatting objects,
 * strings, tasks and type lookup by reflection. Each test feeds in plain values and checks the
 * exact result, so the expected values double as worked examples of each method's rounding,
 * ordering and edge cases.
 */
using System.Collections;
using System.Text;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.Security.Cryptography;
using SOLVOFEN.NetExtension.Extensions;
using SOLVOFEN.NetExtension.Helpers;
using SOLVOFEN.NetExtension.Misc;

namespace SOLVOFEN.NetExtension.Tests;

public class ExtensionsTests
{
    [Fact]
    public void Range_checks_and_typed_clone()
    {
        Assert.True(3.IsBetweenInclusive(1, 3));
        Assert.False(3.IsBetweenExclusive(1, 3));
        Assert.True(2.IsBetweenExclusive(1, 3));
        // The AnyOrder forms accept the bounds in either order, and the exclusive form still
        // rejects a value equal to a bound.
        Assert.True(1.IsBetweenInclusiveAnyOrder(3, 1));
        Assert.True(2.IsBetweenExclusiveAnyOrder(3, 1));
        Assert.False(3.IsBetweenExclusiveAnyOrder(3, 1));
        var array = new[] { 1, 2 };
        int[] copy = array.CloneTyped();
        Assert.NotSame(array, copy);
        Assert.Equal(array, copy);
        Assert.Throws<ArgumentNullException>(() => ((int[])null!).CloneTyped());
    }

    [Fact]
    public void Date_and_time()
    {
        var day = new DateTime(1970, 1, 2, 6, 30, 0, DateTimeKind.Local);
        // The expected count is one day plus 6 h 30 min, 109800 seconds. The Local value's clock
        // fields are taken as they stand, so the result does not depend on the machine's zone.
        Assert.Equal(86400 + 6 * 3600 + 1800, day.ToUnixTimeSeconds());
        Assert.Equal(1970, day.Convert(d => d.Year));
        Assert.Equal(new TimeOnly(6, 30), day.GetTimeOnly());
    }

    [Fact]
    public void Time_zones_convert_between_named_zones()
    {
        Assert.Equal(DateTimeKind.Utc, TimeZoneInfo.Utc.GetDateTimeKind());
        Assert.Equal(DateTimeKind.Local, TimeZoneInfo.Local.GetDateTimeKind());
        var moscowNoon = new DateTime(2020, 1, 15, 12, 0, 0);
        // In January, noon in RussianStandardTime is 04:00 in EasternStandardTime and 03:00 in
        // CentralStandardTime, 8 and 9 hours behind.
        Assert.Equal(new DateTime(2020, 1, 15, 4, 0, 0), TimeZoneInfoHelper.RussianStandardTime.ToAnotherDateTime(moscowNoon, TimeZoneInfoHelper.EasternStandardTime));
        Assert.Equal(new DateTime(2020, 1, 15, 3, 0, 0), TimeZoneInfoHelper.RussianStandardTime.ToAnotherDateTime(moscowNoon, TimeZoneInfoHelper.CentralStandardTime));
        var utcNoon = new DateTime(2020, 1, 15, 12, 0, 0, DateTimeKind.Utc);
        // ToLocalDateTime from Utc must agree with the framework's own conversion into the local
        // zone.
        Assert.Equal(TimeZoneInfo.ConvertTimeFromUtc(utcNoon, TimeZoneInfo.Local), TimeZoneInfo.Utc.ToLocalDateTime(utcNoon));
    }

    [Fact]
    public void Time_zone_limits_only_change_their_kind()
    {
        // A zone that is neither Utc nor Local maps to Unspecified.
        Assert.Equal(DateTimeKind.Unspecified, TimeZoneInfoHelper.CentralStandardTime.GetDateTimeKind());
        var max = TimeZoneInfoHelper.EasternStandardTime.ToAnotherDateTime(DateTime.MaxValue, TimeZoneInfo.Utc);
        // Converting DateTime.MaxValue keeps its ticks unchanged and only sets Kind to Utc.
        Assert.Equal((DateTime.MaxValue.Ticks, DateTimeKind.Utc), (max.Ticks, max.Kind));
    }

    [Fact]
    public void Enum_names_and_attributes()
    {
        // GetDisplayName uses the Display attribute's Name when present and falls back to the
        // member name.
        Assert.Equal("Light red", Color.Red.GetDisplayName());
        Assert.Equal("Green", Color.Green.GetDisplayName());
        Assert.Equal("warm", Color.Red.GetCustomAttribute<DescriptionAttribute>()!.Description);
        Assert.Null(Color.Green.GetCustomAttribute<DescriptionAttribute>());
        Assert.Equal([Color.Red, Color.Green], EnumHelper.GetValues<Color>());
        var described = EnumHelper.GetValuesWithAttribute<Color, DescriptionAttribute>().ToArray();
        Assert.Equal([Color.Red, Color.Green], described.Select(x => x.Key));
        Assert.Equal("warm", described[0].Value.Description);
        // GetValuesWithAttribute lists every value, pairing a value that lacks the attribute with
        // null.
        Assert.Null(described[1].Value);
        Assert.Equal(Color.Green, EnumHelper.Parse<Color>("green", ignoreCase: true));
        Assert.Throws<ArgumentException>(() => EnumHelper.Parse<Color>("green", ignoreCase: false));
    }

    [Fact]
    public void Exception_messages()
    {
        var deepest = new InvalidOperationException("inner");
        // Nested AggregateExceptions are unwrapped down to the exception they hold.
        Assert.Same(deepest, new AggregateException(new AggregateException(deepest)).SkipAggregateExceptions());
        var chain = new Exception("outer", new Exception("middle", deepest));
        // Messages are joined from outer to inner, with "; " as the default separator.
        Assert.Equal("outer; middle; inner", chain.JoinExceptionMessages());
        Assert.Equal("outer|middle|inner", chain.JoinExceptionMessages("|"));
    }

    [Fact]
    public void Short_ids_and_hashes()
    {
        var guid = new Guid(Enumerable.Repeat((byte)0xFF, 16).ToArray());
        // Sixteen 0xFF bytes give 21 '/' characters and a final 'w' once padding is trimmed, and
        // by default each '/' becomes '_'.
        Assert.Equal(new string('_', 21) + "w", guid.ToBase64String());
        Assert.Equal(new string('/', 21) + "w", guid.ToBase64String(replaceSpecialSymbols: false));
        var hash = Convert.ToBase64String(MD5.HashData(Encoding.Unicode.GetBytes("abc"))).TrimEnd('=');
        // The hash is taken over the UTF-16 bytes, its padding trimmed, and both '+' and '/'
        // become '_'.
        Assert.Equal(hash.Replace('+', '_').Replace('/', '_'), MD5Helper.GetHashAsBase64String("abc"));
    }

    [Fact]
    public void Numbers()
    {
        // Halves round away from zero, 2.5 to 3 and -2.5 to -3, not to the even neighbour.
        Assert.Equal(3, 2.5.MathRoundToInt());
        Assert.Equal(-3, (-2.5m).MathRoundToInt());
        // 7.3 rounds to the nearest multiple of 0.5, which is 7.5.
        Assert.Equal(7.5, 7.3.MathRoundByBasis(0.5));
        Assert.Equal(2.35, 2.345.MathRound(2));
        // MinWithNaN and MaxWithNaN skip the NaN side and return the number.
        Assert.Equal(3.0, double.NaN.MinWithNaN(3));
        Assert.Equal(3.0, 3.0.MaxWithNaN(double.NaN));
        Assert.True(double.NaN.IsEqualIncludingNaN(double.NaN));
        // 1.0 and 1.05 differ by 0.05, within the 0.1 tolerance given.
        Assert.True(1.0.IsFloatingPointEqual(1.05, 0.1));
        Assert.Equal(-1, 1.0.FloatingPointCompare(2.0));
        Assert.Equal(0, 1.0.FloatingPointCompare(1.0));
        // 0.1 + 0.2 is not exactly 0.3 as a double, yet the default tolerance counts them equal
        // and compares them as 0.
        Assert.True((0.1 + 0.2).IsFloatingPointEqual(0.3));
        Assert.Equal(0, (0.1 + 0.2).FloatingPointCompare(0.3));
        // Normalize drops trailing zeros, so 1.500 prints as 1.5, while GetDecimalPlaces counts
        // the scale, 2 for 1.50.
        Assert.Equal("1.5", 1.500m.Normalize().ToString(CultureInfo.InvariantCulture));
        Assert.Equal(2, 1.50m.GetDecimalPlaces());
        Assert.Equal(0.5, 1.DivideBy(2));
        // Dividing 1 by zero returns the fallback -1.0, but 0.0 divided by 0.0 returns 0.0, so
        // zero over zero does not reach the fallback.
        Assert.Equal(-1.0, 1.DivideBy(0, -1.0));
        Assert.Equal(0.0, 0.0.DivideBy(0.0, -1.0));
    }

    [Fact]
    public void Fixed_point_text_keeps_the_leading_zero()
    {
        // Zero prints as 0 with no point, and 0.5 keeps its leading zero with the culture's
        // separator, a comma for de-DE.
        Assert.Equal("0", 0.0.ToStringWithFixedPoint(CultureInfo.InvariantCulture));
        Assert.Equal("0.5", 0.5.ToStringWithFixedPoint(CultureInfo.InvariantCulture));
        Assert.Equal("0,5", 0.5.ToStringWithFixedPoint(CultureInfo.GetCultureInfo("de-DE")));
        // Shown with 2 places, 1.254 becomes 1.25.
        Assert.Equal("1.25", 1.254.ToStringWithFixedPoint(CultureInfo.InvariantCulture, 2));
    }

    [Fact]
    public void Objects()
    {
        Assert.Equal(4, ((int?)4).GetValueOrThrow());
        // A null int? throws InvalidOperationException. A null reference throws
        // ArgumentNullException named value, or InvalidOperationException carrying the message
        // when one is given.
        Assert.Throws<InvalidOperationException>(() => ((int?)null).GetValueOrThrow());
        Assert.Equal("value", Assert.Throws<ArgumentNullException>(() => ((string?)null).GetValueOrThrow()).ParamName);
        Assert.Equal("missing", Assert.Throws<InvalidOperationException>(() => ((string?)null).GetValueOrThrow("missing")).Message);
        Assert.Equal("a", "a".AssertNoNull());
        var target = new Person { Name = "old" };
        // The source's Name and Tags overwrite the target's, so target ends with Ann and two tags.
        new Person { Name = "Ann", Tags = ["x", "y"] }.CopyPropertiesTo(target);
        Assert.Equal(("Ann", 2), (target.Name, target.Tags.Count));
        // A collection prints as Count=n and a null value as <null>.
        Assert.Equal("Name=Ann, Tags=Count=2, Note=<null>", target.DebugFormatProperties());
    }

    [Fact]
    public void Strings()
    {
        Assert.Equal("abc", "abcdef".Truncate(3));
        Assert.Null(((string?)null).Truncate(3));
        Assert.Null("".EmptyToNull());
        Assert.Equal("a_b_c", "a+b/c".ReplaceAll(['+', '/'], '_'));
        // Listing ", " lets the comma and its space go as one unit, giving x-y with no stray
        // space.
        Assert.Equal("x-y", "x, y".ReplaceAll([", ", ","], "-"));
        Assert.True("Hello".Contains("ELL", StringComparison.OrdinalIgnoreCase));
        Assert.False("Hello".Contains("ELL", StringComparison.Ordinal));
        // The index form checks from position 2 and returns false when the rest, here "c", is
        // shorter than the value.
        Assert.True("abcdef".StartsWith("CD", 2, StringComparison.OrdinalIgnoreCase));
        Assert.False("abc".StartsWith("cd", 2, StringComparison.Ordinal));
        Assert.Equal("Plc Off Msg", "PlcOffMsg".InsertWhiteSpacesBetweenWords());
        // PlcOffMsg gets a space before each capital that follows a lowercase letter. In APOSuRun
        // only R gets one, so the capital run APOS stays joined to u.
        Assert.Equal("APOSu Run", "APOSuRun".InsertWhiteSpacesBetweenWords());
        // Only \r\n splits: the blank line is dropped and the bare \n stays inside the second
        // line.
        Assert.Equal(["a", "b\nc"], "a\r\n\r\nb\nc".SplitByLines());
    }

    [Fact]
    public void Tasks()
    {
        Assert.True(Task.CompletedTask.IsFinished());
        // A faulted task counts as finished just as a completed one does; an unset
        // TaskCompletionSource does not.
        Assert.True(Task.FromException(new Exception()).IsFinished());
        Assert.False(new TaskCompletionSource().Task.IsFinished());
        Assert.True(Task.FromException(new Exception()).WaitForAnyResult(1000));
        // WaitForAnyResult returns false when the timeout passes before the task ends.
        Assert.False(new TaskCompletionSource().Task.WaitForAnyResult(10));
        var ran = false;
        Assert.True(TaskHelper.RunSyncWithCancellation(() => ran = true, CancellationToken.None));
        Assert.True(ran);
        // With a token already cancelled, RunSyncWithCancellation returns false.
        Assert.False(TaskHelper.RunSyncWithCancellation(() => { }, new CancellationToken(canceled: true)));
    }

    [Fact]
    public void Types_by_reflection()
    {
        Assert.True(typeof(List<int>).IsGenericInterface(typeof(IList<>), out var item));
        Assert.Equal(typeof(int), item);
        Assert.True(typeof(Dictionary<string, int>).IsGenericInterface(typeof(IDictionary<,>), out var key, out var value));
        Assert.Equal((typeof(string), typeof(int)), (key, value));
        // The two-output form matches only two-argument interfaces, so IList<> on List<int> gives
        // false.
        Assert.False(typeof(List<int>).IsGenericInterface(typeof(IList<>), out _, out _));
        Assert.True(typeof(string).IsSystemType());
        Assert.False(typeof(LockToken).IsSystemType());
        Assert.True(typeof(char).IsIntegralType());
        // Nullable types count as integral or floating point only with allowNullableTypes set;
        // char counts as integral and decimal as floating point.
        Assert.False(typeof(int?).IsIntegralType());
        Assert.True(typeof(int?).IsIntegralType(allowNullableTypes: true));
        Assert.True(typeof(decimal?).IsFloatingPointType(allowNullableTypes: true));
        Assert.True(typeof(int?).IsNullableType());
        Assert.Equal(typeof(int), typeof(int?).SkipNullable());
        Assert.True(typeof(List<int>).IsTypeOrDerivedType<IEnumerable>());
        Assert.True(typeof(ArgumentNullException).IsTypeOrDerivedType<Exception>());
        // The check runs one way only: a base type does not count as its derived type.
        Assert.False(typeof(Exception).IsTypeOrDerivedType<ArgumentException>());

        // A short name such as Int32 resolves, as does the full name of a type from this assembly;
        // null gives null.
        Assert.Equal(typeof(int), TypeHelper.GetTypeFromName("Int32"));
        Assert.Equal(typeof(LockToken), TypeHelper.GetTypeFromName(typeof(LockToken).FullName));
        Assert.Null(TypeHelper.GetTypeFromName(null));
        Assert.Equal(typeof(LockToken), TypeHelper.GetTypeIfLoaded(typeof(LockToken).AssemblyQualifiedName!));
        // A name whose assembly is not loaded gives null.
        Assert.Null(TypeHelper.GetTypeIfLoaded("Some.Type, NotLoadedAssembly"));
    }

    private enum Color
    {
        [Display(Name = "Light red"), Description("warm")]
        Red,
        Green
    }

    private sealed class Person
    {
        public string Name { get; set; } = "";
        public List<string> Tags { get; set; } = [];
        public string? Note { get; set; }
    }
}
