/*
 * Tests for the thread-safe query extensions, the nested storage context, progress reporting, JSON
 * deserialization through a private constructor, the delegate equality comparer and BaseTypeCast.
 * The query tests run against Snapshot, a minimal IThreadSafeQuery that locks on itself and passes
 * each callback a fresh array copy. That lets a test check with Monitor.IsEntered whether a
 * selector ran inside Execute. Storage is an in-memory IStorageContext, and the nested-context
 * test inspects its raw keys.
 */
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;
using System.Text.Json;
using SOLVOFEN.NetExtension.Misc;

namespace SOLVOFEN.NetExtension.Tests;

public class MiscTests
{
    [Fact]
    public void Thread_safe_query_extensions_run_inside_Execute()
    {
        var query = new Snapshot<string?>("b", null, "a", "bb");
        Assert.Equal(4, query.Count());
        Assert.Equal(2, query.CountOf(x => x?.StartsWith('b') == true));
        Assert.Equal(["b", null, "a", "bb"], query.All());
        // Without a predicate, LastOrDefault returns the final item, "bb".
        Assert.Equal(("b", "bb"), (query.First(), query.LastOrDefault()));
        Assert.Equal(("a", "a"), (query.First(x => x == "a"), query.FirstOrDefault(x => x == "a")));
        Assert.Null(query.LastOrDefault(x => x == "c"));
        Assert.Equal(["b", "bb"], query.Where(x => x?.StartsWith('b') == true));
        Assert.True(query.Any(x => x == "a"));
        Assert.Equal(4, query.Sum(x => x?.Length ?? 0));
        Assert.Equal(4.0, query.Sum(x => (double)(x?.Length ?? 0)));
        Assert.Equal(4m, query.Sum(x => (decimal)(x?.Length ?? 0)));
        Assert.Equal([1, 0, 1, 2], query.Select(x => x?.Length ?? 0));
        // Results that the selector maps to null are dropped, so the null input leaves three
        // results.
        Assert.Equal(["B", "A", "BB"], query.SelectExceptNull(x => x?.ToUpperInvariant()));
        Assert.Equal(["B", "BB"], query.SelectWhere(x => x != "a", x => x?.ToUpperInvariant()));
        // Groups follow first occurrence: "b" gives length 1, null gives 0, and "bb" gives 2, so
        // the keys are 1, 0, 2.
        Assert.Equal([1, 0, 2], query.GroupBy(x => x?.Length ?? 0).Select(g => g.Key));
        // Under the default comparer, null sorts before every string.
        Assert.Equal([null, "a", "b", "bb"], query.OrderBy(x => x));
        var keysOutsideExecute = 0;
        // Each key call adds 1 only when the thread is outside Snapshot's lock. A total of 0 shows
        // that GroupBy and OrderBy evaluate their keys inside Execute, not lazily after it
        // returns.
        query.GroupBy(_ => keysOutsideExecute += Monitor.IsEntered(query) ? 0 : 1);
        query.OrderBy(_ => keysOutsideExecute += Monitor.IsEntered(query) ? 0 : 1);
        Assert.Equal(0, keysOutsideExecute);
    }

    [Fact]
    public void Thread_safe_query_on_an_empty_source()
    {
        var empty = new Snapshot<int>();
        // FirstOrDefault on an empty int source gives 0, while First throws with or without a
        // predicate.
        Assert.Equal((0, 0, false), (empty.FirstOrDefault(), empty.Count(), empty.Any()));
        Assert.Throws<InvalidOperationException>(() => empty.First());
        Assert.Throws<InvalidOperationException>(() => empty.First(x => x > 0));
    }

    [Fact]
    public void Inner_storage_context_scopes_keys_of_its_parent()
    {
        var root = new Storage();
        var form = new InnerStorageContext(root, "Form");
        var grid = new InnerStorageContext(form, "Grid");
        grid.Store("Size", 5);

        // Each context appends its name with a dot, innermost first, so the stored key is
        // Size.Grid.Form.
        Assert.Equal(["Size.Grid.Form"], root.Values.Keys);
        Assert.True(grid.GetValue<int>("Size", out var size));
        Assert.Equal(5, size);
        // The parent looks up its own scoped key, Size.Form, which was never stored.
        Assert.False(form.GetValue<int>("Size", out _));
    }

