/*
 * Reader-writer lock with per-thread read counts, whose storage Dispose releases.
 */
using System;

namespace SOLVOFEN.NetExtension.Misc;

public sealed class ReaderWriterLockEx : ReaderWriterLockBase, IDisposable
{
	public ReaderWriterLockEx(string? name = null) : base(name, extendedVersion: true) { }

	public void Dispose()
	{
		DisposeLock();
	}
}
