using DALMELIO.Core.Times;

namespace DALMELIO.Core
{
    /// <summary>
    /// A timing scope: when disposed it logs the time spent since construction if the profiler
    /// level has the Performance flag, and the memory growth if it has the Memory flag.
    /// </summary>
    public class Performance : ProfilerBase, IProfiler
    {
        private readonly CpuClock _enterTime = new CpuClock();
        private readonly MemoryMonitor _memory = new MemoryMonitor();

        public Performance(string message) : base(message)
        {
        }

        public void Dispose()
        {
            if ((Profiler.ProfilerLevel & ProfilerEnum.Performance) != 0)
            {
                Logger.ForceWriteLine("Performance: {0} cost {1} ms.", Message, _enterTime.TotalMilliSeconds);
            }
            if ((Profiler.ProfilerLevel & ProfilerEnum.Memory) != 0)
            {
                Logger.ForceWriteLine("Performance: {0} memory delta {1} MB.", Message, _memory.Delta);
            }
        }
    }
}
