/*
 * Read-only lookup keyed by an enum, which can also enumerate its key-value pairs.
 */
namespace SOLVOFEN.NetExtension.Misc;

public interface IReadOnlyEnumeratedArray<TEnum, TValue> : IEnumerable<KeyValuePair<TEnum, TValue>> where TEnum : Enum
{
    TValue this[TEnum aKey] { get; }
}
