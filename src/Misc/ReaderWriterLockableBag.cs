using System;

namespace SOLVOFEN.NetExtension.Misc;

/// <summary> 
/// Взаимоблокировочный пакет.
/// Позволяет работать через конструкцию using как с ObjectLockEx.
/// </summary>
public class ReaderWriterLockableBag<T>
{
	/// <summary>
	/// Guards one object with a ReaderWriterLockLite, and each call chooses read or write mode.
	/// </summary>
	private readonly T _object;
	private readonly ReaderWriterLockLite _lock = new();
	/// <summary>
	/// Конструктор класса.
	/// </summary>
	public ReaderWriterLockableBag(T obj)
	{
		_object = obj;
	}
	/// <summary>
	/// Режим чтения.
	/// </summary>
	public Token EnterRead()
	{
		// Several read tokens can be held at once, so code must not change Token.Object in read
		// mode.
		return new(_object, _lock.EnterRead());
	}

	/// <summary>
	/// Выполнить действие в режиме чтения.
	/// </summary>
	public void ExecuteInReadMode(Action<T> func)
	{
		// func may run on several threads at the same time.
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
		// A thread that holds read mode and then enters here may get SynchronizationLockException.
		return new(_object, _lock.EnterWrite());
	}
	/// <summary>
	/// Выполнить действие в режиме записи.
	/// </summary>
	public void ExecuteInWriteMode(Action<T> func)
	{
		using (_lock.EnterWrite())
		{
			func.Invoke(_object);
		}
	}
	/// <summary>
	/// Выполнить действие в режиме записи.
	/// </summary>
	public TRes? ExecuteInWriteMode<TRes>(Func<T, TRes?> func)
	{
		using (_lock.EnterWrite())
		{
			return func.Invoke(_object);
		}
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
			// The lock is released only here. Object is still reachable afterwards but no longer
			// guarded.
			_lockToken.Dispose();
		}
	}
}
