/*
 * Wraps one WPF Dispatcher so callers can queue, run and wait on work for its thread using their
 * own VDispatcherPriority enum, which is cast to DispatcherPriority on each call. Identity is the
 * dispatcher's managed thread id: Equals, GetHashCode and the == and != operators all compare it.
 * UnsafeWait and DoEvents use that comparison against ServiceManager.CurrentDispatcher to choose
 * between running IdleHelper directly and marshalling it through Invoke. CreateTimer and
 * CreateDelayAction build their objects around the wrapped dispatcher and the converted priority.
 */
using System;
using System.Windows.Threading;
using DALMELIO.Core;
using DALMELIO.Core.Interfaces;

namespace DALMELIO.Windows.Infrastructure.Dispatcher
{
    /// <summary>
    /// Adapts a WPF Dispatcher to IDispatcher; two wrappers are equal when their dispatchers run on
    /// the same managed thread.
    /// </summary>
    public class DispatcherWrapper : System.Windows.Threading.IDispatcher
    {
        /// <summary>
        /// Readonly because the thread id read through it is the hash code; swapping the dispatcher
        /// after a wrapper is stored as a dictionary key would lose the entry.
        /// </summary>
        private readonly System.Windows.Threading.Dispatcher _impl;

        /// <summary>
        /// Exposes the wrapped dispatcher itself for code that needs the WPF type rather than the
        /// interface.
        /// </summary>
        public System.Windows.Threading.Dispatcher Impl => _impl;

        /// <summary>
        /// Equality and the hash code both use the thread id, so wrappers for one thread match as
        /// dictionary keys.
        /// </summary>
        protected bool Equals(DispatcherWrapper other)
        {
            return _impl.Thread.ManagedThreadId == other._impl.Thread.ManagedThreadId;
        }

        /// <summary>
        /// Reached through object.Equals, which the operators, UnsafeWait and DoEvents all use; a
        /// null or differently typed object gives false before any thread id is read.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is null) return false;
            if (ReferenceEquals(this, obj)) return true;
            // An exact type match is required, so a subclass never equals a base wrapper.
            if (obj.GetType() != this.GetType()) return false;

            return Equals((DispatcherWrapper)obj);
        }

        public override int GetHashCode()
        {
            return _impl.Thread.ManagedThreadId.GetHashCode();
        }

        /// <summary>
        /// object.Equals returns true when both sides are null and false when only one is, so the
        /// override never sees a null.
        /// </summary>
        public static bool operator ==(DispatcherWrapper left, DispatcherWrapper right)
        {
            return object.Equals(left, right);
        }

        public static bool operator !=(DispatcherWrapper left, DispatcherWrapper right)
        {
            return !object.Equals(left, right);
        }

        public DispatcherWrapper(System.Windows.Threading.Dispatcher dispatcher)
        {
            if (dispatcher == null)
            {
                throw new ArgumentNullException("dispatcher");
            }

            // Equality and hashing read Thread.ManagedThreadId, so a dispatcher without a thread
            // is refused here rather than failing later in a comparison or a dictionary lookup.
            if (dispatcher.Thread == null)
            {
                throw new InvalidOperationException("Not Possible");
            }

            _impl = dispatcher;

        }



        public bool CheckAccess()
        {
            return _impl.CheckAccess();
        }

        #region Asynchronous Invoke

        /// <summary>
        /// Every overload casts VDispatcherPriority to DispatcherPriority by numeric value, so the
        /// two enums must keep matching numbers; the cast itself accepts undefined values and hands
        /// them on to the dispatcher. BeginInvoke queues the delegate and returns at once.
        /// </summary>
        public void BeginInvoke(VDispatcherPriority priority, Action method)
        {
            _impl.BeginInvoke((DispatcherPriority)priority, method);
        }

        public void BeginInvoke<T>(VDispatcherPriority priority, Action<T> method, T arg)
        {
            _impl.BeginInvoke((DispatcherPriority)priority, method, arg);
        }