    [Fact]
    public void Progress_reports_each_step_and_errors()
    {
        var progress = new ProgressInfo();
        var changed = new List<string?>();
        progress.PropertyChanged += (_, e) => changed.Add(e.PropertyName);
        progress.Initialize(3);
        progress.NextStep("load");
        progress.SetStep(3, "done");

        Assert.Equal((3, 3, "done", true, false), (progress.CurrentStep, progress.StepsCount, progress.Message, progress.IsProcessing, progress.IsError));
        // Initialize raises StepsCount, Message and IsProcessing. NextStep and SetStep each raise
        // Message and then CurrentStep.
        Assert.Equal(["StepsCount", "Message", "IsProcessing", "Message", "CurrentStep", "Message", "CurrentStep"], changed);

        progress.Error("failed");
        Assert.Equal(("failed", true), (progress.Message, progress.IsError));
        progress.Initialize(2);
        // Initialize resets the step to 0, the message to empty and the error flag.
        Assert.Equal((0, "", false), (progress.CurrentStep, progress.Message, progress.IsError));
    }

    [Fact]
    public void Json_deserializes_through_a_private_constructor()
    {
        var options = new JsonSerializerOptions { TypeInfoResolver = new PrivateConstructorContractResolver() };
        // The resolver lets the deserializer build Point through its private parameterless
        // constructor.
        var point = JsonSerializer.Deserialize<Point>("""{"X":3}""", options)!;
        Assert.Equal(3, point.X);
        // Without the resolver, deserializing Point throws NotSupportedException.
        Assert.Throws<NotSupportedException>(() => JsonSerializer.Deserialize<Point>("""{"X":3}"""));
        // Types without a private constructor still deserialize as usual under the resolver.
        Assert.Equal("a", JsonSerializer.Deserialize<string>("\"a\"", options));
    }

    [Fact]
    public void Delegate_equality_comparer_serves_sets_and_distinct()
    {
        var ignoreCase = new DelegateEqualityComparer<string>(
            (x, y) => string.Equals(x, y, StringComparison.OrdinalIgnoreCase),
            x => x.ToUpperInvariant().GetHashCode());
        Assert.Equal(2, new HashSet<string>(["a", "A", "b"], ignoreCase).Count);
        Assert.True(((IEqualityComparer)ignoreCase).Equals("x", "X"));

        // No hash delegate is given here; the check below expects the value's own GetHashCode to
        // be used.
        var sameValue = new DelegateEqualityComparer<int>((x, y) => x == y);
        Assert.Equal([1, 2], new[] { 1, 2, 1 }.Distinct(sameValue));
        Assert.Equal(5.GetHashCode(), ((IEqualityComparer)sameValue).GetHashCode(5));
    }

    [Fact]
    public void Base_type_cast_upcasts_every_item()
    {
        IComparable comparable = BaseTypeCast<IComparable>.Do("a");
        Assert.Equal("a", comparable);
        // Null items pass through unchanged.
        Assert.Equal(["a", null, "b"], BaseTypeCast<object>.Enumerate(new[] { "a", null, "b" }));
    }

    /// <summary>
    /// Copies the items on each call, so a callback never sees or alters the backing array. Locking
    /// on this is what the Monitor.IsEntered checks rely on.
    /// </summary>
    private sealed class Snapshot<T>(params T[] items) : IThreadSafeQuery<T>
    {
        public TResult Execute<TResult>(Func<IReadOnlyCollection<T>, TResult> func)
        {
            lock (this)
            {
                return func(items.ToArray());
            }
        }

        /// <summary>
        /// The action overload goes through the function overload with a dummy result, so both run
        /// under the same lock.
        /// </summary>
        public void Execute(Action<IReadOnlyCollection<T>> handler) => Execute(x => { handler(x); return 0; });
    }

    private sealed class Storage : IStorageContext
    {
        public Dictionary<string, object> Values { get; } = [];

        public void Store(string key, object value) => Values[key] = value;

        public bool GetValue<T>(string key, [MaybeNullWhen(false)] out T value)
        {
            var found = Values.TryGetValue(key, out var stored);
            // The cast assumes the stored value is a T; any other type throws
            // InvalidCastException.
            value = found ? (T)stored! : default;
            return found;
        }
    }

    private sealed class Point
    {
        /// <summary>
        /// The only constructor is private, which is what the JSON test needs.
        /// </summary>
        private Point() { }

        public int X { get; set; }
    }
}
