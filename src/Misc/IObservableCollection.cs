using System.Collections.Specialized;
using System.ComponentModel;

namespace SOLVOFEN.NetExtension.Misc;

/// <summary>
/// A list that tells of its changes.
/// </summary>
public interface IObservableCollection<T> : IList<T>, INotifyCollectionChanged, INotifyPropertyChanged
{
}
