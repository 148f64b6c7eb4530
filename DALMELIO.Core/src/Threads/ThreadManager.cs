using System;
using System.Threading;

namespace DALMELIO.Core.Threads
{
    /// <summary>
    /// Starts named worker threads that run handle(param) once and keeps a context for each
    /// while it runs. The threads are background threads unless told otherwise.
    /// </summary>
    public static class ThreadManager
    {
        private static readonly ThreadContextContainer _contexts = new ThreadContextContainer();

        public static Thread Create(string name, Func<object, uint> handle, object param = null, ThreadPriority priority = ThreadPriority.Normal)
        {
            return Create(name, handle, param, ApartmentState.MTA, priority, true);
        }

        public static Thread Create(string name, Func<object, uint> handle, object param, ApartmentState apartmentState, bool isBackground = true)
        {
            return Create(name, handle, param, apartmentState, ThreadPriority.Normal, isBackground);
        }

        public static Thread Create(string name, Func<object, uint> handle, object param, ApartmentState apartmentState, ThreadPriority priority, bool isBackground = true)
        {
            ThreadContext context = null;
            var thread = new Thread(() => Run(context))
            {
                Name = name,
                Priority = priority,
                IsBackground = isBackground
            };
            thread.SetApartmentState(apartmentState);
            context = new ThreadContext(thread, handle, param);
            _contexts.Add(context);
            thread.Start();
            return thread;
        }

        private static void Run(ThreadContext context)
        {
            try
            {
                context.Handle(context.Param);
            }
            catch (ThreadAbortException)
            {
            }
            catch (Exception ex)
            {
                Logger.WriteLineError("Thread {0} failed: {1}", context.Name, ex);
            }
            finally
            {
                context.Finish();
                _contexts.Remove(context);
            }
        }
    }
}
