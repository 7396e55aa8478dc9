using System;
using System.Threading;

namespace SOLVOFEN.NetExtension.Misc;

/// <summary> 
/// Взаимоблокировочный пакет.
/// Позволяет работать через конструкцию using как с ObjectLockEx.
/// </summary>

public class LockableBag<T>
{
	private readonly T _object;
	/// <summary>
	/// The monitor object is private, so outside code cannot lock on it.
	/// </summary>
	private readonly object _lock = new();
	/// <summary>
	/// Конструктор класса.
	/// </summary>
	public LockableBag(T obj)
	{
		_object = obj;
	}
	/// <summary>
	/// Стандартная система токнов.
	/// </summary>
	public Token Enter()
	{
		return new(this);
	}
	/// <summary>
	/// Выполнить действие в режиме записи.
	/// </summary>
	public void Execute(Action<T> func)
	{
		using (Enter())
		{
			func.Invoke(_object);
		}
	}
	/// <summary>
	/// Выполнить действие в режиме записи.
	/// </summary>
	public TRes? Execute<TRes>(Func<T, TRes?> func)
	{
		using (Enter())
		{
			// The result is computed under the lock and returned after the using block releases
			// it.
			return func.Invoke(_object);
		}
	}
	/// <summary>
	/// Токен.
	/// </summary>
	public sealed class Token : IDisposable
	{
		private readonly LockableBag<T> _owner;
		/// <summary>
		/// Конструктор.
		/// </summary>
		public Token(LockableBag<T> owner)
		{
			_owner = owner;
			// The lock is taken in the constructor, so creating a Token blocks until the lock is
			// free.
			Monitor.Enter(_owner._lock);
		}
		/// <summary>
		/// Обьект.
		/// </summary>
		public T Object => _owner._object;
		/// <summary>
		/// Выход.
		/// </summary>
		public void Dispose()
		{
			// Dispose each token once, on the thread that created it. Monitor.Exit on a thread
			// that does not hold the lock throws SynchronizationLockException.
			Monitor.Exit(_owner._lock);
		}
	}
}

/// <summary> 
/// Взаимоблокировочный пакет с конструктором по умолчанию.
/// Позволяет работать через конструкцию using как с ObjectLockEx.
/// </summary>
public class LockableBagDefault<T> : LockableBag<T> where T : new()
{
	public LockableBagDefault() : base(new()) { }
}
