using System.Threading;
using System.Threading.Tasks;

namespace DALMELIO.Core.UtilityService
{
    /// <summary>
    /// A named piece of work queued on a task manager. Task completes when the work has run, or
    /// is cancelled when Cancel came before it started.
    /// </summary>
    public class TaskProxy
    {
        private readonly TaskCompletionSource<bool> _completion = new TaskCompletionSource<bool>();
        private int _state; // 0 waiting, 1 running, 2 cancelled

        public TaskProxy(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public Task Task => _completion.Task;

        public bool IsCancelled => _state == 2;

        /// <summary>
        /// Keeps the work from starting; work already running goes on to its end.
        /// </summary>
        public void Cancel()
        {
            if (Interlocked.CompareExchange(ref _state, 2, 0) == 0)
            {
                _completion.TrySetCanceled();
            }
        }

        /// <summary>
        /// Blocks until the work has run, or was cancelled before it started.
        /// </summary>
        public void Wait()
        {
            ((System.IAsyncResult)Task).AsyncWaitHandle.WaitOne();
        }

        /// <summary>
        /// Marks the work as started; false when it was cancelled first.
        /// </summary>
        internal bool TryStart()
        {
            return Interlocked.CompareExchange(ref _state, 1, 0) == 0;
        }

        internal void Complete(System.Exception error)
        {
            if (error == null)
            {
                _completion.TrySetResult(true);
            }
            else
            {
                _completion.TrySetException(error);
            }
        }
    }
}
