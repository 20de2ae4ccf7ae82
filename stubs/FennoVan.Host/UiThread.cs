// Host stand-in for the phone's OS and MAUI's platform layer: the phone's one UI thread with its
// message queue and timers, serving MAUI's dispatcher, MainThread and await continuations.
using Microsoft.Maui.Dispatching;

namespace FennoVanHost;

public sealed class UiThread : IDispatcher, IDispatcherProvider
{
    readonly object gate = new();
    readonly Queue<Action> ready = new();
    readonly PriorityQueue<Action, (DateTime Due, long Order)> delayed = new();
    readonly Thread thread;
    long order;
    bool working, busy;
    DateTime lastWork = DateTime.UtcNow;
    readonly Dictionary<object, int> running = [];

    /// <summary>What the async void methods started now run for (a page appearing), so that their end can be awaited.</summary>
    public static readonly AsyncLocal<object> Cause = new();

    /// <summary>Asked on the UI thread after each piece of work: whether the user still waits for the app.</summary>
    public Func<bool> Busy;

    public UiThread()
    {
        thread = new Thread(Loop) { IsBackground = true, Name = "phone UI thread" };
        thread.Start();
    }

    /// <summary>Starts a UI thread and makes it MAUI's dispatcher and MainThread's main thread.</summary>
    public static UiThread Install()
    {
        var ui = new UiThread();
        DispatcherProvider.SetCurrent(ui);
        typeof(MainThread).GetMethod("SetCustomImplementation", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic)
            .Invoke(null, [(Func<bool>)(() => ui.IsCurrent), (Action<Action>)(action => ui.Dispatch(action))]);
        return ui;
    }

    public bool IsCurrent => Thread.CurrentThread == thread;
    public bool IsDispatchRequired => !IsCurrent;
    public IDispatcher GetForCurrentThread() => IsCurrent ? this : null;
    public IDispatcherTimer CreateTimer() => new Timer(this);

    public bool Dispatch(Action action)
    {
        lock (gate) { ready.Enqueue(action); Monitor.Pulse(gate); }
        return true;
    }

    public bool DispatchDelayed(TimeSpan delay, Action action)
    {
        lock (gate) { delayed.Enqueue(action, (DateTime.UtcNow + delay, order++)); Monitor.Pulse(gate); }
        return true;
    }

    /// <summary>Runs work on the UI thread and waits for it; an exception is reported, not thrown.</summary>
    public void Invoke(Action action)
    {
        using var done = new ManualResetEventSlim();
        Dispatch(() =>
        {
            try { action(); }
            catch (Exception ex) { Phone.Report("host", ex); }
            finally { done.Set(); }
        });
        done.Wait();
    }

    /// <summary>Whether async void methods started for the cause (see Cause) are still running.</summary>
    public bool IsRunning(object cause)
    {
        lock (gate) return cause != null && running.ContainsKey(cause);
    }

    void Count(int change)
    {
        if (Cause.Value is not object cause)
            return;
        lock (gate)
        {
            int count = running.GetValueOrDefault(cause) + change;
            if (count > 0) running[cause] = count;
            else running.Remove(cause);
        }
    }

    /// <summary>Waits until the app has settled (not busy, then the queue quiet for a while; an app that
    /// keeps polling gets restMs), or the limit passes.</summary>
    public void WaitIdle(int quietMs = 150, int restMs = 2000, int limitMs = 15000)
    {
        var limit = DateTime.UtcNow.AddMilliseconds(limitMs);
        var rest = DateTime.MaxValue;
        while (DateTime.UtcNow < limit)
        {
            lock (gate)
            {
                var now = DateTime.UtcNow;
                if (busy)
                    rest = DateTime.MaxValue;
                else if (rest == DateTime.MaxValue)
                    rest = now.AddMilliseconds(restMs);
                else if (now >= rest || ready.Count == 0 && !working && (now - lastWork).TotalMilliseconds >= quietMs)
                    return;
            }
            Thread.Sleep(10);
        }
    }

    void Loop()
    {
        SynchronizationContext.SetSynchronizationContext(new Context(this));
        while (true)
        {
            Action next;
            lock (gate)
            {
                while (true)
                {
                    var now = DateTime.UtcNow;
                    while (delayed.TryPeek(out var due, out var key) && key.Due <= now)
                        ready.Enqueue(delayed.Dequeue());
                    if (ready.TryDequeue(out next))
                        break;
                    working = false;
                    if (delayed.TryPeek(out _, out var first))
                        Monitor.Wait(gate, TimeSpan.FromMilliseconds(Math.Max(1, (first.Due - now).TotalMilliseconds)));
                    else
                        Monitor.Wait(gate);
                }
                working = true;
            }
            try { next(); }
            catch (Exception ex) { Phone.Report("unhandled exception on the UI thread", ex); }
            bool waiting = false;
            try { waiting = Busy?.Invoke() == true; }
            catch (Exception ex) { Phone.Report("host", ex); }
            lock (gate) { lastWork = DateTime.UtcNow; busy = waiting; }
        }
    }

    sealed class Context(UiThread ui) : SynchronizationContext
    {
        public override void Post(SendOrPostCallback callback, object state) => ui.Dispatch(() => callback(state));

        public override void Send(SendOrPostCallback callback, object state)
        {
            if (ui.IsCurrent) callback(state);
            else ui.Invoke(() => callback(state));
        }

        public override SynchronizationContext CreateCopy() => this;

        // An async void method starts and ends (its awaits run on the UI thread meanwhile).
        public override void OperationStarted() => ui.Count(1);
        public override void OperationCompleted() => ui.Count(-1);
    }

    sealed class Timer(UiThread ui) : IDispatcherTimer
    {
        int generation;

        public TimeSpan Interval { get; set; }
        public bool IsRepeating { get; set; } = true;
        public bool IsRunning { get; private set; }
        public event EventHandler Tick;

        public void Start()
        {
            if (IsRunning)
                return;
            IsRunning = true;
            Schedule(++generation);
        }

        public void Stop()
        {
            IsRunning = false;
            generation++;
        }

        void Schedule(int run) => ui.DispatchDelayed(Interval, () =>
        {
            if (run != generation)
                return;
            if (!IsRepeating)
                IsRunning = false;
            Tick?.Invoke(this, EventArgs.Empty);
            if (IsRunning && run == generation)
                Schedule(run);
        });
    }
}
