/*
 * Gives a self-typed decorator ordering against both other decorators and raw inner values. Every
 * path ends in the abstract CompareTo(TInnerValue): CompareTo(object) dispatches by runtime type,
 * CompareTo(TDecorator) unwraps the other decorator's InnerValue, and the relational operators
 * call these with fixed rules for null operands. Equality operators go to the base
 * EqualityOperator.
 */
namespace SOLVOFEN.NetExtension.Decorators;

public abstract class BaseComparableDecoratorCore<TDecorator, TInnerValue>
    : BaseEquatableDecorator<TDecorator, TInnerValue>
    , IComparable
    , IComparable<TDecorator>
    where TDecorator : BaseComparableDecoratorCore<TDecorator, TInnerValue>
{
    /// <summary>
    /// The decorator case is tested first, null is rejected by the argument check, and any other
    /// type throws an ArgumentException naming both supported types.
    /// </summary>
    public int CompareTo(object obj)
    {
        ArgumentValidation.NotNull(obj, nameof(obj));
        return obj switch
        {
            TDecorator other => CompareTo(other),
            TInnerValue inner => CompareTo(inner),

            _ => throw new ArgumentException($"Type {obj.GetType()} is not supported for comparison. " +
                                             $"Supported types: {typeof(TDecorator)}, {typeof(TInnerValue)}")
        };
    }

    /// <summary>
    /// A null decorator counts as smaller than any instance, so this returns 1; otherwise inner
    /// values decide, e.g. wrappers over 5 and 7 give 5.CompareTo(7), a negative number.
    /// </summary>
    public int CompareTo(TDecorator? other) => other == null ? 1 : CompareTo(other.InnerValue);

    public abstract int CompareTo(TInnerValue other);

    public static bool operator <(
        BaseComparableDecoratorCore<TDecorator, TInnerValue>? left,
        TDecorator? right) =>
        LessThanOperator(left, right);

    /// <summary>
    /// Null sorts first: null &lt; x holds only when x is not null, so null &lt; null is false.
    /// Protected so derived types can reuse the rule.
    /// </summary>
    protected static bool LessThanOperator(
        BaseComparableDecoratorCore<TDecorator, TInnerValue>? left,
        TDecorator? right) =>
        left is not null
            ? left.CompareTo(right) < 0
            : right is not null;

    public static bool operator <(
        BaseComparableDecoratorCore<TDecorator, TInnerValue>? left,
        TInnerValue? right) =>
        left is not null
            ? left.CompareTo(right) < 0
            : right is not null;

    public static bool operator <=(
        BaseComparableDecoratorCore<TDecorator, TInnerValue>? left,
        TDecorator? right) =>
        LessThanOrEqualOperator(left, right);

    /// <summary>
    /// A null left is less than or equal to anything, including null; a non-null left against a
    /// null right gives false, since CompareTo returns 1.
    /// </summary>
    protected static bool LessThanOrEqualOperator(
        BaseComparableDecoratorCore<TDecorator, TInnerValue>? left,
        TDecorator? right) =>
        left is null || left.CompareTo(right) <= 0;

    public static bool operator <=(
        BaseComparableDecoratorCore<TDecorator, TInnerValue>? left,
        TInnerValue? right) =>
        left is null || left.CompareTo(right) <= 0;

    public static bool operator >(
        BaseComparableDecoratorCore<TDecorator, TInnerValue>? left,
        TDecorator? right) =>
        GreaterThanOperator(left, right);

    /// <summary>
    /// A null left is never greater; a non-null left beats a null right.
    /// </summary>
    protected static bool GreaterThanOperator(
        BaseComparableDecoratorCore<TDecorator, TInnerValue>? left,
        TDecorator? right) =>
        left is not null && left.CompareTo(right) > 0;

    public static bool operator >(
        BaseComparableDecoratorCore<TDecorator, TInnerValue>? left,
        TInnerValue? right) =>
        left is not null && left.CompareTo(right) > 0;

    public static bool operator >=(
        BaseComparableDecoratorCore<TDecorator, TInnerValue>? left,
        TDecorator? right) =>
        GreaterThanOrEqualOperator(left, right);

    /// <summary>
    /// With a null left, &gt;= holds only when the right is null too.
    /// </summary>
    protected static bool GreaterThanOrEqualOperator(
        BaseComparableDecoratorCore<TDecorator, TInnerValue>? left,
        TDecorator? right) =>
        left is not null
            ? left.CompareTo(right) >= 0
            : right is null;

    public static bool operator >=(
        BaseComparableDecoratorCore<TDecorator, TInnerValue>? left,
        TInnerValue? right) =>
        left is not null
            ? left.CompareTo(right) >= 0
            : right is null;

    public static bool operator ==(
        BaseComparableDecoratorCore<TDecorator, TInnerValue>? left,
        TDecorator? right) =>
        EqualityOperator(left, right);

    public static bool operator ==(
        BaseComparableDecoratorCore<TDecorator, TInnerValue>? left,
        TInnerValue? right) =>
        EqualityOperator(left, right);

    public static bool operator !=(
        BaseComparableDecoratorCore<TDecorator, TInnerValue>? left,
        TDecorator? right) =>
        !EqualityOperator(left, right);

    public static bool operator !=(
        BaseComparableDecoratorCore<TDecorator, TInnerValue>? left,
        TInnerValue? right) =>
        !EqualityOperator(left, right);

    /// <summary>
    /// Only forwards to the base; restated because C# expects a type declaring == and != to
    /// override Equals as well.
    /// </summary>
    public override bool Equals([NotNullWhen(true)] object? obj) => base.Equals(obj);

    // because 'Equals' method is overridden
    public override int GetHashCode() => base.GetHashCode();
}
