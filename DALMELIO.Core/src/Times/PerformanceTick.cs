/*
 * Reports the milliseconds between successive reads of Last, taken from a CpuClock's
 * TotalMilliSeconds.
 */
namespace DALMELIO.Core.Times
{
    public class PerformanceTick
    {
        ///<summary>
        ///取得最新的時間差。
        ///</summary>
        public double Last
        {
            get
            {
                double last = _lastTick;
                _lastTick = _c.TotalMilliSeconds;
                return _lastTick - last;
            }
        }

        private CpuClock _c = new();
        /// <summary>
        /// Starts at 0, so the first read of Last returns the whole TotalMilliSeconds value.
        /// </summary>
        private double _lastTick = 0;
    }
}
