/*
 * Wraps Monitor locking in disposable objects for use in using blocks. MonitorWait takes one lock
 * in its constructor and exits it in Dispose or Release. MonitorWaits does the same for an array
 * of MutexObject. MonitorRelease does the reverse: it exits a lock the caller already holds and
 * re-enters it on Dispose. When the static _debugMutexObject flag is set, every enter pushes the
 * current thread id onto the MutexObject's LastThreadId stack and every exit pops it, so the top
 * of the stack is the current holder.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using DALMELIO.Core.Times;

namespace DALMELIO.Core.Utilities
{
    public class MonitorWait : IDisposable
    {
        /// <summary>
        /// Also read in the MutexObject constructor, so only objects created while this flag is
        /// true get a LastThreadId stack.
        /// </summary>
        internal static bool _debugMutexObject;
        static bool _debugPerformance = false;

        object? _syncObj;
        readonly string? _context;
        CpuClock _clock;
        Stack<int>? _pendingThreads;

        internal static bool _logEnterExit;

        public MonitorWait(object? syncObj, string? context = null)
        {
            // With a null object the constructor returns at once, leaving _syncObj null so that
            // Dispose and Release do nothing.
            if (syncObj == null)
                return;
            _clock = new CpuClock();
            _syncObj = syncObj;
            _context = context;

            if (_debugMutexObject)
            {
                if (_syncObj is MutexObject mutexObj)
                {
                    _pendingThreads = mutexObj.LastThreadId;
                }
            }
            // The first wait is capped at 1000 ms so that a long wait is logged, and may break
            // into the debugger. The code then blocks on Monitor.Enter without a timeout, so the
            // constructor returns only once it holds the lock.
            if (!Monitor.TryEnter(_syncObj, 1000))
            {
                Logger.WriteLineError("MonitorWait {0} timeout", context);
                if (ResourceManager.GetValue<bool>("DebugBreaks", "DMCriticalError", false))
                {
                    System.Diagnostics.Debugger.Break();
                }
                Monitor.Enter(_syncObj);
            }
            // The clock was started before the wait began, so this measures how long getting the
            // lock took. Logging also needs the static _debugPerformance flag, which is
            // initialized to false.
            if (_clock.TotalMilliSeconds > 30 && _debugPerformance)
            {
                Logger.WriteLineError("MutexWait {0} - {1} ms", _context, _clock.TotalMilliSeconds);
            }
            if (_debugMutexObject && _syncObj is MutexObject)
            {
                // The push happens after the lock is taken, so only the holder changes the stack.
                _pendingThreads!.Push(Thread.CurrentThread.ManagedThreadId);
            }
        }

        /// <summary>
        /// The thread id is popped before Monitor.Exit, while the lock is still held. _syncObj is
        /// not cleared here.
        /// </summary>
        public void Dispose()
        {
            if (_syncObj != null)
            {
                if (_debugMutexObject)
                {
                    if (_syncObj is MutexObject mutexObj)
                    {
                        mutexObj.LastThreadId.Pop();
                    }
                }
                Monitor.Exit(_syncObj);
            }
        }

        /// <summary>
        /// Lets a caller exit the lock before the using block ends. Clearing _syncObj turns the
        /// later Dispose into a no-op, so the lock is not exited twice.
        /// </summary>
        public void Release()
        {
            if (_syncObj != null)
            {
                if (_debugMutexObject)
                {
                    if (_syncObj is MutexObject mutexObj)
                    {
                        mutexObj.LastThreadId.Pop();
                    }
                }
                Monitor.Exit(_syncObj);
            }
            _syncObj = null;
        }

    }

    public class MonitorWaits : IDisposable
    {
        private MutexObject[]? _syncObj;
        CpuClock _clock;
        string? _context;
        static bool _debugPerformance = false;
        Stack<int>[]? _pendingThreads;

        public MonitorWaits(MutexObject[] syncObjs, string? context = null)
        {
            // A null or empty array throws instead of producing a wrapper that holds nothing.
            if (syncObjs == null || syncObjs.Length < 1)
                throw new InvalidOperationException();

            _syncObj = syncObjs;
            _context = context;
            _clock = new CpuClock();
            if (MonitorWait._debugMutexObject)
            {
                _pendingThreads = new Stack<int>[syncObjs.Length];
                for (int i = 0; i < _syncObj.Length; ++i)
                {
                    _pendingThreads[i] = _syncObj[i].LastThreadId;
                }
            }
            // t is the time before the current lock's wait. For example, t = 5 and s = 40 after
            // lock 0 give 35 ms, which is over 30 and is logged with index 0 when
            // _debugPerformance is on.
            double t = _clock.TotalMilliSeconds;
            for (int i = 0; i < _syncObj.Length; ++i)
            {
                if (!Monitor.TryEnter(_syncObj[i], 1000))
                {
                    Logger.WriteLineError("MonitorWait {0} timeout at {1}", context, i);
                    if (ResourceManager.GetValue<bool>("DebugBreaks", "DMCriticalError", false))
                    {
                        System.Diagnostics.Debugger.Break();
                    }
                    Monitor.Enter(_syncObj[i]);
                }
                double s = _clock.TotalMilliSeconds;
                if ((s - t) > 30 && _debugPerformance)
                {
                    Logger.WriteLineError("MutexWaits -{0}, {1} ms", i, (s - t));
                }
                t = s;
            }
            if (MonitorWait._debugMutexObject)
            {
                for (int i = 0; i < _syncObj.Length; ++i)
                {
                    _pendingThreads![i].Push(Thread.CurrentThread.ManagedThreadId);
                }
            }
        }

        public void Dispose()
        {
            if (_syncObj != null)
            {
                if (MonitorWait._debugMutexObject)
                {
                    for (int i = 0; i < _syncObj.Length; ++i)
                    {
                        _syncObj[i].LastThreadId.Pop();
                    }
                }
                // Locks are exited in the reverse of the order in which they were entered.
                for (int i = _syncObj.Length - 1; i >= 0; --i)
                {
                    Monitor.Exit(_syncObj[i]);
                }
                // Clearing the array makes a second Dispose do nothing.
                _syncObj = null!;
            }
        }
    }

    /// <summary>
    /// The public constructor needs syncObj to be non-null and held by the current thread, since
    /// otherwise Monitor.Exit throws. Code inside the using block runs without the lock, and
    /// Dispose blocks until the lock can be entered again.
    /// </summary>
    public class MonitorRelease : IDisposable
    {
        object? _syncObj;

        internal MonitorRelease()
        {

        }

        public MonitorRelease(object? syncObj)
        {
            Release(syncObj);
        }

        public void Dispose()
        {
            Wait();
        }

        /// <summary>
        /// The lock is re-entered without a timeout. _syncObj is then cleared so that a repeated
        /// Dispose does not enter it again.
        /// </summary>
        internal void Wait()
        {
            if (_syncObj != null)
            {
                if (MonitorWait._debugMutexObject)
                {
                    if (_syncObj is MutexObject mutexObj)
                    {
                        var lastThreadId = mutexObj.LastThreadId;
                    }
                }
                Monitor.Enter(_syncObj);
                if (MonitorWait._debugMutexObject)
                {
                    if (_syncObj is MutexObject mutexObj)
                    {
                        mutexObj.LastThreadId.Push(Thread.CurrentThread.ManagedThreadId);
                    }
                }
            }
            _syncObj = null;
        }

        /// <summary>
        /// Before switching objects, any object released earlier is re-entered first. Only then is
        /// the new object exited, so at most one lock at a time is released by this instance.
        /// </summary>
        internal void Release(object? syncObj)
        {
            if (_syncObj != null)
            {
                Monitor.Enter(_syncObj);
                if (MonitorWait._debugMutexObject)
                {
                    if (_syncObj is MutexObject mutexObj)
                    {
                        mutexObj.LastThreadId.Push(Thread.CurrentThread.ManagedThreadId);
                    }
                }
            }
            _syncObj = syncObj;
            if (MonitorWait._debugMutexObject)
            {
                if (_syncObj is MutexObject mutexObj)
                {
                    mutexObj.LastThreadId.Pop();
                }
            }
            Monitor.Exit(_syncObj);
        }
    }

    /// <summary>
    /// Lock object for these wrappers. LastThreadId exists only when the debug flag was set at
    /// construction.
    /// </summary>
    public class MutexObject
    {
        public MutexObject()
        {
            if (MonitorWait._debugMutexObject)
            {
                LastThreadId = new Stack<int>();
            }
        }

        public Stack<int> LastThreadId { get; private set; }
        public override string ToString()
        {
            return $"T:{LastThreadId}";
        }
    }
}
