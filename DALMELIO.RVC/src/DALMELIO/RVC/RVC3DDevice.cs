/*
 * Drives one camera through an SDK handle. Connect initializes the SDK, opens the device and loads
 * its capture options, which each property setter edits and writes back to the device. ReadZMap
 * hands each capture to a background worker thread through two reset events and a request counter,
 * waits for it, then copies the gray image and depth map into a ZMapData. A timer started by
 * Connect polls the physical link, and once no link has been seen for longer than the heartbeat
 * timeout it disconnects and raises ConnectionLost. Two static lists shared by all instances track
 * open serials and serials that lost their connection, and DisConnect shuts the SDK down once no
 * camera is open.
 */
using RVC_CSharp;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using DALMELIO.Core;
using Enums = DALMELIO.Core.Enums;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Services.Zalnovio.Device.Camera3D;
namespace DALMELIO.RVC
{
    internal class RVC3DDevice : IVPCamera3DDevice
    {
        /// <summary>
        /// SDK values that the CaptureMode and LaserColor setters substitute when the application
        /// enum names HDR, FourPhase, Red or White; any other value is passed to the SDK unchanged.
        /// </summary>
        private const RVC_CSharp.CaptureMode HdrCaptureMode = (RVC_CSharp.CaptureMode)1;

        private const RVC_CSharp.CaptureMode FourPhaseCaptureMode = (RVC_CSharp.CaptureMode)16;

        private const RVC_CSharp.ProjectorColor RedLaserProjectorColor = (RVC_CSharp.ProjectorColor)8;

        private const RVC_CSharp.ProjectorColor WhiteLaserProjectorColor = (RVC_CSharp.ProjectorColor)4;

        /// <summary>
        /// Camera whose image ReadZMap reads for both the gray intensity and the frame size.
        /// </summary>
        private const RVC_CSharp.CameraID ImageCameraID = (RVC_CSharp.CameraID)1;

        /// <summary>
        /// Serials opened by any instance in this process. Connect refuses a serial already listed,
        /// and DisConnect shuts the SDK down when the list becomes empty.
        /// </summary>
        private static List<string> _connectedCameras = new List<string>();

        /// <summary>
        /// Serials whose heartbeat timed out. A listed serial makes Connect enumerate devices again
        /// and take the entry with the same IP. No code in this class removes entries, so every
        /// later Connect of that serial re-enumerates.
        /// </summary>
        private static List<string> _isLostConnect = new List<string>();

        private RVC3DDeviceInfo _info;

        private System.Threading.Timer _timer;

        /// <summary>
        /// Handle opened by this instance's Connect.
        /// </summary>
        private X2 camera;

        /// <summary>
        /// Time of the last successful link check. MinValue means none yet, so the first timer tick
        /// disconnects unless the check made during Connect succeeded.
        /// </summary>
        private DateTime _lastHealthTime = DateTime.MinValue;

        /// <summary>
        /// Set by ReadZMap to wake the worker thread and by Destroy so the worker can exit; the
        /// worker resets it after waking.
        /// </summary>
        protected System.Threading.ManualResetEvent _snapImageTrigWaitEvent = new System.Threading.ManualResetEvent(initialState: false);

        /// <summary>
        /// Reset by ReadZMap before it triggers a capture, and set by the worker when the latest
        /// requested capture ends, whether or not it succeeded.
        /// </summary>
        protected System.Threading.ManualResetEvent _snapImageWaitEvent = new System.Threading.ManualResetEvent(initialState: false);

        /// <summary>
        /// Capture options loaded from the device in Connect. Every setter below edits them and
        /// writes all of them back, so the setters need a successful Connect first.
        /// </summary>
        private RVC_CSharp.X2.CaptureOptions options;

        /// <summary>
        /// Written by the worker thread and read by the ReadZMap caller. ReadZMap sets it true
        /// before each request, and the worker clears it when a capture fails or throws.
        /// </summary>
        private volatile bool _isCaptureSuccess = true;

        private volatile bool _isDestroyed;

        /// <summary>
        /// Counts ReadZMap requests; the worker compares it before and after a capture to decide
        /// whether to signal completion.
        /// </summary>
        private int _captureRequest;

        public bool IsConnected { get; private set; }

        public int BatchPoint { get; set; }

        public double Exposure { get; set; }

        public double SamplingCycle { get; set; }

        public int TriggerMode { get; set; }

