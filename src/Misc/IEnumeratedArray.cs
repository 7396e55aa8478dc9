/*
 * Gives untyped access to values keyed by enum members, with a value type and a reset to defaults.
 */
using System.Diagnostics.CodeAnalysis;

namespace SOLVOFEN.NetExtension.Misc;

public interface IEnumeratedArray
{
    void ResetToDefaults();
    Type ValueType { get; }
    Enum[] GetKeys();
    public object? this[Enum aKey] { get; set; }
}
