/*
 * Defers an action on a WPF dispatcher, restarting the wait on each request so that a burst of
 * requests runs the action once after the last one. A DispatcherTimer drives the delay, and when
 * the delay is zero or less no timer exists and the action runs at once on the calling thread.
 * BeginInvoke arms the wait and Cancel disarms it. The IsBeginInvoking flag makes the optional
 * begin and cancel callbacks fire only when the wait state actually changes. OnTimeout stops the
 * timer, clears the flag and runs the action.
 */
using System;
using System.Windows.Threading;
using DALMELIO.Core;

namespace DALMELIO.Windows.Infrastructure.Dispatcher
{
    /// <summary>
    /// Pending reflects only the timer, so it is always false for an instance built with a delay of
    /// zero or less.
    /// </summary>
    public class DelayAction : IDelayAction
    {
        readonly int _delayAsMs;
        readonly Action _action;
        DispatcherTimer _timer;
        readonly Action _onBeginInvoking;
        readonly Action _onCancel;

        public object Tag { get; set; }

        public bool Pending => _timer != null && _timer.IsEnabled;
        public bool IsBeginInvoking { get; private set; }

        /// <summary>
        /// TimeSpan overloads truncate TotalMilliseconds to int, so a 1.9 ms delay becomes 1 ms and
        /// anything under 1 ms becomes 0, which means no timer.
        /// </summary>
        public DelayAction(TimeSpan delayTime, DispatcherPriority priority, Action action) : this((int)delayTime.TotalMilliseconds, priority, action, System.Windows.Threading.Dispatcher.CurrentDispatcher)
        {

        }
        /// <summary>
        /// Overloads without a dispatcher bind the timer to the dispatcher of the constructing
        /// thread, not of the later caller.
        /// </summary>
        public DelayAction(int delayAsMs, DispatcherPriority priority, Action action) : this(delayAsMs, priority, action, System.Windows.Threading.Dispatcher.CurrentDispatcher)
        {

        }

        public DelayAction(TimeSpan delay, DispatcherPriority priority, Action action, System.Windows.Threading.Dispatcher dispatcher) : this((int)delay.TotalMilliseconds, priority, action, dispatcher)
        {

        }

        public DelayAction(int delayAsMs, DispatcherPriority priority, Action action, System.Windows.Threading.Dispatcher dispatcher) : this(delayAsMs, priority, action, dispatcher, null, null)
        {

        }

        public DelayAction(TimeSpan delay, DispatcherPriority priority, Action action, System.Windows.Threading.Dispatcher dispatcher, Action onBeginInvoking, Action onCancel) : this((int)delay.TotalMilliseconds, priority, action, dispatcher, onBeginInvoking, onCancel)
        {
              
        }
        

        public DelayAction(int delayAsMs, DispatcherPriority priority, Action action, System.Windows.Threading.Dispatcher dispatcher, Action onBeginInvoking, Action onCancel)
        {
            _delayAsMs = delayAsMs;
            _action = action;

            // Only a positive delay creates a timer; otherwise _timer stays null and BeginInvoke
            // falls through to a direct OnTimeout call.
            if (_delayAsMs > 0)
            {
                if (dispatcher != null)
                {
                    _timer = new DispatcherTimer(priority, dispatcher);
                }
                else
                {
                    // A null dispatcher falls back to the timer constructor that uses the current
                    // thread's dispatcher.
                    _timer = new DispatcherTimer(priority);
                }
               
                _timer.Interval = TimeSpan.FromMilliseconds(delayAsMs);
                _timer.Tick += OnTimeout;
            }

            _onBeginInvoking = onBeginInvoking;
            _onCancel = onCancel;
        }

        private void OnTimeout(object sender, EventArgs e)
        {
            if (_timer != null)
            {
                // DispatcherTimer repeats every interval, so it is stopped before the action to
                // make each BeginInvoke run the action at most once.
                _timer.Stop();
            }

            // The flag is cleared before the action runs, so an action that calls BeginInvoke
            // again re-arms the wait and triggers the begin callback again.
            OnExecuteAction();

            if (_action != null)
            {
                try
                {
                    _action.Invoke();
                }
                catch (Exception ex)
                {
                    Logger.WriteLineError("DelayAction.Execute {0} failed.ex:{1}", _action, ex);
                    // The exception is logged and then rethrown, and the flag is already cleared
                    // by this point.
                    throw;
                }
            }
        }


        public void BeginInvoke()
        {
            OnBeginInvoking();

            if (_timer != null)
            {
                // Stop before Start restarts the full interval. With 300 ms, calls at 0 ms and 200
                // ms run the action once, at about 500 ms.
                _timer.Stop();
                _timer.Start();
            }
            else
            {
                OnTimeout(this, EventArgs.Empty);
            }
        }

        public void Cancel()
        {
            if (_timer != null)
            {
                _timer.Stop();
            }

            // The cancel callback runs only if a wait was armed; after a synchronous zero-delay
            // run the flag is already false.
            OnCancel();
        }

        protected virtual void OnExecuteAction()
        {
            IsBeginInvoking = false;
        }

        protected virtual void OnCancel()
        {
            if (_onCancel != null && IsBeginInvoking)
            {
                _onCancel.Invoke();
            }

            IsBeginInvoking = false;
        }

        protected virtual void OnBeginInvoking()
        {
            // Repeated BeginInvoke calls while armed do not repeat the begin callback.
            if (_onBeginInvoking != null && !IsBeginInvoking)
            {
                _onBeginInvoking.Invoke();
            }

            IsBeginInvoking = true;
        }

        public override string ToString()
        {
            if (_action == null)
            {
                return base.ToString();
            }
            else
            {
                return $"DelayAction of <{_action.Target}:{_action.Method}>";
            }
        }
    }
}
