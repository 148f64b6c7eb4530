using System;
using DALMELIO.Core.Enums;

namespace DALMELIO.Core.Log
{
    /// <summary>
    /// The program's running log: entries are queued from any thread and written in the
    /// background.
    /// </summary>
    public interface IRunningLog : IDisposable
    {
        bool Initialize();

        void UpdateFolder();

        void Enqueue(LogLevel level, VPModule module, string typeName, string name, string errorCode, string message);
    }
}
