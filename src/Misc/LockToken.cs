/*
 * Wraps Monitor.Enter and Monitor.Exit on an object the caller supplies in a disposable token, so
 * a using block releases the lock.
 */
using System;
using System.Threading;

namespace SOLVOFEN.NetExtension.Misc;

public sealed class LockToken : IDisposable
{
	private readonly object _lockObject;
	private bool _isDisposed;

	private LockToken(object lockObject)
	{
		_lockObject = lockObject;
	}

	public static LockToken Lock(object lockObject)
	{
		Monitor.Enter(lockObject);
		return new(lockObject);
	}

	public static LockToken? TryLock(object lockObject, TimeSpan timeout)
	{
		return
			Monitor.TryEnter(lockObject, timeout)
				? new(lockObject)
				: null;
	}

	public void Dispose()
	{
		// Only the first Dispose exits the monitor; later calls do nothing.
		if (_isDisposed == false)
		{
			Monitor.Exit(_lockObject);
		}

		_isDisposed = true;
	}
}
