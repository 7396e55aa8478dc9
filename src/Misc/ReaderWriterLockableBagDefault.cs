namespace SOLVOFEN.NetExtension.Misc;

/// <summary> 
/// Взаимоблокировочный пакет с конструктором по умолчанию.
/// Позволяет работать через конструкцию using как с ObjectLockEx.
/// </summary>
public class ReaderWriterLockableBagDefault<T> : ReaderWriterLockableBag<T> where T : new()
{
	/// <summary>
	/// The guarded object comes from T's parameterless constructor.
	/// </summary>
	public ReaderWriterLockableBagDefault() : base(new()) { }
}
