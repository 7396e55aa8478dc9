using System.Linq;
using SOLVOFEN.NetExtension.Extensions;

namespace SOLVOFEN.NetExtension.Misc;

/// <summary> Extension методы для удобства работы с ThreadSafeQuery. </summary>
public static class IThreadSafeQueryExtensions
{
	/// <summary> Количество. </summary>
	public static int Count<T>(this IThreadSafeQuery<T> me)
	{
		// Reads the Count property of the value Execute passes in rather than enumerating it.
		return me.Execute(x => x.Count);
	}
	/// <summary> Количество. </summary>
	public static int CountOf<T>(this IThreadSafeQuery<T> me, System.Func<T, bool> func)
	{
		// An empty source or no match gives 0. func runs for every element inside Execute.
		return me.Execute(x => x.Count(func));
	}
	/// <summary> Массив по текущему состоянию способом потокобезопасного чтения. </summary>
	public static T[] All<T>(this IThreadSafeQuery<T> me)
	{
		// The array is a copy taken at this moment, so later changes to the source do not appear
		// in it. Reference elements are still shared.
		return me.Execute(x => x.ToArray());
	}
	/// <summary> Возвращает первый или default. </summary>
	public static T? FirstOrDefault<T>(this IThreadSafeQuery<T> me)
	{
		// An empty source returns default(T), which cannot be told apart from a null first
		// element.
		return me.Execute(x => x.FirstOrDefault());
	}
	/// <summary> Возвращает первый или default по фильтру. </summary>
	public static T? FirstOrDefault<T>(this IThreadSafeQuery<T> me, System.Func<T, bool> func)
	{
		return me.Execute(x => x.FirstOrDefault(func));
	}
	/// <summary> Возвращает первый или исключение. </summary>
	/// <exception cref="System.InvalidOperationException">Если ни одного элемента нет</exception>
	public static T First<T>(this IThreadSafeQuery<T> me)
	{
		return me.Execute(x => x.First());
	}
	/// <summary> Возвращает первый или исключение. </summary>
	/// <exception cref="System.InvalidOperationException">Если ни одного элемента нет</exception>
	public static T First<T>(this IThreadSafeQuery<T> me, System.Func<T, bool> func)
	{
		return me.Execute(x => x.First(func));
	}
	/// <summary> Возвращает последний или default. </summary>
	public static T? LastOrDefault<T>(this IThreadSafeQuery<T> me)
	{
		return me.Execute(x => x.LastOrDefault());
	}
	/// <summary> Возвращает последний или default по фильтру. </summary>
	public static T? LastOrDefault<T>(this IThreadSafeQuery<T> me, System.Func<T, bool> func)
	{
		return me.Execute(x => x.LastOrDefault(func));
	}
	/// <summary> Фильтрация с представлением результата в виде массива. </summary>
	public static T[] Where<T>(this IThreadSafeQuery<T> me, System.Func<T, bool> func)
	{
		// The filter is copied into an array inside Execute. Returning the lazy Where sequence
		// would run func only after Execute had returned.
		return me.Execute(x => x.Where(func).ToArray());
	}
	/// <summary> Any фильтрация. </summary>
	public static bool Any<T>(this IThreadSafeQuery<T> me)
	{
		return me.Execute(x => x.Any());
	}
	/// <summary> Any фильтрация. </summary>
	public static bool Any<T>(this IThreadSafeQuery<T> me, System.Func<T, bool> func)
	{
		return me.Execute(x => x.Any(func));
	}
	/// <summary> Сумма. </summary>
	public static double Sum<T>(this IThreadSafeQuery<T> me, System.Func<T, double> func)
	{
		return me.Execute(x => x.Sum(func));
	}
	/// <summary> Сумма. </summary>
	public static int Sum<T>(this IThreadSafeQuery<T> me, System.Func<T, int> func)
	{
		// Int and decimal sums throw OverflowException when the total leaves the type's range. An
		// empty source sums to 0.
		return me.Execute(x => x.Sum(func));
	}
	/// <summary> Сумма. </summary>
	public static decimal Sum<T>(this IThreadSafeQuery<T> me, System.Func<T, decimal> func)
	{
		return me.Execute(x => x.Sum(func));
	}
	/// <summary> Select (Linq). </summary>
	public static TResult[] Select<T, TResult>(this IThreadSafeQuery<T> me, System.Func<T, TResult> func)
	{
		return me.Execute(x => x.Select(func).ToArray());
	}
	/// <summary> Select по универсальному массиву (Linq). </summary>
	public static TResult[] SelectExceptNull<T, TResult>(this IThreadSafeQuery<T> me, System.Func<T, TResult> func)
	{
		// Null results of func are dropped. For a non-nullable value type TResult the test is
		// always true, so nothing is dropped.
		return me.Execute(l => l.Select(func).Where(x => x != null).ToArray());
	}
	/// <summary> Where + Select (Linq).</summary>
	public static TResult[] SelectWhere<T, TResult>(this IThreadSafeQuery<T> me, System.Func<T, bool> whereFunc, System.Func<T, TResult> func)
	{
		// Drops null results of func as well as elements that whereFunc rejects.
		return me.Execute(l => l.Where(whereFunc).Select(func).Where(x => x != null).ToArray());
	}
	/// <summary> Группировка. </summary>
	public static IGrouping<TKey, T>[] GroupBy<T, TKey>(
		this IThreadSafeQuery<T> me, System.Func<T, TKey> keySelector)
	{
		return me.Execute(
			list => list.GroupBy(keySelector).ToArray()
		);
	}
	/// <summary>
	/// OrderBy наружу коекции.
	/// </summary>
	public static T[] OrderBy<T, TKey>(
		this IThreadSafeQuery<T> me, System.Func<T, TKey> keySelector)
	{
		return me.Execute(
			list => list.OrderBy(keySelector).ToArray()
		);
	}
}
