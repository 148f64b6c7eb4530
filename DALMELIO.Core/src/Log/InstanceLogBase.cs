/*
 * Shared base for static log wrappers: it lazily resolves the logger service from ServiceManager
 * and exposes per-level flags that tell whether a level passes the service's configured threshold.
 */
using DALMELIO.Core.Enums;

namespace DALMELIO.Core.Log
{
    public class InstanceLogBase
    {
        private static ILoggerService _loggerService;

        public static bool IsVerboseEnable
        {
            get { return LogLevelEnable(LogLevel.Verbose); }
        }

        public static bool IsDebugEnable
        {
            get { return LogLevelEnable(LogLevel.Debug); }
        }

        public static bool IsInfoEnable
        {
            get { return LogLevelEnable(LogLevel.Info); }
        }

        public static bool IsWarningEnable
        {
            get { return LogLevelEnable(LogLevel.Warning); }
        }

        public static bool IsErrorEnable
        {
            get { return LogLevelEnable(LogLevel.Error); }
        }

        protected static ILoggerService LoggerService
        {
            get
            {
                // Only a non-null result is cached, so while no service is registered, each access
                // asks ServiceManager again.
                if (_loggerService == null)
                {
                    _loggerService = ServiceManager.Instance.GetService<ILoggerService>();
                }

                return _loggerService;
            }
        }

        private static bool LogLevelEnable(LogLevel logLevel)
        {
            if (LoggerService == null) return false;

            // A level is enabled when its numeric value is at least the configured level's; with
            // no service, every flag is false.
            return ((int)LoggerService.LogConfig.Level <= (int)logLevel) ? true : false;
        }
    }
}
