/*
 * Defers a single end-of-transaction callback until every open pause handle has been disposed.
 * PauseProcessing returns a Breaker that registers itself. Disposing the last Breaker runs
 * Process, which passes the modified flag to the callback, clears Tag and then disposes the cached
 * child breakers in queue order. CacheUpdate records that something changed while processing was
 * paused. The breaker list and queue are used without locking.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Core;

namespace DALMELIO.Models.Base
{
    /// <summary>
    /// update 锁
    /// </summary>
    /// <remarks>
    /// 当子对象的属性发生变化（当从设备端获取到数据，同步属性值时），调用 Locked 使得子对象属性发生变化
    /// 在本身 dispose 之后，才会调用 update 方法
    /// </remarks>
    public class UpdateLocker
    {
        private readonly List<IDisposable> _selfBreakers;
        private readonly Queue<IDisposable> _childBreakers;
        private bool _isModified = false;
        private readonly Action<bool> _process;

        public object Tag { get; set; }
        /// <summary>
        /// Pauses nest: with two open breakers, Paused stays true until both are disposed.
        /// </summary>
        public bool Paused => _selfBreakers.Count > 0;

        public UpdateLocker(Action<bool> onEndTransaction)
        {
            _selfBreakers = new List<IDisposable>();
            _childBreakers = new Queue<IDisposable>();
            _process = onEndTransaction;
        }

        public IDisposable PauseProcessing()
        {
            return new Breaker(this);
        }

        public void CacheChildBreaker(IDisposable breaker)
        {
            // A breaker equal to one already queued is not added again; Queue.Contains checks this
            // by scanning the whole queue.
            if (breaker != null && !_childBreakers.Contains(breaker))
            {
                _childBreakers.Enqueue(breaker);
            }
        }

        private void Process()
        {
            try
            {
                // The callback runs before the cached child breakers are disposed. If it throws,
                // the exception is only logged, and the child breakers stay queued until a later
                // Process.
                _process?.Invoke(_isModified);
                Tag = null;
                while (_childBreakers.Count > 0)
                {
                    var breaker = _childBreakers.Dequeue();
                    breaker?.Dispose();
                }
            }
            catch (Exception e)
            {
                Logger.WriteLineError("Failed execute UpdateLocker process.ex:{0}", e);
            }
            finally
            {
                // The flag resets even after a failure, so the next transaction starts unmodified.
                _isModified = false;
            }
        }

        class Breaker : IDisposable
        {
            private readonly UpdateLocker _owner;
            public Breaker(UpdateLocker owner)
            {
                _owner = owner;
                _owner._selfBreakers.Add(this);
            }

            public void Dispose()
            {
                // Disposing the same Breaker a second time removes nothing, but if no other
                // breaker is open it runs Process again.
                _owner._selfBreakers.Remove(this);
                if (!_owner.Paused)
                {
                    _owner.Process();
                }
            }
        }

        public void CacheUpdate()
        {
            _isModified = true;
        }
    }
}
