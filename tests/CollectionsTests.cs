/*
 * Exercises DeferrableObservableCollection, which keeps added items pending until a commit moves
 * them into the visible list. It also covers ObservableCollectionEx seen through its observable
 * interfaces, and EnumeratedArray, which holds one value per member of an enum. The deferrable
 * tests trace the exact order of property, count and collection events and how the implicit commit
 * policy behaves inside and outside a commit session. The EnumeratedArray tests use Slot, with
 * values 1, 2 and 4, and Far, with values 0, 1000 and 2000, so that closely and widely spaced keys
 * are both tried.
 */
using System.Collections.Specialized;
using SOLVOFEN.NetExtension.Misc;

namespace SOLVOFEN.NetExtension.Tests;

public class CollectionsTests
{
    [Fact]
    public void Deferrable_collection_shows_added_items_after_one_commit()
    {
        var collection = new DeferrableObservableCollection<int>();
        var changes = new List<NotifyCollectionChangedEventArgs>();
        collection.CollectionChanged += (_, e) => changes.Add(e);
        collection.Add(1);
        collection.Add(2);
        // Added items stay pending: the visible list is empty and no CollectionChanged fires until
        // CommitPending.
        Assert.Empty(collection);
        Assert.Equal(2, collection.PendingCount);
        Assert.Empty(changes);

        collection.CommitPending();

        Assert.Equal<int>([1, 2], collection);
        // Both pending items arrive in a single Add event starting at index 0, not in one event
        // per item.
        var added = Assert.Single(changes);
        Assert.Equal(NotifyCollectionChangedAction.Add, added.Action);
        Assert.Equal([1, 2], added.NewItems!.Cast<int>());
        Assert.Equal(0, added.NewStartingIndex);
    }

    [Fact]
    public void Deferrable_collection_removes_after_committing_pending_items()
    {
        var collection = new DeferrableObservableCollection<string> { "a" };
        collection.CommitPending();
        collection.Add("b");
        collection.Add("c");
        var changes = new List<(NotifyCollectionChangedAction, int)>();
        // Records each change's start index, the new one for Add and the old one for Remove, to
        // show where items land.
        collection.CollectionChanged += (_, e) => changes.Add((e.Action, e.Action == NotifyCollectionChangedAction.Add ? e.NewStartingIndex : e.OldStartingIndex));

        // c is still pending, so removing it first commits b and c at index 1 and then removes c
        // at index 2, matching the first two recorded events.
        Assert.True(collection.Remove("c"));
        // x is absent, so Remove returns false and raises nothing; nothing is left pending by then
        // to commit.
        Assert.False(collection.Remove("x"));
        collection.RemoveAt(0);

        Assert.Equal<string>(["b"], collection);
        Assert.Equal([(NotifyCollectionChangedAction.Add, 1), (NotifyCollectionChangedAction.Remove, 2), (NotifyCollectionChangedAction.Remove, 0)], changes);
    }

    [Fact]
    public void Prohibited_policy_refuses_implicit_commits_outside_a_session()
    {
        var collection = new DeferrableObservableCollection<int> { ImplicitCommitPolicy = DeferrableObservableCollectionImplicitCommitPolicy.Prohibited };
        // Under Prohibited, Remove with nothing pending just returns false, but once an item is
        // pending, Remove and Clear throw because they would need an implicit commit.
        Assert.False(collection.Remove(1));
        collection.Add(1);
        Assert.Throws<InvalidOperationException>(() => collection.Remove(1));
        Assert.Throws<InvalidOperationException>(() => collection.Clear());
        // Inside a StartCommit session, the same Remove is allowed and succeeds.
        using (collection.StartCommit())
        {
            Assert.True(collection.Remove(1));
        }

        collection.Add(2);
        collection.CommitPending();
        Assert.Equal<int>([2], collection);

        // Sessions opened and closed on many threads at once leave no session open.
        void OpenAndClose() { for (var i = 0; i < 1_000_000; i++) using (collection.StartCommit()) Thread.SpinWait(1); }
        // Two threads each open and close a million sessions at once. Afterwards a Remove with an
        // item pending must throw again, which it would not if the sessions were left counted as
        // open.
        Thread[] threads = [new(OpenAndClose), new(OpenAndClose)];
        Array.ForEach(threads, thread => thread.Start());
        Array.ForEach(threads, thread => thread.Join());
        collection.Add(3);
        collection.CommitPending();
        collection.Add(4);
        Assert.Throws<InvalidOperationException>(() => collection.Remove(3));
    }

    [Fact]
    public void Deferrable_collection_indexes_both_lists_and_raises_its_events()
    {
        var collection = new DeferrableObservableCollection<int>();
        var events = new List<string>();
        collection.PropertyChanged += (_, e) => events.Add(e.PropertyName!);
        collection.CountChanged += (_, _) => events.Add("CountChanged");
        collection.PendingCountChanged += (_, _) => events.Add("PendingCountChanged");
        collection.BeforeCollectionChanged += (_, _) => events.Add("Before");
        collection.CollectionChanged += (_, _) => events.Add("Changed");
        collection.AfterCollectionChanged += (_, _) => events.Add("After");
        collection.CommitPendingExecuted += (_, _) => events.Add("Committed");

        collection.Add(1);
        collection.CommitPending();
        collection.Add(2);
        // collection[0] reads the committed 1, GetItem(1) reads the pending 2, and GetTotalCount
        // counts both lists, giving 2.
        Assert.Equal((1, 2, 2), (collection[0], collection.GetItem(1), collection.GetTotalCount()));
        Assert.Equal("Committed: 1, Pending: 1, Total: 2", collection.ToString());
        // Expected order: the first Add raises the pending count events. The commit then raises
        // Count, Item[] and CountChanged, sets the pending count back to zero, and raises Before,
        // Changed, After and Committed. The second Add raises the pending count events again.
        Assert.Equal(
            ["PendingCount", "PendingCountChanged", "Count", "Item[]", "CountChanged", "PendingCount", "PendingCountChanged",
             "Before", "Changed", "After", "Committed", "PendingCount", "PendingCountChanged"],
            events);

        events.Clear();
        collection.CommitPending();
        collection.Clear();
        Assert.Equal((0, 0), (collection.Count, collection.PendingCount));
        Assert.Contains("Committed", events);
        // Committing the pending 2 raises one CollectionChanged and the Clear raises a second.
        Assert.Equal(2, events.Count(e => e == "Changed"));
        events.Clear();
        collection.CommitPending();
        collection.Clear();
        // With both lists empty, CommitPending still raises Committed, while Clear raises nothing
        // at all.
        Assert.Equal(["Committed"], events);
    }

