using System;

namespace DALMELIO.Core
{
    /// <summary>
    /// A measurement that runs from its creation to Dispose, where it reports.
    /// </summary>
    public interface IProfiler : IDisposable
    {
    }
}
