using System;
using System.Diagnostics;
using System.Threading;

namespace SOLVOFEN.NetExtension.Misc;

/// <summary>
/// A writer holds _writeLock for its whole write, while readers take it only briefly to register. A
/// writer that finds readers waits on _noReadersPulse until the last one leaves.
/// </summary>
public abstract class ReaderWriterLockBase
{
	private readonly object _writeLock = new();
	private readonly object _noReadersPulse = new();
	private readonly ThreadLocal<int>? _readerCountInCurrentThread;
	/// <summary>
	/// Records only the most recent reader, and any read exit clears it. It is used only when
	/// per-thread counts are off.
	/// </summary>
	private int _lastReaderThreadId;
	private int _readerCount;
	private bool _writerTryingToEnter;

	/// <summary>
	/// Thread don't enter the lock for the reading very quickly, but those who are waiting for an exit the lock try to enter for the reading forefront of those who are waiting.
	/// Thus the writer that expects predominance of readers, will be able to enter the lock only after all this readers will leave the lock.
	/// And so their quantity can be very great, then we offer not to specify this argument and to let MillisecondsTimeout = 10000.
	/// </summary>
	private const int MillisecondsTimeout = 10000;

	protected ReaderWriterLockBase(string? name, bool extendedVersion)
	{
		Name = name;
		if (extendedVersion)
		{
			_readerCountInCurrentThread = new(false);
		}
	}
	protected void DisposeLock()
	{
		_readerCountInCurrentThread?.Dispose();
	}
	/// <summary> The name of the lock (for deadlock analyzing). </summary>>
	public string? Name { get; }

	public override string? ToString()
	{
		return Name ?? base.ToString();
	}

	public IDisposable EnterRead()
	{
		return ReadLockToken.Enter(this);
	}

	public IDisposable? TryEnterRead(int timeout)
	{
		return ReadLockToken.TryEnter(this, timeout);
	}

	public IDisposable EnterWrite()
	{
		return WriteLockToken.Enter(this);
	}

	public IDisposable? TryEnterWrite(int timeout)
	{
		return WriteLockToken.TryEnter(this, timeout);
	}

	private bool TryEnterReadLock(int millisecondsTimeout)
	{
		// When no readers are left and a writer is about to retake _writeLock, a new reader spins
		// so it cannot grab the monitor first. This spin does not count against
		// millisecondsTimeout.
		if (_readerCount == 0 && _writerTryingToEnter)
		{
			var spinWait = new SpinWait();
			while (_readerCount == 0 && _writerTryingToEnter)
			{
				spinWait.SpinOnce();
			}
		}

		if (Monitor.TryEnter(_writeLock, millisecondsTimeout))
		{
			// The count is raised while holding _writeLock, so a writer holding that monitor sees
			// no new reader appear.
			Interlocked.Increment(ref _readerCount);
			_lastReaderThreadId = Environment.CurrentManagedThreadId;
			if (_readerCountInCurrentThread != null)
			{
				_readerCountInCurrentThread.Value++;
			}
			Monitor.Exit(_writeLock);
			return true;
		}

		return false;
	}

	private void ExitReadLock()
	{
		_lastReaderThreadId = 0;
		if (_readerCountInCurrentThread != null)
		{
			_readerCountInCurrentThread.Value--;
		}
		// The last reader pulses, and with per-thread counts every reader does, since a writer
		// that holds reads of its own waits only for the others. PulseAll must be called while
		// holding _noReadersPulse.
		if (Interlocked.Decrement(ref _readerCount) == 0 || _readerCountInCurrentThread != null)
		{
			lock (_noReadersPulse)
			{
				Monitor.PulseAll(_noReadersPulse);
			}
		}
	}

	private bool TryEnterWriteLock(int millisecondsTimeout)
	{
		while (true)
		{
			bool isEntered = TryWaitWriteLock(ref millisecondsTimeout);
			// Cleared after every attempt. Once _writeLock is held, the monitor itself keeps new
			// readers out.
			_writerTryingToEnter = false;
			if (isEntered == false)
			{
				return false;
			}
			if (_readerCount <= 0)
			{
				return true;
			}
			// The count is re-read while holding _noReadersPulse, so the last reader's pulse
			// cannot fall between the check and Wait.
			lock (_noReadersPulse)
			{
				int readerCount = _readerCount;
				if (_readerCountInCurrentThread != null)
				{
					// This thread's own reads do not block its own write entry.
					readerCount -= _readerCountInCurrentThread.Value;
				}
				else if (_lastReaderThreadId == Environment.CurrentManagedThreadId)
				{
					// _writeLock is released before throwing, so the failed entry leaves the lock
					// free.
					Monitor.Exit(_writeLock);
					throw new SynchronizationLockException(
						"Entering write mode being in read mode is not supported");
				}
				if (readerCount <= 0)
				{
					return true;
				}
				_writerTryingToEnter = true;
				// Releasing _writeLock while waiting lets readers enter, and the loop retakes it
				// with the time left.
				Monitor.Exit(_writeLock);
				if (WaitFor(_noReadersPulse, ref millisecondsTimeout))
				{
					continue;
				}

				break;
			}
		}
		_writerTryingToEnter = false;
		return false;
	}