        public RVC_CSharp.CaptureMode CaptureMode
        {
            get
            {
                return options.capture_mode;
            }
            set
            {
                if (Core.Log.InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(Enums.VPModule.Common, "RVC", $"Set CaptureMode {value}.");
                }
                // The SDK value is read as the application's capture mode enum: HDR and FourPhase
                // are translated to SDK constants, and any other value is stored as given.
                switch ((Camera3DCaptureMode)value)
                {
                    case Models.Base.Specific.Device.Camera3DCaptureMode.HDR:
                        options.capture_mode = HdrCaptureMode;
                        break;
                    case Models.Base.Specific.Device.Camera3DCaptureMode.FourPhase:
                        options.capture_mode = FourPhaseCaptureMode;
                        break;
                    default:
                        options.capture_mode = value;
                        break;
                }
                camera.SaveCaptureOptionParameters(options);
            }
        }

        public RVC_CSharp.ProjectorColor LaserColor
        {
            get
            {
                return options.projector_color;
            }
            set
            {
                if (Core.Log.InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(Enums.VPModule.Common, "RVC", $"Set LaserColor {value}.");
                }
                // The same translation as for CaptureMode, here for the Red and White laser
                // colors.
                switch ((Camera3DLaserColor)value)
                {
                    case Models.Base.Specific.Device.Camera3DLaserColor.Red:
                        options.projector_color = RedLaserProjectorColor;
                        break;
                    case Models.Base.Specific.Device.Camera3DLaserColor.White:
                        options.projector_color = WhiteLaserProjectorColor;
                        break;
                    default:
                        options.projector_color = value;
                        break;
                }
                camera.SaveCaptureOptionParameters(options);
            }
        }

        public RVC3DExposureNumber ExposureNumber
        {
            get
            {
                return (RVC3DExposureNumber)options.hdr_exposure_times;
            }
            set
            {
                if (Core.Log.InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(Enums.VPModule.Common, "RVC", $"Set ExposureNumber {value}.");
                }
                options.hdr_exposure_times = (int)value;
                camera.SaveCaptureOptionParameters(options);
            }
        }

        public int Exposure3D_1st
        {
            get
            {
                // In Second mode the single-exposure time is copied into the first HDR slot before
                // it is returned, so this getter changes the options in memory without saving
                // them.
                if (ExposureNumber == RVC3DExposureNumber.Second)
                {
                    options.hdr_exposuretime_content[0] = options.exposure_time_3d;
                }
                return options.hdr_exposuretime_content[0];
            }
            set
            {
                if (Core.Log.InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(Enums.VPModule.Common, "RVC", $"Set Exposure3D_1st {value}.");
                }
                // Writes both the single-exposure time and the first HDR slot, so the value
                // applies whichever exposure count is in use.
                options.exposure_time_3d = options.hdr_exposuretime_content[0] = value;
                camera.SaveCaptureOptionParameters(options);
            }
        }

        public int Exposure3D_2nd
        {
            get
            {
                return options.hdr_exposuretime_content[1];
            }
            set
            {
                if (Core.Log.InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(Enums.VPModule.Common, "RVC", $"Set Exposure3D_2nd {value}.");
                }
                options.hdr_exposuretime_content[1] = value;
                camera.SaveCaptureOptionParameters(options);
            }
        }

        public int Exposure3D_3rd
        {
            get
            {
                return options.hdr_exposuretime_content[2];
            }
            set
            {
                if (Core.Log.InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(Enums.VPModule.Common, "RVC", $"Set Exposure3D_3rd {value}.");
                }
                options.hdr_exposuretime_content[2] = value;
                camera.SaveCaptureOptionParameters(options);
            }
        }

        public float Gain3D_1st
        {
            get
            {
                if (ExposureNumber == RVC3DExposureNumber.Second)
                {
                    options.hdr_gain_3d[0] = options.gain_3d;
                }
                return options.hdr_gain_3d[0];
            }
            set
            {
                if (Core.Log.InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(Enums.VPModule.Common, "RVC", $"Set Gain3D_1st {value}.");
                }
                // In Second mode only the single gain is stored; the getter copies it into the
                // first HDR slot when it is read.
                if (ExposureNumber == RVC3DExposureNumber.Second)
                {
                    options.gain_3d = value;
                }
                else
                {
                    options.gain_3d = (options.hdr_gain_3d[0] = value);
                }
                camera.SaveCaptureOptionParameters(options);
            }
        }

        public float Gain3D_2nd
        {
            get
            {
                return options.hdr_gain_3d[1];
            }
            set
            {
                if (Core.Log.InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(Enums.VPModule.Common, "RVC", $"Set Gain3D_2nd {value}.");
                }
                options.hdr_gain_3d[1] = value;
                camera.SaveCaptureOptionParameters(options);
            }
        }

