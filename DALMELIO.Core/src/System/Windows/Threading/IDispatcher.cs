using System;
using DALMELIO.Core;

namespace System.Windows.Threading
{
    /// <summary>
    /// The work queue of one UI thread: run work on it now (Invoke) or later (BeginInvoke), and
    /// make timers and delayed actions that fire on it.
    /// </summary>
    public interface IDispatcher
    {
        /// <summary>
        /// True on the dispatcher's own thread.
        /// </summary>
        bool CheckAccess();

        void BeginInvoke(VDispatcherPriority priority, Action method);
        void BeginInvoke<T>(VDispatcherPriority priority, Action<T> method, T arg);
        void BeginInvoke<T1, T2>(VDispatcherPriority priority, Action<T1, T2> method, T1 arg1, T2 arg2);
        void BeginInvoke(VDispatcherPriority priority, Delegate method, params object[] args);

        void Invoke(Action method);
        void Invoke<T>(Action<T> method, T arg);
        void Invoke<T1, T2>(Action<T1, T2> method, T1 arg1, T2 arg2);
        void Invoke(Delegate method, params object[] args);
        void Invoke(VDispatcherPriority priority, Action method);
        void Invoke<T>(VDispatcherPriority priority, Action<T> method, T arg);
        void Invoke<T1, T2>(VDispatcherPriority priority, Action<T1, T2> method, T1 arg1, T2 arg2);
        TResult Invoke<TResult>(VDispatcherPriority priority, Func<TResult> method);
        void Invoke(VDispatcherPriority priority, Delegate method, params object[] args);
        TResult Invoke<T, TResult>(VDispatcherPriority priority, Func<T, TResult> method, T arg);

        /// <summary>
        /// Like Invoke with a delegate, but returns what the delegate returned.
        /// </summary>
        object Invoke2(VDispatcherPriority priority, Delegate method, params object[] args);

        void InvokeAsyc(VDispatcherPriority priority, Action method);
        TResult InvokeAsyc<TResult>(VDispatcherPriority priority, Func<TResult> method);

        IDelayAction CreateDelayAction(int delayAsMs, VDispatcherPriority priority, Action action, Action onBeginInvoking = null, Action onCancel = null);
        IDelayAction CreateDelayAction(TimeSpan delayTime, VDispatcherPriority priority, Action action, Action onBeginInvoking = null, Action onCancel = null);

        IDispatcherTimer CreateTimer(VDispatcherPriority priority);
        IDispatcherTimer CreateTimer(TimeSpan interval, VDispatcherPriority priority = VDispatcherPriority.Normal);

        /// <summary>
        /// Waits while still running the dispatcher's queue, so the UI stays alive.
        /// </summary>
        void UnsafeWait(double intervalAsSeconds, VDispatcherPriority priority = VDispatcherPriority.Normal, bool dispatchProtection = true);

        void DispatcherWait(double intervalAsSeconds, VDispatcherPriority priority = VDispatcherPriority.Normal);

        /// <summary>
        /// Runs the queued work down to the given priority, then returns.
        /// </summary>
        void DoEvents(VDispatcherPriority priority);

        IDispatcherWaitAction CreateDispatcherWaitAction();
    }

    /// <summary>
    /// A timer whose Tick runs on the dispatcher that made it.
    /// </summary>
    public interface IDispatcherTimer
    {
        event EventHandler Tick;

        TimeSpan Interval { get; set; }

        bool IsEnabled { get; set; }

        object Tag { get; set; }

        void Start();

        void Stop();
    }

    /// <summary>
    /// An action run once on the dispatcher after a delay; BeginInvoke (re)starts the delay and
    /// Cancel drops the pending run.
    /// </summary>
    public interface IDelayAction
    {
        object Tag { get; set; }

        bool Pending { get; }

        bool IsBeginInvoking { get; }

        void BeginInvoke();

        void Cancel();
    }

    /// <summary>
    /// Measures a wait on the dispatcher from BeginWait to EndWait.
    /// </summary>
    public interface IDispatcherWaitAction
    {
        void BeginWait(TimeSpan timeout);

        void Commit();

        void EndWait();
    }

    /// <summary>
    /// Gives the main UI dispatcher and the dispatcher of the calling thread.
    /// </summary>
    public interface IDispatcherProvider
    {
        IDispatcher Main { get; }

        IDispatcher DispatcherFromCurrentThread();
    }
}
