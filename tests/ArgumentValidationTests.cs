/*
 * Tries the argument guards, both as extension methods and as static ArgumentValidation calls. A
 * passing guard hands back the value it checked, as NotNull and NotNegative show, and a failing
 * one throws an exception whose ParamName is the name it was given. The cases cover null, empty,
 * sign, NaN, infinity, equality, bounds and type checks. The Money record at the end lets the
 * number guards be tried on a type known to them only through IConvertibleTo<decimal>.
 */
using SOLVOFEN.NetExtension.Misc;

namespace SOLVOFEN.NetExtension.Tests;

public class ArgumentValidationTests
{
    [Fact]
    public void Guards_return_the_value_or_throw_named_for_the_argument()
    {
        Assert.Equal("x", "x".NotNull("name"));
        Assert.Equal(3, 3.NotNegative("count"));
        // Assert.Throws returns the caught exception, so reading its ParamName shows the guard
        // passed the argument name on.
        Assert.Equal("name", Assert.Throws<ArgumentNullException>(() => ((string?)null).NotNull("name")).ParamName);
        Assert.Equal("count", Assert.Throws<ArgumentOutOfRangeException>(() => (-1).NotNegative("count")).ParamName);
    }

    [Fact]
    public void NotNull_unwraps_nullable_structs_and_checks_objects()
    {
        int? value = 5;
        // For an int? the guard hands back the unwrapped int, which is why it compares equal to
        // the plain 5.
        Assert.Equal(5, value.NotNull("value"));
        Assert.Throws<ArgumentNullException>(() => ((int?)null).NotNull("value"));
        ((object)1).NotNull("o");
        Assert.Equal("o", Assert.Throws<ArgumentNullException>(() => ((object?)null).NotNull("o")).ParamName);
    }

    [Fact]
    public void Empty_string_and_collection_differ_from_null()
    {
        Assert.Throws<ArgumentNullException>(() => ((string)null!).NotEmptyString("s"));
        Assert.Equal("s", Assert.Throws<ArgumentException>(() => "".NotEmptyString("s")).ParamName);
        " ".NotEmptyString("s");
        Assert.Throws<ArgumentNullException>(() => ((int[])null!).NotEmpty("c"));
        Assert.Equal("c", Assert.Throws<ArgumentException>(() => Array.Empty<int>().NotEmpty("c")).ParamName);
        new[] { 1 }.NotEmpty("c");
    }

    [Fact]
    public void Number_guards_reject_their_bad_values_only()
    {
        ArgumentValidation.NotNegative(0.0, "d");
        ArgumentValidation.NotNegative(0m, "m");
        Assert.Throws<ArgumentOutOfRangeException>(() => ArgumentValidation.NotNegative(-0.1, "d"));
        // Money with ConvertedValue -1 is refused just as -0.1 is for double, so the guard works
        // through the converted decimal.
        Assert.Throws<ArgumentOutOfRangeException>(() => ArgumentValidation.NotNegative(new Money(-1m), "m"));
        ArgumentValidation.Positive(0.1, "d");
        // Zero passes NotNegative above but fails Positive, for both double and Money.
        Assert.Throws<ArgumentOutOfRangeException>(() => ArgumentValidation.Positive(0.0, "d"));
        Assert.Throws<ArgumentOutOfRangeException>(() => ArgumentValidation.Positive(new Money(0m), "m"));
        Assert.Throws<ArgumentOutOfRangeException>(() => ArgumentValidation.NotNaN(double.NaN, "d"));
        ArgumentValidation.NotInfinity(double.MaxValue, "d");
        Assert.Equal("d", Assert.Throws<ArgumentOutOfRangeException>(() => ArgumentValidation.NotInfinity(double.NegativeInfinity, "d")).ParamName);
    }

    [Fact]
    public void Comparison_guards_keep_their_bounds()
    {
        5.Equal(5, "v");
        Assert.Equal("v", Assert.Throws<ArgumentOutOfRangeException>(() => 5.Equal(6, "v")).ParamName);
        5.GreaterOrEqual(5, "v");
        Assert.Throws<ArgumentOutOfRangeException>(() => 4.GreaterOrEqual(5, "v"));
        1.InRange(1, 3);
        3.InRange(1, 3);
        // Both bounds are inclusive, as 1 and 3 pass, and the failure message shows them as [1,3].
        Assert.Contains("[1,3]", Assert.Throws<ArgumentException>(() => 4.InRange(1, 3)).Message);
    }

    [Fact]
    public void CheckExpectedType_accepts_subtypes_and_names_the_argument()
    {
        // ArgumentNullException derives from ArgumentException, so a subtype of the expected type
        // is accepted.
        new ArgumentNullException().CheckExpectedType<ArgumentException>("e");
        Assert.Equal("e", Assert.Throws<ArgumentException>(() => "text".CheckExpectedType<int>("e")).ParamName);
        Assert.Throws<ArgumentNullException>(() => ((object)null!).CheckExpectedType<int>("e"));
    }

    private sealed record Money(decimal ConvertedValue) : IConvertibleTo<decimal>;
}
