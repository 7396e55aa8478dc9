/*
 * Tests the weak event types: WeakReferencedEventBag in plain and string-typed forms, and
 * WeakReferencedEvent with handlers, actions and static methods. A shared Listener records each
 * call as a sender and argument pair. Its OnRaised callback runs inside OnText, so a handler can
 * change the subscriptions during a raise. Static handlers have no instance to record on, so they
 * bump the shared _staticCalls counter instead.
 */
using System.Runtime.CompilerServices;
using SOLVOFEN.NetExtension.Misc.Events;

namespace SOLVOFEN.NetExtension.Tests;

public class EventsTests
{
    /// <summary>
    /// Shared by every test, so each test that reads it sets it to zero before raising.
    /// </summary>
    private static int _staticCalls;

    [Fact]
    public void Weak_event_bags_run_handlers_until_removed()
    {
        var bag = new WeakReferencedEventBag();
        var typed = new WeakReferencedEventBag<string>();
        var first = new Listener();
        var second = new Listener();
        bag.Add(first.OnEvent);
        bag.Add(second.OnEvent);
        typed.Add(first.OnText);
        typed.Add(second.OnText);

        bag.Raise(this, EventArgs.Empty);
        typed.Raise(this, "hello");
        bag.Remove(first.OnEvent);
        typed.Remove(second.OnText);
        bag.Raise(this, EventArgs.Empty);
        typed.Raise(this, "again");

        // first was removed only from the plain bag and second only from the typed bag, so first
        // misses the second plain raise and second misses "again".
        Assert.Equal([(this, EventArgs.Empty), (this, "hello"), (this, "again")], first.Calls);
        Assert.Equal([(this, EventArgs.Empty), (this, "hello"), (this, EventArgs.Empty)], second.Calls);
    }

    [Fact]
    public void Weak_event_drops_a_collected_listener()
    {
        var bag = new WeakReferencedEventBag<string>();
        var weakEvent = new WeakReferencedEvent<string>();
        // Only a WeakReference comes back, and NoInlining keeps the listener local inside the
        // helper's own frame, so nothing here holds it strongly.
        var listener = AddDroppedListener(bag, weakEvent);
        GC.Collect();
        GC.WaitForPendingFinalizers();
        // Collecting, waiting for finalizers and collecting again lets anything freed by
        // finalizers be reclaimed too.
        GC.Collect();

        Assert.False(listener.IsAlive);
        // The dead subscription still counts until a Raise finds its target gone and drops it.
        Assert.True(weakEvent.HasSubscribers);
        bag.Raise(this, "x");
        weakEvent.Raise(this, "x");
        Assert.False(weakEvent.HasSubscribers);
    }

    [Fact]
    public void Weak_event_runs_static_methods_and_actions()
    {
        var weakEvent = new WeakReferencedEvent<string>();
        var listener = new Listener();
        _staticCalls = 0;
        weakEvent.Add(OnStatic);
        weakEvent.AddAction(listener.OnAction);
        weakEvent.AddAction(listener.OnEvent);

        weakEvent.Raise(this, "text");

        Assert.Equal(1, _staticCalls);
        // The Action records the listener itself as sender. The EventHandler action receives
        // EventArgs.Empty, because the string argument is not an EventArgs.
        Assert.Equal([(listener, "action"), (this, EventArgs.Empty)], listener.Calls);
        // A lambda capturing listener has a closure as its target, which nothing else holds, so
        // AddAction refuses it.
        Assert.Throws<ArgumentException>(() => weakEvent.AddAction(() => listener.OnAction()));
    }

    [Fact]
    public void Weak_event_removes_by_handler_or_instance()
    {
        var weakEvent = new WeakReferencedEvent<string>();
        var listener = new Listener();
        var other = new Listener();
        weakEvent.Add(listener.OnText);
        weakEvent.AddAction(listener.OnAction);
        weakEvent.AddAction(other.OnAction);
        weakEvent.Add(OnStatic);
        weakEvent.RemoveAction(other.OnAction);
        // OnStatic has no target, so it is matched by its null target and its method.
        weakEvent.Remove(OnStatic);
        // Removing by instance drops every handler whose target is listener, here both OnText and
        // OnAction.
        weakEvent.Remove(listener);
        _staticCalls = 0;

        weakEvent.Raise(this, "x");

        Assert.Empty(listener.Calls);
        Assert.Empty(other.Calls);
        Assert.Equal(0, _staticCalls);
        Assert.False(weakEvent.HasSubscribers);
    }

    [Fact]
    public void Weak_event_handler_may_change_the_handlers_while_raised()
    {
        var weakEvent = new WeakReferencedEvent<string>();
        var listener = new Listener();
        var late = new Listener();
        listener.OnRaised = () =>
        {
            weakEvent.Remove(listener.OnText);
            weakEvent.Add(late.OnText);
        };
        weakEvent.Add(listener.OnText);

        weakEvent.Raise(this, "first");
        weakEvent.Raise(this, "second");

        Assert.Equal([(this, "first")], listener.Calls);
        // The first raise runs over a copy, so listener removes itself and adds late without late
        // being called then; the second raise reaches only late.
        Assert.Equal([(this, "second")], late.Calls);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static WeakReference AddDroppedListener(WeakReferencedEventBag<string> bag, WeakReferencedEvent<string> weakEvent)
    {
        var listener = new Listener();
        bag.Add(listener.OnText);
        weakEvent.Add(listener.OnText);
        return new WeakReference(listener);
    }

    private static void OnStatic(object? sender, string e) => _staticCalls++;

    private sealed class Listener
    {
        public List<(object?, object)> Calls { get; } = [];

        public Action? OnRaised { get; set; }

        public void OnEvent(object? sender, EventArgs e) => Calls.Add((sender, e));

        public void OnText(object? sender, string e)
        {
            Calls.Add((sender, e));
            OnRaised?.Invoke();
        }

        public void OnAction() => Calls.Add((this, "action"));
    }
}
