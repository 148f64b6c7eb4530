using System;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows.Threading;
using DALMELIO.Core;
using DALMELIO.Infrastructure;

namespace DALMELIO.App.ServiceImpl
{
    /// <summary>
    /// How far an exception that nothing handled takes the program down (setting
    /// Product/ShutDownLevelOnException).
    /// </summary>
    public enum ShutdownLevel
    {
        /// <summary>The program goes on wherever the exception allows it.</summary>
        Never,
        /// <summary>An exception reported as critical ends the program.</summary>
        OnCriticalException,
        /// <summary>Any exception that nothing handled ends the program.</summary>
        OnAnyException
    }

    /// <summary>
    /// Logs the exceptions that nothing handled, from the application domain, the UI dispatcher,
    /// unobserved tasks, native code and the commands that report them, and ends the program as
    /// ShutdownLevel says.
    /// </summary>
    public class DefaultExceptionHandler : IExceptionReporter
    {
        private delegate int TopLevelExceptionFilter(IntPtr exceptionPointers);

        [DllImport("kernel32.dll")]
        private static extern IntPtr SetUnhandledExceptionFilter(IntPtr filter);

        private static TopLevelExceptionFilter _sehFilter;
        private IntPtr _previousSehFilter;

        public static ShutdownLevel ShutdownLevel { get; set; }

        /// <summary>
        /// Installs (or, with false, removes) the handler that logs a native (structured) exception
        /// before Windows ends the process.
        /// </summary>
        public void RegisterSEHExceptionHandler(bool m_registering = true)
        {
            if (m_registering)
            {
                _sehFilter = pointers =>
                {
                    Log("Native exception", null);
                    return 0;
                };
                _previousSehFilter = SetUnhandledExceptionFilter(Marshal.GetFunctionPointerForDelegate(_sehFilter));
            }
            else
            {
                SetUnhandledExceptionFilter(_previousSehFilter);
            }
        }

        public void OnDomainUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            Log("Unhandled exception", e.ExceptionObject as Exception);
        }

        public void OnCurrentDispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            Log("UI exception", e.Exception);
            e.Handled = ShutdownLevel != ShutdownLevel.OnAnyException;
        }

        public void OnTaskSchedulerUnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
        {
            Log("Task exception", e.Exception);
            if (ShutdownLevel != ShutdownLevel.OnAnyException)
            {
                e.SetObserved();
            }
        }

        public void ReportCriticalException(Exception exception)
        {
            Log("Critical exception", exception);
            if (ShutdownLevel != ShutdownLevel.Never)
            {
                Environment.Exit(1);
            }
        }

        private static void Log(string kind, Exception exception)
        {
            Logger.WriteLineError("{0}: {1}", kind, exception);
            Logger.Flush();
        }
    }
}
