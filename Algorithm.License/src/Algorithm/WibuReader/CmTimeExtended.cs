namespace Algorithm.WibuReader
{
    /// <summary>
    /// Extended options for a CmTime.
    /// </summary>
    public class CmTimeExtended : CodeMeter.CmTime
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CmTimeExtended"/> class.
        /// </summary>
        public CmTimeExtended()
        {
            // Zero seconds since 2000 is used across this code as "time not set".
            SetTime(0);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CmTimeExtended"/> class.
        /// </summary>
        /// <param name="time">Offset in seconds since 01/01/2000 0:00 UTC.</param>
        public CmTimeExtended(uint time) : base(time)
        {
            SetTime(time);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CmTimeExtended"/> class.
        /// </summary>
        /// <param name="cmTime">CmTime.</param>
        public CmTimeExtended(CodeMeter.CmTime cmTime) : base(cmTime)
        {
            SetTime(cmTime.GetTime());
        }

        /// <summary>
        /// Inits CmTimeExtended.
        /// </summary>
        /// <param name="dateTime">
        /// DateTime to be set for CmTimeExtended object.
        /// </param>
        public CmTimeExtended(System.DateTime dateTime)
        {
            // CmTime fields are UTC, so a local DateTime is converted before its fields are
            // copied.
            dateTime = dateTime.ToUniversalTime();
            Year = (ushort)dateTime.Year;
            Month = (ushort)dateTime.Month;
            Day = (ushort)dateTime.Day;
            Hours = (ushort)dateTime.Hour;
            Minutes = (ushort)dateTime.Minute;
            Seconds = (ushort)dateTime.Second;
            // Keeps the second count in step with the calendar fields. CompareTo and GetMinTime
            // read only the seconds.
            SecondsSince01_01_2000 = GetTime();
        }

        /// <summary>
        /// Converts the time to a DateTime object.
        /// </summary>
        public System.DateTime ToDateTime()
        {
            return GetDateTime();
        }

        /// <summary>
        /// 获取两个时间中较小的时间
        /// </summary>
        /// <param name="secondTime"></param>
        /// <returns></returns>
        public CmTimeExtended GetMinTime(CmTimeExtended secondTime)
        {
            // A zero time on either side is "not set", so the other side wins. If both are zero,
            // this instance (zero) comes back.
            if (secondTime.SecondsSince01_01_2000 == 0)
            {
                return this;
            }
            if (SecondsSince01_01_2000 == 0)
            {
                return secondTime;
            }
            // If the two times are equal, secondTime is returned. The values match either way.
            if (CompareTo(secondTime) == -1)
            {
                return this;
            }
            return secondTime;

        }

        #region 比较

        /// <summary>
        /// 与其它时间比较
        /// </summary>
        /// <param name="compareTime">要比较的时间</param>
        /// <returns>-1:小于compareTime 0:与compareTime相等 1:大于compareTime</returns>
        public int CompareTo(CmTimeExtended compareTime)
        {
            // Compares only the seconds since 2000. For example, 100 against 200 gives -1.
            if (GetTime() == compareTime.GetTime())
            {
                return 0;
            }
            if (GetTime() < compareTime.GetTime())
            {
                return -1;
            }
            return 1;
        }

        #endregion
    }
}
