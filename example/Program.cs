using SOLVOFEN.NetExtension;
using SOLVOFEN.NetExtension.Misc;
using SOLVOFEN.NetExtension.Misc.Events;

// An argument guard refusing a bad value.
try
{
    (-5).NotNegative("count");
}
catch (ArgumentOutOfRangeException e)
{
    Console.WriteLine($"Guard: {e.Message}");
}

// A value for each day of the week.
var hours = new EnumeratedArray<DayOfWeek, int>(day => day is DayOfWeek.Saturday or DayOfWeek.Sunday ? 0 : 8);
hours[DayOfWeek.Friday] = 6;
Console.WriteLine($"EnumeratedArray: {string.Join(", ", hours.GetAllPairs().Select(p => $"{p.Key}={p.Value}"))}");

// Items added to a deferrable collection show after one commit.
var collection = new DeferrableObservableCollection<string>();
collection.CollectionChanged += (_, e) => Console.WriteLine($"DeferrableObservableCollection: {e.Action} of {e.NewItems!.Count} items");
collection.Add("first");
collection.Add("second");
Console.WriteLine($"DeferrableObservableCollection before commit: {collection}");
collection.CommitPending();
Console.WriteLine($"DeferrableObservableCollection after commit: {collection}");

// A weak event bag raising to a listener it does not keep alive.
var bag = new WeakReferencedEventBag<string>();
var listener = new Listener();
bag.Add(listener.OnMessage);
bag.Raise(listener, "hello");

// A progress run.
var progress = new ProgressInfo();
progress.PropertyChanged += (_, e) =>
{
    if (e.PropertyName == nameof(ProgressInfo.CurrentStep))
    {
        Console.WriteLine($"ProgressInfo: step {progress.CurrentStep} of {progress.StepsCount}: {progress.Message}");
    }
};
progress.Initialize(2);
progress.NextStep("loading");
progress.NextStep("saving");

internal sealed class Listener
{
    public void OnMessage(object? sender, string message) => Console.WriteLine($"WeakReferencedEventBag: got '{message}'");
}
