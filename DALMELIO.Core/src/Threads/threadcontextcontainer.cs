/*
 * Keeps a list of ThreadContext objects, with Add and Remove serialized on one private lock
 * object. Enumeration takes no lock itself, so callers wrap it in using (container.Lock()), which
 * holds the same monitor until disposed.
 */
namespace DALMELIO.Core.Threads
{
    class ThreadContextContainer : System.Collections.Generic.IEnumerable<ThreadContext>
    {
        readonly object _protector = new object();
        readonly System.Collections.Generic.List<ThreadContext> _contexts = new System.Collections.Generic.List<ThreadContext>();

        /// <summary>
        /// Exposes the live list, outside the lock that Add and Remove take.
        /// </summary>
        public System.Collections.Generic.List<ThreadContext> Contexts { get { return _contexts; } }
        public void Add(ThreadContext context)
        {
            if (context != null)
            {
                lock (_protector)
                {
                    _contexts.Add(context);
                }
            }
        }

        public void Remove(ThreadContext context)
        {
            if (context != null)
            {
                lock (_protector)
                {
                    _contexts.Remove(context);
                }
            }
        }

        public System.Collections.Generic.IEnumerator<ThreadContext> GetEnumerator()
        {
            return _contexts.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Monitor is re-entrant, so Add and Remove still work on the thread holding this lock.
        /// Changing the list while enumerating it still throws.
        /// </summary>
        public System.IDisposable Lock() { return new ThreadContextContainerLocker(this); }

        private class ThreadContextContainerLocker : System.IDisposable
        {
            readonly ThreadContextContainer _owner = null;

            public ThreadContextContainerLocker(ThreadContextContainer owner)
            {
                _owner = owner;
                System.Threading.Monitor.Enter(_owner._protector);
            }

            /// <summary>
            /// Must run on the thread that created the locker, because Monitor.Exit requires the
            /// thread that owns the monitor.
            /// </summary>
            public void Dispose()
            {
                System.Threading.Monitor.Exit(_owner._protector);
            }
        }
    }
}
