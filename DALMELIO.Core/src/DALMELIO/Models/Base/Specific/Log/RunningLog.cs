/*
 * Static logging front end that forwards each message, tagged with a level and a module, to the
 * LoggerService inherited from InstanceLogBase. Every Write call goes through a null-conditional,
 * so with no logger set, each call does nothing and raises no error. Overloads that take typeName
 * follow the same path through the six-argument Write.
 */
namespace DALMELIO.Models.Base.Specific.Log
{
    using DALMELIO.Core.Enums;
    using DALMELIO.Core.Log;

    public class RunningLog : InstanceLogBase
    {
        /// <summary>
        /// Non-error levels pass a null error code; only WriteError supplies one.
        /// </summary>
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
        /// <summary>
        /// Unlike the Write methods, this goes to LoggerService.ShowError rather than the running
        /// log, and every argument except errorCode defaults to null.
        /// </summary>
        public static void ShowError(string errorCode, string name = null, string customMessage = null)
        {
            LoggerService?.ShowError(errorCode, name, customMessage);
        }

        public static void WriteDebug(VPModule module, string typeName,string name, string message)
        {
            Write(LogLevel.Debug, module, typeName, name, null, message);
        }

        public static void WriteInfo(VPModule module, string typeName, string name, string message)
        {
            Write(LogLevel.Info, module, typeName, name, null, message);
        }

        public static void WriteWarning(VPModule module, string typeName, string name, string message)
        {
            Write(LogLevel.Warning, module, typeName, name, null, message);
        }

        public static void WriteVerbose(VPModule module, string typeName, string name, string message)
        {
            Write(LogLevel.Verbose, module, typeName, name, null, message);
        }

        public static void WriteError(VPModule module, string typeName, string name, string errorCode, string customMessage)
        {
            Write(LogLevel.Error, module, typeName, name, errorCode, customMessage);
        }

        /// <summary>
        /// Shared sink for the overloads without typeName; each public method differs only in the
        /// LogLevel it fixes.
        /// </summary>
        private static void Write(LogLevel level, VPModule module, string name, string errorCode, string message)
        {
            LoggerService?.WriteRunningLog(level, module, name, errorCode, message);
        }

        /// <summary>
        /// Sink for the typeName overloads, which keeps typeName as a separate argument instead of
        /// folding it into name.
        /// </summary>
        private static void Write(LogLevel level, VPModule module, string typeName,string name, string errorCode, string message)
        {
            LoggerService?.WriteRunningLog(level, module, typeName, name, errorCode, message);
        }        
    }
}
