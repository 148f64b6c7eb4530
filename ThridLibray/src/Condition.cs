/*
 * Lets a worker block until either a work signal or a stop request arrives, pairing a semaphore
 * that counts pending items with an auto-reset exit event.
 */
using System;
using System.Threading;

namespace ThridLibray
{
    internal class Condition
    {
        Semaphore semaphore_ = new Semaphore(0, Int32.MaxValue);
        EventWaitHandle exit_event_ = new EventWaitHandle(false, EventResetMode.AutoReset);

        /// <summary>
        /// Returns 0 after taking one semaphore count and 1 when the exit event fired; if both are
        /// signaled, WaitAny reports the lower index, so queued work is seen before the stop
        /// request.
        /// </summary>
        public int Wait()
        {
            WaitHandle[] wait_handles = new WaitHandle[] { semaphore_, exit_event_ };
            return WaitHandle.WaitAny(wait_handles);
        }

        public int TimeWait(int timeout)
        {
            WaitHandle[] wait_handles = new WaitHandle[] { semaphore_, exit_event_ };
            // Returns WaitHandle.WaitTimeout instead of 0 or 1 when neither handle is signaled
            // within timeout milliseconds.
            return WaitHandle.WaitAny(wait_handles, timeout);
        }

        public void Release()
        {
            // The event is auto-reset, so one Set wakes a single waiter and then clears.
            exit_event_.Set();
        }

        public void NotifyOne()
        {
            semaphore_.Release();
        }


        public void NotifySome(int count)
        {
            semaphore_.Release(count);
        }
    }
}