        public float Gain3D_3rd
        {
            get
            {
                return options.hdr_gain_3d[2];
            }
            set
            {
                if (Core.Log.InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(Enums.VPModule.Common, "RVC", $"Set Gain3D_3rd {value}.");
                }
                options.hdr_gain_3d[2] = value;
                camera.SaveCaptureOptionParameters(options);
            }
        }

        public event EventHandler ConnectionLost;

        public event EventHandler<Camera3DLaserStatusChangedEventArgs> LaserStatusChanged;

        public event EventHandler<ICamera3DDataArrivedEventArgs> DataArrived;

        public RVC3DDevice(RVC3DDeviceInfo info)
        {
            _info = info;
            // Created stopped, with due time and period of -1. Connect starts it with the
            // heartbeat interval and DisConnect stops it again.
            _timer = new System.Threading.Timer(OnTimerCallBack, null, -1, -1);
            Logger.ForceWriteLine("Create Thread [RVC3DDevice] {0}, {1}  >>>> started", "ZMapCaptureCallBackFunc", "RVC3DDevice");
            // The capture thread loops until Destroy and does not keep the process alive.
            System.Threading.Thread thread = new System.Threading.Thread(ZMapCaptureCallBackFunc);
            thread.IsBackground = true;
            thread.Start();
            Logger.ForceWriteLine("Create Thread [RVC3DDevice] {0}, {1}  >>>> done", "ZMapCaptureCallBackFunc", "RVC3DDevice");
        }

        /// <summary>
        /// Runs every HeartBeatInterval on a thread-pool thread. With the defaults of 5000 and
        /// 20000 ms and a last good check at 0 s, the ticks at 5, 10 and 15 s only check the link
        /// again. The first tick later than 20 s disconnects, raises ConnectionLost and records the
        /// serial so that the next Connect re-enumerates.
        /// </summary>
        private void OnTimerCallBack(object state)
        {
            if ((DateTime.Now - _lastHealthTime).TotalMilliseconds > (double)RVC3DHelper.HeartBeatTimeout)
            {
                // Restarts the timeout window from now, so a later Connect does not begin from an
                // already expired time.
                _lastHealthTime = DateTime.Now;
                DisConnect();
                OnConnectionLost();
                _isLostConnect.Add(_info.SN);
            }
            else
            {
                CheckCameraLinkState();
            }
        }

        /// <summary>
        /// Refreshes the heartbeat time only when the device reports a physical link; a failed
        /// check leaves the time unchanged, so the timeout keeps running.
        /// </summary>
        private void CheckCameraLinkState()
        {
            if (camera.IsPhysicallyConnected())
            {
                _lastHealthTime = DateTime.Now;
            }
        }

