/*
 * Generic counterpart for EventHandler<T>. It creates its WeakReferencedEvent<T> lazily, uses one
 * lock for every operation, and ignores null handlers in Add and Remove.
 */
#nullable disable
namespace SOLVOFEN.NetExtension.Misc.Events;

public class WeakReferencedEventBag<T> where T : class
{
    private readonly object _lock = new();
    private WeakReferencedEvent<T> _event;

    public void Add(EventHandler<T> value)
    {
        if (value == null)
        {
            return;
        }

        lock (_lock)
        {
            _event ??= new WeakReferencedEvent<T>();
            // Registration calls Add here, whereas the non-generic bag calls AddAction.
            _event.Add(value);
        }
    }

    public void Remove(EventHandler<T> value)
    {
        if (value == null)
        {
            return;
        }

        lock (_lock)
        {
            _event?.Remove(value);
        }
    }

    public void Raise(object sender, T args)
    {
        lock (_lock)
        {
            // Handlers run while the lock is held, so Add or Remove from another thread blocks
            // until Raise finishes.
            _event?.Raise(sender, args);
        }
    }
}
