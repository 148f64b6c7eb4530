/*
 * Tracks how many PLC reads and writes are in flight on one device, and logs each start and finish
 * when either performance switch is on. StartPerf returns a scope that increments the matching
 * counter when it is created and decrements it on Dispose, reporting the elapsed time. The
 * counters are updated with Interlocked, so scopes opened on different threads change them
 * atomically.
 */
using System;
using DALMELIO.Core;
using DALMELIO.Core.Log;
using DALMELIO.Core.Times;
using DALMELIO.Models.Base.Specific.Device;

namespace DALMELIO.Services.Zalnovio.Device.PLC
{
    public class PlcPerfDebug
    {
        private int _pendingReadNum;
        private int _pendingWriteNum;
        private static bool LogPerf => PlcDeviceAbstractBase.LogReadPerformance || PlcDeviceAbstractBase.LogWritePerformance;

        public IDisposable StartPerf(string msg, bool isRead)
        {
            return new PlcPerf(this, msg, isRead);
        }
        /// <summary>
        /// Each log line shows both counters as they stand just after this change.
        /// </summary>
        private void Increase(string msg, bool isRead)
        {
            int read, write;
            if (isRead)
            {
                read = System.Threading.Interlocked.Increment(ref _pendingReadNum);
                // Adding 0 reads the other counter atomically without changing it, so both logged
                // values come from interlocked operations.
                write = System.Threading.Interlocked.Add(ref _pendingWriteNum, 0);

            }
            else
            {
                read = System.Threading.Interlocked.Add(ref _pendingReadNum, 0);
                write = System.Threading.Interlocked.Increment(ref _pendingWriteNum);
            }
            if (isRead)
            {
                if (LogPerf) { Logger.ForceWriteLine($"[PlcPerf] [Reading Increase] {msg}. PendingReadNum={read},PendingWriteNum={write}"); }
            }
            else
            {
                if (LogPerf) { Logger.ForceWriteLine($"[PlcPerf] [Writing Increase] {msg}. PendingReadNum={read},PendingWriteNum={write}"); }
            }
        }
        private void Decrease(string msg, bool isRead)
        {
            int read, write;
            if (isRead)
            {
                read = System.Threading.Interlocked.Decrement(ref _pendingReadNum);
                write = System.Threading.Interlocked.Add(ref _pendingWriteNum, 0);
            }
            else
            {
                read = System.Threading.Interlocked.Add(ref _pendingReadNum, 0);
                write = System.Threading.Interlocked.Decrement(ref _pendingWriteNum);
            }
            if (isRead)
            {
                if (LogPerf) { Logger.ForceWriteLine($"[PlcPerf] [Read Decrease] {msg}. PendingReadNum={read},PendingWriteNum={write}"); }
            }
            else
            {
                if (LogPerf) { Logger.ForceWriteLine($"[PlcPerf] [Write Decrease] {msg}. PendingReadNum={read},PendingWriteNum={write}"); }
            }
        }

        private class PlcPerf : IDisposable
        {
            private PlcPerfDebug _perfDebug;
            private readonly string _msg;
            private readonly bool _isRead;
            private double _startTime;
            public PlcPerf(PlcPerfDebug perfDebug, string msg, bool isRead)
            {
                _perfDebug = perfDebug;
                _msg = msg;
                _isRead = isRead;
                // The start time is taken before Increase, so the time spent in its logging is
                // counted in the measured time.
                _startTime = CpuClock.Current;
                perfDebug.Increase(msg, isRead);
            }
            public void Dispose()
            {
                // Decrements at most once, because _perfDebug is cleared after the first call and
                // a second Dispose does nothing. CpuClock.Current is scaled by 1000 to give
                // milliseconds; for example, a start of 2.5 and an end of 2.5123 give
                // "TimeUsed=12.300 ms".
                if (_perfDebug != null)
                {
                    var timeConsume = (CpuClock.Current - _startTime) * 1000;
                    var msg = $"{_msg} TimeUsed={timeConsume:f3} ms";
                    _perfDebug?.Decrease(msg, _isRead);
                    _perfDebug = null;
                }
            }
        }
    }
}
