/*
 * Lets a communication device tell subscribers that data arrived, was received or was sent, and
 * leaves reading, writing and cache clearing to subclasses. With SyncRead off, each subscriber of
 * an event is started on its own through BeginInvoke and the raising thread does not wait. With
 * SyncRead on, arrived and received events go into a queue per event and one background thread per
 * queue delivers them in order; sent events stay asynchronous in both modes. The SyncRead setter
 * is the switch: StartThreads builds each queue, its AutoResetEvent and its worker, and
 * StopThreads wakes, joins and drops them. The queued raise methods, StartThreads and StopThreads
 * all take _lock, so an event is never queued while the fields are being swapped.
 */
using System;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Enums;
using System.Threading;
using System.Collections.Concurrent;
using System.Collections.Generic;
using DALMELIO.Models.Base;
using DALMELIO.Core.Log;
using DALMELIO.Models.Base.Specific.Log;

namespace DALMELIO.Services.Zalnovio.Device.DeviceEntities
{
    /// <summary>
    /// 通信设备基类
    /// </summary>
    public abstract class CommunicationBase : DeviceBase, ICommunication
    {
        #region 私有变量
        /// <summary>
        /// One worker per queued event; StartThreads replaces a worker only when this field is null
        /// or the thread has finished.
        /// </summary>
        protected Thread _queueThreadDataArrived;
        protected Thread _queueThreadDataReceived;
        /// <summary>
        /// Loop flags the workers re-check on every pass; StopThreads clears them and then signals,
        /// so a woken worker leaves its loop.
        /// </summary>
        protected bool _isRunningDataArrived;
        protected bool _isRunningDataReceived;

        /// <summary>
        /// Backing field of SyncRead, read under _lock by the raise methods to choose between the
        /// queue and asynchronous dispatch.
        /// </summary>
        protected bool _syncRead;
        /// <summary>
        /// The queues and their wake-up events exist only between StartThreads and StopThreads and
        /// are null otherwise; the raise methods and worker loops test for null before using them.
        /// </summary>
        protected ConcurrentQueue<DataArrivedEventArgs> _dataArrivedQueue;
        protected ConcurrentQueue<DataReceivedEventArgs> _dataReceivedQueue;
        protected AutoResetEvent _dataArrivedEvent;
        protected AutoResetEvent _dataReceivedEvent;
        /// <summary>
        /// Held while an event is queued and while workers start or stop, so a mode switch cannot
        /// swap the queue out from under an Enqueue.
        /// </summary>
        protected readonly object _lock = new object();
        #endregion 私有变量
        public IList<string> Commands { get; } = new List<string>();

        /// <summary>
        /// 设备组
        /// </summary>
        public sealed override DeviceGroupEnum DeviceGroup => DeviceGroupEnum.Communication;
        /// <summary>
        /// 序列化器特征代码
        /// </summary>
        /// <remarks>本类号序列化代码为340-349，子类别重复特征代码不进行定义，如此可以方便扩展</remarks>
        public sealed override FeatureCodeType FeatureCode => FeatureCodeType.Communication;

        #region 引发事件
        public event EventHandler<DataReceivedEventArgs> DataReceivedEvent;

        /// <summary>
        /// DataArrived and DataReceivedEvent can be queued in SyncRead mode; DataSended is always
        /// dispatched asynchronously.
        /// </summary>
        public event EventHandler<DataArrivedEventArgs> DataArrived;
        public event EventHandler<DataSendedEventArgs> DataSended;

