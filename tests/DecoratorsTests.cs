/*
 * Tests Meters, a decorator that wraps an int through BaseComparableAndConvertibleDecorator.
 * Equality, hashing, ordering, conversion and cloning all follow the wrapped value, and the
 * operators rank null below any value. Meters supplies only InnerValue, Clone and the nested
 * converter's parse and create steps; the rest comes from the base classes. The converter turns
 * strings into Meters with a culture and turns other values into Meters as well.
 */
using System.ComponentModel;
using System.Globalization;
using SOLVOFEN.NetExtension.Decorators;
using SOLVOFEN.NetExtension.Extensions;

namespace SOLVOFEN.NetExtension.Tests;

public class DecoratorsTests
{
    [Fact]
    public void Decorator_equals_compares_converts_and_clones_like_its_value()
    {
        var five = new Meters(5);
        Assert.True(five.Equals(new Meters(5)));
        // Equals also accepts the bare int boxed as object, and the hash code is the int's own.
        Assert.True(five.Equals((object)5));
        Assert.True(five == new Meters(5));
        Assert.Equal(5.GetHashCode(), five.GetHashCode());
        Assert.True(five < new Meters(6));
        Assert.True(five > 4);
        Assert.Equal(-1, five.CompareTo((object)new Meters(6)));
        Assert.Equal(5.0, Convert.ToDouble(five));
        Assert.Equal("5", Convert.ToString(five, CultureInfo.InvariantCulture));
        var clone = five.CloneTyped();
        Assert.NotSame(five, clone);
        Assert.Equal(five, clone);
        // An implicit conversion hands back the wrapped int.
        int raw = five;
        Assert.Equal(5, raw);
    }

    [Fact]
    public void Operators_treat_null_as_the_smallest()
    {
        Meters? none = null;
        var one = new Meters(1);
        Assert.True(none < one);
        Assert.False(one < none);
        Assert.True(none <= none);
        Assert.False(none > one);
        Assert.True(one > none);
        Assert.True(none >= none);
        Assert.False(none >= one);
        Assert.True(none == none);
        Assert.True(one != none);
        // CompareTo with a null Meters returns 1, in line with the operators' null-is-smallest
        // rule; the object overload below throws on null instead.
        Assert.Equal(1, one.CompareTo((Meters?)null));
    }

    [Fact]
    public void CompareTo_object_refuses_null_and_foreign_types()
    {
        Assert.Equal(0, new Meters(2).CompareTo((object)2));
        Assert.Throws<ArgumentNullException>(() => new Meters(2).CompareTo((object)null!));
        // A string is refused even though its text is the same number.
        Assert.Throws<ArgumentException>(() => new Meters(2).CompareTo((object)"2"));
    }

    [Fact]
    public void Type_converter_parses_with_the_culture_or_converts_other_values()
    {
        var converter = TypeDescriptor.GetConverter(typeof(Meters));
        Assert.True(converter.CanConvertFrom(typeof(string)));
        // In de-DE the dot groups thousands, so with AllowThousands "1.234" parses to 1234.
        Assert.Equal(new Meters(1234), converter.ConvertFrom(null, CultureInfo.GetCultureInfo("de-DE"), "1.234"));
        // A long 7 is converted as well, giving Meters 7.
        Assert.Equal(new Meters(7), converter.ConvertFrom(null, CultureInfo.InvariantCulture, 7L));
    }

    [TypeConverter(typeof(Converter))]
    private sealed class Meters(int value) : BaseComparableAndConvertibleDecorator<Meters, int>
    {
        protected override int InnerValue => value;

        public override Meters Clone() => new(value);

        private sealed class Converter : BaseTypeConverter
        {
            protected override Meters CreateDecoratorFromParseResult(TypeConverterParseResult parseResult) => new(parseResult.Value);

            protected override TypeConverterParseResult Parse(string s, CultureInfo culture) =>
                new(int.Parse(s, NumberStyles.AllowThousands, culture));
        }
    }
}
