/*
 * Publishes the machine's physical memory figures and a current memory usage value as four double
 * outputs. DoRun queries a native memory status, converts the byte counts to megabytes rounded to
 * two places, and writes each output by name. Any exception is written to the running log and the
 * step returns NG. The setting class has nothing to configure.
 */
using System;
using DALMELIO.Core.Enums;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Infrastructure.Utilities;
using System.Xml.Linq;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Core;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.Utility
{
    public class AtomMemoryStatus : AtomBase
    {

        const string SystemVar_MemoryTotal = "Memory_Total";
        const string SystemVar_MemoryUsed = "Memory_Used";
        const string SystemVar_MemoryAvailable = "Memory_Available";
        const string SystemVar_MemoryCurrent = "Memory_Current";

        /// <summary>
        /// Bytes per megabyte; for example, 8589934592 bytes divided by 1048576 gives 8192.
        /// </summary>
        public const double MemoryScal = 1024 * 1024;
        public override IAtom Clone()
        {
            AtomMemoryStatus atom = new AtomMemoryStatus();
            DoClone(atom);
            return atom;
        }
        protected override void CreateSetting()
        {
            AtomSettingMemoryStatus setting = new AtomSettingMemoryStatus();
            Setting = setting;
            AddOutputItem(SystemVar_MemoryTotal, false, typeof(double), TranslateHelper.Translate(SystemVar_MemoryTotal, true), false);
            AddOutputItem(SystemVar_MemoryUsed, false, typeof(double), TranslateHelper.Translate(SystemVar_MemoryUsed, true), false);
            AddOutputItem(SystemVar_MemoryAvailable, false, typeof(double), TranslateHelper.Translate(SystemVar_MemoryAvailable, true), false);
            AddOutputItem(SystemVar_MemoryCurrent, false, typeof(double), TranslateHelper.Translate(SystemVar_MemoryCurrent, true), false);
        }

        protected override AtomStatus DoRun()
        {
            try
            {
                var mem = Core.DataManager.Memory.NativeMemory.GlobalMemoryStatus();
 
                double MemoryTotal = Math.Round(mem.ullTotalPhys / MemoryScal, 2);
                // Used memory is total minus available, subtracted on the raw counts before
                // scaling.
                double MemoryUsed = Math.Round((mem.ullTotalPhys - mem.ullAvailPhys) / MemoryScal, 2);
                double MemoryAvailable = Math.Round((mem.ullAvailPhys) / MemoryScal, 2);

                // This value is passed on as returned, with no scaling or rounding.
                double memoryCurrent = Core.DataManager.NativeCPU.GetCurrentMemoryUsage();

                ChangeOutputValueByName(SystemVar_MemoryTotal, MemoryTotal);
                ChangeOutputValueByName(SystemVar_MemoryUsed, MemoryUsed);
                ChangeOutputValueByName(SystemVar_MemoryAvailable, MemoryAvailable);
                ChangeOutputValueByName(SystemVar_MemoryCurrent, memoryCurrent);
                return AtomStatus.OK;
            }
            catch (Exception ee)
            {
                // Failures go to the running log with the step's owner instead of to the atom's
                // error info.
                RunningLog.WriteError(VPModule.Procedure_MemoryStatus, Owner,
                    "0x00430061", ee.ToString());
                return AtomStatus.NG;
            }

        }
    }

    /// <summary>
    /// Setting with no options: it writes an empty setting element and reads nothing back.
    /// </summary>
    public class AtomSettingMemoryStatus : AtomInputSettingBase
    {
        protected override void DoDeserialize(XElement ele)
        {

        }
        protected override XElement DoSerialize()
        {
            return new XElement(SegSetting);
        }
    }
}
