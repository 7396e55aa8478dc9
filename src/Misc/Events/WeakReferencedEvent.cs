namespace SOLVOFEN.NetExtension.Misc.Events;

/// <summary>
/// Holds each handler's target by a WeakReference only, so the event never keeps a listener
/// alive; a handler whose target was collected is dropped on the next Raise.
/// </summary>
public class WeakReferencedEvent<TEventArgs> : IEventRaiseable<TEventArgs>
{
    private readonly List<Subscription> _subscriptions = [];

    public bool HasSubscribers => _subscriptions.Count > 0;

    public void Add(EventHandler<TEventArgs> eh) => Subscribe(eh, (s, sender, e) => s.Call(sender, e));

    public void AddAction(EventHandler eh) =>
        Subscribe(eh, (s, sender, e) => s.Call(sender, (object?)e as EventArgs ?? EventArgs.Empty));

    /// <summary>
    /// Throws ArgumentException for a lambda with a closure, whose target nothing else holds.
    /// </summary>
    public void AddAction(Action eh)
    {
        var forwarder = ActionForwarder.GetForwarder(eh.Method);
        Subscribe(eh, (s, _, _) => forwarder(s.Target));
    }

    public void Remove(EventHandler<TEventArgs> eh) => Unsubscribe(eh);

    public void RemoveAction(EventHandler eh) => Unsubscribe(eh);

    public void RemoveAction(Action eh) => Unsubscribe(eh);

    public void Remove(object instance)
    {
        _subscriptions.RemoveAll(s => ReferenceEquals(s.Target.Target, instance));
    }

    /// <summary>
    /// Runs over a copy, so a handler may add or remove handlers while it runs.
    /// </summary>
    public void Raise(object sender, TEventArgs e)
    {
        foreach (var subscription in _subscriptions.ToArray())
        {
            if (subscription.Raise(sender, e))
            {
                _subscriptions.Remove(subscription);
            }
        }
    }

    private void Subscribe(Delegate eh, Func<Subscription, object, TEventArgs, bool> raise)
    {
        _subscriptions.Add(new Subscription(eh, raise));
    }

    private void Unsubscribe(Delegate eh)
    {
        _subscriptions.RemoveAll(s => ReferenceEquals(s.Target.Target, eh.Target) && s.Method == eh.Method);
    }

    /// <summary>
    /// Keeps the handler's method and a weak reference to its target, never the delegate itself.
    /// </summary>
    private sealed class Subscription(Delegate eh, Func<Subscription, object, TEventArgs, bool> raise)
    {
        public WeakReference Target { get; } = new(eh.Target);

        public MethodInfo Method { get; } = eh.Method;

        /// <summary>
        /// Returns true when the target was collected, so the caller drops the handler.
        /// </summary>
        public bool Raise(object sender, TEventArgs e) => raise(this, sender, e);

        public bool Call(params object?[] args)
        {
            var target = Target.Target;
            if (target is null && !Method.IsStatic)
            {
                return true;
            }

            Method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
            return false;
        }
    }
}
