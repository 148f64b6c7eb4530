/*
 * Queue of grabbed data shared between the thread that schedules frames and the grabbing worker,
 * with every access guarded by one mutex.
 */
using System.Collections.Generic;
using System.Threading;

namespace ThridLibray
{
    internal class RawDataQueue
    {
        Mutex mutex_ = new Mutex();
        Queue<GrabbedRawData> queue_ = new Queue<GrabbedRawData>();

        public void Put(GrabbedRawData data)
        {
            mutex_.WaitOne();
            queue_.Enqueue(data);
            mutex_.ReleaseMutex();
        }

        /// <summary>
        /// Dequeue throws InvalidOperationException on an empty queue, so callers call this only
        /// after a semaphore count shows an item exists.
        /// </summary>
        public void Get(out GrabbedRawData data)
        {
            mutex_.WaitOne();
            // ReleaseMutex runs even when Dequeue throws, so the mutex is not left owned by this thread.
            try
            {
                data = queue_.Dequeue();
            }
            finally
            {
                mutex_.ReleaseMutex();
            }
        }

        public void Clear()
        {
            mutex_.WaitOne();
            // Discards entries without disposing or freeing anything they reference.
            queue_.Clear();
            mutex_.ReleaseMutex();
        }
    }
}
