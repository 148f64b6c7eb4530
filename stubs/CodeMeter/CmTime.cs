// Stand-in for the outside CodeMeter .NET licence API (class CmTime), written from its callers:
// a time kept as seconds since 2000-01-01 00:00 UTC together with its calendar fields.
using System;

namespace CodeMeter
{
    public class CmTime
    {
        private static readonly DateTime Start = new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public ushort Year { get; set; }
        public ushort Month { get; set; }
        public ushort Day { get; set; }
        public ushort Hours { get; set; }
        public ushort Minutes { get; set; }
        public ushort Seconds { get; set; }
        public uint SecondsSince01_01_2000 { get; set; }

        public CmTime()
        {
        }

        public CmTime(uint time)
        {
            SetTime(time);
        }

        public CmTime(CmTime cmTime)
        {
            SetTime(cmTime.GetTime());
        }

        /// <summary>
        /// Sets the seconds since 2000 and the calendar fields that go with them.
        /// </summary>
        public void SetTime(uint time)
        {
            DateTime t = Start.AddSeconds(time);
            SecondsSince01_01_2000 = time;
            Year = (ushort)t.Year;
            Month = (ushort)t.Month;
            Day = (ushort)t.Day;
            Hours = (ushort)t.Hour;
            Minutes = (ushort)t.Minute;
            Seconds = (ushort)t.Second;
        }

        /// <summary>
        /// Seconds since 2000 computed from the calendar fields; 0 while they are unset.
        /// </summary>
        public uint GetTime()
        {
            if (Year < 2000)
            {
                return 0;
            }
            DateTime t = new DateTime(Year, Month, Day, Hours, Minutes, Seconds, DateTimeKind.Utc);
            return (uint)(t - Start).TotalSeconds;
        }

        public DateTime GetDateTime()
        {
            return Start.AddSeconds(GetTime());
        }
    }
}
