/*
 * Collection whose additions wait in a pending list and become visible to enumeration, Contains,
 * CopyTo and Count only after a commit moves them into the committed list and raises one Add
 * notification for the batch. CommitPending commits explicitly, while Remove and RemoveAt commit
 * pending items implicitly before touching the committed list. With ImplicitCommitPolicy set to
 * Prohibited, an implicit commit of pending items or a Clear throws InvalidOperationException
 * unless a session from StartCommit is open. Mutations and the pending count lock SyncRoot, which
 * Lock and Unlock also expose; enumeration and committed reads take no lock. Indexed access spans
 * both lists, committed items first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Threading;
using SOLVOFEN.NetExtension.Extensions;

namespace SOLVOFEN.NetExtension.Misc
{
    public sealed class DeferrableObservableCollection<T> 
        : NotificationObject, ICollection<T>, IReadOnlyList<T>, IDeferrableObservableCollection, INotifyCollectionChanged
    {
        private readonly List<T> _data = new();
        /// <summary>
        /// Not readonly because a commit replaces this list instead of clearing it: the old list
        /// becomes the item list of the Add event arguments and must keep its contents.
        /// </summary>
        private List<T> _addingData = new List<T>();
        /// <summary>
        /// Number of open commit sessions; while it is above zero, the Prohibited policy lets
        /// commits and Clear proceed.
        /// </summary>
        private int _commitSessionCounter;

        public DeferrableObservableCollectionImplicitCommitPolicy ImplicitCommitPolicy { get; set; }

        /// <summary>
        /// Dispose the returned session to close it. Sessions only count up and down, so they may
        /// nest, and each one should be disposed exactly once.
        /// </summary>
        public IDisposable StartCommit()
        {
            return new CommitSession(this);
        }

        private sealed class CommitSession : IDisposable
        {
            private readonly DeferrableObservableCollection<T> _owner;
            
            public CommitSession(DeferrableObservableCollection<T> owner)
            {
                _owner = owner;
                // Changed atomically, since sessions start and end on any thread without SyncRoot.
                Interlocked.Increment(ref _owner._commitSessionCounter);
            }
            
            public void Dispose()
            {
                Interlocked.Decrement(ref _owner._commitSessionCounter);
            }
        }
        
        public void CommitPending()
        {
            // The session is opened before the lock is taken, so an explicit commit always passes
            // the Prohibited policy check.
            using (StartCommit())
            {
                lock (SyncRoot)
                {
                    CommitPendingInternal();
                }
            }
        }

        private void CommitPendingInternal()
        {
            // With nothing pending, no policy check runs and no Add or count events fire, but
            // CommitPendingExecuted is still raised.
            if (_addingData.Count > 0)
            {
                // Если политика запрещает неявные коммиты, выбрасываем exception
                CheckIsCommitPossible();
                _data.AddRange(_addingData);
                var addedItems = _addingData;
                _addingData = new List<T>();
                // Count and pending-count notifications are raised before the collection-changed
                // event, all while the caller holds SyncRoot.
                OnCountChanged();
                OnPendingCountChanged();
                // The items were appended at the end, so their start index is the new count minus
                // their number; e.g. 3 committed and 2 pending give Count 5 after AddRange and
                // index 3.
                var addIndex = Count - addedItems.Count;
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, addedItems, addIndex));
            }

            CommitPendingExecuted?.Invoke(this, EventArgs.Empty);
        }

        private void CheckIsCommitPossible()
        {
            if (ImplicitCommitPolicy == DeferrableObservableCollectionImplicitCommitPolicy.Prohibited
                && _commitSessionCounter <= 0)
            {
                throw new InvalidOperationException("Commit is not allowed");
            }
        }

        #region Реализация ICollection<T>
        
        public IEnumerator<T> GetEnumerator()
        {
            return _data.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _data.GetEnumerator();
        }

        public void Add(T item)
        {
            lock (SyncRoot)
            {
                // New items never go to the committed list directly; they stay out of Count and
                // enumeration until a commit.
                _addingData.Add(item);
                OnPendingCountChanged();
            }
        }

        /// <summary>
        /// Метод, снижающий потребление памяти.
        /// </summary>
        public void ResetCapacity()
        {
            lock (SyncRoot)
            {
                // Clear performs the policy check, so under the Prohibited policy this throws
                // outside a commit session too. Setting Capacity to 0 afterwards releases both
                // lists' backing arrays.
                Clear();
                _addingData.Capacity = 0;
                _data.Capacity = 0;
            }
        }

        public void Clear()
        {
            lock (SyncRoot)
            {
                // Runs even when both lists are empty, so under Prohibited outside a session Clear
                // always throws.
                CheckIsCommitPossible();
                // Emptiness is read before clearing so that notifications fire only for lists that
                // actually held items.
                bool countChanged = _data.Any();
                _data.Clear();
                bool pendingCountChanged = _addingData.Any();
                _addingData.Clear();
                if (countChanged)
                {
                    OnCountChanged();
                }

                if (pendingCountChanged)
                {
                    OnPendingCountChanged();
                }
                // A Reset notification is raised only when committed items were removed; clearing
                // pending items alone changes only PendingCount.
                if (countChanged) // (Currently pending data not raised)
                {
                    OnCollectionReset();
                }
            }
        }

        private void OnCountChanged()
        {
            OnPropertyChanged(nameof(Count));
            OnPropertyChanged("Item[]");
            CountChanged?.Invoke(this, EventArgs.Empty);
        }

        private void OnPendingCountChanged()
        {
            OnPropertyChanged(nameof(PendingCount));
            PendingCountChanged?.Invoke(this, EventArgs.Empty);
        }

        public bool Contains(T item)
        {
            return _data.Contains(item);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            _data.CopyTo(array, arrayIndex);
        }

        public void CopyTo(Array array, int index)
        {
            ((IList)_data).CopyTo(array, index);
        }

        public bool Remove(T item)
        {
            lock (SyncRoot)
            {
                // Pending items are committed first, so the search and the reported index refer to
                // the committed list with them appended. Under Prohibited outside a session, this
                // throws before anything is removed if items are pending.
                CommitPendingInternal();
                // IndexOf uses the default equality for T, so only the first matching item is
                // removed.
                var index = _data.IndexOf(item);
                if (index >= 0)
                {
                    var removedItem = _data[index];
                    _data.RemoveAt(index);
                    OnCountChanged();
                    OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, new [] { removedItem }, index));
                    return true;
                }

                return false;
            }
        }

        public void RemoveAt(int index)
        {
            lock (SyncRoot)
            {
                // The same commit as in Remove, so an index counted over committed then pending
                // items, as GetItem counts it, still points at the same item after the merge.
                CommitPendingInternal();
                var removedItem = _data[index];
                _data.RemoveAt(index);
                OnCountChanged();
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, new [] { removedItem }, index));
            }
        }

        public int Count => _data.Count;

        // Для незакомиченных элементов
        public int PendingCount
        {
            get
            {
                // When called from GetTotalCount the lock is already held; Monitor lets the owning
                // thread enter again.
                lock (SyncRoot)
                {
                    return _addingData.Count;
                }
            }
        }

        public bool IsReadOnly => false;

        /// <summary>
        /// Измененение коллекции
        /// Изменения внутри коллекций (IList)
        /// Удаление и добавление элементов.
        /// </summary>
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public int GetTotalCount()
        {
            lock (SyncRoot)
            {
                return Count + PendingCount;
            }
        }

        public T GetItem(int index)
        {
            lock (SyncRoot)
            {
                // Indices below the committed count read committed items and the rest index into
                // the pending list; e.g. with 3 committed and 2 pending, index 4 returns the
                // second pending item and index 5 throws ArgumentOutOfRangeException.
                return index < _data.Count ? _data[index] : _addingData[index - _data.Count];
            }
        }

        #endregion

        #region Реализация IDeferrableObservableCollection

        public object SyncRoot { get; } = new object();

        public bool IsSynchronized => false;

        object IDeferrableObservableCollection.GetItem(int index)
        {
            lock (SyncRoot)
            {
                return index < _data.Count ? _data[index] : _addingData[index - _data.Count];
            }
        }

        /// <summary>
        /// Must be paired with Unlock on the same thread, since Monitor.Exit on a thread that does
        /// not hold the lock throws SynchronizationLockException. While held, Add, commits,
        /// removals and Clear on other threads wait.
        /// </summary>
        public void Lock()
        {
            Monitor.Enter(SyncRoot);
        }

        public void Unlock()
        {
            Monitor.Exit(SyncRoot);
        }

        /// <summary>
        /// Событие возникает, когда изменяется количество зафиксированных элементов
        /// </summary>
        public event EventHandler CountChanged;

        /// <summary>
        /// Событие возникает, когда изменяется количество незафиксированных элементов
        /// </summary>
        public event EventHandler PendingCountChanged;

        /// <summary>
        /// То же что <see cref="CollectionChanged"/>, но вызывается перед ним.
        /// </summary>
        public event NotifyCollectionChangedEventHandler BeforeCollectionChanged;

        /// <summary>
        /// То же что <see cref="CollectionChanged"/>, но после изменения.
        /// Полезно, например, для ведения лога.
        /// </summary>
        public event NotifyCollectionChangedEventHandler AfterCollectionChanged;

        /// <summary>
        /// Событие, возникающее после фиксации добавленных элементов в коллекцию.
        /// Событие возникает даже при отсутствии добавленных элементов.
        /// </summary>
        public event EventHandler CommitPendingExecuted;

        private void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            // Before handlers run first and After handlers run in finally, so After handlers still
            // see the change when a CollectionChanged handler throws; that exception still reaches
            // the caller.
            BeforeCollectionChanged?.Invoke(this, e);
            try
            {
                CollectionChanged?.Invoke(this, e);
            }
            finally
            {
                AfterCollectionChanged?.Invoke(this, e);
            }
        }

        #endregion

        private void OnCollectionReset()
        {
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        /// <summary>
        /// Read-only indexer through GetItem, so unlike enumeration it also reaches pending items.
        /// </summary>
        public T this[int index] => GetItem(index);

        public override string ToString()
        {
            return $"Committed: {Count}, Pending: {PendingCount}, Total: {GetTotalCount()}";
        }
    }
}
