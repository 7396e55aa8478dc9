/*
 * Tests for LockToken, the lockable bags, the two reader-writer locks and their bags, and
 * DisposableObject. EntersOnOtherThread probes exclusion across threads: it tries to enter on a
 * new thread and reports whether a non-null token came back. Because that thread disposes the
 * token itself, a probe never leaves the section held. Tests that need a thread parked inside a
 * section coordinate with ManualResetEventSlim: they wait for an entered signal before asserting
 * and set a release signal afterwards.
 */
using SOLVOFEN.NetExtension.Misc;

namespace SOLVOFEN.NetExtension.Tests;

public class LocksTests
{
    /// <summary>
    /// Whether another thread gets the section in time; it leaves it again on that thread.
    /// </summary>
    private static bool EntersOnOtherThread(Func<IDisposable?> enter)
    {
        // Written on the worker thread and read only after Join, which makes the write visible
        // here.
        var entered = false;
        var thread = new Thread(() =>
        {
            using var token = enter();
            // A try-enter that times out yields null, which maps to false; the using then has
            // nothing to dispose.
            entered = token is not null;
        });
        thread.Start();
        thread.Join();
        return entered;
    }

    [Fact]
    public void Lock_token_and_lockable_bags_hold_a_section_exclusively()
    {
        var gate = new object();
        using (LockToken.Lock(gate))
        {
            // The probe contends from a different thread and must time out after 50 ms while this
            // thread still holds gate.
            Assert.False(EntersOnOtherThread(() => LockToken.TryLock(gate, TimeSpan.FromMilliseconds(50))));
        }

        // Once the using block has released gate, the same probe succeeds.
        Assert.True(EntersOnOtherThread(() => LockToken.TryLock(gate, TimeSpan.FromSeconds(5))));

        var bag = new LockableBag<List<int>>([1]);
        bag.Execute(list => list.Add(2));
        // Execute returns the function's result, here the count after the earlier Add.
        Assert.Equal(2, bag.Execute(list => list.Count));
        using (var entered = bag.Enter())
        {
            Assert.Equal([1, 2], entered.Object);
        }

        // The Default bag starts with a newly constructed object, so the list is empty.
        Assert.Empty(new LockableBagDefault<List<int>>().Execute(list => list));
    }

    [Fact]
    public void Lockable_bag_blocks_other_threads_until_its_token_is_disposed()
    {
        var bag = new LockableBag<int>(1);
        var token = bag.Enter();
        var result = 0;
        var other = new Thread(() => result = bag.Execute(value => value + 1));
        other.Start();
        // Join(100) returning false shows the other thread is still blocked in Execute while the
        // token is held. Disposing the token lets that thread finish, reading 1 and producing 2.
        Assert.False(other.Join(100));
        token.Dispose();
        Assert.True(other.Join(5000));
        Assert.Equal(2, result);
    }

    [Fact]
    public void Reader_writer_lock_shares_reads_and_excludes_writes()
    {
        var rwLock = new ReaderWriterLockLite("test");
        using (rwLock.EnterRead())
        {
            // Reads are shared, so a second reader gets in, but a writer times out while this read
            // is held.
            Assert.True(EntersOnOtherThread(() => rwLock.TryEnterRead(1000)));
            Assert.False(EntersOnOtherThread(() => rwLock.TryEnterWrite(50)));
        }

        using (rwLock.EnterWrite())
        {
            // While a write is held, readers and writers on other threads are both shut out.
            Assert.False(EntersOnOtherThread(() => rwLock.TryEnterRead(50)));
            Assert.False(EntersOnOtherThread(() => rwLock.TryEnterWrite(50)));
        }

        Assert.True(EntersOnOtherThread(() => rwLock.TryEnterWrite(1000)));
        // The name given to the constructor is what ToString returns.
        Assert.Equal("test", rwLock.ToString());
    }