        public void Connect()
        {
            if (Core.Log.InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(Enums.VPModule.Common, "RVC", "Connect camera " + _info.IP + " start.");
            }
            // After a heartbeat loss the stored device handle is replaced by a freshly enumerated
            // one with the same IP.
            if (_isLostConnect.Contains(_info.SN))
            {
                IList<IVPCamera3DInfo> cameras = RVC3DHelper.GetCameras();
                if (cameras.Count == 0)
                {
                    RunningLog.WriteError(Enums.VPModule.Common, "Camera3D", "RVC", "0x00700018", "Re get CameraInfo falied " + _info.IP);
                    IsConnected = false;
                    return;
                }
                IVPCamera3DInfo cameraInfo = System.Linq.Enumerable.FirstOrDefault(cameras, (IVPCamera3DInfo x) => x.IP == _info.IP);
                if (cameraInfo == null)
                {
                    RunningLog.WriteError(Enums.VPModule.Common, "Camera3D", "RVC", "0x00700018", "Re get CameraInfo falied " + _info.IP);
                    IsConnected = false;
                    return;
                }
                // GetCameras creates only RVC3DDeviceInfo items, so this cast yields the matched
                // entry.
                _info = cameraInfo as RVC3DDeviceInfo;
                RunningLog.WriteInfo(Enums.VPModule.Common, "Camera3D", "RVC", $"Re get CameraInfo after lost connection{_info._device.m_handle.gid}, {_info.IP}");
            }
            // The static list stops a second instance from opening a serial that is already open
            // in this process.
            if (_connectedCameras.Contains(_info.SN))
            {
                RunningLog.WriteError(Enums.VPModule.Common, "Camera3D", "RVC", "0x00700018", "IP=" + _info.ToString() + ", is already connected.");
                IsConnected = false;
                return;
            }
            if (!RVC_CSharp.System.Init())
            {
                RunningLog.WriteError(Enums.VPModule.Common, "Camera3D", "RVC", "0x00700018", "IP=" + _info.ToString() + ",  RVC_CSharp init Failed.");
                IsConnected = false;
                return;
            }
            if (!_info.Info.support_x2)
            {
                RunningLog.WriteError(Enums.VPModule.Common, "Camera3D", "RVC", "0x00700018", "IP=" + _info.ToString() + ",  Can not Support X2.");
                RVC_CSharp.System.Shutdown();
                IsConnected = false;
                return;
            }
            // Each check below that fails shuts the SDK down and leaves IsConnected false, without
            // touching the list or the timer.
            camera = RVC_CSharp.X2.Create(_info._device);
            if (!camera.Open() || !camera.IsValid() || !camera.IsOpen())
            {
                RunningLog.WriteError(Enums.VPModule.Common, "Camera3D", "RVC", "0x00700018", "IP=" + _info.ToString() + ",  Can not open camera.");
                RVC_CSharp.System.Shutdown();
                IsConnected = false;
                return;
            }
            if (!camera.LoadCaptureOptionParameters(out options))
            {
                RunningLog.WriteError(Enums.VPModule.Common, "Camera3D", "RVC", "0x00700018", "IP=" + _info.ToString() + ",  open camera failed due to LoadCaptureOptionParameters failed.");
                RVC_CSharp.System.Shutdown();
                IsConnected = false;
                return;
            }
            // The instance is marked connected, the serial recorded and the heartbeat started only
            // after the options have loaded. The immediate link check seeds the heartbeat time, so
            // the first tick does not see MinValue.
            IsConnected = true;
            _connectedCameras.Add(_info.SN);
            _timer.Change(RVC3DHelper.HeartBeatInterval, RVC3DHelper.HeartBeatInterval);
            CheckCameraLinkState();
            if (Core.Log.InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(Enums.VPModule.Common, "RVC", "Connect camera " + _info.IP + " done.");
            }
        }

        /// <summary>
        /// The flag must be set before the trigger, so the woken worker sees it and leaves its loop
        /// instead of capturing on the closed camera.
        /// </summary>
        public void Destroy()
        {
            _isDestroyed = true;
            DisConnect();
            _snapImageTrigWaitEvent.Set();
            _timer?.Dispose();
        }

        public void DisConnect()
        {
            if (Core.Log.InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(Enums.VPModule.Common, "RVC", "DisConnect camera " + _info.IP + " .");
            }
            // The timer is stopped even when not connected, so a DisConnect from the timer
            // callback or from Destroy ends the heartbeat.
            _timer?.Change(-1, -1);
            if (!IsConnected)
            {
                return;
            }
            camera.Close();
            camera.Destroy();
            IsConnected = false;
            if (_connectedCameras.Contains(_info.SN))
            {
                _connectedCameras.Remove(_info.SN);
            }
            // The SDK is shared by every camera, so it is shut down only once none is connected.
            if (_connectedCameras.Count == 0)
            {
                RVC_CSharp.System.Shutdown();
            }
        }

