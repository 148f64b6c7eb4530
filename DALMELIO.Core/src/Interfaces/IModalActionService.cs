using System;

namespace DALMELIO.Core.Interfaces
{
    /// <summary>
    /// Runs an action as a modal action: user input is held off until it ends.
    /// </summary>
    public interface IModalActionService
    {
        bool IsInModalAction { get; }

        void DoModalAction(Action action);

        void DoModalAction<T>(Action<T> action, T arg);
    }
}
