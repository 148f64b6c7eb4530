/*
 * Base for objects that announce changes through the Updated event and can batch them. TryUpdate
 * raises the update at once; while a lock from LockOnUpdating is held, it only records the update
 * in the UpdateLocker. When the last lock is disposed, the locker calls OnProcess, which raises
 * one update if anything was recorded. Taking the first lock also fires LockedOnUpdating, so
 * listeners can return their own lock handles. Those handles are disposed after this object's
 * update.
 */
using System;
using System.Collections.Generic;
using DALMELIO.Core;
using DALMELIO.Core.CustomEventArgs;

namespace DALMELIO.Models.Base
{
    [Serializable]
    public abstract class UpdateObjectBase : IUpdateObjectBase, IUpdateTransaction
    {
        [NonSerialized]
        private readonly UpdateLocker _locker = null;
        public static bool DebugCoordinate = false;

        [field: NonSerialized]
        public event EventHandler Updated;
        [field: NonSerialized]
        public event EventHandler<NotifyEventArgs<List<IDisposable>>> LockedOnUpdating;

        /// <summary>
        /// get a value indicating whether the objec been locked the update.
        /// </summary>
        public bool UpdateLocked => _locker.Paused;

        protected UpdateObjectBase()
        {
            // The locker calls OnProcess with the modified flag when the outermost lock ends.
            this._locker = new UpdateLocker(OnProcess);
        }

        private void OnProcess(bool isModified)
        {
            if (isModified)
            {
                RaiseUpdate();
            }
        }

        /// <summary>
        /// Ensure object updated after out of locking
        /// </summary>
        public void TryUpdate()
        {
            if (_locker.Paused)
            {
                _locker.CacheUpdate();
            }
            else
            {
                RaiseUpdate();
            }
        }

        protected virtual void OnUpdated()
        {

        }
        private void RaiseUpdate()
        {
            try
            {
                // OnUpdated runs before the subscribers. An exception from either is logged and
                // not rethrown, and a throwing handler stops the event's later handlers.
                OnUpdated();
                Updated?.Invoke(this, EventArgs.Empty);
            }
            catch (Exception e)
            {
                Logger.WriteLineError("UpdateObjectBase.RaiseUpdate failed, type:{0}, error:{1}.", GetType(), e);
            }
        }

        public IDisposable LockOnUpdating()
        {
            // Comparing the state before and after taking the lock detects only the first lock, so
            // nested LockOnUpdating calls do not fire LockedOnUpdating again.
            var state = UpdateLocked;
            var breaker = _locker.PauseProcessing();
            if (!state && UpdateLocked)
            {
                var eventArgs = new NotifyEventArgs<List<IDisposable>>(new List<IDisposable>());
                OnLockedOnUpdating(eventArgs);
                // Handles that listeners add to the list are cached and disposed when this
                // object's outermost lock ends.
                foreach (var item in eventArgs.Instance)
                {
                    _locker.CacheChildBreaker(item);
                }
            }
            return breaker;
        }

        private void OnLockedOnUpdating(NotifyEventArgs<List<IDisposable>> e)
        {
            LockedOnUpdating?.Invoke(this, e);
        }
    }
}
