using System;
using CodeMeter;

namespace DALMELIO.Service.License.Identify
{
    /// <summary>
    /// SecondsSince01_01_2000 == 0 means "not set" throughout this class and CmLicense.
    /// </summary>
    public class CmTimeExtended : CmTime
    {
        public CmTimeExtended() : base()
        {
            SetTime((uint)0);
        }

        public CmTimeExtended(uint time) : base(time)
        {
            SetTime(time);
        }

        public CmTimeExtended(CmTime cmTime) : base(cmTime)
        {
            SetTime(cmTime.GetTime());
        }
        /// <summary>
        /// The input is converted to UTC first, so this matches dongle times only if those are UTC
        /// as well. The seconds count is recomputed from the copied fields.
        /// </summary>
        public CmTimeExtended(DateTime dateTime)
        {
            dateTime = dateTime.ToUniversalTime();
            this.Year = (ushort)dateTime.Year;
            this.Month = (ushort)dateTime.Month;
            this.Day = (ushort)dateTime.Day;
            this.Hours = (ushort)dateTime.Hour;
            this.Minutes = (ushort)dateTime.Minute;
            this.Seconds = (ushort)dateTime.Second;
            SecondsSince01_01_2000 = GetTime();
        }

        public DateTime ToDateTime()
        {
            return this.GetDateTime();
        }

        /// <summary>
        /// Returns the earlier of two times. A zero (unset) time is ignored, so the result is zero
        /// only when both are zero.
        /// </summary>
        public CmTimeExtended GetMinTime(CmTimeExtended secondTime)
        {
            if (secondTime.SecondsSince01_01_2000 == 0)
                return this;
            if (this.SecondsSince01_01_2000 == 0)
                return secondTime;
            if (CompareTo(secondTime) == -1)
                return this;
            return secondTime;
        }

        /// <summary>
        /// Compare the time
        /// </summary>
        /// <param name="compareTime"></param>
        /// <returns>
        /// -1 The current time is less than the incoming time
        /// 0 The incoming time is equal to the current time
        /// 1 The current time is greater than the incoming time
        /// </returns>
        public int CompareTo(CmTimeExtended compareTime)
        {
            if (GetTime() == compareTime.GetTime())
                return 0;
            if (GetTime() < compareTime.GetTime())
                return -1;
            return 1;
        }
    }
}
