using System;

namespace DALMELIO.Core
{
    /// <summary>
    /// Writes an audit record of a user operation to the log when it starts and when it is
    /// disposed.
    /// </summary>
    public class AuditTrial : ProfilerBase, IProfiler
    {
        public AuditTrial(string format, params object[] args) : base(format, args)
        {
            Logger.ForceWriteLine("Audit trial: {0} begin.", Message);
        }

        public void Dispose()
        {
            Logger.ForceWriteLine("Audit trial: {0} end.", Message);
        }
    }
}
