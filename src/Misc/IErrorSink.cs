/*
 * Receives error strings, and its Add parameter is annotated as never null.
 */
using System.Diagnostics.CodeAnalysis;
using SOLVOFEN.NetExtension.Attributes.Code;

namespace SOLVOFEN.NetExtension.Misc;

public interface IErrorSink
{
    void Add([ValidatedNotNull][DisallowNull] string? error);
}
