/*
 * Drives one depth sensor through the QuatanoSensorNet wrapper. Connect creates and opens the
 * device, reads scale and capture parameters, and starts a heartbeat timer, while DisConnect
 * disconnects, destroys, deinitialises the SDK and stops the timer. ReadZMap allocates and binds a
 * native buffer, registers FrameCallBack in async mode, enables triggering, and polls two volatile
 * flags that the callback sets as depth and intensity rows arrive from native code. The callback
 * and ReadZMap share the two ushort arrays and the finish flags, so ReadZMap allocates the arrays
 * before triggering is enabled. The sensor-setting properties read or write the device on each
 * access instead of caching values.
 */
using BriveDor;
using System;
using System.Runtime.InteropServices;
using System.Threading;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
using DALMELIO.Core.Times;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Services.Zalnovio.Device.Camera3D;

namespace DALMELIO.LVM
{
    internal class LVM3DDevice : IVPCamera3DDevice
    {
        private readonly LVM3DeviceInfo _info;
        private QuatanoSensorNet quatanoSensor = new QuatanoSensorNet();
        private Timer _timer;
        /// <summary>
        /// Starts at MinValue, so a heartbeat tick before any healthy reading would count as timed
        /// out; Connect stamps it right after arming the timer.
        /// </summary>
        private DateTime _lastHealthTime = DateTime.MinValue;
        /// <summary>
        /// Static copy of the most recent callback delegate; each ReadZMap call overwrites it.
        /// </summary>
        public static lvm_frame_cb_t cbFrame = null;
        private lvm_frame_cb_t _cbFrameInstance = null;

        /// <summary>
        /// Volatile because FrameCallBack sets these from native code while ReadZMap polls them in
        /// its wait loop.
        /// </summary>
        private volatile bool isDepthMapgrabFinshed = false;
        private volatile bool isIntensityImagegrabFinshed = false;
        private ManualResetEvent _waitData = new ManualResetEvent(false);
        /// <summary>
        /// Destination arrays filled by FrameCallBack, sized height × depth-map width by ReadZMap
        /// and handed out in the returned ZMapData.
        /// </summary>
        private ushort[] dataDepthMapTemp = null;
        private ushort[] dataIntensityTemp = null;
        /// <summary>
        /// Scale factors read once in LoadParam and copied into every ZMapData's resolution fields.
        /// </summary>
        private double xScale = 0.0;
        private double zScale = 0.0;

        public bool IsConnected { get; private set; }

        public event EventHandler ConnectionLost;
        public event EventHandler<Camera3DLaserStatusChangedEventArgs> LaserStatusChanged;
        public event EventHandler<ICamera3DDataArrivedEventArgs> DataArrived;

        public LVM3DDevice(LVM3DeviceInfo info)
        {
            _info = info;
            // Created disabled; Connect arms it with the heartbeat interval, and timeout or
            // DisConnect disables it again.
            _timer = new Timer(OnTimerCallBack, null, Timeout.Infinite, Timeout.Infinite);
        }

