/*
 * Blocks the calling UI thread inside a nested dispatcher frame while still pumping messages,
 * until EndWait or an optional timeout releases it. Callers use BeginWait, then Commit, which
 * blocks, and then EndWait, which is usually called from a handler that runs during the wait. A
 * separate sampling method compares each thread's user processor time with the previous sample and
 * logs per-thread CPU shares.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Windows.Threading;
using DALMELIO.Core;
using DALMELIO.Core.Times;

namespace DALMELIO.Windows.Infrastructure.Dispatcher
{
    public class DispatcherWaitAction : IDispatcherWaitAction
    {
        /// <summary>
        /// A per-thread snapshot of processor times, stamped with CpuClock.Current at construction
        /// so that later samples can divide by the elapsed clock difference.
        /// </summary>
        public struct CpuTimes
        {
            public double Time;
            public TimeSpan TotalTime;
            public TimeSpan UserTime;

            public CpuTimes(TimeSpan totalTime, TimeSpan userTime)
            {
                TotalTime = totalTime;
                UserTime = userTime;
                Time = CpuClock.Current;
            }
        }

        /// <summary>
        /// Non-null only between BeginWait and EndWait; Commit and EndWait do nothing while it is
        /// null.
        /// </summary>
        private DispatcherFrame _frame;
        private DispatcherTimer _waitTimer;

        /// <summary>
        /// Keyed by thread id and replaced as a whole on each sample, so threads that have exited
        /// drop out.
        /// </summary>
        Dictionary<int, CpuTimes> _cache = new Dictionary<int, CpuTimes>();

        private static bool _debugModelAction;

        DispatcherPerformanceMonitor _monitor;

        public void BeginWait(TimeSpan timeout)
        {
            _frame = new DispatcherFrame();

            // A zero timeout creates no timer, so the wait ends only through EndWait.
            if (timeout != TimeSpan.Zero)
            {
                _waitTimer = new DispatcherTimer(DispatcherPriority.Send);
                _waitTimer.Interval = timeout;
                _waitTimer.Tick += OnTimeout;
            }
        }

        public void Commit()
        {
            if (_frame != null)
            {
                if (_waitTimer != null)
                {
                    // The timer starts here rather than in BeginWait, so the timeout is measured
                    // from when blocking begins.
                    _waitTimer.Start();
                }

                // PushFrame runs a nested message loop and returns only after _frame.Continue is
                // set to false.
                System.Windows.Threading.Dispatcher.PushFrame(_frame);
            }
        }

        public void EndWait()
        {
            if (_frame != null)
            {
                if (_monitor != null)
                {
                    _monitor.Dispose();
                    _monitor = null;
                }

                if (_waitTimer != null)
                {
                    _waitTimer.Stop();
                    _waitTimer = null;
                }

                // Setting Continue to false lets the PushFrame in Commit return. Because the
                // fields are nulled, a second EndWait, for example after a timeout, does nothing.
                _frame.Continue = false;
                _frame = null;
            }
        }

        void OnTimeout(object sender, EventArgs e)
        {
            Logger.WriteLineError("DispatcherWaitAction.Timeout");
            EndWait();
        }

        void OnGlobalMemoryMonitorTimeout(object sender)
        {
          
            List<KeyValuePair<int, double>> lst = new List<KeyValuePair<int,double>>();

            var proceess = Process.GetCurrentProcess();



            var nextCacheValue = new Dictionary<int, CpuTimes>();

            foreach (ProcessThread thread in proceess.Threads)
            {
                var key = thread.Id;
                // A thread whose times cannot be read is skipped and left out of the next cache,
                // so it needs two more successful samples before it is reported.
                try
                {
                    CpuTimes temp;
                    if (_cache.TryGetValue(thread.Id, out temp))
                    {
                        
                        //存在可统计数值
                        var t1 = (thread.UserProcessorTime - temp.UserTime).TotalMilliseconds/1000.0;
                        // The value is user CPU seconds divided by the CpuClock difference: 50 ms
                        // of user time over a clock difference of 1.0 gives 0.05.
                        var t2 = t1/(CpuClock.Current - temp.Time);

                        lst.Add(new KeyValuePair<int, double>(thread.Id, t2));
                    }

                    nextCacheValue[thread.Id] = new CpuTimes(thread.TotalProcessorTime, thread.UserProcessorTime);

                }
                catch (Exception ex)
                {
                    
                }

            }

            _cache = nextCacheValue;

            // The list is sorted ascending. DoCompare truncates the scaled difference to int, so
            // values within 0.01 of each other compare as equal.
            lst.Sort(DoCompare);

            double total = 0;
            for (int index = 0; index < lst.Count ; index++)
            {
                // Only positive ratios are summed and printed. Each line shows Value*100/4, so
                // 0.05 prints as 1.25, while Total sums the raw ratios.
                if (lst[index].Value > 0)
                {
                    total += lst[index].Value;
                    Logger.ForceWriteLine("Id:{0}, CPU:{1:F2}%", lst[index].Key,
                        lst[index].Value*100/4);
                }

                
            }
            Logger.ForceWriteLine("Total:{0}%", total);
        }

        int DoCompare(KeyValuePair<int,double> x, KeyValuePair<int,double> y)
        {
            return (int)( 100 * (x.Value - y.Value));
        }
    }
}
