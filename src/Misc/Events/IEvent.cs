/*
 * Splits an event abstraction into three interfaces. IEventBase subscribes and unsubscribes Action
 * and EventHandler callbacks, IEvent adds typed handlers, and IEventRaiseable can also raise the
 * event and report whether it has subscribers.
 */
namespace SOLVOFEN.NetExtension.Misc.Events;

public interface IEventBase
{
    void AddAction(Action eh);
    void AddAction(EventHandler eh);

    void Remove(object instance);

    void RemoveAction(EventHandler eh);
    void RemoveAction(Action eh);
}

public interface IEventRaiseable<TEventArgs> : IEvent<TEventArgs>, IEventBase
{
    bool HasSubscribers { get; }
    void Raise(object sender, TEventArgs e);
}

public interface IEvent<TEventArgs> : IEventBase
{
    void Add(EventHandler<TEventArgs> eh);
    void Remove(EventHandler<TEventArgs> eh);
}