        private void OnTimerCallBack(object state)
        {
            // Milliseconds since the last healthy link reading; beyond CameraHeartbeatTimeout the
            // connection is treated as lost.
            var culDiff = (DateTime.Now - this._lastHealthTime).TotalMilliseconds;
            if (culDiff > LVM3DHelper.CameraHeartbeatTimeout)
            {
                // The timer is stopped first so no further ticks run while the disconnect is in
                // progress.
                this._timer.Change(Timeout.Infinite, Timeout.Infinite);
                this.DisConnect();
                // Cleared here as well, since DisConnect returns early without clearing it when an
                // SDK step reports an error.
                IsConnected = false;
                OnConnectionLost();
                return;
            }
            CheckCameraLinkState();
        }
        private void CheckCameraLinkState()
        {
            var healthy = this.quatanoSensor.GetStateParamLinkHealth();
            // Only a positive reading other than 90000 refreshes the timestamp; zero, negative
            // values and 90000 let the timeout keep running.
            if (healthy > 0 && healthy != 90000)
            {
                this._lastHealthTime = DateTime.Now;
            }
        }
        public void Connect()
        {
            if (InstanceLogBase.IsDebugEnable)
                RunningLog.WriteDebug(VPModule.DEVICE, "LVM", $"Connect camera {this._info.IP} start.");

            // A call while already connected does nothing.
            if (this.IsConnected == false)
            {
                LVM3DHelper.GetCameras();

                DevTypeEnum devType = 0;
                devType--;
                this.quatanoSensor.CreateDevice(this._info.IP, (DevTypeEnum)devType);
                // Each SDK call is followed by an ErrorCode check; on failure the method logs and
                // returns with IsConnected still false and the timer not armed.
                if (this.quatanoSensor.ErrorCode != ErrorCodeEnum.CORRECT)
                {
                    RunningLog.WriteError(VPModule.DEVICE, "Camera3D", "LVM", "0x00700018", $"Create Failed ErrorCode:{this.quatanoSensor.ErrorCode},Error Msg:{this.quatanoSensor.ErrorMsg}");
                    return;
                }

                this.quatanoSensor.ConnectDevice();

                if (this.quatanoSensor.ErrorCode != ErrorCodeEnum.CORRECT)
                {
                    RunningLog.WriteError(VPModule.DEVICE, "Camera3D", "LVM", "0x00700018", $"Connect Failed ErrorCode:{this.quatanoSensor.ErrorCode},Error Msg:{this.quatanoSensor.ErrorMsg}");
                    return;
                }

                this.IsConnected = true;
                LoadParam();
                // The interval serves as both due time and period, so the first check happens one
                // interval after connecting.
                this._timer.Change(LVM3DHelper.CameraHeartbeatInterval, LVM3DHelper.CameraHeartbeatInterval);
                // Stamps _lastHealthTime right away; otherwise the first tick would compare
                // against MinValue and report a lost connection.
                CheckCameraLinkState();

                RunningLog.WriteInfo(VPModule.DEVICE, "LVM", $"Connect camera {this._info.IP} success.");
            }
        }

        /// <summary>
        /// Caches the X and Z scales in fields for ReadZMap; the other three values are read and
        /// then assigned through the property setters, which write them back to the sensor.
        /// </summary>
        private void LoadParam()
        {
            this.quatanoSensor.GetXAixScale(ref this.xScale);
            this.quatanoSensor.GetZAixScale(ref this.zScale);
            uint as_uint = 0;
            this.quatanoSensor.GetCaptureLineNumber(ref as_uint);
            this.BatchPoint = (int)as_uint;
            int as_value = 0;
            this.quatanoSensor.GetExposureTime1(ref as_value);
            this.Exposure = as_value;
            float as_value2 = 0f;
            this.quatanoSensor.GetTriggerFrequency(ref as_value2);
            this.SamplingCycle = as_value2;

            if (InstanceLogBase.IsDebugEnable)
                RunningLog.WriteDebug(VPModule.DEVICE, "LVM", $"Load parameters from camera {this._info.IP}, grabLines={as_uint}, exposure={as_value}, frameRate={as_value2}.");
        }

        public void Destroy()
        {
        }

        public void DisConnect()
        {
            if (InstanceLogBase.IsDebugEnable)
                RunningLog.WriteDebug(VPModule.DEVICE, "LVM", $"Disconnect camera {this._info.IP} start.");

            // An error at the disconnect or destroy step returns early, leaving IsConnected true
            // and the timer running.
            if (this.IsConnected)
            {
                this.quatanoSensor.DisconnectDevice();
                if (this.quatanoSensor.ErrorCode != ErrorCodeEnum.CORRECT)
                {
                    RunningLog.WriteError(VPModule.DEVICE, "Camera3D", "LVM", "0x00700040", $"Disconnect camera Failed ErrorCode:{this.quatanoSensor.ErrorCode},Error Msg:{this.quatanoSensor.ErrorMsg}");
                    return;
                }

                this.quatanoSensor.DestroyDevice();
                if (this.quatanoSensor.ErrorCode != ErrorCodeEnum.CORRECT)
                {
                    RunningLog.WriteError(VPModule.DEVICE, "Camera3D", "LVM", "0x00700041", $"Destory camera Failed ErrorCode:{this.quatanoSensor.ErrorCode},Error Msg:{this.quatanoSensor.ErrorMsg}");
                    return;
                }

                this.IsConnected = false;
                quatanoSensor.DeInitSDK();
                this._timer.Change(Timeout.Infinite, Timeout.Infinite);

                RunningLog.WriteInfo(VPModule.DEVICE, "LVM", $"Disonnect camera {this._info.IP} success");
            }
        }

