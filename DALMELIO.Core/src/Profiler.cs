/*
 * Small profiling helpers that report through Logger.ForceWriteLine when a scope ends.
 * TimePerformance and TimeRecord are meant to wrap a block in a using statement: construction
 * starts timing and Dispose measures and logs. MemoryMonitor records the process's private memory
 * at construction and reports the growth on demand. Profiler only holds a global level setting,
 * and ProfilerBase supplies the formatted message that derived profilers log.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using DALMELIO.Core.Times;

namespace DALMELIO.Core
{
    public class Profiler
    {
        public static ProfilerEnum ProfilerLevel { get; set; }
    }

    /// <summary>
    /// 性能调试触发2类模式
    /// 1：纯检测其执行用时超阀值;
    /// 2：开启Memory模式后，会监控内存变更;
    /// 
    /// Check Performance PRIO:CPU or Memory
    /// 
    /// 1、纯CPU模式例如<b>TimePerformance</b>
    /// 2、同时CPU/Memory模式例子<b>MemoryMonitor and  TimePerformance</b>
    /// </summary>
    public abstract class ProfilerBase
    {
        public string Message { get; private set; }

        public ProfilerBase(string message)
        {
            Message = message;
        }

        public ProfilerBase(string format, params object[] args)
        {
            Message = string.Format(format, args);
        }
    }

    public class MemoryMonitor
    {
        private double _originalMemoryInByte;

        /// <summary>
        /// Divisor for Delta: 1024 × 1000 = 1,024,000 bytes per unit.
        /// </summary>
        private const double MB = 1024*1000;

        public MemoryMonitor()
        {
            _originalMemoryInByte = Process.GetCurrentProcess().PrivateMemorySize64;
        }

        /// <summary>
        /// 差值
        /// </summary>
        public double Delta
        {
            get
            {
                // Example: 10,240,000 bytes more private memory than at construction gives
                // 10,240,000 / 1,024,000 = 10.0; memory that has shrunk gives a negative value.
                return (Process.GetCurrentProcess().PrivateMemorySize64 - _originalMemoryInByte) / MB;
            }
        }
    }

    public class TimePerformance : ProfilerBase, IProfiler, IDisposable
    {
        private readonly double _threshold;
        private readonly CpuClock _enterTime = new CpuClock();


        public TimePerformance(string message, double threshold)
            : base(message)
        {
            _threshold = threshold;
        }

        public TimePerformance(double threshold, string format, params object[] args) : base(format, args)
        {
            _threshold = threshold;
        }

        #region IProfiler Members

        public void Dispose()
        {
            var cost = _enterTime.TotalMilliSeconds;
            // Inclusive test: with a threshold of 50 ms, a cost of exactly 50 ms is logged;
            // nothing is written when the scope is faster.
            if (cost >= _threshold)
            {
                Logger.ForceWriteLine(String.Format("Time performance warning: {0} expect less than {1} ms, exactly cost {2} ms.", Message, _threshold, cost));
            }
        }

        #endregion
    }

    public sealed class TimeRecord : IDisposable
    {
        private readonly string _operationName;
        private readonly Stopwatch _stopwatch;
        private bool _isDisposed;
        private readonly List<long> _stepTimes = new List<long>();

        // 构造函数，启动计时
        public TimeRecord(string operationName)
        {
            _operationName = operationName ?? "Not named";
            _stopwatch = Stopwatch.StartNew();
        }

        // 添加阶段性时间记录
        public void Step()
        {
            // Stores the cumulative milliseconds since construction, not the length of the step;
            // Step calls after Dispose are ignored.
            if (!_isDisposed)
            {
                _stepTimes.Add(_stopwatch.ElapsedMilliseconds);
            }
        }

        // 实现IDisposable接口，用于资源清理和记录总耗时
        public void Dispose()
        {
            // The flag makes Dispose act once: the stopwatch stops and the summary is logged only
            // on the first call.
            if (!_isDisposed)
            {
                _stopwatch.Stop();
                long totalTime = _stopwatch.ElapsedMilliseconds;

                string logMsg = $"[{_operationName}] Timeused: {totalTime}ms.";

                // 记录步骤耗时
                if (_stepTimes.Count > 0)
                {
                    long previousTime = 0;
                    for (int i = 0; i < _stepTimes.Count; i++)
                    {
                        long currentTime = _stepTimes[i];
                        // Step lengths are differences of the cumulative marks. Example: marks at
                        // 10 and 25 with a total of 40 give Step 1 = 10 ms, Step 2 = 15 ms, then
                        // 15 ms after the last step.
                        long stepTime = currentTime - previousTime;
                        logMsg += $"\n  - {_operationName} Step {i + 1} timeused: {stepTime}ms (Accumulate {currentTime}ms).";
                        previousTime = currentTime;
                    }

                    // 最后一个Step到Dispose的时间
                    long lastStepToEnd = totalTime - _stepTimes[_stepTimes.Count - 1];
                    // Omitted when Dispose follows the last Step within the same millisecond.
                    if (lastStepToEnd > 0)
                    {
                        logMsg += $"\n  - {_operationName} Time after last step: {lastStepToEnd}ms";
                    }
                }

                Logger.ForceWriteLine(logMsg);

                _isDisposed = true;
            }
        }
    }
}
