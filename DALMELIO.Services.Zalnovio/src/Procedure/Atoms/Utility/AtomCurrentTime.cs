/*
 * Reads the local clock once per run and publishes the reading as the outputs of a procedure step:
 * the full DateTime, its calendar and clock parts, and two counts measured from the 1970-01-01
 * origin. SetDefaultOutputItems declares each output with its type, and DoRun fills the outputs by
 * the same name constants, so every constant used in DoRun must be one declared there. No setting
 * object is created, and Clone hands state copying to the base class.
 */
using System;
using DALMELIO.Algorithm.Wrapper;
using DALMELIO.Core.Log;
using DALMELIO.Core.Serialization;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.Utility
{
    public class AtomCurrentTime : AtomBase
    {
        /// <summary>
        /// Output keys. The same constants declare the outputs and set their values, and the
        /// strings are matched exactly as written, so editing one changes that output's key.
        /// </summary>
        private const string SegOutputCurrentTime = "CurrentTime";
        private const string SegOutputYear = "Year";
        private const string SegOutputMonth = "Month";
        private const string SegOutputDay = "Day";
        private const string SegOutputHour = "Hour";
        private const string SegOutputMinute = "Minute";
        private const string SegOutputSecond = "Second";
        private const string SegOutputMillisecond = "Millisecond ";
        private const string SegOutputTimestampSeconds = "TimestampSeconds ";
        private const string SegOutputTimestampMilliseconds = "TimestampMilliseconds ";

        /// <summary>
        /// Labels passed with each key when the output is declared.
        /// </summary>
        private const string SegOutputCurrentTimeDisplayName = "Current Time";
        private const string SegOutputYearDisplayName = "Year";
        private const string SegOutputMonthDisplayName = "Month";
        private const string SegOutputDayDisplayName = "Day";
        private const string SegOutputHourDisplayName = "Hour";
        private const string SegOutputMinuteDisplayName = "Minute";
        private const string SegOutputSecondDisplayName = "Second";
        private const string SegOutputMillisecondDisplayName = "Millisecond";
        private const string SegOutputTimestampSecondsDisplayName = "Timestamp Seconds";
        private const string SegOutputTimestampMillisecondsDisplayName = "Timestamp Milliseconds";

        private static int count;
        /// <summary>
        /// Creates a new instance and has the base DoClone copy this atom's state into it.
        /// </summary>
        public override IAtom Clone()
        {
            AtomCurrentTime retCloneObject = new AtomCurrentTime();
            DoClone(retCloneObject);
            return retCloneObject;
        }
        /// <summary>
        /// Left empty, so this atom has no setting object.
        /// </summary>
        protected override void CreateSetting()
        {
        }

        /// <summary>
        /// Calls the base first so its default outputs remain, then appends ten outputs: one
        /// DateTime, seven int parts and two long counts.
        /// </summary>
        protected override void SetDefaultOutputItems()
        {
            base.SetDefaultOutputItems();
            AddOutputItem(SegOutputCurrentTime, true, typeof(DateTime), SegOutputCurrentTimeDisplayName, false);
            AddOutputItem(SegOutputYear, true, typeof(int), SegOutputYearDisplayName, false);
            AddOutputItem(SegOutputMonth, true, typeof(int), SegOutputMonthDisplayName, false);
            AddOutputItem(SegOutputDay, true, typeof(int), SegOutputDayDisplayName, false);
            AddOutputItem(SegOutputHour, true, typeof(int), SegOutputHourDisplayName, false);
            AddOutputItem(SegOutputMinute, true, typeof(int), SegOutputMinuteDisplayName, false);
            AddOutputItem(SegOutputSecond, true, typeof(int), SegOutputSecondDisplayName, false);
            AddOutputItem(SegOutputMillisecond, true, typeof(int), SegOutputMillisecondDisplayName, false);
            AddOutputItem(SegOutputTimestampSeconds, true, typeof(long), SegOutputTimestampSecondsDisplayName, false);
            AddOutputItem(SegOutputTimestampMilliseconds, true, typeof(long), SegOutputTimestampMillisecondsDisplayName, false);


        }

        protected override AtomStatus DoRun()
        {
            count = count + 1;
            // The clock is read once, so every output below comes from the same instant. Reading
            // it once per field could mix parts from both sides of a second boundary.
            DateTime dt = DateTime.Now;
            // Origin for the two counts. It is subtracted from the local-time reading, so the
            // counts follow local wall-clock time.
            DateTime timeStampOriginDt = new DateTime(1970, 1, 1);
            OutputItems.SetValueByName(SegOutputCurrentTime, dt);
            OutputItems.SetValueByName(SegOutputYear, dt.Year);
            OutputItems.SetValueByName(SegOutputMonth, dt.Month);
            OutputItems.SetValueByName(SegOutputDay, dt.Day);
            OutputItems.SetValueByName(SegOutputHour, dt.Hour);
            OutputItems.SetValueByName(SegOutputMinute, dt.Minute);
            OutputItems.SetValueByName(SegOutputSecond, dt.Second);
            OutputItems.SetValueByName(SegOutputMillisecond, dt.Millisecond);
            // The cast to long drops the fraction. A reading one day and 0.5 s past the origin
            // gives 86400 here and 86400500 on the next line.
            OutputItems.SetValueByName(SegOutputTimestampSeconds, (long)(dt - timeStampOriginDt).TotalSeconds);
            OutputItems.SetValueByName(SegOutputTimestampMilliseconds, (long)(dt - timeStampOriginDt).TotalMilliseconds);

            // Always reports Done, because no step here checks for failure.
            return AtomStatus.Done;
        }
    }
}
