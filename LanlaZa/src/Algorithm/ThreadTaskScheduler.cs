using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace LanlaZa.Algorithm
{
    /// <summary>
    /// Task scheduler that runs its tasks on a fixed number of its own background threads
    /// (Operator.ParallelOption limits the parallel loops to these).
    /// </summary>
    public class ThreadTaskScheduler : TaskScheduler
    {
        private readonly BlockingCollection<Task> mTasks = new BlockingCollection<Task>();
        private readonly int mThreadCount;

        public ThreadTaskScheduler(int threadCount)
        {
            mThreadCount = threadCount;
            for (int i = 0; i < threadCount; i++)
            {
                var thread = new Thread(() =>
                {
                    foreach (var task in mTasks.GetConsumingEnumerable())
                        TryExecuteTask(task);
                });
                thread.IsBackground = true;
                thread.Start();
            }
        }

        public override int MaximumConcurrencyLevel
        {
            get { return mThreadCount; }
        }

        protected override void QueueTask(Task task)
        {
            mTasks.Add(task);
        }

        protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued)
        {
            return !taskWasPreviouslyQueued && TryExecuteTask(task);
        }

        protected override IEnumerable<Task> GetScheduledTasks()
        {
            return mTasks.ToArray();
        }
    }
}
