/*
 * Keeps EventHandler subscriptions in a WeakReferencedEvent<EventArgs> created on the first Add.
 * Add, Remove and Raise all run under one lock, and null handlers are ignored. Remove and Raise do
 * nothing before the first Add.
 */
#nullable disable
namespace SOLVOFEN.NetExtension.Misc.Events;

public class WeakReferencedEventBag
{
    private readonly object _lock = new();
    private WeakReferencedEvent<EventArgs> _event;

    public void Add(EventHandler value)
    {
        if (value == null)
        {
            return;
        }

        lock (_lock)
        {
            _event ??= new WeakReferencedEvent<EventArgs>();
            _event.AddAction(value);
        }
    }

    public void Remove(EventHandler value)
    {
        if (value == null)
        {
            return;
        }

        lock (_lock)
        {
            _event?.RemoveAction(value);
        }
    }

    public void Raise(object sender, EventArgs args)
    {
        lock (_lock)
        {
            // Raising under the lock makes another thread's Add or Remove wait until the handlers
            // return.
            _event?.Raise(sender, args);
        }
    }
}
