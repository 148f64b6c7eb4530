/*
 * Drives one LMI 3D sensor, found by IP address, through the GoSdk. Connect opens the GoSystem and
 * sensor, registers the data and health callbacks, and arms a heartbeat timer. ReadZMap starts
 * acquisition and blocks on a ManualResetEvent. OnDataHandle runs on the SDK callback, turns a
 * received data set into a ZMapData and signals that event, and the system is then stopped. The
 * heartbeat timer compares the time of the last health message with a configured timeout; when the
 * timeout is exceeded it disconnects and raises ConnectionLost. Settings are read live from the
 * sensor setup and written only while the sensor is not running. The setters, SetHeight, ReadZMap
 * and DisConnect all lock the instance through MethodImplOptions.Synchronized.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

using Lmi3d.GoSdk;
using Lmi3d.GoSdk.Messages;
using Lmi3d.Zen;
using Lmi3d.Zen.Io;

using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
using DALMELIO.Core.Times;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Services.Zalnovio.Device.Camera3D;

namespace DALMELIO.LMI.Models.Device
{
    /// <summary>
    /// Most members dereference _sensor, so they require a prior successful Connect.
    /// </summary>
    internal class LMI3DDevice : IVPCamera3DDevice
    {
        private readonly LmiDeviceInfo _info;
        private GoSystem _system;
        private GoSensor _sensor;
        private string _jobName;
        /// <summary>
        /// Latest frame published by OnDataHandle. It is replaced, never cleared, by each data set
        /// that carried surface or intensity data.
        /// </summary>
        private IZMapData _zMapData;
        /// <summary>
        /// OnDataHandle signals this after publishing _zMapData, and ReadZMap resets it before
        /// starting acquisition.
        /// </summary>
        private ManualResetEvent _waitData = new ManualResetEvent(false);
        /// <summary>
        /// Set only at the end of a successful Connect and cleared by DisConnect or the heartbeat
        /// callback. IsConnected also checks it.
        /// </summary>
        private bool _isConnected = false;
        /// <summary>
        /// Heartbeat timer. It is created stopped, armed by Connect and stopped again on
        /// disconnect.
        /// </summary>
        private Timer _timer;
        /// <summary>
        /// Time of the most recent health message; it stays MinValue until the first one arrives.
        /// </summary>
        private DateTime _lastHealthTime = DateTime.MinValue;

        /// <summary>
        /// Scan length as a count of encoder steps or frames. CalHeight and SetHeight convert it to
        /// and from the sensor's FixedLengthLength according to the current trigger source.
        /// </summary>
        public int BatchPoint
        {
            get => CalHeight(_sensor.Setup.GetSurfaceGeneration().FixedLengthLength);
            set=>SetHeight(value);
        }

        /// <summary>
        /// The length limits are converted the same way, so these values change when the trigger
        /// source changes.
        /// </summary>
        public int MaxHeight => CalHeight(_sensor.Setup.GetSurfaceGeneration().FixedLengthLengthLimitMax);
        public int MinHeight => CalHeight(_sensor.Setup.GetSurfaceGeneration().FixedLengthLengthLimitMin);
        /// <summary>
        /// Inverse of CalHeight. Encoder mode multiplies by EncoderSpacing, and time mode
        /// multiplies by Speed / FrameRate. The result is clamped to the sensor's length limits and
        /// written only if it differs from the current length. Example: height 20 with spacing 0.5
        /// gives 10. Any other trigger source leaves the length unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void SetHeight(int height)
        {
            if (RunningLog.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.Device, "LMI", $"SetHeight {height}, _sensor.State ={_sensor.State}.");
            }
            // Changes are silently dropped while the sensor runs, which is why ReadZMap stops the
            // system before assigning BatchPoint.
            if (_sensor.State== GoState.Running)
            {
                return;
            }
            var triggerSource = TriggerSource;
            if (triggerSource == LMITriggerSource.Encoder)
            {
                double newLength = _sensor.Setup.EncoderSpacing * height;
                var min = _sensor.Setup.GetSurfaceGeneration().FixedLengthLengthLimitMin;
                var max = _sensor.Setup.GetSurfaceGeneration().FixedLengthLengthLimitMax;
                // Clamp to [min, max]. With limits 1 and 500, a requested length of 0.5 becomes 1.
                newLength = Math.Min(max, Math.Max(newLength, min));
                var old = _sensor.Setup.GetSurfaceGeneration().FixedLengthLength;
                if (newLength != old)
                {
                    _sensor.Setup.GetSurfaceGeneration().FixedLengthLength = newLength;
                }
            }
            else if (triggerSource == LMITriggerSource.Time)
            {
                // Time mode: frames times distance per frame. For example, 100 frames at speed 50
                // and frame rate 200 give length 25.
                double newLength = height * _sensor.Transform.Speed / _sensor.Setup.FrameRate;
                var min = _sensor.Setup.GetSurfaceGeneration().FixedLengthLengthLimitMin;
                var max = _sensor.Setup.GetSurfaceGeneration().FixedLengthLengthLimitMax;
                newLength = Math.Min(max, Math.Max(newLength, min));
                var old = _sensor.Setup.GetSurfaceGeneration().FixedLengthLength;
                if (newLength != old)
                {
                    _sensor.Setup.GetSurfaceGeneration().FixedLengthLength = newLength;
                }
            }

        }

        /// <summary>
        /// Converts a length into a step count, truncating toward zero. Encoder mode divides by
        /// EncoderSpacing (10 / 0.5 = 20). Time mode divides by Speed and multiplies by FrameRate
        /// (25 / 50 × 200 = 100). Any other trigger source reports 1.
        /// </summary>
        private int CalHeight(double fixedLengthLength)
        {
            if (RunningLog.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.Device, "LMI", $"Calleight fixedLengthLength={fixedLengthLength}.");
            }
            var triggerSource = TriggerSource;
            if (triggerSource == LMITriggerSource.Encoder)
            {
                return (int)(fixedLengthLength / _sensor.Setup.EncoderSpacing);
            }
            else if (triggerSource == LMITriggerSource.Time)
            {
                return (int)(fixedLengthLength / _sensor.Transform.Speed * _sensor.Setup.FrameRate);
            }
            else
            {
                return 1;
            }
        }

        /// <summary>
        /// Exposes the sensor frame rate. The setter applies only when the sensor is idle and
        /// time-triggered; the value is clamped to MinFrameRate..MaxFrameRate, and in every other
        /// case the write is ignored.
        /// </summary>
        public double SamplingCycle
        {
            get => _sensor.Setup.FrameRate;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (RunningLog.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.Device, "LMI", $"Set SamplingCycle={value}, _sensor.State ={_sensor.State}.");
                }
                if (_sensor.State == GoState.Running)
                {
                    return;
                }
                if (TriggerSource != LMITriggerSource.Time)
                {
                    return;
                }
                var d = Math.Min(MaxFrameRate, Math.Max(value, MinFrameRate));
                _sensor.Setup.FrameRate = d;
            }
        }

        public double MinFrameRate => _sensor.Setup.FrameRateLimitMin;

        public double MaxFrameRate => _sensor.Setup.FrameRateLimitMax;

        /// <summary>
        /// Integer view of TriggerSource. A written value is cast straight to LMITriggerSource and
        /// goes through that setter's running check and fallback.
        /// </summary>
        public int TriggerMode
        {
            get => (int)TriggerSource;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (RunningLog.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.Device, "LMI", $"Set TriggerMode={value}, _sensor.State ={_sensor.State}.");
                }
                TriggerSource = (LMITriggerSource)value;
            }
        }

        /// <summary>
        /// Main-role exposure. Writes are ignored while the sensor is running.
        /// </summary>
        public double Exposure
        {
            get => _sensor.Setup.GetExposure(GoRole.Main);
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (RunningLog.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.Device, "LMI", $"Set Exposure={value}, _sensor.State ={_sensor.State}.");
                }
                if (_sensor.State == GoState.Running)
                {
                    return;
                }
                _sensor.Setup.SetExposure(GoRole.Main, value);
            }
        }

        public double MinExposure => _sensor.Setup.GetExposureLimitMin(GoRole.Main);

        public double MaxExposure => _sensor.Setup.GetExposureLimitMax(GoRole.Main);

        /// <summary>
        /// Reads the raw SDK trigger value. The setter ignores writes while the sensor runs, and it
        /// replaces an unsupported value with the first entry of SupportTriggerSources.
        /// </summary>
        public LMITriggerSource TriggerSource
        {
            get => (LMITriggerSource)_sensor.Setup.TriggerSource.Value;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (RunningLog.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.Device, "LMI", $"Set TriggerSource={value}, _sensor.State ={_sensor.State}.");
                }
                if (_sensor.State == GoState.Running)
                {
                    return;
                }
                var source = value;
                if (!SupportTriggerSources.Contains(source))
                {
                    // The list is empty until Connect has run LoadParams, and while it is empty
                    // the write is dropped.
                    if (SupportTriggerSources.Count==0)
                    {
                        return;
                    }
                    source = SupportTriggerSources[0];
                }
                _sensor.Setup.TriggerSource = new GoTrigger((int)source);
            }
        }

        public bool IsGoEmulator => LMIHelper.IsLMIGoEmulator;


        /// <summary>
        /// True only when Connect completed, the sensor reference is still held and the SDK reports
        /// the link as up.
        /// </summary>
        public bool IsConnected => _isConnected && _sensor != null  && _sensor.IsConnected();

        public event EventHandler<Camera3DLaserStatusChangedEventArgs> LaserStatusChanged;
        public event EventHandler<ICamera3DDataArrivedEventArgs> DataArrived;
        public event EventHandler ConnectionLost;

        /// <summary>
        /// Refilled by LoadParams from the sensor's trigger options on every Connect.
        /// </summary>
        public List<LMITriggerSource> SupportTriggerSources { get; } = new List<LMITriggerSource>();

        public LMI3DDevice(string ip) : this(new LmiDeviceInfo(ip))
        {
        }

        /// <summary>
        /// Creates the GoSystem now and the timer disabled. No device communication happens until
        /// Connect.
        /// </summary>
        public LMI3DDevice(LmiDeviceInfo info)
        {
            _info = info;
            _system = new GoSystem();
            _timer = new Timer(OnTimerCallBack, null, Timeout.Infinite, Timeout.Infinite);
        }

        /// <summary>
        /// Runs on a thread-pool thread every CameraHeartbeatInterval ms. If no health message
        /// arrived within CameraHeartbeatTimeout ms, it stops the timer, tears the connection down
        /// and raises ConnectionLost. DisConnect takes the instance lock, so this waits for a
        /// running ReadZMap to return.
        /// </summary>
        private void OnTimerCallBack(object state)
        {
            if ((DateTime.Now - _lastHealthTime).TotalMilliseconds > LMIHelper.CameraHeartbeatTimeout)
            {
                _timer.Change(Timeout.Infinite, Timeout.Infinite);
                DisConnect();
                _isConnected = false;
                OnConnectionLost();
            }
        }

        /// <summary>
        /// Does nothing when already connected. Both handlers are registered before data is
        /// enabled. LoadParams fills SupportTriggerSources before any TriggerSource write can
        /// succeed. The flag is set last, so if any step throws, IsConnected stays false.
        /// </summary>
        public void Connect()
        {
            if (!IsConnected)
            {
                if (RunningLog.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.Device, "LMI", $"Connect IP=" + _info.IP + " start.");
                }
                // DisConnect disposes and nulls _system, so a reconnect needs a new instance.
                _system = _system ?? new GoSystem();
                var address = KIpAddress.Parse(_info.IP);
                _sensor = _system.FindSensorByIpAddress(address);
                _sensor.Connect();
                _system.SetDataHandler(OnDataHandle);
                _system.SetHealthHandler(OnHealthHandle);
                bool compatible = false;
                // Stores the name of the job currently loaded on the sensor in _jobName.
                _sensor.LoadedJob(ref _jobName, ref compatible);

                //read version information
                var sdkVersion = _system.SdkVersion().Format();
                var protocolVersion = _sensor.ProtocolVersion.Format();
                var firmwareVersion = _sensor.FirmwareVersion.Format();

                //enable data; required to receive scan data
                _system.EnableData(true);
                LoadParams();
                string msg = $"Info={_info} {_sensor.Model} Opened.SDKVersion={sdkVersion}, SensorProtocolVersion={protocolVersion},SensorFirmwareVersion={firmwareVersion}";
                // The heartbeat starts only after every earlier step has succeeded.
                _timer.Change(LMIHelper.CameraHeartbeatInterval, LMIHelper.CameraHeartbeatInterval);
                _isConnected = true;
                if (RunningLog.IsInfoEnable)
                {
                    RunningLog.WriteInfo(VPModule.Device, "LMI", $"Connect IP=" + _info.IP + " done msg=" + msg + ".");
                }
            }
        }

        /// <summary>
        /// SDK health callback. Its only effect is to refresh the time that OnTimerCallBack checks.
        /// </summary>
        private void OnHealthHandle(KObject data)
        {
            _lastHealthTime = DateTime.Now;
        }

        /// <summary>
        /// Casts each SDK trigger option straight to LMITriggerSource, so both use the same
        /// numbering.
        /// </summary>
        private void LoadParams()
        {
            SupportTriggerSources.Clear();
            for (int i = 0; i < _sensor.Setup.TriggerSourceOptionCount; i++)
            {
                var ts = _sensor.Setup.GetTriggerSourceOptionAt(i);
                SupportTriggerSources.Add((LMITriggerSource)ts.Value);
            }
        }

        /// <summary>
        /// SDK data callback. It walks every message in the data set and fills one new ZMapData
        /// from the uniform surface (height) and surface intensity messages. Stamps are logged and
        /// other kinds are skipped. Both kinds in one set land in the same object, and a later
        /// message overwrites the earlier width and height. The result is published and the waiter
        /// signalled only if at least one of the two kinds was present.
        /// </summary>
        private void OnDataHandle(KObject data)
        {
            var start = CpuClock.Current;
            var zMapData = new ZMapData();
            bool hasData = false;
            GoDataSet dataSet = (GoDataSet)data;
            var fixedLengthLength = _sensor.Setup.GetSurfaceGeneration().FixedLengthLength;
            var spacingInterval = _sensor.Setup.GetSpacingInterval(GoRole.Main);
            var height = fixedLengthLength / spacingInterval;
            for (int i = 0; i < dataSet.Count; ++i)
            {
                GoDataMsg dataObj = (GoDataMsg)dataSet.Get(i);
                switch (dataObj.MessageType)
                {
                    case GoDataMessageType.FrameInterval:
                        {
                            continue;
                        }
                    case GoDataMessageType.Stamp:
                        {
                            GoStampMsg stampMsg = (GoStampMsg)dataObj;
                            for (int j = 0; j < stampMsg.Count; ++j)
                            {
                                GoStamp stamp = stampMsg.Get(j);
                                if (RunningLog.IsInfoEnable)
                                {
                                    RunningLog.WriteInfo(VPModule.Device, "LMICamera3D", $"IP={_info.IP} OnDataHandle Stamp Index = {stamp.FrameIndex},Time Stamp = {stamp.Timestamp}, Encoder Value ={stamp.Encoder} ");
                                }
                            }
                        }
                        break;
                    case GoDataMessageType.UniformSurface:
                        {
                            var used = CpuClock.Current;
                            var surfaceMsg = (GoUniformSurfaceMsg)dataObj;
                            var width = surfaceMsg.Width;
                            var length = surfaceMsg.Length;
                            var dataCount = width * length;
                            var dataPtr = surfaceMsg.Data;
                            // The message's resolutions are divided by 1,000,000 to give the float
                            // values stored in the ZMapData.
                            float xResolution = surfaceMsg.XResolution / 1000000f;
                            float yResolution = surfaceMsg.YResolution / 1000000f;
                            float zResolution = surfaceMsg.ZResolution / 1000000f;
                            double xOffset = surfaceMsg.XOffset / 1000d;
                            double yOffset = surfaceMsg.YOffset / 1000d;
                            double zOffset = surfaceMsg.ZOffset / 1000d;
                            var dataArr = new short[dataCount];
                            // Copies width × length signed 16-bit heights from the SDK buffer into
                            // managed memory before the data set is disposed.
                            Marshal.Copy(dataPtr, dataArr, 0, dataArr.Length);
                            var dataArrHeight = new ushort[dataArr.Length];

                            for (var k = 0; k < dataArr.Length; k++)
                            {
                                // Shifts signed heights into the unsigned range by adding 32768,
                                // keeping their order: -32768 becomes 0, 0 becomes 32768 and 32767
                                // becomes 65535.
                                dataArrHeight[k] = (ushort)(dataArr[k] - short.MinValue);
                            }

                            zMapData.XResolution = xResolution;
                            zMapData.ZResolution = zResolution;
                            zMapData.YResolution = yResolution;
                            zMapData.DataWidth = (int)width;
                            zMapData.DataHeight = (int)length;
                            zMapData.Data = dataArrHeight;
                            hasData = true;
                            if (RunningLog.IsDebugEnable)
                                RunningLog.WriteDebug(VPModule.Device, "LMICamera3D", $"IP={_info.IP} OnDataHandle HeightData to ZmapData  TimeUsed={(CpuClock.Current - used) * 1000} ms");
                        }
                        break;
                    case GoDataMessageType.SurfaceIntensity:
                        {
                            var used = CpuClock.Current;
                            var surfaceMsg = (GoSurfaceIntensityMsg)dataObj;
                            var width = surfaceMsg.Width;
                            var length = surfaceMsg.Length;
                            var dataCount = width * length;
                            var dataPtr = surfaceMsg.Data;
                            var dataArr = new byte[dataCount];
                            // Intensity is one byte per point; each byte is widened to a ushort in
                            // 0..255.
                            Marshal.Copy(dataPtr, dataArr, 0, dataArr.Length);
                            zMapData.DataWidth = (int)width;
                            zMapData.DataHeight = (int)length;
                            var dataArrByte = new ushort[dataArr.Length];
                            for (int k = 0; k < dataArrByte.Length; k++)
                            {
                                dataArrByte[k] = dataArr[k];
                            }

                            zMapData.Intensity = dataArrByte;
                            hasData = true;
                            if (RunningLog.IsDebugEnable)
                                RunningLog.WriteDebug(VPModule.Device, "LMICamera3D", $"IP={_info.IP} OnDataHandle Intensity Data to ZmapData  TimeUsed={(CpuClock.Current - used) * 1000} ms");
                        }
                        break;
                    default:
                        break;
                }
            }
            // Disposed only after every message buffer has been copied.
            dataSet.Dispose();
            if (RunningLog.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.Device, "LMICamera3D", $"IP={_info.IP} OnDataHandle TimeUsed={(CpuClock.Current - start) * 1000} ms");
            }

            // Assigned before Set so the thread woken in ReadZMap sees the new frame.
            if (hasData)
            {
                _zMapData = zMapData;
                _waitData.Set();
            }
        }

        /// <summary>
        /// Same teardown as DisConnect.
        /// </summary>
        public void Destroy()
        {
            DisConnect();
        }

        /// <summary>
        /// Takes the sensor out of _sensor first, so IsConnected turns false at once. If the
        /// connection flag was not set, only that field is cleared. Otherwise it stops the
        /// heartbeat and any running sensor. It then disables data, disconnects and disposes inside
        /// a try that ignores every exception, and finally drops _system.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void DisConnect()
        {
            if (RunningLog.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.Device, "LMICamera3D", $"Camera IP=" + _info.IP + " DisConnect.");
            }
            var sensor = _sensor;
            if (sensor == null)
            {
                return;
            }
            _sensor = null;
            if (_isConnected)
            {
                _isConnected = false;
                
                _timer.Change(Timeout.Infinite, Timeout.Infinite);
                if (sensor?.State == GoState.Running)
                {
                    sensor?.Stop();
                }

                try
                {
                    _system?.EnableData(false);
                    sensor?.Disconnect();
                    // The GoSystem is disconnected and disposed here, and Connect creates a
                    // new one.
                    _system?.Disconnect();
                    sensor?.Dispose();
                    _system?.Dispose();
                }
                catch (Exception)
                {
                }
                _system = null;
                _sensor = null;
            }
        }

        /// <summary>
        /// Performs one acquisition and waits up to timeout ms (default 20,000) for OnDataHandle.
        /// Outside emulator mode it stops a running system, applies height as BatchPoint while
        /// stopped, starts the system, and triggers by software when that is the source. In
        /// emulator mode it only waits for data. Started and Stopped laser events bracket the wait
        /// whatever its outcome. A wait that runs out gives the reason "Timeout", and a success has
        /// an empty reason. The instance lock is held for the whole wait.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public IOperationResult<IZMapData> ReadZMap(int height, int timeout = 20 * 1000)
        {
            var dtStart = DateTime.Now;
            if (RunningLog.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.Device, "LMICamera3D", $"ReadZMap IP=" + _info.IP + " start.");
            }

            // Reset before starting, so a signal left over from an earlier data set cannot satisfy
            // this wait.
            _waitData.Reset();
            var timeUsed = CpuClock.Current;
            if (!IsGoEmulator)
            {
                if (_sensor.State == GoState.Running)
                {
                    _system.Stop();
                }

                // The system was stopped just above, so SetHeight does not drop this change.
                if (height !=  BatchPoint)
                {
                    BatchPoint = height;
                }

                _system.Start();
                if (TriggerSource == LMITriggerSource.Software)
                {
                    _sensor.Trigger();
                }
                if (RunningLog.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.Device, "LMICamera3D", $"IP={_info.IP} Start Laser TimeUsed={(CpuClock.Current - timeUsed) * 1000} ms");
                }
            }

           

            OnLaserStatusChanged(Camera3DLaserStatusEnum.Started);
            IZMapData retValue = null;
            string failReson = string.Empty;
            timeUsed = CpuClock.Current;
            if (_waitData.WaitOne(timeout))
            {
                if (_zMapData != null)
                {
                    retValue = _zMapData;
                    if (RunningLog.IsDebugEnable)
                    {
                        RunningLog.WriteDebug(VPModule.Device, "LMICamera3D", $"IP={_info.IP} Wait Data TimeUsed={(CpuClock.Current - timeUsed) * 1000} ms");
                    }
                }
                else
                {
                    failReson = "Failed";
                }
            }
            else
            {
                failReson = "Timeout";
            }
            if (!IsGoEmulator)
            {
                // Acquisition is stopped after every read, including one that timed out.
                _system.Stop();
            }
            OnLaserStatusChanged(Camera3DLaserStatusEnum.Stopped);
            if (RunningLog.IsDebugEnable)
            {
                var dtEnd = DateTime.Now;
                RunningLog.WriteDebug(VPModule.Device, "LMICamera3D", $"ReadZMap IP={_info.IP} done, timeused={(dtEnd - dtStart).TotalMilliseconds}.");
            }
            var isSuccess = retValue != null;
            return new OperationResult<IZMapData>(failReson)
            {
                Result = retValue,
                IsSuccess = isSuccess
            };
        }

        /// <summary>
        /// Invoked synchronously on the calling thread, which inside ReadZMap still holds the
        /// instance lock.
        /// </summary>
        protected virtual void OnLaserStatusChanged(Camera3DLaserStatusEnum status)
        {
            LaserStatusChanged?.Invoke(this, new Camera3DLaserStatusChangedEventArgs(status));
        }

        protected virtual void OnDataArrived(ICamera3DDataArrivedEventArgs e)
        {
            DataArrived?.Invoke(this, e);
        }


        /// <summary>
        /// Switch the job name.
        /// The job file is copied to "_live.job" on the device.
        /// </summary>
        /// <param name="jobName">Name of the job file to activate.</param>
        public void SwitchJobName(string jobName)
        {
            // Ignored when not connected; a running sensor is stopped before the copy.
            if (IsConnected)
            {
                if (_sensor.State == GoState.Running)
                {
                    _sensor.Stop();
                }
                _sensor.CopyFile(jobName, "_live.job");
                _jobName = jobName;
            }
        }

        /// <summary>
        /// Raised from the timer thread after the connection has been torn down.
        /// </summary>
        protected virtual void OnConnectionLost()
        {
            ConnectionLost?.Invoke(this, EventArgs.Empty);
        }
    }
}
