/*
 * Forces a full, blocking, compacting garbage collection once every few runs, counting the runs in
 * the instance field _runTimes.
 */
using DALMELIO.Core;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.Specific.Enums;
using System;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.Utility
{
    public class AtomGC : AtomBase
    {
        private int _runTimes;

        public override IAtom Clone()
        {
            var setting = new AtomGC();
            this.DoClone(setting);
            return setting;
        }

        protected override void CreateSetting()
        {
            Setting = new AtomGCSetting();
        }

        protected override AtomStatus DoRun()
        {
            var setting = this.Setting as AtomGCSetting;
            var frequency = setting.GetReferencedData(setting.Frequency);

            // The post-increment compares the count from before this run. With frequency 3, runs
            // one to three only count up and the fourth collects and resets, so collection happens
            // every frequency + 1 runs; with 0, it happens on every run.
            if (_runTimes++ >= frequency)
            {
                GC.Collect(GC.MaxGeneration, GCCollectionMode.Forced, true, true);
                _runTimes = 0;
            }
            return AtomStatus.SUCCESS;
        }
    }
}