        public void BeginInvoke<T1, T2>(VDispatcherPriority priority, Action<T1, T2> method, T1 arg1, T2 arg2)
        {
            _impl.BeginInvoke((DispatcherPriority)priority, method, arg1, arg2);
        }

        public void BeginInvoke(VDispatcherPriority priority, Delegate method, params object[] args)
        {
            // This overload passes the delegate first and the priority second, unlike the typed
            // overloads.
            _impl.BeginInvoke(method, (DispatcherPriority)priority, args);
        }

        #endregion

        #region Synchronous Invoke

        /// <summary>
        /// The overloads without a priority take whatever priority the matching Dispatcher.Invoke
        /// overload uses; every Invoke here blocks until the delegate has run on the dispatcher's
        /// thread.
        /// </summary>
        public void Invoke(Action method)
        {
            _impl.Invoke(method);
        }

        public void Invoke<T>(Action<T> method, T arg)
        {
            _impl.Invoke(method, arg);
        }

        public void Invoke<T1, T2>(Action<T1, T2> method, T1 arg1, T2 arg2)
        {
            _impl.Invoke(method, arg1, arg2);
        }

        public void Invoke(Delegate method, params object[] args)
        {
            _impl.Invoke(method, args);
        }

        public void Invoke(VDispatcherPriority priority, Action method)
        {
            _impl.Invoke((DispatcherPriority)priority, method);
        }

        public void Invoke<T>(VDispatcherPriority priority, Action<T> method, T arg)
        {
            _impl.Invoke((DispatcherPriority)priority, method, arg);
        }

        public void Invoke<T1, T2>(VDispatcherPriority priority, Action<T1, T2> method, T1 arg1, T2 arg2)
        {
            _impl.Invoke((DispatcherPriority)priority, method, arg1, arg2);
        }

        public TResult Invoke<TResult>(VDispatcherPriority priority, Func<TResult> method)
        {
            // The cast throws if the delegate's result cannot convert to TResult.
            return (TResult)_impl.Invoke((DispatcherPriority)priority, method);
        }

        public void Invoke(VDispatcherPriority priority, Delegate method, params object[] args)
        {
            _impl.Invoke(method, (DispatcherPriority)priority, args);
        }

        public TResult Invoke<T, TResult>(VDispatcherPriority priority, Func<T, TResult> method, T arg)
        {
            return (TResult) _impl.Invoke((DispatcherPriority)priority, method, arg);
        }

        /// <summary>
        /// Same as the priority Invoke taking a Delegate, but returns the delegate's result as
        /// object and leaves any cast to the caller.
        /// </summary>
        public object Invoke2(VDispatcherPriority priority, Delegate method, params object[] args)
        {
            return _impl.Invoke(method, (DispatcherPriority)priority, args);
        }

        #endregion

        /// <summary>
        /// Queues the action at the given priority and returns without waiting for it.
        /// </summary>
        public void InvokeAsyc(VDispatcherPriority priority, Action method)
        {
            // The operation is not kept, so the caller cannot await or observe failure.
            var ret = _impl.InvokeAsync(method, (DispatcherPriority)priority);

        }

        public TResult InvokeAsyc<TResult>(VDispatcherPriority priority, Func<TResult> method)
        {
            var op = _impl.InvokeAsync(method, (DispatcherPriority)priority);

            // Blocks the caller until the dispatcher runs the function; called on the dispatcher's
            // own thread with the queue busy, this can stall.
            op.Wait();

            return op.Result;
        }

        /// <summary>
        /// The delay action receives this wrapper's underlying dispatcher; the two overloads differ
        /// only in taking the delay as milliseconds or as a TimeSpan.
        /// </summary>
        public IDelayAction CreateDelayAction(int delayAsMs, VDispatcherPriority priority, Action action, Action onBeginInvoking = null, Action onCancel = null)
        {
            return new DelayAction(delayAsMs, (DispatcherPriority)priority, action, _impl, onBeginInvoking, onCancel);
        }