        protected virtual void OnConnectionLost()
        {
            this.ConnectionLost?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void OnDataArrived(ICamera3DDataArrivedEventArgs e)
        {
            this.DataArrived?.Invoke(this, e);
        }

        protected virtual void OnLaserStatusChanged(Camera3DLaserStatusEnum status)
        {
            this.LaserStatusChanged?.Invoke(this, new Camera3DLaserStatusChangedEventArgs(status));
        }

        /// <summary>
        /// Requests one capture from the worker thread and waits up to timeout ms for it. The
        /// height argument is only logged; the returned size comes from the camera image. Depth
        /// values are scaled by 1000 and truncated to ushort, so 0.1234 becomes 123, and each gray
        /// byte is widened to ushort.
        /// </summary>
        public DALMELIO.Models.Base.Specific.Device.IOperationResult<IZMapData> ReadZMap(int height, int timeout = 20000)
        {
            DateTime now = DateTime.Now;
            if (Core.Log.InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(Enums.VPModule.Common, "RVC", $"ReadZMap start height={height} of camera {_info.IP}.");
            }
            // Reset before triggering, because the flag still holds the outcome of the previous
            // capture.
            _isCaptureSuccess = true;
            // Incrementing the counter marks this request as the latest, so a capture started for
            // an earlier, timed-out call cannot signal this one.
            System.Threading.Interlocked.Increment(ref _captureRequest);
            // Reset before the trigger is set, so a completion left over from an earlier call is
            // not taken for this one.
            _snapImageWaitEvent.Reset();
            _snapImageTrigWaitEvent.Set();
            // On timeout the worker may still be capturing; this call does not wait for its
            // result.
            if (!_snapImageWaitEvent.WaitOne(timeout))
            {
                RunningLog.WriteError(Enums.VPModule.Common, "Camera3D", "RVC", "0x00700017", $"IP={_info.ToString()},  ReadZMap failed with timeout({timeout}).");
                return new OperationResult<IZMapData>
                {
                    Result = null,
                    IsSuccess = false
                };
            }
            if (!_isCaptureSuccess)
            {
                RunningLog.WriteError(Enums.VPModule.Common, "Camera3D", "RVC", "0x00700017", $"IP={_info.ToString()},  ReadZMap failed with timeout({timeout}), _isCaptureSuccess={_isCaptureSuccess}.");
                return new OperationResult<IZMapData>
                {
                    Result = null,
                    IsSuccess = false
                };
            }
            // The copies take width times height elements from each buffer: one byte per gray
            // pixel and one double per depth pixel.
            int width = camera.GetImage(ImageCameraID).GetSize().width;
            height = camera.GetImage(ImageCameraID).GetSize().height;
            int size = width * height;
            byte[] GrayData = new byte[size];
            Marshal.Copy(camera.GetImage(ImageCameraID).GetDataPtr(), GrayData, 0, size);
            double[] DepthData = new double[size];
            Marshal.Copy(camera.GetDepthMap().GetDataPtr(), DepthData, 0, size);
            ushort[] IntensityData = new ushort[size];
            ushort[] depthmap = new ushort[size];
            // Each index is independent of the others, so the conversion runs in parallel.
            System.Threading.Tasks.Parallel.For(0, size, delegate (int i)
            {
                IntensityData[i] = GrayData[i];
                depthmap[i] = (ushort)(DepthData[i] * 1000.0);
            });
            ZMapData result = new ZMapData
            {
                Intensity = IntensityData,
                Data = depthmap,
                DataWidth = width,
                DataHeight = height
            };
            if (Core.Log.InstanceLogBase.IsDebugEnable)
            {
                DateTime now2 = DateTime.Now;
                RunningLog.WriteDebug(Enums.VPModule.Common, "RVC", $"ReadZMap done height={height} from camera {_info.IP}, timeused={(now2 - now).TotalMilliseconds}.");
            }
            return new OperationResult<IZMapData>
            {
                Result = result,
                IsSuccess = true
            };
        }

        /// <summary>
        /// Worker loop: waits for a trigger, captures once, then signals completion for the latest
        /// request, even on failure or exception, so ReadZMap is not left waiting.
        /// </summary>
        private void ZMapCaptureCallBackFunc()
        {
            // Runs for the instance's lifetime on the background thread started by the
            // constructor, and leaves only once Destroy has set the flag and the trigger.
            while (true)
            {
                _snapImageTrigWaitEvent.WaitOne();
                if (_isDestroyed)
                {
                    break;
                }
                // The trigger is reset before capturing, so a ReadZMap that sets it during this
                // capture starts another capture on the next pass.
                _snapImageTrigWaitEvent.Reset();
                // This value is compared again in finally. If another ReadZMap incremented the
                // counter in the meantime, this capture's completion is not signalled, and the
                // next pass serves the newer request.
                int request = System.Threading.Volatile.Read(ref _captureRequest);
                if (Core.Log.InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(Enums.VPModule.Common, "RVC", "ZMapCaptureCallBackFunc is triggered, camera " + _info.IP + ".");
                }
                try
                {
                    if (!camera.Capture())
                    {
                        _isCaptureSuccess = false;
                        RunningLog.WriteError(Enums.VPModule.Common, "Camera3D", "RVC", "0x00700034", "IP=" + _info.ToString() + ",  ReadZMap failed with Capture failed.");
                    }
                }
                catch (Exception ex)
                {
                    _isCaptureSuccess = false;
                    RunningLog.WriteError(Enums.VPModule.Common, "Camera3D", "RVC", "0x00700034", "IP=" + _info.ToString() + ",  ReadZMap failed with Capture exception " + ex.Message + ".");
                }
                finally
                {
                    // Only the capture started for the latest ReadZMap signals completion.
                    if (request == System.Threading.Volatile.Read(ref _captureRequest))
                    {
                        _snapImageWaitEvent.Set();
                    }
                    if (Core.Log.InstanceLogBase.IsDebugEnable)
                    {
                        RunningLog.WriteDebug(Enums.VPModule.Common, "RVC", "ZMapCaptureCallBackFunc done, camera " + _info.IP + ".");
                    }
                }
            }
        }
    }
}
