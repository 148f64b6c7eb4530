/*
 * Runs actions on dedicated threads created through ThreadManager. AsyncExecutor starts an action
 * and, if it succeeds, posts a completion callback to the main dispatcher, with optional Join or
 * Abort. TimeoutableExecutor blocks its caller until the action ends or the timeout expires. On
 * timeout it runs a timeout action or throws TimeoutException, aborts the worker if it has not
 * finished, and coordinates with the worker through a shared _ended flag and a ManualResetEvent.
 */
using System;
using System.Threading;
using DALMELIO.Core;
using DALMELIO.Core.Threads;
using System.Windows.Threading;

namespace UtilityService
{
    public class AsyncExecutor
    {
        private readonly string _actionName;
        private readonly Action _action;
        private readonly Action<AsyncExecutor> _actionDone;
        private readonly ThreadPriority _priority;
        private Thread _executeThread;

        public AsyncExecutor(string actionName, Action action, Action<AsyncExecutor> actionDone = null, ThreadPriority priority = ThreadPriority.Normal)
        {
            _actionName = actionName;
            _action = action;
            _actionDone = actionDone;
            _priority = priority;
        }

        public void ExecuteAction()
        {
            // Keeps the thread returned by ThreadManager so that Abort and Join can act on it;
            // both do nothing if this was never called.
            _executeThread = ThreadManager.Create(_actionName, ExecuteProc, null ,_priority);
        }

        public void Abort()
        {
            if (_executeThread != null)
            {
                try
                {
                    _executeThread.Abort();
                    // The field is cleared only when Abort returns normally; any exception is
                    // swallowed and the reference is kept.
                    _executeThread = null;
                }
                catch (Exception)
                {
                }
            }
        }

        public void Join()
        {
            if (_executeThread != null)
            {
                try
                {
                    // Blocks until the worker thread ends; exceptions are swallowed.
                    _executeThread.Join();
                }
                catch (Exception)
                {
                }
            }
        }

        private uint ExecuteProc(object o)
        {
            if (_action != null)
            {
                try
                {
                    _action();
                    // The callback is queued only after the action succeeds. It runs later on the
                    // main dispatcher thread with this executor as its argument.
                    if (_actionDone != null)
                        ServiceManager.MainDispatcher.BeginInvoke(VDispatcherPriority.Normal, _actionDone, this);
                }
                catch (Exception ex)
                {
                    // On failure the error is only logged and the completion callback is not
                    // posted.
                    Logger.WriteLineError("Error when execute {0}, message:{1}", _actionName, ex.Message);
                }
            }

            return 0;
        }
    }

    public class TimeoutableExecutor
    {
        private readonly string _actionName;
        private readonly Action _action;
        private readonly Action _timeoutAction;
        private Thread _executeThread;
        private readonly ManualResetEvent _waitEvent = new ManualResetEvent(false);
        /// <summary>
        /// Set by the worker when the action finishes and by Timeout, so that a late timeout does
        /// not abort a thread that has already completed.
        /// </summary>
        bool _ended;

        public TimeoutableExecutor(string actionName, Action action, Action timeoutAction = null)
        {
            _ended = false;
            _actionName = actionName;
            _action = action;
            _timeoutAction = timeoutAction;
        }

        public void ExecuteAction(int timeout)
        {
            // Resetting the event and the flag lets the same instance be run again.
            _waitEvent.Reset();
            _ended = false;
            _executeThread = ThreadManager.Create(_actionName, ExecuteProc);
            // WaitOne(int) takes milliseconds, and Timeout.Infinite (-1) waits without limit.
            if (!_waitEvent.WaitOne(timeout))
            {
                  //但_ended标志的使用，使得action线程在timeout后完成，仍然会调用_waitEvent.Set()
                  if (!_ended) {
                      Timeout();
                  }
            }
        }

        public void Timeout()
        {
            try
            {
                if (_timeoutAction != null)
                {
                    _timeoutAction();
                }
                else
                {
                    // Thrown inside try, so the finally block still aborts the worker before the
                    // exception reaches the caller of ExecuteAction.
                    throw new TimeoutException(string.Format("Execute {0} timeout.", _actionName));
                }
            }
            finally
            {
                if (_executeThread != null  && !this._ended)
                {
                    try
                    {
                        //终止action线程 thread manager里通常抓到该异常,并且结束
                        _executeThread.Abort();

                        //Abort可能拋出异常，无法设置信号，此处设置信号可以让其他线程不会持续阻塞
                        _waitEvent.Set();
                    }
                    catch (Exception)
                    {
                    }
                }
                // Marks the run as ended whether the timeout path succeeded or threw.
                _ended = true;
            }
        }

        private uint ExecuteProc(object o)
        {
            if (_action != null)
            {
                try
                {
                    _action();
                }
                catch (Exception ex)
                {
                    Logger.WriteLineError("Error when execute {0}, message:{1}", _actionName, ex.Message);
                }
                finally
                {
                    // Set in finally, so a failed action counts as ended just like a successful
                    // one.
                    _ended = true;
                }
            }

            _waitEvent.Set();
            //waitEvent在executeProc里设置信号后，则在这种情况下，不满足Abort调用条件。

            return 0;
        }
    }
}