        /// <summary>
        ///  Raises the <see cref="E:ConnectionLost" /> event.
        /// </summary>
        protected virtual void OnConnectionLost()
        {
            ConnectionLost?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// 触发 <see cref="E:DataArrived" /> 事件.
        /// </summary>
        /// <param name="e">事件参数.</param>
        protected virtual void OnDataArrived(ICamera3DDataArrivedEventArgs e)
        {
            DataArrived?.Invoke(this, e);
        }

        /// <summary>
        /// 激发 <see cref="E:LaserStatusChanged" /> 事件
        /// </summary>
        /// <param name="status">激光开关.</param>
        protected virtual void OnLaserStatusChanged(Camera3DLaserStatusEnum status)
        {
            LaserStatusChanged?.Invoke(this, new Camera3DLaserStatusChangedEventArgs(status));
        }


        /// <summary>
        /// Captures one frame of height rows. Returns null for height &lt; 1; otherwise the
        /// result's IsSuccess is false on timeout while its arrays still hold whatever rows arrived
        /// before the wait ended.
        /// </summary>
        public IOperationResult<IZMapData> ReadZMap(int height, int timeout = 20 * 1000)
        {
            var start = DateTime.Now;
            if (InstanceLogBase.IsDebugEnable)
                RunningLog.WriteDebug(VPModule.DEVICE, "LVM", $"Camera {this._info.IP} ReadZMap height={height} start.");

            // Reset so a previous capture's completion cannot end this call's wait loop at once.
            this.isDepthMapgrabFinshed = false;
            this.isIntensityImagegrabFinshed = false;

            // Frees any buffer still bound from an earlier capture before a new one is allocated.
            if (this.quatanoSensor.BufHandle != IntPtr.Zero)
            {
                this.quatanoSensor.FreeBuffer(this.quatanoSensor.BufHandle);
            }
            // Writing BatchPoint sets the sensor's capture line count to the requested height.
            if (height != this.BatchPoint)
            {
                this.BatchPoint = height;
            }

            if (height < 1)
            {
                RunningLog.WriteError(VPModule.DEVICE, "Camera3D", "LVM", "0x00700017", "height < 1");
                return null;
            }
            const bool asyncTest = true;
            dataDepthMapTemp = null;
            IntPtr ptrBufferNew = IntPtr.Zero;

            ptrBufferNew = this.quatanoSensor.AllocDepthMapBuffer(3, height, 2);
            if (this.quatanoSensor.ErrorCode != ErrorCodeEnum.CORRECT)
            {
                RunningLog.WriteError(VPModule.DEVICE, "Camera3D", "LVM", "0x00700017", $"AllocDepthMapBuffer Failed. ErrorCode={this.quatanoSensor.ErrorCode}");
            }
            this.quatanoSensor.BindBuffer(ptrBufferNew);
            var clock = new CpuClock();
            var start1 = CpuClock.Current;
            // Stored in an instance field so the delegate passed to native code stays reachable and
            // is not collected while capture runs.
            this._cbFrameInstance = FrameCallBack;
            cbFrame = this._cbFrameInstance;
            this.quatanoSensor.EnableAsyncMode(this._cbFrameInstance, asyncTest);

            // Example: a width of 1000 and a height of 500 give 500000 ushorts for each of the
            // depth and intensity arrays.
            dataDepthMapTemp = new ushort[height * this.quatanoSensor.GetDepthMapWidth(height)];
            dataIntensityTemp = new ushort[height * this.quatanoSensor.GetDepthMapWidth(height)];
            // The arrays above exist before triggering starts, because the callback copies into
            // them as soon as rows arrive.
            this.quatanoSensor.TriggerEnableCtrl(true);

            // The loop stops once both flags are set, or on timeout; a timeout returns an
            // unsuccessful result.
            bool timedOut = false;
            while (this.isDepthMapgrabFinshed == false || this.isIntensityImagegrabFinshed == false)
            {
                var now = CpuClock.Current;
                // The CpuClock difference is multiplied by 1000 before being compared with
                // timeout, which defaults to 20 * 1000.
                if ((now - start1) * 1000 >= timeout)
                {
                    timedOut = true;
                    RunningLog.WriteError(VPModule.DEVICE, "Camera3D", "LVM", "0x00700017", $"Camera {this._info.IP} ReadZMap timeout.");
                    break;
                }
                // Polling every 50 ms means completion can be noticed up to about 50 ms after the
                // last row arrives.
                Thread.Sleep(50);
            }

            // Triggering is disabled and the grab stopped on both the completed and the timed-out
            // path.
            this.quatanoSensor.TriggerEnableCtrl(false);
            this.quatanoSensor.GrabStop();

            // The result holds the current arrays themselves; the next ReadZMap assigns new arrays
            // to the fields, so later captures do not write into these.
            var zMapData = new ZMapData()
            {
                Intensity = this.dataIntensityTemp,
                Data = this.dataDepthMapTemp,

                DataHeight = height,
                DataWidth = this.quatanoSensor.GetDepthMapWidth(height),
                XResolution = (float)this.xScale,
                YResolution = (float)this.xScale,
                ZResolution = (float)this.zScale,
            };
            this.quatanoSensor.FreeBuffer(ptrBufferNew);
            if (InstanceLogBase.IsDebugEnable)
            {
                var finish = DateTime.Now;
                RunningLog.WriteDebug(VPModule.DEVICE, "LVM", $"Camera {this._info.IP} ReadZMap height={height} done, timeused={(finish - start).TotalMilliseconds}.");
            }
            return new OperationResult<IZMapData>() { Result = zMapData, IsSuccess = !timedOut };
        }

        /// <summary>
        /// Invoked from native code for each batch of rows. It copies the newest rows of depth and
        /// intensity into the shared arrays at their final row position and sets the finish flags.
        /// It returns -1 for an empty batch and 0 otherwise, including after a caught exception.
        /// </summary>
        private int FrameCallBack(IntPtr dev, IntPtr frame, IntPtr data, int lines)
        {
            if (InstanceLogBase.IsDebugEnable)
                RunningLog.WriteDebug(VPModule.DEVICE, "LVM", $"Camera {this._info.IP} FrameCallBack start lines={lines}.");
            try
            {
                // Keeps the delegate instance reachable at least until this point of the callback.
                GC.KeepAlive(this._cbFrameInstance);

                if (lines <= 0)
                {
                    return -1;
                }

                lvm_depth_map_t frameStru = (lvm_depth_map_t)Marshal.PtrToStructure(frame, typeof(lvm_depth_map_t));

                lvm_image_t imageStru = (lvm_image_t)Marshal.PtrToStructure(frameStru.intensity_img, typeof(lvm_image_t));
                int offset = (int)frameStru.head.width * ((int)frameStru.head.height - lines);

                QuatanoSensorNet.MyCopy(frameStru.data + (offset * 2), dataDepthMapTemp, offset, lines * frameStru.head.width);
                QuatanoSensorNet.MyCopy(imageStru.data + (offset * 2), dataIntensityTemp, offset, lines * imageStru.head.width);
                // Each image counts as complete once the SDK's GrabLines reaches its own header
                // height; depth and intensity are checked separately because they have separate
                // headers.
                if (this.quatanoSensor.GrabLines == frameStru.head.height)
                {
                    this.isDepthMapgrabFinshed = true;
                }
                if (quatanoSensor.GrabLines == imageStru.head.height)
                {
                    this.isIntensityImagegrabFinshed = true;
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown, so it does not propagate back into the
                // native caller.
                RunningLog.WriteError(VPModule.DEVICE, "Camera3D", "LVM", "0x00700034", $"GetImage Failed with exception {ex.Message}.");
            }

            if (InstanceLogBase.IsDebugEnable)
                RunningLog.WriteDebug(VPModule.DEVICE, "LVM", $"Camera {this._info.IP} FrameCallBack done lines={lines}.");
            return 0;
        }

        /// <summary>
        /// Queried from the device on each read, for depth-map grab mode.
        /// </summary>
        public float MaxFrameRate { get => this.quatanoSensor.GetDevMaxFrameRate(GrabModeEnum.DEPTH_MAP); }

        /// <summary>
        /// Reads and writes the sensor's capture line count directly, with no cached value.
        /// </summary>
        public int BatchPoint
        {
            get
            {
                uint ls_batchPoint = 0;
                this.quatanoSensor.GetCaptureLineNumber(ref ls_batchPoint);
                if (InstanceLogBase.IsDebugEnable)
                    RunningLog.WriteDebug(VPModule.DEVICE, "LVM", $"Get BatchPoint {ls_batchPoint}.");
                return (int)ls_batchPoint;
            }
            set
            {
                if (InstanceLogBase.IsDebugEnable)
                    RunningLog.WriteDebug(VPModule.DEVICE, "LVM", $"Set BatchPoint {value}.");
                this.quatanoSensor.SetCaptureLineNumber((uint)value);
            }
        }

        public double Exposure
        {
            get
            {
                int ls_Exposure = 0;
                this.quatanoSensor.GetExposureTime1(ref ls_Exposure);
                if (InstanceLogBase.IsDebugEnable)
                    RunningLog.WriteDebug(VPModule.DEVICE, "LVM", $"Get Exposure {ls_Exposure}.");
                return ls_Exposure;
            }
            set
            {
                if (InstanceLogBase.IsDebugEnable)
                    RunningLog.WriteDebug(VPModule.DEVICE, "LVM", $"Set Exposure {value}.");
                // The double is truncated to int, so 12.9 is sent to the sensor as 12.
                this.quatanoSensor.SetExposureTime1((int)value);
            }
        }


        public double SamplingCycle
        {
            get
            {
                float ls_value = 0;
                this.quatanoSensor.GetTriggerFrequency(ref ls_value);
                if (InstanceLogBase.IsDebugEnable)
                    RunningLog.WriteDebug(VPModule.DEVICE, "LVM", $"Get Exposure {ls_value}.");

                return ls_value;
            }
            set
            {
                if (InstanceLogBase.IsDebugEnable)
                    RunningLog.WriteDebug(VPModule.DEVICE, "LVM", $"Get Exposure {value}.");

                // Stored on the device as float, so the double loses precision.
                this.quatanoSensor.SetTriggerFrequency((float)value);
            }
        }

        /// <summary>
        /// Integer view of TriggerSource, converted by plain casts in both directions.
        /// </summary>
        public int TriggerMode { get => (int)this.TriggerSource; set => this.TriggerSource = (LVM3DTriggerSource)value; }

        public LVM3DTriggerSource TriggerSource
        {
            get
            {
                TriggerTypeEnum triggerSrcType = 0;
                quatanoSensor.GetTriggerSource(ref triggerSrcType);

                int eltSrc = -1;
                // The four SDK trigger types map to 0–3; any other SDK value reads back as 0.
                switch (triggerSrcType)
                {
                    case TriggerTypeEnum.LVM_TRIGGER_TIME_TRIGGER:
                        eltSrc = 0;
                        break;
                    case TriggerTypeEnum.LVM_TRIGGER_ECODER_A:
                        eltSrc = 1;
                        break;
                    case TriggerTypeEnum.LVM_TRIGGER_DIO1:
                        eltSrc = 2;
                        break;

                    case TriggerTypeEnum.LVM_TRIGGER_DIO2:
                        eltSrc = 3;
                        break;

                    default:
                        eltSrc = 0;
                        break;
                }
                if (InstanceLogBase.IsDebugEnable)
                    RunningLog.WriteDebug(VPModule.DEVICE, "LVM", $"Get TriggerSource {eltSrc}.");
                return (LVM3DTriggerSource)eltSrc;
            }
            set
            {
                var valueStr = value.ToString();
                // Matches on the enum member's name. An undefined numeric value's ToString gives
                // digits, which falls to the default and selects the time trigger.
                switch (valueStr)
                {
                    case nameof(LVM3DTriggerSource.TimeTrigger):
                        quatanoSensor.SetTriggerSource(TriggerTypeEnum.LVM_TRIGGER_TIME_TRIGGER);
                        break;
                    case nameof(LVM3DTriggerSource.EncoderTrigger):
                        quatanoSensor.SetTriggerSource(TriggerTypeEnum.LVM_TRIGGER_ECODER_A);
                        break;
                    case "D01Trigger":
                        quatanoSensor.SetTriggerSource(TriggerTypeEnum.LVM_TRIGGER_DIO1);
                        break;
                    case "D02Trigger":
                        quatanoSensor.SetTriggerSource(TriggerTypeEnum.LVM_TRIGGER_DIO2);
                        break;
                    default:
                        quatanoSensor.SetTriggerSource(TriggerTypeEnum.LVM_TRIGGER_TIME_TRIGGER);
                        break;

                }
                if (InstanceLogBase.IsDebugEnable)
                    RunningLog.WriteDebug(VPModule.DEVICE, "LVM", $"Set TriggerSource {valueStr}.");
            }
        }

        public int LVMControlMode { get => (int)ControlMode; set => ControlMode = (LVM3DControlMode)value; }

        public LVM3DControlMode ControlMode
        {
            get
            {
                CtrlTypeEnum ctrlType = 0;
                quatanoSensor.GetCaptureControlMode(ref ctrlType);
                int eltSrc = -1;
                // The three SDK control types map to 0–2; any other value reads back as 0.
                switch (ctrlType)
                {
                    case CtrlTypeEnum.SOFTWARE_CTRL:
                        eltSrc = 0;
                        break;
                    case CtrlTypeEnum.HARDWARE_CTRL:
                        eltSrc = 1;
                        break;
                    case CtrlTypeEnum.ENCODER_CTRL:
                        eltSrc = 2;
                        break;
                    default:
                        eltSrc = 0;
                        break;
                }
                if (InstanceLogBase.IsDebugEnable)
                    RunningLog.WriteDebug(VPModule.DEVICE, "LVM", $"Get TriggerSource {eltSrc}.");
                return (LVM3DControlMode)eltSrc;
            }
            set
            {
                var valueStr = value.ToString();
                // A name that matches none of the three cases makes no SDK call, so the device
                // keeps its current mode.
                switch (valueStr)
                {
                    case nameof(LVM3DControlMode.SoftwareControl):
                        quatanoSensor.SetCaptureControlMode((int)CtrlTypeEnum.SOFTWARE_CTRL);
                        break;
                    case nameof(LVM3DControlMode.ExternalControl):
                        quatanoSensor.SetCaptureControlMode((int)CtrlTypeEnum.HARDWARE_CTRL);
                        break;
                    case nameof(LVM3DControlMode.EncoderControl):
                        quatanoSensor.SetCaptureControlMode((int)CtrlTypeEnum.ENCODER_CTRL);
                        break;

                }
                if (InstanceLogBase.IsDebugEnable)
                    RunningLog.WriteDebug(VPModule.DEVICE, "LVM", $"Set TriggerSource {valueStr}.");
            }
        }
    }
}
