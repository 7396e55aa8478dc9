using System.Collections.Specialized;
using System.ComponentModel;

namespace SOLVOFEN.NetExtension.Misc;

/// <summary>
/// A read-only list that tells of its changes.
/// </summary>
public interface IReadOnlyObservableCollection<out T> : IReadOnlyList<T>, INotifyCollectionChanged, INotifyPropertyChanged
{
}
