namespace DALMELIO.Services.Zalnovio.Device
{
    using System.Threading;
    using DALMELIO.Core.Threads;
    using DALMELIO.Models.Base.Specific.Device;

    /// <summary>
    /// 设备扫描器基类
    /// </summary>
    public abstract class DeviceScannerBase
    {
        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="device">搜索的设备</param>
        public DeviceScannerBase(IDevice device)
        {
            this.Device = device;
        }

        /// <summary>
        /// 搜索的设备
        /// </summary>
        public IDevice Device { get; }

        private bool _isRunning;

        /// <summary>
        /// 获取是否正在运行
        /// </summary>
        public bool IsRunning
        {
            get => _isRunning;
        }

        private Thread _scanThread;
    
        ManualResetEvent _manualResetEvent = new ManualResetEvent(false);


        /// <summary>
        /// 设置扫描的间隔，单位是毫秒
        /// </summary>
        public int ScanInterval { get; set; }

        /// <summary>
        /// 开启
        /// </summary>
        public void Start()
        {
            if (IsRunning)
            {
                return;
            }

            // The flag is set before the thread exists, so a second Start returns early.
            _isRunning = true;
            this.OnStarted();
            // Each run gets its own event, so a Set left over from an earlier Stop does not cut
            // short the first wait, and an earlier thread still sees its own signal.
            var stopEvent = new ManualResetEvent(false);
            _manualResetEvent = stopEvent;
            _scanThread = ThreadManager.Create(this.Device.DisplayName + "_Scanner", o => OnThreadRunning(stopEvent), null, ApartmentState.MTA, true);
        }

        private uint OnThreadRunning(object o)
        {
            var stopEvent = (ManualResetEvent)o;
            while (_isRunning && !stopEvent.WaitOne(0))
            {
                // Scanning runs only while the device is offline; once it is online the loop ends
                // by itself without calling OnStopped.
                if (this.Device.Status == DeviceStatus.Error)
                {
                    // The interval is clamped to at least 1 ms, so a ScanInterval of zero or below
                    // cannot make the loop spin.
                    int interval = System.Math.Max(1, ScanInterval);
                    // A signalled event means Stop was called, so the scan is skipped and the loop
                    // exits.
                    if (!stopEvent.WaitOne(interval))
                    {
                        this.OnScanning();
                    }
                }
                else
                {
                    _isRunning = false;
                }
            }

            return 0;
        }

        /// <summary>
        /// 结束
        /// </summary>
        public void Stop()
        {
            if (IsRunning)
            {
                _isRunning = false;
                // Setting the event wakes the scanner thread at once instead of letting it sleep
                // out the interval.
                _manualResetEvent.Set();
                this.OnStopped();
            }
        }

        /// <summary>
        /// 当开始扫描
        /// </summary>
        protected virtual void OnStarted()
        { }

        /// <summary>
        /// 当结束扫描
        /// </summary>
        protected virtual void OnStopped()
        { }

        /// <summary>
        /// 当进行扫描工作时
        /// </summary>
        protected abstract void OnScanning();
    }
}
