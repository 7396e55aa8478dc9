/*
 * Adds IConvertible to the comparable decorator by forwarding every conversion method and
 * GetTypeCode to InnerValue, so a decorator converts exactly as the value it wraps, including any
 * exception that value throws. TInnerValue must implement both IComparable and IConvertible, which
 * is what lets these forwards compile.
 */
namespace SOLVOFEN.NetExtension.Decorators;

public abstract class BaseComparableAndConvertibleDecorator<TDecorator, TInnerValue>
    : BaseComparableDecorator<TDecorator, TInnerValue>, IConvertible
    where TDecorator : BaseComparableDecorator<TDecorator, TInnerValue>
    where TInnerValue : IComparable, IConvertible
{
    /// <summary>
    /// Overrides the base comparison: TInnerValue is constrained only to the non-generic
    /// IComparable, so this call binds to CompareTo(object), a value-type argument is boxed, and no
    /// IComparable&lt;TInnerValue&gt; check is made.
    /// </summary>
    public override int CompareTo(TInnerValue other) => InnerValue.CompareTo(other);

    public TypeCode GetTypeCode() => InnerValue.GetTypeCode();

    #region IConvertible

    public bool ToBoolean(IFormatProvider? provider) => InnerValue.ToBoolean(provider);
    public char ToChar(IFormatProvider? provider) => InnerValue.ToChar(provider);
    public sbyte ToSByte(IFormatProvider? provider) => InnerValue.ToSByte(provider);
    public byte ToByte(IFormatProvider? provider) => InnerValue.ToByte(provider);
    public short ToInt16(IFormatProvider? provider) => InnerValue.ToInt16(provider);
    public ushort ToUInt16(IFormatProvider? provider) => InnerValue.ToUInt16(provider);
    public int ToInt32(IFormatProvider? provider) => InnerValue.ToInt32(provider);
    public uint ToUInt32(IFormatProvider? provider) => InnerValue.ToUInt32(provider);
    public long ToInt64(IFormatProvider? provider) => InnerValue.ToInt64(provider);
    public ulong ToUInt64(IFormatProvider? provider) => InnerValue.ToUInt64(provider);
    public float ToSingle(IFormatProvider? provider) => InnerValue.ToSingle(provider);
    public double ToDouble(IFormatProvider? provider) => InnerValue.ToDouble(provider);
    public decimal ToDecimal(IFormatProvider? provider) => InnerValue.ToDecimal(provider);
    public DateTime ToDateTime(IFormatProvider? provider) => InnerValue.ToDateTime(provider);
    /// <summary>
    /// Formatting forwards like the rest, so the text is the inner value's own, with nothing added
    /// by the decorator.
    /// </summary>
    public string ToString(IFormatProvider? provider) => InnerValue.ToString(provider);
    public object ToType(Type conversionType, IFormatProvider? provider) => InnerValue.ToType(conversionType, provider);

    #endregion
}
