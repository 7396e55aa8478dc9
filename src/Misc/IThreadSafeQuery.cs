/*
 * Runs a caller's function or action against a read-only collection of T and returns the
 * function's result.
 */
namespace SOLVOFEN.NetExtension.Misc;

public interface IThreadSafeQuery<out T> 
{
    public TResult Execute<TResult>(Func<IReadOnlyCollection<T>, TResult> func);
    public void Execute(Action<IReadOnlyCollection<T>> handler);
}
