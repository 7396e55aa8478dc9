/*
 * Compares the wrapped value with a raw value, using InnerValue's typed IComparable<TInnerValue>
 * when it has one and CompareTo(object) otherwise.
 */
namespace SOLVOFEN.NetExtension.Decorators;

public abstract class BaseComparableDecorator<TDecorator, TInnerValue>
    : BaseComparableDecoratorCore<TDecorator, TInnerValue>
    where TDecorator : BaseComparableDecorator<TDecorator, TInnerValue>
    where TInnerValue : IComparable
{
    public override int CompareTo(TInnerValue other) =>
        InnerValue is IComparable<TInnerValue> t ? t.CompareTo(other) : InnerValue.CompareTo(other);
}
