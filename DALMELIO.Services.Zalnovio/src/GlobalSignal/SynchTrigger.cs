/*
 * Holds the shared objects for one recipe template: the queue that SignalTrigger fills and a
 * consumer thread drains, the token source that stops that consumer, and the event the consumer
 * sets after each signal to release the waiting caller.
 */
namespace DALMELIO.Services.Zalnovio.GlobalSignal
{
    using System.Collections.Concurrent;
    using System.Threading;
    using DALMELIO.Models.Base.Specific.GlobalSignal;

    /// <summary>
    /// 信号同步对象
    /// </summary>
    public class SynchTrigger
    {
        /// <summary>
        /// 同步对象标识
        /// </summary>
        public string Key { get; private set; }
        /// <summary>
        /// 同步对象
        /// </summary>
        public AutoResetEvent AutoResetEvent { get; private set; }
        /// <summary>
        /// 信号阻塞队列
        /// </summary>
        public BlockingCollection<IGlobalSignal> SignalBlockings { get; private set; }
        /// <summary>
        /// 信号阻塞队列取消标识
        /// </summary>
        public CancellationTokenSource SignalBlockingsCTS { get; private set; }

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="key"></param>
        public SynchTrigger(string key)
        {
            this.Key = key;
            // Starts unset; each Set releases one waiter and then resets itself, and a Set with no
            // waiter stays set until the next WaitOne.
            this.AutoResetEvent = new AutoResetEvent(false);
            // The default BlockingCollection has no upper bound and is backed by a
            // ConcurrentQueue, so signals are taken in the order they were added.
            this.SignalBlockings = new BlockingCollection<IGlobalSignal>();
            // Cancelled by StopSignalBlockings to end the consumer's GetConsumingEnumerable loop.
            this.SignalBlockingsCTS = new CancellationTokenSource();
        }
    }
}
