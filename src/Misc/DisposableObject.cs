/*
 * Base class that makes Dispose run the derived Dispose(true) at most once, under a private lock.
 * Derived classes can take the same lock through ExecuteInDisposeLock, so their work cannot
 * overlap disposal.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using SOLVOFEN.NetExtension.Attributes.Code;
using SOLVOFEN.NetExtension.Extensions;

namespace SOLVOFEN.NetExtension.Misc
{
    public abstract class DisposableObject : IDisposable
    {
        private readonly object _isDisposedLock = new();
        
        protected abstract void Dispose(bool disposing);

        public bool IsDisposed { get; private set; }

        public void Dispose()
        {
            // IsDisposed is set before Dispose(true) runs, so a second or concurrent call, or one
            // made from inside Dispose(true), returns without disposing again.
            lock (_isDisposedLock)
            {
                if (IsDisposed)
                {
                    return;
                }
                IsDisposed = true;
                Dispose(true);
            }
            GC.SuppressFinalize(this);
        }

        protected void CheckIsNotDisposed()
        {
            if (IsDisposed)
            {
                throw new ObjectDisposedException("Object is already disposed");
            }
        }

        protected void ExecuteInDisposeLock(Action action, int timeout = Timeout.Infinite)
        {
            // The timeout is in milliseconds; if the lock is not acquired in time, the action is
            // skipped and TimeoutException is thrown.
            if (!Monitor.TryEnter(_isDisposedLock, timeout))
            {
                throw new TimeoutException();
            }
            try
            {
                action();
            }
            finally
            {
                Monitor.Exit(_isDisposedLock);
            }
        }
        
        protected T ExecuteInDisposeLock<T>(Func<T> action, int timeout = Timeout.Infinite)
        {
            if (!Monitor.TryEnter(_isDisposedLock, timeout))
            {
                throw new TimeoutException();
            }

            try
            {
                return action();
            }
            finally
            {
                Monitor.Exit(_isDisposedLock);
            }
        }
    }
}