        protected virtual void OnDataReceivedEvent(DataReceivedEventArgs e)
        {
            // Copying to a local keeps the delegate from turning null between the check and its
            // use if the last subscriber unsubscribes meanwhile.
            var handler = DataReceivedEvent;
            if (handler != null)
            {
                // Falls back to the thread pool until StartThreads has created the queue and event;
                // SyncRead's setter does that when it switches on.
                lock (_lock)
                {
                    if (_syncRead && _dataReceivedQueue != null && _dataReceivedEvent != null)
                    {
                        // The AutoResetEvent holds at most one signal, but that is enough: the
                        // worker drains the whole queue before it waits again, so several events
                        // queued before it wakes are all delivered.
                        _dataReceivedQueue.Enqueue(e);
                        _dataReceivedEvent.Set();
                    }
                    else
                    {
                        // Each subscriber is started separately, so subscribers may run at the
                        // same time on pool threads, in no fixed order, and the raising thread
                        // returns at once.
                        foreach (EventHandler<DataReceivedEventArgs> invoker in handler.GetInvocationList())
                        {
                            invoker.BeginInvoke(this, e, null, null);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Internal entry points so other types in the assembly raise events through the
        /// overridable On… methods.
        /// </summary>
        internal void RaiseDataReceivedEvent(DataReceivedEventArgs e)
        {
            OnDataReceivedEvent(e);
        }
        internal void RaiseDataArrived(DataArrivedEventArgs e)
        {
            OnDataArrived(e);
        }
        /// <summary>
        /// Same choice as OnDataReceivedEvent, using the DataArrived queue and its wake-up event.
        /// </summary>
        protected virtual void OnDataArrived(DataArrivedEventArgs e)
        {
            var handler = DataArrived;
            if (handler != null)
            {
                lock (_lock)
                {
                    if (_syncRead && _dataArrivedQueue != null && _dataArrivedEvent != null)
                    {
                        _dataArrivedQueue.Enqueue(e);
                        _dataArrivedEvent.Set();
                    }
                    else
                    {
                        foreach (EventHandler<DataArrivedEventArgs> invoker in handler.GetInvocationList())
                        {
                            invoker.BeginInvoke(this, e, null, null);
                        }
                    }
                }
            }
        }
        internal void RaiseDataSended(DataSendedEventArgs e)
        {
            OnDataSended(e);
        }
        /// <summary>
        /// Takes no lock and ignores SyncRead: subscribers of DataSended are always started
        /// asynchronously.
        /// </summary>
        protected virtual void OnDataSended(DataSendedEventArgs e)
        {
            var handler = DataSended;
            if (handler != null)
            {
                foreach (EventHandler<DataSendedEventArgs> invoker in handler.GetInvocationList())
                {
                    invoker.BeginInvoke(this, e, null, null);
                }
            }
        }
        #endregion 引发事件

        #region 抽象方法
        /// <summary>
        /// 清除缓存数据
        /// </summary>
        /// <param name="port"></param>
        public abstract void ClearCache(int port = 0);

        /// <summary>
        /// 读取数据
        /// </summary>
        /// <param name="timeOut"></param>
        /// <param name="port"></param>
        /// <param name="datas"></param>
        /// <returns></returns>
        public abstract IDeviceRunResult ReadData(int timeOut, int port, out string datas);

        /// <summary>
        /// 读取数据
        /// </summary>
        /// <param name="timeOut"></param>
        /// <param name="port"></param>
        /// <param name="datas"></param>
        /// <returns></returns>
        public abstract IDeviceRunResult ReadData(int timeOut, int port, out byte[] datas);

        /// <summary>
        /// 写数据
        /// </summary>
        /// <param name="datas"></param>
        /// <param name="port"></param>
        /// <returns></returns>
        public abstract IDeviceRunResult WriteData(string datas, int port = 0);

        /// <summary>
        /// 写数据
        /// </summary>
        /// <param name="datas"></param>
        /// <param name="port"></param>
        /// <returns></returns>
        public abstract IDeviceRunResult WriteData(byte[] datas, int port = 0);
        #endregion 抽象方法

        /// <summary>
        /// 通讯读取数据返回的类型，Read方法接收到的数据是什么类型
        /// </summary>
        public virtual Type ReceiveDataType => typeof(string);

        /// <summary>
        /// 同步读取任务
        /// </summary>
        public virtual bool SyncRead
        {
            get
            {
                return _syncRead;
            }
            set
            {
                // Only a change of value starts or stops the workers, so setting true twice does
                // not create a second pair of threads.
                if (_syncRead != value)
                {
                    _syncRead = value;

                    if (_syncRead)
                    {
                        StartThreads();
                    }
                    else
                    {
                        // _syncRead is already false here, so the raise methods use the
                        // thread-pool path while the workers are stopping.
                        StopThreads();
                    }
                }
            }
        }

        protected CommunicationBase(string name)
            : base(name)
        {
        }
        /// <summary>
        /// Each worker is rebuilt only if missing or finished, and it gets a new queue and event,
        /// so anything left in an earlier queue is not delivered.
        /// </summary>
        protected virtual void StartThreads()
        {
            lock (_lock)
            {
                if (_queueThreadDataArrived == null || !_queueThreadDataArrived.IsAlive)
                {
                    _dataArrivedQueue = new ConcurrentQueue<DataArrivedEventArgs>();
                    _dataArrivedEvent = new AutoResetEvent(false);
                    // The flag is set before Start so the worker's loop condition holds on its
                    // first check.
                    _isRunningDataArrived = true;

                    // A background thread does not keep the process alive at exit.
                    _queueThreadDataArrived = new Thread(DataArrivedProcess)
                    {
                        IsBackground = true,
                        Name = nameof(DataArrivedProcess)
                    };
                    _queueThreadDataArrived.Start();
                }

                if (_queueThreadDataReceived == null || !_queueThreadDataReceived.IsAlive)
                {
                    _dataReceivedQueue = new ConcurrentQueue<DataReceivedEventArgs>();
                    _dataReceivedEvent = new AutoResetEvent(false);
                    _isRunningDataReceived = true;

                    _queueThreadDataReceived = new Thread(DataReceivedProcess)
                    {
                        IsBackground = true,
                        Name = nameof(DataReceivedProcess)
                    };
                    _queueThreadDataReceived.Start();
                }
            }
        }

        protected virtual void StopThreads()
        {
            lock (_lock)
            {
                if (_queueThreadDataArrived != null || _queueThreadDataArrived.IsAlive)
                {
                    // Clearing the flag and then Set wakes the worker out of WaitOne so it sees
                    // the flag; Join waits at most 1000 ms before the event is disposed and
                    // pending events are thrown away undelivered.
                    _isRunningDataArrived = false;

                    _dataArrivedEvent.Set();
                    _queueThreadDataArrived.Join(1000);

                    _dataArrivedEvent?.Dispose();

                    ClearQueue(this._dataArrivedQueue);

                    // With these nulled, a worker still in its loop fails its loop condition on
                    // the next check, and the raise methods fall back to asynchronous dispatch.
                    _dataArrivedQueue = null;
                    _queueThreadDataArrived = null;
                    _dataArrivedEvent = null;
                }

                if (_queueThreadDataReceived != null || _queueThreadDataReceived.IsAlive)
                {
                    _isRunningDataReceived = false;

                    _dataReceivedEvent.Set();
                    _queueThreadDataReceived.Join(1000);

                    _dataReceivedEvent?.Dispose();

                    ClearQueue(_dataReceivedQueue);

                    _dataReceivedQueue = null;
                    _queueThreadDataReceived = null;
                    _dataReceivedEvent = null;
                }
            }
        }

        /// <summary>
        /// Empties the queue by dequeuing until it is empty; a null queue is left alone.
        /// </summary>
        protected virtual void ClearQueue<T>(ConcurrentQueue<T> queue)
        {
            if (queue == null)
                return;
            T item;
            while (queue.TryDequeue(out item)) ;
        }

        /// <summary>
        /// Handlers run one after another on this thread, so a slow handler delays every queued
        /// event. An exception from a handler is caught, so the other handlers and events still run.
        /// </summary>
        protected virtual void DataArrivedProcess()
        {
            // The fields are re-read on every pass, so StopThreads ends the loop by clearing the
            // flag or nulling them. Queued items are drained one by one; only an empty queue leads
            // to a wait, capped at one second, so a missed signal delays delivery by at most that
            // long.
            while (this._isRunningDataArrived && _dataArrivedQueue != null && _dataArrivedEvent != null)
            {
                if (_dataArrivedQueue.TryDequeue(out var e))
                {
                    // Subscribers are read at delivery time, so one added after an event was
                    // queued still receives it.
                    var handler = DataArrived;
                    if (handler != null)
                    {
                        foreach (EventHandler<DataArrivedEventArgs> invoker in handler.GetInvocationList())
                        {
                            try
                            {
                                // Called inline on the worker, so events reach each subscriber in
                                // the order they were queued.
                                invoker.Invoke(this, e);
                            }
                            catch (Exception)
                            {
                                // Handler errors are not observed, as on the thread-pool path.
                            }
                        }
                    }
                }
                else
                {
                    _dataArrivedEvent.WaitOne(1000);
                }
            }
        }

        /// <summary>
        /// Same drain-then-wait loop as DataArrivedProcess, serving DataReceivedEvent from its own
        /// queue, with the same sequential, exception-swallowing delivery.
        /// </summary>
        protected virtual void DataReceivedProcess()
        {
            while (this._isRunningDataReceived && _dataReceivedQueue != null && _dataReceivedEvent != null)
            {
                if (_dataReceivedQueue.TryDequeue(out var e))
                {
                    var handler = DataReceivedEvent;
                    if (handler != null)
                    {
                        foreach (EventHandler<DataReceivedEventArgs> invoker in handler.GetInvocationList())
                        {
                            try
                            {
                                invoker.Invoke(this, e);
                            }
                            catch (Exception)
                            {
                                // Handler errors are not observed, as on the thread-pool path.
                            }
                        }
                    }
                }
                else
                {
                    _dataReceivedEvent.WaitOne(1000);
                }
            }
        }
    }
}