    [Fact]
    public void Write_while_reading_is_allowed_by_Ex_and_refused_by_Lite()
    {
        var lite = new ReaderWriterLockLite();
        using (lite.EnterRead())
        {
            // Lite refuses a write on a thread that already holds a read, and throws instead of
            // waiting.
            Assert.Throws<SynchronizationLockException>(() => lite.EnterWrite());
        }

        // With the read released, a write is granted normally.
        using (lite.EnterWrite())
        {
        }

        using var ex = new ReaderWriterLockEx();
        // Ex lets the same thread take a write while it holds a read; reads from other threads are
        // then excluded.
        using (ex.EnterRead())
        using (ex.EnterWrite())
        {
            Assert.False(EntersOnOtherThread(() => ex.TryEnterRead(50)));
        }

        Assert.True(EntersOnOtherThread(() => ex.TryEnterWrite(1000)));

        // Another reader leaving wakes a writer that holds a read of its own.
        using (ex.EnterRead())
        {
            using var otherEntered = new ManualResetEventSlim();
            // The other reader keeps its read for 100 ms after signalling, so this thread's write
            // has to wait for that read to end, not for its own.
            var otherRead = new Thread(() => { using (ex.EnterRead()) { otherEntered.Set(); Thread.Sleep(100); } });
            otherRead.Start();
            otherEntered.Wait();
            // The 2000 ms timeout is well above the other read's 100 ms, so getting the write
            // shows that the departing reader woke the waiting writer.
            using var write = ex.TryEnterWrite(2000);
            Assert.NotNull(write);
            otherRead.Join();
        }
    }

    [Fact]
    public void Reader_writer_lockable_bags_guard_their_object()
    {
        var bag = new ReaderWriterLockableBag<List<int>>([1]);
        bag.ExecuteInWriteMode(list => list.Add(2));
        Assert.Equal(2, bag.ExecuteInReadMode(list => list.Count));
        bag.ExecuteInReadMode(list => Assert.Equal([1, 2], list));
        Assert.Equal(3, bag.ExecuteInWriteMode(list => list.Sum()));
        using (var read = bag.EnterRead())
        {
            Assert.Equal([1, 2], read.Object);
            // In this bag, asking for a write while the same thread holds a read throws.
            Assert.Throws<SynchronizationLockException>(() => bag.EnterWrite());
        }

        using (var write = bag.EnterWrite())
        {
            write.Object.Add(3);
        }

        // The ! only silences nullability; the default bag's object is an empty list.
        Assert.Empty(new ReaderWriterLockableBagDefault<List<int>>().ExecuteInReadMode(list => list)!);

        using var exBag = new ReaderWriterLockableBagEx<List<int>>([1]);
        using (var read = exBag.EnterRead())
        using (var write = exBag.EnterWrite())
        {
            // The Ex bag allows a write nested inside a read on one thread, so the list gains 2
            // (count 1 plus 1).
            write.Object.Add(read.Object.Count + 1);
        }

        exBag.ExecuteInReadMode(list => Assert.Equal([1, 2], list));
        Assert.Equal(2, exBag.ExecuteInReadMode(list => list.Count));
    }

    [Fact]
    public void Disposable_object_disposes_once_and_guards_use_after()
    {
        var resource = new Resource();
        Assert.Equal(4, resource.Run(() => 4));
        resource.Use();
        resource.Dispose();
        // The second Dispose must not call the override again, so DisposeCalls stays 1.
        resource.Dispose();

        Assert.True(resource.IsDisposed);
        Assert.Equal(1, resource.DisposeCalls);
        // After disposal, CheckIsNotDisposed inside Use throws ObjectDisposedException.
        Assert.Throws<ObjectDisposedException>(resource.Use);
    }

    [Fact]
    public void Dispose_lock_times_out_while_held_elsewhere()
    {
        var resource = new Resource();
        using var entered = new ManualResetEventSlim();
        using var release = new ManualResetEventSlim();
        var holder = Task.Run(() => resource.Run(() => { entered.Set(); release.Wait(); return 0; }));
        entered.Wait();
        // While the holder task is parked inside the dispose lock, a Run with a 50 ms timeout
        // throws TimeoutException rather than waiting.
        Assert.Throws<TimeoutException>(() => resource.Run(() => 1, timeout: 50));
        release.Set();
        // The holder is released and awaited first, so Dispose runs with the lock free.
        holder.Wait();
        resource.Dispose();
        Assert.Equal(1, resource.DisposeCalls);
    }

    /// <summary>
    /// A minimal subclass that exposes the base's protected dispose-lock helpers. Its Dispose(bool)
    /// override only counts calls, so tests can see how often the base invokes it.
    /// </summary>
    private sealed class Resource : DisposableObject
    {
        public int DisposeCalls { get; private set; }

        public void Use() => ExecuteInDisposeLock(CheckIsNotDisposed);

        /// <summary>
        /// With the default Timeout.Infinite, Run waits as long as needed; passing milliseconds
        /// bounds the wait.
        /// </summary>
        public int Run(Func<int> func, int timeout = Timeout.Infinite) => ExecuteInDisposeLock(func, timeout);

        protected override void Dispose(bool disposing) => DisposeCalls++;
    }
}
