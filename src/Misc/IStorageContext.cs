/*
 * Stores objects by string key, and its typed lookup returns a bool. When that bool is false, the
 * out value may be null.
 */
using System.Diagnostics.CodeAnalysis;

namespace SOLVOFEN.NetExtension.Misc;

public interface IStorageContext
{
    void Store(string key, object value);
    bool GetValue<T>(string key, [MaybeNullWhen(false)] out T value);
}
