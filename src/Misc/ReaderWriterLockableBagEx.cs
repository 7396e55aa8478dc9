using System;

namespace SOLVOFEN.NetExtension.Misc;

/// <summary> 
/// Взаимоблокировочный пакет.
/// Позволяет работать через конструкцию using как с ObjectLockEx.
/// </summary>
public sealed class ReaderWriterLockableBagEx<T> : IDisposable
{
	private readonly T _object;
	/// <summary>
	/// ReaderWriterLockEx counts reads per thread, so a thread holding read mode can enter write
	/// mode once other readers have left.
	/// </summary>
	private readonly ReaderWriterLockEx _lock = new();
	/// <summary>
	/// Конструктор класса.
	/// </summary>
	public ReaderWriterLockableBagEx(T obj)
	{
		_object = obj;
	}
	/// <summary>
	/// Режим чтения.
	/// </summary>
	public Token EnterRead()
	{
		return new(_object, _lock.EnterRead());
	}
	/// <summary>
	/// Выполнить действие в режиме чтения.
	/// </summary>
	public void ExecuteInReadMode(Action<T> func)
	{
		using (_lock.EnterRead())
		{
			func.Invoke(_object);
		}
	}
	/// <summary>
	/// Выполнить действие в режиме чтения.
	/// </summary>
	public TRes? ExecuteInReadMode<TRes>(Func<T, TRes?> func)
	{
		using (_lock.EnterRead())
		{
			return func.Invoke(_object);
		}
	}
	/// <summary>
	/// Режим записи.
	/// </summary>
	public Token EnterWrite()
	{
		return new(_object, _lock.EnterWrite());
	}
	/// <summary>
	/// Токен.
	/// </summary>
	public sealed class Token : IDisposable
	{
		private readonly IDisposable _lockToken;
		/// <summary>
		/// Конструктор.
		/// </summary>
		public Token(T o, IDisposable lockToken)
		{
			Object = o;
			_lockToken = lockToken;
		}
		/// <summary>
		/// Обьект.
		/// </summary>
		public T Object { get; }
		/// <summary>
		/// Выход.
		/// </summary>
		public void Dispose()
		{
			// Dispose read tokens on the thread that entered, since the exit lowers that thread's
			// own read count.
			_lockToken.Dispose();
		}
	}
	/// <summary>
	/// Освобождение ресурсов.
	/// </summary>
	public void Dispose()
	{
		// Dispose only when no thread holds or waits for the lock, because every read entry and
		// exit uses the per-thread counter freed here.
		_lock.Dispose();
	}
}