        public IDispatcherTimer CreateTimer(VDispatcherPriority priority)
        {
            return new TimerWrapper(_impl, priority);
        }

        /// <summary>
        /// Interval is set after construction and the timer is left stopped, so Start or IsEnabled
        /// is needed before Tick fires.
        /// </summary>
        public IDispatcherTimer CreateTimer(TimeSpan interval, VDispatcherPriority priority = VDispatcherPriority.Normal)
        {
            return new TimerWrapper(_impl, priority)
                   {
                       Interval = interval
                   };
        }



        public IDelayAction CreateDelayAction(TimeSpan delayTime, VDispatcherPriority priority, Action action, Action onBeginInvoking = null,
            Action onCancel = null)
        {
            return new DelayAction(delayTime, (DispatcherPriority)priority, action, _impl, onBeginInvoking, onCancel);
        }

        /// <summary>
        /// Waits intervalAsSeconds through IdleHelper.UnsafeWait on this wrapper's thread; passing
        /// dispatchProtection as false, or having no IModalActionService registered, skips the
        /// modal check.
        /// </summary>
        public void UnsafeWait(double intervalAsSeconds, VDispatcherPriority priority = VDispatcherPriority.Normal,
            bool dispatchProtection = true)
        {
            // The two-argument Equals below is the static object.Equals, which calls the override,
            // so a null current dispatcher or one of another type counts as different and takes
            // the marshalled path.
            var dispatcher = ServiceManager.CurrentDispatcher;
            // On another thread the wait is marshalled to this dispatcher synchronously, skipping
            // the modal check.
            if (!Equals(this, dispatcher))
            {
                // Goes through this class's two-argument Invoke, so the caller blocks until the
                // wait on the dispatcher's thread has finished.
                Invoke<double, DispatcherPriority>(IdleHelper.UnsafeWait, intervalAsSeconds, (DispatcherPriority)priority);
                return;
            }

            if (dispatchProtection)
            {
                var mas = ServiceManager.Instance.GetService<IModalActionService>();

                // Outside a modal action user input could be handled while waiting; in debug
                // sessions this stops in the debugger.
                if (mas != null && !mas.IsInModalAction)
                {
                    // The check only reports: after logging, and breaking into an attached
                    // debugger, execution continues to the wait below.
                    Logger.WriteLineError("UnsafeWait must be called in scope of DoModelAction to avoid user input.");
                    if (System.Diagnostics.Debugger.IsAttached)
                    {
                        System.Diagnostics.Debugger.Break();
                    }
                }
            }
            
            IdleHelper.UnsafeWait(intervalAsSeconds, (DispatcherPriority)priority);
        }

        /// <summary>
        /// Unlike UnsafeWait and DoEvents, no thread comparison or modal check is made;
        /// IdleHelper.Wait runs on whichever thread calls this.
        /// </summary>
        public void DispatcherWait(double intervalAsSeconds, VDispatcherPriority priority = VDispatcherPriority.Normal)
        {
            IdleHelper.Wait(intervalAsSeconds, (DispatcherPriority)priority);
        }

        public void DoEvents(VDispatcherPriority priority)
        {
            var dispatcher = ServiceManager.CurrentDispatcher;
            // Same marshalling as UnsafeWait, so events are pumped on this wrapper's thread.
            if (!Equals(this, dispatcher))
            {
                // Uses the one-argument Invoke, so the caller blocks until the events have been
                // pumped on the dispatcher's thread.
                Invoke<DispatcherPriority>(IdleHelper.DoEvents, (DispatcherPriority)priority);
                return;
            }

            IdleHelper.DoEvents((DispatcherPriority)priority);
        }

        /// <summary>
        /// Constructed with no reference to _impl or to a priority.
        /// </summary>
        public IDispatcherWaitAction CreateDispatcherWaitAction()
        {
            return new DispatcherWaitAction();
        }
    }
}