    [Fact]
    public void Observable_collection_is_seen_through_its_interfaces()
    {
        var list = new ObservableCollectionEx<string>(["a"]);
        // Covariance on the read-only interface lets the string list be viewed as holding objects,
        // and its events still reach this handler.
        IReadOnlyObservableCollection<object> readOnly = list;
        IObservableCollection<string> writable = list;
        var actions = new List<NotifyCollectionChangedAction>();
        readOnly.CollectionChanged += (_, e) => actions.Add(e.Action);

        writable.Add("b");
        writable.Remove("a");

        Assert.Equal(["b"], readOnly);
        Assert.Equal([NotifyCollectionChangedAction.Add, NotifyCollectionChangedAction.Remove], actions);
    }

    [Fact]
    public void Enumerated_array_stores_a_value_per_key()
    {
        var array = new EnumeratedArray<Slot, int>(k => (int)k * 10);
        // The initializer gives each key ten times its value, so A=1, B=2 and C=4 yield 10, 20 and
        // 40, in key order.
        Assert.Equal([10, 20, 40], array);
        array[Slot.B] = 7;
        Assert.Equal(7, array[Slot.B]);
        // ResetToDefaults brings back the initializer's values, so B returns from 7 to 20.
        array.ResetToDefaults();
        Assert.Equal([10, 20, 40], array);
        // SetFrom changes only the keys it is given; A and B keep 10 and 20.
        array.SetFrom([new(Slot.C, 1)]);
        Assert.Equal([10, 20, 1], array);
        array.SetAll(3);
        Assert.Equal([3, 3, 3], array);

        // The copy takes the source array's values 1, 2 and 4, not the initializer of its own.
        var copy = new EnumeratedArray<Slot, int>(new EnumeratedArray<Slot, int>(k => (int)k));
        Assert.Equal([1, 2, 4], copy);

        IEnumeratedArray untyped = copy;
        // The untyped interface indexes by an object key and reports int as its ValueType.
        untyped[Slot.A] = 9;
        Assert.Equal((typeof(int), 9), (untyped.ValueType, untyped[Slot.A]));
        Assert.Equal([Slot.A, Slot.B, Slot.C], untyped.GetKeys().Cast<Slot>());

        IReadOnlyDictionary<Slot, int> dictionary = copy;
        Assert.True(dictionary.TryGetValue(Slot.C, out var c));
        Assert.Equal(4, c);
        Assert.Equal([9, 2, 4], dictionary.Values);
        Assert.Equal([Slot.A, Slot.B, Slot.C], dictionary.Keys);
        Assert.Equal(new KeyValuePair<Slot, int>(Slot.B, 2), dictionary.ElementAt(1));
    }

    [Fact]
    public void Enumerated_array_keeps_sparse_keys_in_a_dictionary()
    {
        Assert.Equal(4, new EnumeratedArray<Slot, string>().Count);
        var far = new EnumeratedArray<Far, string>();
        Assert.Equal(3, far.Count);
        // Without an initializer, every string value starts null, even with keys 1000 apart.
        Assert.All<string>(far, Assert.Null);
        far.SetAll("z");
        Assert.Equal(["z", "z", "z"], far);
        far[Far.Y] = "y";
        far.ResetToDefaults();
        Assert.All<string>(far, Assert.Null);

        var initialized = new EnumeratedArray<Far, int>(k => (int)k + 1);
        // Each value is its key plus one: 0+1, 1000+1 and 2000+1.
        Assert.Equal([1, 1001, 2001], initialized);
        initialized.SetFrom([new(Far.Z, 5)]);
        Assert.Equal([1, 1001, 5], initialized);

        // Two functions are passed here, the first dividing each key by 1000 and the second
        // returning 0. The array still has three values, all 0 until Z is set.
        var compact = new EnumeratedArray<Far, int>(k => (int)k / 1000, k => 0);
        Assert.Equal(3, compact.Count);
        compact[Far.Z] = 2;
        Assert.Equal([0, 0, 2], compact);
    }

    [Fact]
    public void Enumerated_array_without_initializer_resets_to_default()
    {
        var array = new EnumeratedArray<Slot, int>();
        // Without an initializer, int values start at 0 and ResetToDefaults returns them to 0.
        Assert.Equal([0, 0, 0], array);
        array[Slot.C] = 5;
        array.ResetToDefaults();
        Assert.Equal([0, 0, 0], array);
    }

    private enum Slot { A = 1, B = 2, C = 4 }

    private enum Far { X = 0, Y = 1000, Z = 2000 }
}
