/*
 * Provides an abstract base for types that wrap one inner value and take their equality, hash code
 * and implicit conversion from that value. TDecorator is the derived type itself, so Equals and ==
 * compare against the concrete type through one shared implementation. A derived class supplies
 * InnerValue and Clone. Its nested BaseTypeConverter turns strings or other values into a
 * decorator: it parses or changes the type first, then passes the result to the derived factory.
 * FormatCulture is optional and falls back to the current culture.
 */
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using SOLVOFEN.NetExtension.Extensions;
using SOLVOFEN.NetExtension.Helpers;

namespace SOLVOFEN.NetExtension.Decorators;

public abstract class BaseEquatableDecorator<TDecorator, TInnerValue> : IEquatable<TDecorator>, ICloneable 
    where TDecorator : BaseEquatableDecorator<TDecorator, TInnerValue>
{
    /// <summary>
    /// Must not return null, because Equals and GetHashCode call members on it directly.
    /// </summary>
    protected abstract TInnerValue InnerValue { [return: NotNull] get; }

    public static implicit operator TInnerValue(BaseEquatableDecorator<TDecorator, TInnerValue> x)
    {
        return x.InnerValue;
    }

    object ICloneable.Clone() => Clone().AssertNoNull();

    public abstract TDecorator Clone();

    #region Equals

    public virtual bool Equals(TDecorator? other)
    {
        // A null other gives false. Otherwise the inner values are compared, so two decorators are
        // equal exactly when their InnerValues are equal.
        return other is not null && Equals(other.InnerValue);
    }

    public virtual bool Equals(TInnerValue? other)
    {
        return InnerValue.Equals(other);
    }

    public override bool Equals(object? obj)
    {
        if (ReferenceEquals(this, obj)) return true;

        return obj switch
        {
            TInnerValue otherInnerValue => Equals(otherInnerValue),
            TDecorator otherDecorator => Equals(otherDecorator),
            _ => false
        };
    }

    public override int GetHashCode()
    {
        return InnerValue.GetHashCode();
    }

    #endregion

    /// <summary>
    /// Init-only, so it is set during construction or in an object initializer. GetFormatCulture
    /// replaces null with the culture current at call time.
    /// </summary>
    public CultureInfo? FormatCulture { get; init; }

    public CultureInfo GetFormatCulture()
    {
        return FormatCulture ?? CultureInfo.CurrentCulture;
    }

    #region AdditionToString
    protected class TypeConverterParseResult
    {
        public TypeConverterParseResult() { }
        public TypeConverterParseResult(TInnerValue value)
        {
            Value = value;
        }
        public TInnerValue Value { get; set; } = default!;
    }

    protected abstract class BaseTypeConverter<TParseResult> : TypeConverter where TParseResult : TypeConverterParseResult, new()
    {
        public override bool CanConvertFrom(ITypeDescriptorContext? context,
                                            Type sourceType)
        {
            // Asks the converter for TInnerValue first and falls back to the base TypeConverter
            // only when that converter refuses.
            var result = TypeDescriptor.GetConverter(typeof(TInnerValue)).CanConvertFrom(sourceType);
            if (!result)
            {
                return base.CanConvertFrom(context, sourceType);
            }
            return result;
        }
        public override object? ConvertFrom(ITypeDescriptorContext? context,
                                            CultureInfo? culture,
                                            object value)
        {
            // Only a string with a non-null culture goes through the derived Parse. Any other
            // value, or a string with no culture, is converted by ConvertHelper.ChangeType and
            // wrapped in a new TParseResult.
            var parseResult = (value is string s && culture is not null)
                ? Parse(s, culture)
                : new TParseResult
                {
                    Value = ConvertHelper.ChangeType<TInnerValue>(value, culture)
                };

            return CreateDecoratorFromParseResult(parseResult);
        }

        protected abstract TDecorator CreateDecoratorFromParseResult(TParseResult parseResult);
        protected abstract TParseResult Parse(string s, CultureInfo culture);
    }
    protected abstract class BaseTypeConverter : BaseTypeConverter<TypeConverterParseResult> { }
    #endregion

    #region OperatorsOverrides
    /// <summary>
    /// Two nulls count as equal, and a null left with a non-null right does not. A non-null left
    /// with a null right reaches Equals(TDecorator?), which returns false.
    /// </summary>
    protected static bool EqualityOperator(BaseEquatableDecorator<TDecorator, TInnerValue>? left, TDecorator? right)
    {
        if (left is null) return right is null;

        return left.Equals(right);
    }
    protected static bool EqualityOperator(BaseEquatableDecorator<TDecorator, TInnerValue>? left, TInnerValue? right)
    {
        if (left is null) return right is null;

        return left.Equals(right);
    }

    public static bool operator ==(BaseEquatableDecorator<TDecorator, TInnerValue>? left, TDecorator? right)
    {
        return EqualityOperator(left, right);
    }

    public static bool operator !=(BaseEquatableDecorator<TDecorator, TInnerValue>? left, TDecorator? right)
    {
        return !EqualityOperator(left, right);
    }
    #endregion
}
