using System;

namespace DALMELIO.Infrastructure
{
    /// <summary>
    /// Reports an exception that the program cannot recover from; the program's start registers
    /// the handler as a service.
    /// </summary>
    public interface IExceptionReporter
    {
        void ReportCriticalException(Exception exception);
    }
}
