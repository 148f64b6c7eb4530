using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.ImageAcq
{
    /// <summary>
    /// Runs queued tasks on pool threads, in order, with at most the given number at a time.
    /// </summary>
    public class LimitedConcurrencyLevelTaskScheduler : TaskScheduler
    {
        private readonly LinkedList<Task> _tasks = new LinkedList<Task>();
        private readonly int _maxConcurrency;
        private int _running;

        public LimitedConcurrencyLevelTaskScheduler(int maxConcurrency)
        {
            if (maxConcurrency < 1) throw new ArgumentOutOfRangeException(nameof(maxConcurrency));
            _maxConcurrency = maxConcurrency;
        }

        public override int MaximumConcurrencyLevel => _maxConcurrency;

        protected override void QueueTask(Task task)
        {
            lock (_tasks)
            {
                _tasks.AddLast(task);
                if (_running >= _maxConcurrency) return;
                _running++;
            }
            ThreadPool.UnsafeQueueUserWorkItem(_ => RunQueued(), null);
        }

        private void RunQueued()
        {
            while (true)
            {
                Task task;
                lock (_tasks)
                {
                    if (_tasks.Count == 0)
                    {
                        _running--;
                        return;
                    }
                    task = _tasks.First.Value;
                    _tasks.RemoveFirst();
                }
                TryExecuteTask(task);
            }
        }

        // Tasks run only on the scheduler's own workers, so the limit always holds.
        protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued) => false;

        protected override bool TryDequeue(Task task)
        {
            lock (_tasks) return _tasks.Remove(task);
        }

        protected override IEnumerable<Task> GetScheduledTasks()
        {
            lock (_tasks) return _tasks.ToArray();
        }
    }
}
