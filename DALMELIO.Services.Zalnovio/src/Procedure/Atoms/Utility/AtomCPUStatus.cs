/*
 * Reports total CPU usage and per-core usage as double outputs read from DataManager.NativeCPU.
 * Outputs are named "Total_Usage" and "Core{i}_Usage" and are created in CreateSetting for the
 * core count seen at that moment. On each run DoRun reads fresh values, re-reads once a zero seen
 * on the first run, and adds any core output that is missing. Exceptions are written to the
 * running log and the atom reports Failed.
 */
using System;
using DALMELIO.Core;
using DataManager = DALMELIO.Core.DataManager;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.Utility
{
    public class AtomCPUStatus:AtomBase
    {
        /// <summary>
        /// Cleared after the first DoRun, including one that fails, because the finally block
        /// resets it.
        /// </summary>
        private bool firstRun = true;
        private const string SystemVar_CPUTotalUsage="Total_Usage";
        private const string SystemVar_CPUCore="Core";
        private const string SystemVar_CPUUsage="Usage";
        public override IAtom Clone()
        {
            AtomCPUStatus atom = new AtomCPUStatus();
            DoClone(atom);
            return atom;
        }

        protected override void CreateSetting()
        {
            AtomSettingMemoryStatus setting = new AtomSettingMemoryStatus();
            this.Setting = setting;

            AddOutputItem(SystemVar_CPUTotalUsage, false, typeof(double),
                TranslateHelper.Translate(SystemVar_CPUTotalUsage),false);

            for (int i = 0; i < DataManager.NativeCPU.Count; i++)
            {
                // For example, index 2 gives "Core2_Usage".
                var name = GenCorName(i);
                var desc = $"{TranslateHelper.Translate(SystemVar_CPUCore)}{i} {TranslateHelper.Translate(SystemVar_CPUUsage)}";
                AddOutputItem(name, false, typeof(double), desc, false);
              
            }
           
        }

        private string GenCorName(int index)
        {
            return $"{SystemVar_CPUCore}{index}_{SystemVar_CPUUsage}";
        }

        protected override AtomStatus DoRun()
        {
            try
            {
                
                var usage = DataManager.NativeCPU.GetTotalUsage();
                // Only on the first run is a zero total read a second time. If it is still zero,
                // zero is published.
                if (firstRun && usage == 0)
                {
                    usage = DataManager.NativeCPU.GetTotalUsage();
                }
                this.ChangeOutputValueByName(SystemVar_CPUTotalUsage, usage);

                
                for (int i = 0; i < DataManager.NativeCPU.Count; i++)
                {
                    var name = GenCorName(i);
                   
                    var coreUsage = DataManager.NativeCPU.GetCpuUsage(i);
                    if (firstRun && coreUsage == 0)
                    {
                        coreUsage = DataManager.NativeCPU.GetCpuUsage(i);
                    }
                    // Adds the output if it is absent, for example when the core count is higher
                    // than when the outputs were created.
                    if (!OutputItems.ContainsByName(name))
                    {
                        var desc = $"{TranslateHelper.Translate(SystemVar_CPUCore)}{i} {TranslateHelper.Translate(SystemVar_CPUUsage)}";
                        this.AddOutputItem(name, false, typeof(double), desc, false);
                    }
                    
                    ChangeOutputValueByName(name, coreUsage);
                }
              
                return AtomStatus.Completed;
            }
            catch (Exception ex)
            {
                // The exception's full text goes to the running log under the procedure module and
                // this atom's owner.
                RunningLog.WriteError(Core.Enums.VPModule.PROCEDURE, Owner,
                   "0x00430051", ex.ToString());
                return AtomStatus.Failed;
            }
            finally
            {
                // Runs on every exit path, so the first-run retry happens at most once per
                // instance.
                firstRun = false;
            }
        }
    }
}
