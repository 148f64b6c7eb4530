/*
 * Times every operation run by one WPF dispatcher through its start and completion hooks. It logs
 * the operations that pass configured thresholds, naming the delegate behind each one, which it
 * reads by reflection. Operations that start while another is still running are kept on a stack,
 * and only the outermost completion is measured and reported, so nested time counts toward the
 * outer operation. Subscribers to OnTimeoutHappening can cancel a report. Hooks are attached only
 * when the given dispatcher is a DispatcherWrapper, and Dispose removes them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Text;
using System.Windows.Threading;
using DALMELIO.Core;
using DALMELIO.Core.Times;

namespace DALMELIO.Windows.Infrastructure.Dispatcher
{
    public class DispatcherPerformanceMonitor : IDisposable
    {
        private readonly string _description;
        /// <summary>
        /// The error threshold defaults to 50 ms; the warning threshold defaults to 0, which turns
        /// warnings off.
        /// </summary>
        private readonly int _monitorThreadholdInMs;
        private readonly int _monitorWarningInMs;
        private System.Windows.Threading.Dispatcher _current;
        private FieldInfo _methodType;
        /// <summary>
        /// Semicolon-separated substrings matched against the handler text; "A;;B" yields
        /// ["A","B"], and an empty list means every slow operation is reported.
        /// </summary>
        private string[] _monitorAPIs;
        /// <summary>
        /// Invoked before each report; any subscriber that sets Cancel suppresses that report.
        /// </summary>
        public CancelEventHandler OnTimeoutHappening;
        private EventInfo _timerTick;

        public DispatcherPerformanceMonitor(IDispatcher dispatcher, string description)
        {
            _monitorThreadholdInMs = ResourceManager.GetValue("DispatcherMonitor", "DispatcherOperationSpentTimeThreshold", 50);
            _monitorWarningInMs = ResourceManager.GetValue("DispatcherMonitor", "DispatcherOperationSpentTimeWarning", 0);
            _monitorAPIs = ResourceManager.GetValue("DispatcherMonitor", "MonitorAPIs", "").Split(new []{';'}, StringSplitOptions.RemoveEmptyEntries);
            _description = description;
            // Only a DispatcherWrapper exposes the underlying WPF dispatcher; for any other
            // IDispatcher, _current stays null and nothing is hooked.
            var wrapper = dispatcher as DispatcherWrapper;
            _current = null;
            if (wrapper != null)
                _current = wrapper.Impl;
            if (_current != null)
            {
                // Non-public field of DispatcherOperation that holds the delegate the operation
                // will invoke; Monitor reads it to name the work.
                _methodType = typeof(DispatcherOperation).GetField("_method", BindingFlags.NonPublic | BindingFlags.Instance);
                _timerTick = typeof(DispatcherTimer).GetEvent("Tick");
                _current.Hooks.OperationStarted += OnOperationStarted;
                _current.Hooks.OperationCompleted += OnOperationCompleted;
            }
        }
        /// <summary>
        /// Start times of the operations currently running, innermost on top.
        /// </summary>
        private Stack<double> _operationStartTimes=new Stack<double>();
        private void OnOperationStarted(object sender, DispatcherHookEventArgs e)
        {
            if (e.Operation != null)
            {
                _operationStartTimes.Push(CpuClock.Current);
            }
        }

        private void OnOperationCompleted(object sender, DispatcherHookEventArgs e)
        {
            // The count check skips completions whose start was never recorded, such as an
            // operation already running when the hooks were attached.
            if (e.Operation != null && _operationStartTimes.Count>0)
            {
                double spentTimeSeconds = 0;
                var time = _operationStartTimes.Pop();
                spentTimeSeconds = CpuClock.Current - time;
                // Only the outermost completion is reported. For example, if the outer operation
                // starts at 1.000, an inner one runs from 1.010 to 1.030 and the outer ends at
                // 1.100, the inner pop leaves one entry and is not reported, while the outer
                // reports 100 ms; the difference is scaled by 1000 into milliseconds.
                if(_operationStartTimes.Count==0)
                    Monitor(e.Operation, spentTimeSeconds*1000.0);
            }
        }

        public void Dispose()
        {
            if (_current != null)
            {
                _current.Hooks.OperationStarted -= OnOperationStarted;
                _current.Hooks.OperationCompleted -= OnOperationCompleted;
            }
        }

        /// <summary>
        /// Finds the event's backing field by reflection and lists each subscribed handler's target
        /// and method name, or reports " no handlers" when the field is missing or null.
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

        private Delegate[] GetObjectEventList(object myObject, string eventName)
        {
            // Reflection finds the compiler-generated backing field that shares the event's name,
            // looking only at fields visible on the object's runtime type.
            FieldInfo field = myObject.GetType().GetField(eventName,
                                                          BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);
            if (field == null)
                return null;
            var value = field.GetValue(myObject);
            if (value != null && value is Delegate)
                return ((Delegate)value).GetInvocationList();
            return null;
        }

        public void Monitor(DispatcherOperation obj, double milliSeconds)
        {
            // Passes when above the error threshold, or above the warning threshold when that
            // threshold is positive.
            if (milliSeconds > _monitorThreadholdInMs 
                || (_monitorWarningInMs > 0 && milliSeconds > _monitorWarningInMs))
            {
                if (OnTimeoutHappening != null)
                {
                    CancelEventArgs cancelEventArgs = new CancelEventArgs();
                    OnTimeoutHappening(this, cancelEventArgs);
                    if (cancelEventArgs.Cancel)
                        return;
                }

                Delegate deleg = _methodType.GetValue(obj) as Delegate;
                object traceObject = null;
                string eventHandler =string.Empty;
                if (deleg != null)
                {
                    traceObject = deleg.Target;
                    //note: DispatcherTimer.OnTick is a private function in WPF, which triggers a MemberAccessException.
                    // Skip explicitly 

                    DispatcherTimer timer = deleg.Target as DispatcherTimer;
                    // For timer operations, the timer's Tick subscribers are listed instead of the
                    // timer's own method.
                    if (timer != null)
                    {
                        eventHandler = DumpEventHandlers(timer, "Tick");
                    }
                    else if (deleg.Method != null)
                    {
                        eventHandler = deleg.Method.ToString();
                    }
                }
                // Operations whose delegate can't be identified are never logged.
                if(string.IsNullOrEmpty(eventHandler))
                    return;
                // With no filter, every identified handler is reported; otherwise the handler text
                // must contain at least one configured substring.
                bool valid = _monitorAPIs.Length == 0;
                if (!valid)
                {
                    for (int i = 0; i < _monitorAPIs.Length; i++)
                    {
                        if (eventHandler.Contains(_monitorAPIs[i]))
                        {
                            valid = true;
                            break;
                        }
                    }
                }
                if (valid)
                {
                    // The error threshold takes precedence over the warning threshold; when called
                    // from the completion hook the stack is already empty, so queue prints 0.
                    if (milliSeconds > _monitorThreadholdInMs)
                    {
                        Logger.WriteLineError("RenderPerf:{0}:{1},{2} ({3}-{4}). spent:{5:F2} ms, queue:{6}", _description,
                            traceObject, eventHandler, obj, obj.Priority, milliSeconds, _operationStartTimes.Count);

                    }
                    else if (_monitorWarningInMs > 0 && milliSeconds > _monitorWarningInMs)
                    {
                        Logger.ForceWriteLine("RenderPerf:{0}:{1},{2} ({3}-{4}). spent:{5:F2} ms, queue:{6}", _description,
                            traceObject, eventHandler, obj, obj.Priority, milliSeconds, _operationStartTimes.Count);

                    }
                }
            }
        }
    }
}
