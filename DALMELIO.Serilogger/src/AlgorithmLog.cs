/*
 * Specialises the queued background logger for algorithm messages: its files go under a folder
 * named AlgorithmLog, and each queued record becomes one line that has no type-name column.
 */
using System.Collections.Generic;
using System.Text;
using DALMELIO.Core;
using DALMELIO.Core.Enums;

namespace DALMELIO.Serilogger
{
    public class AlgorithmLog : AsyncLogBase
    {
        public AlgorithmLog(SeriloggerConfig config) : base(config)
        {

        }

        protected override string Name => "AlgorithmLog";

        protected override StringBuilder CreateLogContent(List<RunningLogInfo> logInfoList)
        {
            StringBuilder itemResult = new StringBuilder();
            foreach (var info in logInfoList)
            {
                string moduleName = info.Module.ToString();
                string name = info.Name;
                // Example line: "<time> 12 Error Service.Grab   E1 text". It holds the time,
                // thread id, level and module.name, then three spaces and the message built by
                // Enqueue.
                itemResult.AppendLine(string.Format("{0} {1} {2} {3}.{4}   {5}",
                   info.Time, info.ThreadID, info.Level, moduleName, name, info.Message));
            }
            return itemResult;
        }
    }
}
