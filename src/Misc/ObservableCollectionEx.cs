using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace SOLVOFEN.NetExtension.Misc;

/// <summary> Коллекция с поддержкой нотификации внутренних свойства. </summary>
public class ObservableCollectionEx<T> : ObservableCollection<T>, IReadOnlyObservableCollection<T>, IObservableCollection<T>
{
	/// <summary> General constructor. </summary>
	public ObservableCollectionEx()
	{
	}

	/// <summary> General constructor. </summary>
	public ObservableCollectionEx(IEnumerable<T> collection)
		: base(collection)
	{
	}

	/// <summary> General constructor. </summary>
	public ObservableCollectionEx(List<T> list)
		: base(list)
	{
	}
}
