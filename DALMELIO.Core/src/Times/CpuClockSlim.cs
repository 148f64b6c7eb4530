/*
 * Reads the Windows high-resolution performance counter through P/Invoke and converts tick
 * differences into seconds using the counter frequency.
 */
using System.Runtime.InteropServices;

namespace DALMELIO.Core.Times
{
    public static class CpuClockSlim
    {
        /// <summary>
        /// Counts per second, queried once when the class is first used and reused by every
        /// ElapsedSeconds call.
        /// </summary>
        static readonly double CpuFrequency = QueryFrequency();

        [DllImport("Kernel32.dll")]
        private static extern bool QueryPerformanceCounter(out long lpPerformanceCount);

        [DllImport("Kernel32.dll")]
        private static extern bool QueryPerformanceFrequency(out long lpFrequency);
        private static long QueryFrequency()
        {
            QueryPerformanceFrequency(out long frequency);
            return frequency;
        }

        public static long Current
        {
            get
            {
                QueryPerformanceCounter(out long tick);
                return tick;
            }
        }

        /// <summary>
        /// Takes a value read earlier from Current. For example, a frequency of 10,000,000 and a
        /// tick difference of 25,000,000 give 2.5 seconds.
        /// </summary>
        public static double ElapsedSeconds(long start)
        {
            return (double)(Current - start) / CpuFrequency;
        }
    }
}
