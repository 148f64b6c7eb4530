using System;
using System.Threading;

namespace DALMELIO.Core.UtilityService
{
    /// <summary>
    /// Names of the task managers that callers share by name.
    /// </summary>
    public enum TaskType
    {
        DataProcessing
    }

    /// <summary>
    /// Runs queued work one item at a time, in order, on its own thread.
    /// </summary>
    public interface ITaskManager
    {
        string Name { get; }

        TaskProxy StartNewTaskProxy(string name, Action action);

        /// <summary>
        /// As above; completed (when not null) runs on the task thread once the work has run,
        /// also when it threw.
        /// </summary>
        TaskProxy StartNewTaskProxy(string name, Action action, Action<TaskProxy> completed);

        /// <summary>
        /// Cancels every task not yet started; the running one goes on to its end.
        /// </summary>
        void CancelAllTasks();

        /// <summary>
        /// Takes no more work; the thread ends once the queued work has run.
        /// </summary>
        void Close();
    }

    /// <summary>
    /// Hands out task managers by name: the same name gives the same manager until it is closed.
    /// </summary>
    public interface ITaskManagerFactory
    {
        /// <summary>
        /// capacity bounds the queue (0 for no bound): StartNewTaskProxy waits while it is full.
        /// </summary>
        ITaskManager GetTaskManager(string name, ThreadPriority priority = ThreadPriority.Normal, int capacity = 0);
    }
}
