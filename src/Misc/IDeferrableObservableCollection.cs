/*
 * Defines a non-generic collection that raises collection and property change notifications. It
 * keeps a pending count apart from its count, and offers CommitPending along with events for count
 * changes, commits, and moments before and after collection changes.
 */
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;

namespace SOLVOFEN.NetExtension.Misc;

public interface IDeferrableObservableCollection : ICollection, INotifyCollectionChanged, INotifyPropertyChanged
{
    int PendingCount { get; }
    int GetTotalCount();

    object GetItem(int index);

    void CommitPending();

    #region Events
    event EventHandler CountChanged;
    event EventHandler PendingCountChanged;

    event NotifyCollectionChangedEventHandler BeforeCollectionChanged;
    event NotifyCollectionChangedEventHandler AfterCollectionChanged;
    event EventHandler CommitPendingExecuted;
    #endregion

}
