/*
 * Reader-writer lock without per-thread read counts, so nothing needs disposing.
 */
namespace SOLVOFEN.NetExtension.Misc;

public class ReaderWriterLockLite : ReaderWriterLockBase
{
	public ReaderWriterLockLite(string? name = null) : base(name, false) { }
}
