// Stand-in for the phone: the UI thread's dispatcher. Work queued from any thread runs on the one
// thread that installed it, when the screen pumps; a SynchronizationContext posts to it, so awaits
// in app code resume on that thread.
using Microsoft.Maui.Dispatching;

namespace IxdaLix.Stubs.Device;

/// <summary>One queue, run on the thread that created it (the UI thread) by <see cref="RunOne"/>.</summary>
public sealed class UiDispatcher : IDispatcher
{
    readonly object _gate = new();
    readonly Queue<Action> _queue = new();
    readonly AutoResetEvent _signal = new(false);

    public UiDispatcher() => Owner = Thread.CurrentThread;

    public Thread Owner { get; }

    /// <summary>Called with an exception thrown by queued work (app code); the pump goes on.</summary>
    public Action<Exception> UnhandledException { get; set; }

    public bool IsDispatchRequired => Thread.CurrentThread != Owner;

    public bool Dispatch(Action action)
    {
        lock (_gate) _queue.Enqueue(action);
        _signal.Set();
        return true;
    }

    public bool DispatchDelayed(TimeSpan delay, Action action)
    {
        _ = Task.Delay(delay).ContinueWith(_ => Dispatch(action), TaskScheduler.Default);
        return true;
    }

    public IDispatcherTimer CreateTimer() => new UiTimer(this);

    /// <summary>Runs one queued item on the calling (UI) thread; false when the queue is empty.</summary>
    public bool RunOne()
    {
        Action action;
        lock (_gate)
        {
            if (_queue.Count == 0) return false;
            action = _queue.Dequeue();
        }
        try
        {
            action();
        }
        catch (Exception e) when (UnhandledException != null)
        {
            UnhandledException(e);
        }
        return true;
    }

    /// <summary>Blocks until work is queued or the timeout passes.</summary>
    public void WaitForWork(TimeSpan timeout) => _signal.WaitOne(timeout);

    sealed class UiTimer(UiDispatcher dispatcher) : IDispatcherTimer
    {
        Timer _timer;

        public TimeSpan Interval { get; set; }
        public bool IsRepeating { get; set; } = true;
        public bool IsRunning => _timer != null;
        public event EventHandler Tick;

        public void Start()
        {
            if (_timer != null) return;
            var period = IsRepeating ? Interval : Timeout.InfiniteTimeSpan;
            _timer = new Timer(_ => dispatcher.Dispatch(OnTick), null, Interval, period);
        }

        public void Stop()
        {
            _timer?.Dispose();
            _timer = null;
        }

        void OnTick()
        {
            if (_timer == null) return;
            if (!IsRepeating) Stop();
            Tick?.Invoke(this, EventArgs.Empty);
        }
    }
}

/// <summary>Hands out the current phone's dispatcher on every thread (there is one UI thread).</summary>
public sealed class UiDispatcherProvider : IDispatcherProvider
{
    public static readonly UiDispatcherProvider Instance = new();

    public IDispatcher GetForCurrentThread() => Phone.Current?.Dispatcher;
}

/// <summary>Posts continuations to the UI dispatcher and counts running async void methods.</summary>
public sealed class UiSynchronizationContext(UiDispatcher dispatcher) : SynchronizationContext
{
    int _operations;

    /// <summary>Async void methods started on the UI thread and not finished yet.</summary>
    public int Operations => Volatile.Read(ref _operations);

    public override void Post(SendOrPostCallback d, object state) => dispatcher.Dispatch(() => d(state));

    public override void Send(SendOrPostCallback d, object state)
    {
        if (!dispatcher.IsDispatchRequired)
        {
            d(state);
            return;
        }
        using var done = new ManualResetEventSlim();
        dispatcher.Dispatch(() => { try { d(state); } finally { done.Set(); } });
        done.Wait();
    }

    public override SynchronizationContext CreateCopy() => this;

    public override void OperationStarted() => Interlocked.Increment(ref _operations);

    public override void OperationCompleted() => Interlocked.Decrement(ref _operations);
}
