using System;
using System.Collections.Concurrent;
using System.Threading;

namespace DALMELIO.Core.UtilityService
{
    /// <summary>
    /// A task manager with one background thread that takes the queued work in order.
    /// </summary>
    public class TaskManager : ITaskManager
    {
        private readonly BlockingCollection<TaskProxyContext> _queue;
        private readonly Thread _thread;

        public TaskManager(string name, ThreadPriority priority = ThreadPriority.Normal, int capacity = 0)
        {
            Name = name;
            _queue = capacity > 0
                ? new BlockingCollection<TaskProxyContext>(capacity)
                : new BlockingCollection<TaskProxyContext>();
            _thread = new Thread(Run) { Name = name, Priority = priority, IsBackground = true };
            _thread.Start();
        }

        public string Name { get; }

        public bool IsClosed => _queue.IsAddingCompleted;

        public TaskProxy StartNewTaskProxy(string name, Action action)
        {
            var proxy = new TaskProxy(name);
            _queue.Add(new TaskProxyContext(proxy, p => action()));
            return proxy;
        }

        public TaskProxy StartNewTaskProxy(string name, Action action, Action<TaskProxy> completed)
        {
            var proxy = new TaskProxy(name);
            _queue.Add(new TaskProxyContext(proxy, p =>
            {
                try { action(); }
                finally { completed?.Invoke(p); }
            }));
            return proxy;
        }

        public void CancelAllTasks()
        {
            foreach (var context in _queue.ToArray())
            {
                context.Proxy.Cancel();
            }
        }

        public void Close()
        {
            _queue.CompleteAdding();
        }

        private void Run()
        {
            foreach (var context in _queue.GetConsumingEnumerable())
            {
                if (!context.Proxy.TryStart())
                {
                    continue;
                }
                try
                {
                    context.Action(context.Proxy);
                    context.Proxy.Complete(null);
                }
                catch (Exception ex)
                {
                    Logger.WriteLineError("Task {0} of {1} failed: {2}", context.Proxy.Name, Name, ex);
                    context.Proxy.Complete(ex);
                }
            }
        }
    }

    /// <summary>
    /// Keeps one open task manager per name.
    /// </summary>
    public class TaskManagerFactory : ITaskManagerFactory
    {
        private readonly ConcurrentDictionary<string, TaskManager> _managers = new ConcurrentDictionary<string, TaskManager>();

        /// <summary>
        /// The program's shared factory.
        /// </summary>
        public static TaskManagerFactory Instance { get; } = new TaskManagerFactory();

        /// <summary>
        /// Closes every manager handed out.
        /// </summary>
        public void Close()
        {
            foreach (var manager in _managers.Values)
            {
                manager.Close();
            }
        }

        public ITaskManager GetTaskManager(string name, ThreadPriority priority = ThreadPriority.Normal, int capacity = 0)
        {
            return _managers.AddOrUpdate(name,
                n => new TaskManager(n, priority, capacity),
                (n, existing) => existing.IsClosed ? new TaskManager(n, priority, capacity) : existing);
        }
    }
}
