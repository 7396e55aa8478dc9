/*
 * Covariant interface that exposes a single read-only ConvertedValue of type T.
 */
namespace SOLVOFEN.NetExtension.Misc;

public interface IConvertibleTo<out T>
{
    T ConvertedValue { get; }
}
