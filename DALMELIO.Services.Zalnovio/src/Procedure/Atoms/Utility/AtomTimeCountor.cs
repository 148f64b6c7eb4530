/*
 * Measures the time elapsed from a start time, supplied through the setting's reference, to the
 * moment the step runs. It outputs the span twice, in milliseconds and in seconds, each as a
 * double rounded to three decimals. CreateSetting supplies the setting type that DoRun casts
 * Setting to.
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
    public class AtomTimeCountor : AtomBase
    {
        private const string SegOutputSecond = "Second";
        private const string SegOutputMillisecond = "Millisecond ";

        private const string SegOutputSecondDisplayName = "Second";
        private const string SegOutputMillisecondDisplayName = "Millisecond ";
        public override IAtom Clone()
        {
            AtomTimeCountor retCloneObject = new AtomTimeCountor();
            DoClone(retCloneObject);
            return retCloneObject;
        }


        /// <summary>
        /// Keys and labels declared here must match the keys that DoRun sets.
        /// </summary>
        protected override void SetDefaultOutputItems()
        {
            base.SetDefaultOutputItems();
            AddOutputItem(SegOutputMillisecond, true, typeof(double), SegOutputMillisecondDisplayName, false);
            AddOutputItem(SegOutputSecond, true, typeof(double), SegOutputSecondDisplayName, false);
        }

        protected override AtomStatus DoRun()
        {
            AtomTimeCountorSetting setting = Setting as AtomTimeCountorSetting;

            // The reference is resolved on each run, so the start value can differ from one run to
            // the next.
            DateTime startTime = setting.GetReferencedData<DateTime>(setting.StartTime);
            // The span is negative if the start time is later than now.
            var ts = DateTime.Now - startTime;

            // Rounded to three places: 1234.56789 ms becomes 1234.568, and the same span in
            // seconds, 1.23456789, becomes 1.235.
            OutputItems.SetValueByName(SegOutputMillisecond, Math.Round(ts.TotalMilliseconds, 3));

            OutputItems.SetValueByName(SegOutputSecond, Math.Round(ts.TotalSeconds, 3));
            return AtomStatus.Done;
        }

        protected override void CreateSetting()
        {
            Setting = new AtomTimeCountorSetting();
        }
    }

}
