/*
 * Blocks the calling dispatcher thread while still pumping its messages, by pushing a nested
 * DispatcherFrame until a timer, a queued callback or a cancel token clears the frame's Continue
 * flag. Wait re-queues a check at the caller's priority that ends the frame once the interval has
 * elapsed, backed by a timer set to the interval plus a configured slack. UnsafeWait ends only on
 * its timer or on cancellation. DoEvents ends once a callback queued at the given priority runs,
 * which happens after higher-priority queued work has drained. All three log overruns and swallow
 * exceptions; DispatcherMonitor times DoEvents, and once any monitored span runs slow it makes
 * later monitors record every completed operation.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Security.Permissions;
using System.Text;
using System.Windows.Threading;
using DALMELIO.Core;
using DALMELIO.Core.Times;

namespace DALMELIO.Windows.Infrastructure.Dispatcher
{
    public class IdleHelper
    {
        /// <summary>
        /// Lets a caller end an UnsafeWait early; UnsafeWait supplies the timer and frame through
        /// Associate.
        /// </summary>
        public class CancelToken
        {
            private DispatcherTimer _timer;
            private DispatcherFrame _frame;

            internal void Associate(DispatcherTimer timer, DispatcherFrame frame)
            {
                if (timer == null)
                    throw new ArgumentNullException("timer");
                if (frame == null)
                    throw new ArgumentNullException("frame");
                _timer = timer;
                _frame = frame;
            }

            /// <summary>
            /// Only works after UnsafeWait has associated the token; it stops the timer so it won't
            /// fire later and ends the frame.
            /// </summary>
            public void Cancel()
            {
                Canceled = true;
                _timer.Stop();
                Logger.ForceWriteLine("CancelToken.Cancel");
                // PushFrame returns once the message currently being processed finishes.
                _frame.Continue = false;
            }

            public bool Canceled { get; private set; }
        }

        #region WaitToken

        /// <summary>
        /// Carries state between the repeated IsContinueForWait calls; OldTicks is
        /// Environment.TickCount taken when the wait began.
        /// </summary>
        internal class WaitToken
        {
            public WaitToken(double intervals, int original, DispatcherFrame frame, DispatcherPriority priority)
            {
                Intervals = intervals;
                OldTicks = original;
                Frame = frame;
                Priority = priority;
            }

            public DispatcherFrame Frame { get; private set; }
            public double Intervals { get; private set; }
            public int OldTicks { get; private set; }
            public DispatcherPriority Priority { get; private set; }
        }

        #endregion WaitToken

        public static void Wait(double intervals,
                                DispatcherPriority priority)
        {
            try
            {
                // Slack in milliseconds, default 500, used both for the backstop timer and for the
                // overrun log.
                int fuzzyTimeout = ResourceManager.GetValue("DispatcherMonitor", "SpentTimeThreshold", 500);
                DispatcherFrame frame = new DispatcherFrame();
                frame.Continue = true;
                int now = Environment.TickCount;
                // Send-priority backstop that ends the frame even if the queued check is starved
                // at a low priority; with intervals 2 and slack 500 it fires after 2.5 s.
                DispatcherTimer waitingTimer = new DispatcherTimer(DispatcherPriority.Send)
                {
                    Interval = TimeSpan.FromSeconds(intervals + fuzzyTimeout / 1000.0),
                    Tag = frame
                };
                waitingTimer.Tick += WaitOnTimeout;
                waitingTimer.Start();
                DispatcherOperationCallback exitFrameCallback =
                    new DispatcherOperationCallback(IsContinueForWait);

                WaitToken waitToken = new WaitToken(intervals, now, frame, priority);

                // Queues the first elapsed-time check; it re-queues itself until the interval
                // passes.
                System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(
                    waitToken.Priority,
                    exitFrameCallback, waitToken);
                // Blocks here, pumping messages, until IsContinueForWait or WaitOnTimeout clears
                // Continue.
                System.Windows.Threading.Dispatcher.PushFrame(frame);
                int sinceNow = Environment.TickCount;
                // The int subtraction stays correct across TickCount wraparound; with intervals 1
                // and slack 500 this logs when the wait took more than 1500 ms.
                if (sinceNow - now > intervals * 1000.0 + fuzzyTimeout)
                {
                    Logger.WriteLineError("IdleHelper.Wait(p:{0}) spent too much time, expect:{1} ms, actual:{2} ms",
                                     priority, (int)(intervals * 1000.0), sinceNow - now);
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLineError("Exception happens on Wait.\r\n{0}", ex);
            }
        }

        public static void Wait(double intervals)
        {
            Wait(intervals, DispatcherPriority.Background);
        }

        public static void UnsafeWait(double intervals,
            DispatcherPriority priority = DispatcherPriority.Background)
        {
            UnsafeWait(intervals, null, priority);
        }

        /// <summary>
        /// Unlike Wait, the frame ends only when the timer fires at exactly the interval or when
        /// the token cancels it; no elapsed-time check is queued.
        /// </summary>
        public static void UnsafeWait(double intervals, CancelToken cancelToken,
            DispatcherPriority priority = DispatcherPriority.Background)
        {
            try
            {
                DispatcherFrame frame = new DispatcherFrame();
                DispatcherTimer waitingTimer = new DispatcherTimer(DispatcherPriority.Send)
                {
                    Interval = TimeSpan.FromSeconds(intervals),
                    Tag = frame
                };
                // Associate must run before PushFrame so that Cancel can reach this timer and
                // frame.
                if (cancelToken != null)
                    cancelToken.Associate(waitingTimer, frame);
                waitingTimer.Tick += UnsafeWaitOnTimeout;
                waitingTimer.Start();
                CpuClock watcher=new CpuClock();
                System.Windows.Threading.Dispatcher.PushFrame(frame);
                int fuzzyTimeout = ResourceManager.GetValue("DispatcherMonitor", "SpentTimeThreshold", 500);
                double sinceNow = watcher.TotalMilliSeconds;
                if (sinceNow > intervals * 1000.0 + fuzzyTimeout)
                {
                    Logger.WriteLineError("IdleHelper.UnsafeWait(p:{0}) spent too much time, expect:{1} ms, actual:{2} ms",
                                     priority, (int)(intervals * 1000.0), sinceNow);
                    // A stack trace is added when the wait overran to more than 5 seconds.
                    if (sinceNow/1000.0 > 5)
                    {
                        StackTrace stackTrace = new StackTrace();
                        Logger.ForceWriteLine("Stack:\r\n{0}", stackTrace);
                    }
                }
            }
            catch (Exception ex)
            {
                // A ThreadAbortException is logged only when there is no main dispatcher or when
                // running on the main dispatcher's thread.
                if (!(ex is System.Threading.ThreadAbortException) ||
                    ServiceManager.MainDispatcher == null || ServiceManager.MainDispatcher.CheckAccess())
                    Logger.WriteLineError("Exception happens on UnsafeWait.\r\n{0}", ex);
            }
        }

        /// <summary>
        /// Stops the timer so it doesn't fire again, then ends the frame stored in Tag.
        /// </summary>
        private static void WaitOnTimeout(object sender, EventArgs e)
        {
            DispatcherTimer waitingTimer = (DispatcherTimer)sender;
            waitingTimer.Stop();
            ((DispatcherFrame)waitingTimer.Tag).Continue = false;
        }

        private static void UnsafeWaitOnTimeout(object sender, EventArgs e)
        {
            DispatcherTimer waitingTimer = (DispatcherTimer)sender;
            waitingTimer.Stop();
            ((DispatcherFrame)waitingTimer.Tag).Continue = false;
        }

        #region DoEvents

        [SecurityPermission(SecurityAction.Demand, Flags = SecurityPermissionFlag.UnmanagedCode)]
        public static void DoEvents(DispatcherPriority priority = DispatcherPriority.Background)
        {
            try
            {
                bool fDebugLog = ResourceManager.GetValue("DebugLogs", "DoEvents", false);
                Logger.ForceWriteLineIf(fDebugLog, "Do events start");
                DispatcherFrame frame = new DispatcherFrame();
                //The fuzzy time to monitor for DoEvents.
                //We have set it to half second
                int timeout = ResourceManager.GetValue("DispatcherMonitor", "SpentTimeThreshold", 500);
                // Timing starts here and runs until the monitor is disposed, either by the using
                // block or by the timeout handler.
                DispatcherMonitor monitor = new DispatcherMonitor(string.Format("DoEvents, p:{0}",priority));
                // Fires after 1.5 times the threshold (750 ms by default), but is started only
                // when DoEventsAllowTimeout is enabled; Tag carries the monitor so a timeout can
                // close it early.
                DispatcherTimer timer = new DispatcherTimer(DispatcherPriority.Send)
                {
                    Interval = TimeSpan.FromMilliseconds(timeout*1.5),
                    Tag = new Tuple<DispatcherMonitor, DispatcherFrame>(monitor, frame)
                };
                timer.Tick += OnDoEventsTimeout;
                // The using disposes the monitor when PushFrame returns; Dispose ignores a second
                // call after a timeout has already disposed it.
                using (monitor)
                {
                    // ExitFrame runs only after queued work of higher priority, so the frame
                    // drains that work before it ends.
                    System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(priority,
                        new DispatcherOperationCallback(ExitFrame), new DoEventsContext(timer, frame));
                    if (ResourceManager.GetValue("DispatcherMonitor", "DoEventsAllowTimeout", false))
                        timer.Start();

                    System.Windows.Threading.Dispatcher.PushFrame(frame);
                }
                Logger.ForceWriteLineIf(fDebugLog, "Do events end");
            }
            catch (Exception ex)
            {
                Logger.WriteLineError("Exception happens on DoEvents.\r\n{0}", ex);
            }
        }

        internal class DoEventsContext
        {
            public DoEventsContext(DispatcherTimer timer, DispatcherFrame frame)
            {
                Timer = timer;
                Frame = frame;
            }

            public DispatcherTimer Timer { get; private set; }
            public DispatcherFrame Frame { get; private set; }
        }

        /// <summary>
        /// Disposes the monitor so its report covers the span up to the timeout, then ends the
        /// frame; because the timer is stopped first, ExitFrame logs "Do events force end".
        /// </summary>
        private static void OnDoEventsTimeout(object sender, EventArgs e)
        {
            DispatcherTimer timer = (DispatcherTimer)sender;
            Tuple<DispatcherMonitor, DispatcherFrame> context = (Tuple<DispatcherMonitor, DispatcherFrame>)timer.Tag;
            DispatcherFrame frame = context.Item2;
            DispatcherMonitor monitor = context.Item1;
            if (monitor != null)
                monitor.Dispose();

            timer.Stop();
            ExitFrame(new DoEventsContext(timer, frame));
        }

        private static object ExitFrame(object context)
        {
            DoEventsContext doEventsContext = (DoEventsContext)context;
            DispatcherFrame frame = doEventsContext.Frame;

            // When the frame has already ended, such as after a timeout, the queued ExitFrame does
            // nothing.
            if (frame.Continue)
            {
                // A running timer means the normal path and is stopped; a timer that is not
                // running, either after a timeout or because it was never started, leads to the
                // force-end log.
                if (doEventsContext.Timer.IsEnabled)
                    doEventsContext.Timer.Stop();
                else
                    Logger.ForceWriteLine("Do events force end");
                frame.Continue = false;
            }
            return null;
        }

        #endregion DoEvents

        /// <summary>
        /// Re-queues itself at the same priority so that other work is pumped between checks. For
        /// example, with intervals 0.2 and OldTicks 1000, a check at tick 1150 continues while one
        /// at 1210 ends the frame; a frame already ended by the backstop timer also stops the
        /// chain.
        /// </summary>
        private static object IsContinueForWait(object data)
        {
            WaitToken context = (WaitToken)data;

            var keepContinue = context.Frame.Continue && Environment.TickCount - context.OldTicks < context.Intervals * 1000.0;
            context.Frame.Continue = keepContinue;
            if (keepContinue)
                System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(context.Priority, new DispatcherOperationCallback(IsContinueForWait), data);
            return null;
        }

        /// <summary>
        /// Measures the time from construction to Dispose on the current dispatcher, and logs a
        /// report when that time passes the threshold.
        /// </summary>
        public class DispatcherMonitor : IDisposable
        {
            private readonly string _description;
            private readonly int _monitorThreadholdInMs;
            private readonly int _operationsThreshold;
            private System.Windows.Threading.Dispatcher _current;
            private int _startTime;
            private System.Collections.Generic.List<string> _monitorInfo;
            private FieldInfo _methodType;
            /// <summary>
            /// Static and shared by all monitors; it starts false, is set to true only in Dispose
            /// after a slow span and is never cleared, so only monitors built after the first slow
            /// span record operations.
            /// </summary>
            private static bool _observed;
            private bool _eventRegistered;
            private bool _disposed;

            private static void ObserveOperations(bool onIt)
            {
                _observed = onIt;
            }

            public DispatcherMonitor(string description)
            {
                _monitorThreadholdInMs = ResourceManager.GetValue("DispatcherMonitor", "SpentTimeThreshold", 500);
                // The default 0 means a slow span always dumps the full list of recorded
                // operations.
                _operationsThreshold = ResourceManager.GetValue("DispatcherMonitor", "OperationsThreshold", 0);
                _monitorInfo = new System.Collections.Generic.List<string>();
                _description = description;
                _startTime = Environment.TickCount;
                _current = System.Windows.Threading.Dispatcher.CurrentDispatcher;
                if (_current != null)
                {
                    // A monitor created before the flag is set records nothing, so the first slow
                    // span reports zero items.
                    if (_observed)
                    {
                        _methodType = typeof(DispatcherOperation).GetField("_method", BindingFlags.NonPublic | BindingFlags.Instance);
                        _current.Hooks.OperationCompleted += OnOperationCompleted;
                        _eventRegistered = true;
                    }
                }
            }

            void OnOperationCompleted(object sender, DispatcherHookEventArgs e)
            {
                if (e.Operation != null)
                    Monitor(e.Operation.GetType(), e.Operation);
            }

            public void Dispose()
            {
                if (_disposed)
                    return;
                _disposed = true;

                if (_current != null)
                {
                    if (_eventRegistered)
                        _current.Hooks.OperationCompleted -= OnOperationCompleted;
                    // TickCount difference, correct across wraparound.
                    int spentTime = Environment.TickCount - _startTime;
                    if (spentTime > _monitorThreadholdInMs)
                    {
                        ObserveOperations(true);
                        // With a positive threshold, say 10, a slow span that recorded 4 items
                        // logs only the summary line.
                        if (_operationsThreshold == 0 ||
                            (_operationsThreshold > 0 && _monitorInfo.Count > _operationsThreshold))
                        {
                            StringBuilder stringBuilder = new StringBuilder();
                            stringBuilder.AppendFormat(
                                "IdleHelper.DispatcherMonitor({0}), time:{1} ms, observed items:{2}\r\n",
                                _description, spentTime, _monitorInfo.Count);
                            for (int i = 0; i < _monitorInfo.Count; i++)
                            {
                                stringBuilder.AppendLine(_monitorInfo[i]);
                            }
                            Logger.ForceWriteLine("{0}", stringBuilder.ToString());
                        }
                        else
                        {
                            Logger.ForceWriteLine("IdleHelper.DispatcherMonitor 1({0}), time:{1} ms, observed items:{2}\r\n", _description, spentTime, _monitorInfo.Count);
                        }
                    }
                }
            }

            /// <summary>
            /// Records one line per completed operation naming its delegate's target and handler;
            /// failures are logged and swallowed so the hook never throws back into the dispatcher.
            /// </summary>
            public void Monitor(Type t, object obj)
            {
                try
                {
                    Delegate deleg = _methodType.GetValue(obj) as Delegate;
                    string eventHandler = string.Empty;
                    if (deleg != null)
                    {
                        //note: DispatcherTimer.OnTick is a private function in WPF, which triggers a MemberAccessException.
                        // Skip explicitly 

                        DispatcherTimer timer = deleg.Target as DispatcherTimer;
                        if (timer != null)
                        {
                            eventHandler = DumpEventHandlers(timer, "Tick");
                        }
                        else if (deleg.Method!=null)
                        {
                            eventHandler = deleg.Method.ToString();
                        }
                    }
                    if (!string.IsNullOrEmpty(eventHandler))
                    {
                        DateTime now = DateTime.Now;
                        // The millisecond part is zero-padded to three digits, so 7 prints as 007.
                        _monitorInfo.Add(string.Format("[{0},{1:d3}]-{2},{3}", now.ToLongTimeString(), now.Millisecond, deleg.Target, eventHandler));
                    }
                }
                catch (Exception ex)
                {
                    Logger.WriteLineError("DispatcherMonitor.Monitor failed. ex:{0}", ex.Message);
                }
            }

            /// <summary>
            /// Lists each handler subscribed to the named event found through its backing field, or
            /// reports " no handlers" when none is found.
            /// </summary>
            public string DumpEventHandlers(object target, string eventName)
            {
                StringBuilder stringBuilder = new StringBuilder();
                stringBuilder.AppendFormat("Event: {0}", eventName);
                Delegate[] invocationList = GetObjectEventList(target, eventName);
                if (invocationList == null || invocationList.Length == 0)
                    stringBuilder.Append(" no handlers\r\n");
                else
                {
                    stringBuilder.AppendLine();
                    foreach (Delegate deleg in invocationList)
                    {
                        string dump = DumpEventHandlers(deleg);
                        stringBuilder.AppendLine(dump);
                    }
                }
                return stringBuilder.ToString();
            }

            private string DumpEventHandlers(Delegate delegateItem)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat("   Target: {0},Method: {1}",
                                delegateItem.Target, delegateItem.Method.Name);
                return sb.ToString();
            }

            /// <summary>
            /// Reads the event's backing field by reflection; it returns null when the field is
            /// missing or holds no delegate.
            /// </summary>
            private Delegate[] GetObjectEventList(object myObject, string eventName)
            {
                FieldInfo field = myObject.GetType().GetField(eventName,
                                                              BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);
                if (field == null)
                    return null;
                var value = field.GetValue(myObject);
                if (value != null && value is Delegate)
                    return ((Delegate)value).GetInvocationList();
                return null;
            }
        }
    }
}