	private static bool WaitFor(object sync, ref int millisecondsTimeout)
	{
		// A negative timeout, including -1, fails at once instead of waiting forever.
		if (millisecondsTimeout < 0)
		{
			return false;
		}

		var stopwatch = Stopwatch.StartNew();
		if (Monitor.Wait(sync, millisecondsTimeout) == false)
		{
			millisecondsTimeout = -1;
			return false;
		}
		stopwatch.Stop();
		// For example, 10000 ms minus 3000 ms waited leaves 7000 ms for the next round. On timeout
		// the value becomes -1, so the loop stops.
		millisecondsTimeout -= (int)stopwatch.ElapsedMilliseconds;
		return true;
	}

	private void ExitWriteLock()
	{
		// Must run on the thread that entered write mode. Write entries nest on one thread because
		// Monitor is reentrant.
		Monitor.Exit(_writeLock);
	}

	private bool TryWaitWriteLock(ref int timeout)
	{
		if (timeout < 0)
		{
			return false;
		}
		var stopwatch = Stopwatch.StartNew();
		if (Monitor.TryEnter(_writeLock, timeout) == false)
		{
			timeout = -1;
			return false;
		}
		stopwatch.Stop();
		timeout -= (int)stopwatch.ElapsedMilliseconds;
		return true;
	}

	sealed class ReadLockToken : IDisposable
	{
		private ReaderWriterLockBase? _owner;

		private ReadLockToken(ReaderWriterLockBase owner)
		{
			_owner = owner;
		}

		public void Dispose()
		{
			if (_owner != null)
			{
				_owner.ExitReadLock();
				// Clearing the owner makes a second Dispose a no-op.
				_owner = null;
			}
		}

		public override string ToString()
		{
			if (_owner != null)
			{
				return $"{nameof(ReadLockToken)} for lock {_owner}";
			}

			return base.ToString()!;
		}

		public static ReadLockToken Enter(ReaderWriterLockBase owner)
		{
			// Retries in rounds of 10000 ms without ever giving up, tracing a warning after each
			// failed round.
			while (true)
			{
				if (owner.TryEnterReadLock(MillisecondsTimeout))
				{
					return new(owner);
				}

				Trace.TraceWarning($"Thread {Environment.CurrentManagedThreadId}: cannot enter lock {owner.Name} for reading. Stack trace: {new StackTrace()}");
			}
		}

		public static ReadLockToken? TryEnter(ReaderWriterLockBase owner, int timeout)
		{
			return owner.TryEnterReadLock(timeout) ? new(owner) : null;
		}
	}

	sealed class WriteLockToken : IDisposable
	{
		private ReaderWriterLockBase? _owner;

		private WriteLockToken(ReaderWriterLockBase owner)
		{
			_owner = owner;
		}

		public void Dispose()
		{
			if (_owner != null)
			{
				_owner.ExitWriteLock();
				_owner = null;
			}
		}
		public override string? ToString()
		{
			return _owner != null
				? $"{nameof(WriteLockToken)} for lock {_owner}"
				: base.ToString()!;
		}
		public static WriteLockToken Enter(ReaderWriterLockBase owner)
		{
			// Same endless retry as reading, with a warning after each 10000 ms round.
			while (true)
			{
				if (owner.TryEnterWriteLock(MillisecondsTimeout))
				{
					return new(owner);
				}

				Trace.TraceWarning($"Thread {Environment.CurrentManagedThreadId}: cannot enter lock {owner.Name} for writing. Stack trace: {new StackTrace()}");
			}
		}

		public static WriteLockToken? TryEnter(ReaderWriterLockBase owner, int timeout)
		{
			return owner.TryEnterWriteLock(timeout) ? new(owner) : null;
		}
	}
}
