/*
 * Collects named start/end timing marks on a queue and, on a dedicated worker thread, raises
 * TimerTriggerEvent for each mark in arrival order. It works only when the FactoryDebug setting
 * PerformanceService equals 1 at Initialize; otherwise Submit drops every mark. Dispose cancels
 * the worker, waits for it, then closes the queue.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using DALMELIO.Core;
using DALMELIO.Core.Threads;

namespace DALMELIO.Services.Zalnovio
{
    public class PerformanceService : IPerformanceService, IDisposable
    {
        private readonly BlockingCollection<(string, StartEndType, DateTime)> _queue = new BlockingCollection<(string, StartEndType, DateTime)>();
        private CancellationTokenSource _cancellationTokenSource;
        private Thread _processingThread;
        public event EventHandler<(string, StartEndType, DateTime)> TimerTriggerEvent;
        private bool _enable = false;

        public void Initialize()
        {
            _enable = ResourceManager.GetValue<int>("FactoryDebug", "PerformanceService", 0) == 1;

            if (_enable)
            {
                _cancellationTokenSource = new CancellationTokenSource();
                _processingThread = ThreadManager.Create("PerformanceService", ProcessQueue);
            }
        }

        public bool Enable => _enable;

        public void Submit(string name, StartEndType type)
        {
            if (_enable)
            {
                // The time is taken when the mark is submitted, not when the worker hands it on.
                _queue.Add((name, type, DateTime.Now));
            }
        }

        private uint ProcessQueue(object arg)
        {
            try
            {
                var token = _cancellationTokenSource.Token;
                while (!token.IsCancellationRequested)
                {
                    // Blocks until a mark arrives. Cancellation ends the wait with
                    // OperationCanceledException, and a completed empty queue ends it with
                    // InvalidOperationException; both leave the loop.
                    var item = _queue.Take(token);
                    // Handlers run on the worker thread, not on the thread that called Submit.
                    TimerTriggerEvent?.Invoke(this, item);
                }
            }
            catch (OperationCanceledException)
            {
                // 优雅退出
            }
            catch (InvalidOperationException)
            {
                // 任务队列为空
            }

            return 0;
        }

        public void Dispose()
        {
            _cancellationTokenSource?.Cancel();

            if (_processingThread != null && _processingThread.IsAlive)
            {
                try
                {
                    // The worker is joined first so that its Take call finishes before the
                    // collection is disposed.
                    _processingThread.Join(); // 等待线程安全退出
                }
                catch { }
            }

            _queue.CompleteAdding();
            _queue.Dispose();
            _cancellationTokenSource?.Dispose();

            TimerTriggerEvent = null;
        }
    }
}
