/*
 * Hands frames from the caller's thread to a dedicated worker that raises ImageGrabbed for each
 * one. Schedule wraps the frame's pixel pointer and copied chunk records in a GrabbedRawData,
 * enqueues it in a mutex-guarded queue and adds one semaphore count. The worker loop waits on that
 * Condition, dequeues one item per count and invokes the current handlers with a null sender. Stop
 * clears the loop flag and fires the exit event so the worker wakes even with nothing queued;
 * after leaving the loop the worker empties the queue. Start and Stop use grabbingStart so that
 * each is a no-op when called twice in a row.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Melnonex.LConv;

namespace ThridLibray
{
    internal class GrabbingThread : IGrabbingThread, IDisposable
    {
        private RawDataQueue grabbingQueue = new RawDataQueue();
        private Condition grabbingCondition = new Condition();
        /// <summary>
        /// Read by the worker at the top of each pass; Stop clears it before signaling.
        /// </summary>
        private bool grabbingLooping = true;
        private bool grabbingStart = false;

        private Thread grabbingThread;

        public virtual bool IsStart
        {
            get
            {
                return grabbingStart;
            }
        }

        public virtual void Start()
        {
            if (!grabbingStart)
            {
                // A new thread is created on each Start, so Start after Stop runs a fresh loop on
                // the same queue and Condition.
                grabbingThread = new Thread(OnGrabbing);
                grabbingLooping = true;
                grabbingThread.Start();

                grabbingStart = true;
            }
        }

        public virtual void Stop()
        {
            if (grabbingStart)
            {
                grabbingLooping = false;

                // The exit event makes Wait return 1 even when no item is queued, so the worker
                // does not stay blocked.
                grabbingCondition.Release();
                // Waits at most 100 ms; if a handler is still running, the worker may outlive
                // Stop, yet grabbingStart is cleared either way.
                grabbingThread.Join(100);

                grabbingStart = false;
            }
        }

        /// <summary>
        /// Only the chunk records are copied here; the pixels stay behind frame.getImage(), and a
        /// handler reading Image copies from that pointer later.
        /// </summary>
        public virtual void Schedule(ref CLC_Frame frame)
        {
            ChunkData chunkData = new ChunkData();
            UInt32 frameChunkCount = frame.getChunkCount();
            for (UInt32 index = 0; index < frameChunkCount; index++)
            {
                uint id = 0;
                List<string> datas = new List<string>();
                frame.getChunkDataByIndex(index, out id, datas);
                chunkData.SetChunkData(index, id, datas);
            }

            GrabbedRawData data = new GrabbedRawData(frame.getImage(),
                                                       Convert.ToInt32(frame.getImageSize()),
                                                       Convert.ToInt32(frame.getImageWidth()),
                                                       Convert.ToInt32(frame.getImageHeight()),
                                                       (GvspPixelFormatType)frame.getImagePixelFormat(),
                                                       Convert.ToInt64(frame.getBlockId()),
                                                       Convert.ToInt64(frame.getImageTimeStamp()),
                                                       frame.getImagePaddingX(),
                                                       frame.getImagePaddingY(),
                                                       frame.getImageRecvFrameTime(),
                                                       chunkData);
            grabbingQueue.Put(data);
            // One count per Put keeps the semaphore count equal to the queue length, so each
            // successful Wait has an item for Get.
            grabbingCondition.NotifyOne();
        }

        private EventHandler<GrabbedEventArgs> ImageGrabbedOc;

        /// <summary>
        /// Adds and removes handlers without a lock: each attempt builds the new delegate from the
        /// value read, and CompareExchange installs it only if the field still holds that value,
        /// retrying otherwise.
        /// </summary>
        public event EventHandler<GrabbedEventArgs> ImageGrabbed
        {
            add
            {
                EventHandler<GrabbedEventArgs> oldHandler = ImageGrabbedOc;
                EventHandler<GrabbedEventArgs> comparand;
                EventHandler<GrabbedEventArgs> newHandler;
                do
                {
                    comparand = oldHandler;
                    newHandler = comparand + value;
                    oldHandler = System.Threading.Interlocked.CompareExchange<EventHandler<GrabbedEventArgs>>(ref ImageGrabbedOc, newHandler, comparand);
                }
                while ((object)oldHandler != (object)comparand);
            }
            remove
            {
                EventHandler<GrabbedEventArgs> oldHandler = ImageGrabbedOc;
                EventHandler<GrabbedEventArgs> comparand;
                EventHandler<GrabbedEventArgs> newHandler;
                do
                {
                    comparand = oldHandler;
                    newHandler = (EventHandler<GrabbedEventArgs>)System.Delegate.Remove(comparand, value);
                    oldHandler = System.Threading.Interlocked.CompareExchange<EventHandler<GrabbedEventArgs>>(ref ImageGrabbedOc, newHandler, comparand);
                }
                while ((object)oldHandler != (object)comparand);
            }
        }

        private void OnGrabbing()
        {
            while (grabbingLooping)
            {
                // A result of 1 means the exit event fired, which ends the loop even with items
                // still queued.
                if (grabbingCondition.Wait() != 0)
                {
                    break;
                }

                GrabbedRawData data = null;
                grabbingQueue.Get(out data);
                // The field is read once into a local, so a concurrent remove cannot leave the
                // call with a null delegate.
                EventHandler<GrabbedEventArgs> handler = ImageGrabbedOc;
                if (handler != null)
                {
                    handler(null, new GrabbedEventArgs(data));
                }

                Thread.Sleep(1);
            }

            // Frames left after the loop ends are discarded without being raised.
            grabbingQueue.Clear();
        }

        /// <summary>
        /// Stops the worker only if it was started.
        /// </summary>
        public virtual void Dispose()
        {
            if (this.IsStart)
            {
                this.Stop();
            }
        }
    }
}
