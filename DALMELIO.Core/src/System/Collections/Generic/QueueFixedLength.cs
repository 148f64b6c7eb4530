namespace System.Collections.Generic
{
    using DALMELIO.Core;
    using DALMELIO.Models.Base.Specific.Log;

    public class QueueFixedLength<T> : Queue<T>
    {
        private Action<T> _dequeueAction;
        private readonly int _length = 1;

        public QueueFixedLength(int length, Action<T> dequeueAction)
        {
            this._length = length;
            this._dequeueAction = dequeueAction;
        }

        public void Enqueue(T item)
        {
            while (this.Count >= this._length)
            {
                try
                {
                    var dqItem = this.Dequeue();
                    if (dqItem != null)
                    {
                        lock ((object)dqItem)
                        {
                            if (this.CanDispose(dqItem))
                            {
                                this._dequeueAction?.Invoke(dqItem);
                            }
                        }
                    }
                }
                catch
                {
                }
            }

            base.Enqueue(item);
        }

        public void DequeueAll()
        {
            while (this.Count > 0)
            {
                var item = this.Dequeue();
                if (item != null)
                {
                    lock ((object)item)
                    {
                        this._dequeueAction?.Invoke(item);
                    }
                }
            }
        }

        /// <summary>
        /// Can dequeue this item. If return true, call dequeueAction. If return false, not call dequeueAction.
        /// </summary>
        protected virtual bool CanDispose(T item)
        {
            return true;
        }
    }

    public class ImageQueueFixedLength : QueueFixedLength<IImage>
    {
        public ImageQueueFixedLength(int length, Action<IImage> dequeueAction) : base(length, dequeueAction)
        {        
        }

        protected override bool CanDispose(IImage item)
        {
            if (item == null)
            {
                return true;
            }

            var inUseService = ServiceManager.Instance.GetService<IImageInUseService>();

            if (inUseService.GetImageHashCode(item, out int key))
            {
                var canDispose = !inUseService.CheckIsImageInUse(key);
                if (!canDispose)
                {
                    RunningLog.WriteWarning(DALMELIO.Core.Enums.VPModule.Atom, "AtomSnap Dequeue Image", "Dequeue an image that is in use without being disposed");
                }

                return canDispose;
            }

            return true;
        }
    }
}
