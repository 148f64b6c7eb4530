/*
 * Static front end for algorithm logs: each level method hands the module, name and message to the
 * shared logger service through Write, and ShowError asks that service to display an algorithm
 * error. Only WriteError supplies an error code; every other level passes null.
 */
using DALMELIO.Core.Enums;

namespace DALMELIO.Core.Log
{
    public class AlgorithmLog : InstanceLogBase
    {
        public static void WriteDebug(VPModule module, string name, string message)
        {
            Write(LogLevel.Debug, module, name, null, message);
        }

        public static void WriteInfo(VPModule module, string name, string message)
        {
            Write(LogLevel.Info, module, name, null, message);
        }

        public static void WriteWarning(VPModule module, string name, string message)
        {
            Write(LogLevel.Warning, module, name, null, message);
        }

        public static void WriteVerbose(VPModule module, string name, string message)
        {
            Write(LogLevel.Verbose, module, name, null, message);
        }

        public static void WriteError(VPModule module, string name, string errorCode, string customMessage)
        {
            Write(LogLevel.Error, module, name, errorCode, customMessage);
        }

        public static void ShowError(string errorCode, string name = null, string customMessage = null)
        {
            LoggerService?.ShowAlgorithmError(errorCode, name, customMessage);
        }

        /// <summary>
        /// When no logger service is resolved, the null-conditional call skips the write without
        /// raising an error.
        /// </summary>
        private static void Write(LogLevel level, VPModule module, string name, string errorCode, string message)
        {
            LoggerService?.WriteAlgorithmLog(level, module, name, errorCode, message);
        }
    }
}
