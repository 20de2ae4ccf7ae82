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
    bool working;
    DateTime lastWork = DateTime.UtcNow;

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

    /// <summary>Waits until the queue has been quiet for a while (the app has settled), or the limit passes.</summary>
    public void WaitIdle(int quietMs = 150, int limitMs = 2000)
    {
        var limit = DateTime.UtcNow.AddMilliseconds(limitMs);
        while (DateTime.UtcNow < limit)
        {
            lock (gate)
                if (ready.Count == 0 && !working && (DateTime.UtcNow - lastWork).TotalMilliseconds >= quietMs)
                    return;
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
            lock (gate) lastWork = DateTime.UtcNow;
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
