using System.Diagnostics;

namespace DALMELIO.Core.Times
{
    /// <summary>
    /// A running clock started at construction; TotalMilliSeconds is the time since then.
    /// </summary>
    public class CpuClock
    {
        private readonly Stopwatch _stopwatch = Stopwatch.StartNew();

        /// <summary>
        /// A clock started now.
        /// </summary>
        public static CpuClock Now => new CpuClock();

        /// <summary>
        /// A steady time in seconds; only differences between two readings mean anything.
        /// </summary>
        public static double Current => Stopwatch.GetTimestamp() / (double)Stopwatch.Frequency;

        public double TotalMilliSeconds => _stopwatch.Elapsed.TotalMilliseconds;
    }
}
