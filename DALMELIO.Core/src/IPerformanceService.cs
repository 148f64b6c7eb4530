/*
 * Collects named start and end timing marks through Submit. TimerTriggerEvent carries each mark's
 * name, kind and time.
 */
using System;

namespace DALMELIO.Core
{
    public interface IPerformanceService : IDisposable
    {
        event EventHandler<(string name, StartEndType type, DateTime time)> TimerTriggerEvent;

        void Initialize();

        bool Enable { get; }

        void Submit(string name, StartEndType type);
    }
}
