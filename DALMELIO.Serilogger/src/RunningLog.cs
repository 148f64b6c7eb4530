/*
 * Running log of the application, built on the queued background logger. It rewrites records from
 * atoms so that the module column names the process the atom belongs to. For this it uses a map
 * from atom display names to process names, which is rebuilt each time the Zalnovio service enters
 * Running. The map is built on the event's thread and swapped in as a whole, while the writer
 * thread only reads it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Procedure;
using DALMELIO.Services.Zalnovio.Procedure.Process;

namespace DALMELIO.Serilogger
{
    public class RunningLog : AsyncLogBase, IRunningLog
    {
        private IDictionary<string, string> _atomDisplayNameAndProcessDic;
        private IZalnovioService _zalnovioService;

        public RunningLog(SeriloggerConfig config) : base(config)
        {
            _atomDisplayNameAndProcessDic = new Dictionary<string, string>();
            _zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();
            _zalnovioService.StatusChanged -= ZalnovioService_StatusChanged;
            _zalnovioService.StatusChanged += ZalnovioService_StatusChanged;
        }

        protected override string Name => "RunningLog";

        public override void Dispose()
        {
            // Unsubscribes before base disposal, so status events no longer reach this instance.
            _zalnovioService.StatusChanged -= ZalnovioService_StatusChanged;
            base.Dispose();
        }

        protected override StringBuilder CreateLogContent(List<RunningLogInfo> logInfoList)
        {
            StringBuilder itemResult = new StringBuilder();
            // Read once per batch, so every line in the batch uses the same map even if a status
            // change swaps it in the meantime.
            var processMap = _atomDisplayNameAndProcessDic;
            foreach (var info in logInfoList)
            {
                string moduleName = info.Module.ToString();
                string name = info.Name;
                // Example: an atom "Grab" in a process whose signal is named "P1" is written as
                // "Process.P1.Atom.Grab"; atoms that are not in the map keep "Atom.Grab".
                if (info.Module == VPModule.Atom && !string.IsNullOrEmpty(info.Name))
                {
                    if (processMap.ContainsKey(name))
                    {
                        moduleName = processMap[name];
                        name = $"{VPModule.Atom}.{name}";
                    }
                }
                itemResult.AppendLine(string.Format("{0} {1} {2} {3}.{4} {5}  {6}",
                    info.Time, info.ThreadID, info.Level, moduleName, name, info.TypeName, info.Message));
            }
            return itemResult;
        }

        private void ZalnovioService_StatusChanged(object sender, EventArgs e)
        {
            if (_zalnovioService.Status == RunningStatus.Running)
            {
                // Built new and assigned at the end, so readers never see a half-filled map.
                var newMap = new Dictionary<string, string>();
                foreach (ProcessUnit process in ProcessSetService.Instance.ProcessSet.ProcessUnits)
                {
                    // A process without a signal gives "Process." with an empty name.
                    var moduleProcessName = $"{VPModule.Process}.{process.Signal?.DisplayName}";
                    foreach (IAtom desc in process.Atoms)
                    {
                        // Branch nodes are left out; when display names repeat, the process
                        // visited last wins.
                        if (!(desc is IAtomBranchNode))
                        {
                            newMap[desc.DisplayName] = moduleProcessName;
                        }
                    }
                }
                _atomDisplayNameAndProcessDic = newMap;
            }
        }
    }
}
