/*
 * Drives one networked 3D laser camera through the WSWrapper native API. The constructor gets or
 * reuses a camera handle for the IP, Connect registers the depth callback, connects and starts a
 * heartbeat timer, and ReadZMap starts a capture, waits on an event that the native callback sets,
 * and returns the converted depth and intensity maps. The heartbeat is paused during a read and
 * re-armed afterwards; if no probe refreshes the health time within the timeout, the device
 * disconnects and raises ConnectionLost. Static IP-keyed collections are shared by every instance,
 * and Wonsor3DHelper supplies timing settings, the driver probe and camera discovery.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Runtime.InteropServices;
using System.Collections;
using System.Threading;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Times;
using DALMELIO.Services.Zalnovio.Device.Camera3D;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Log;
using Wonsor;
using PixelFormat = System.Drawing.Imaging.PixelFormat;
namespace DALMELIO.Wonsor3DLaser
{
    class Wonsor3DDevice : IVPCamera3DDevice
    {
        /// <summary>
        /// Shared by all instances: maps a camera IP to the handle from LS_INIT_CreateCam, so
        /// devices built for the same IP share one native camera handle.
        /// </summary>
        static Dictionary<string, int> resisteredHandle = new Dictionary<string, int>();
        /// <summary>
        /// IPs currently connected by any instance. Connect refuses an IP already listed and adds
        /// it only after a successful connect; DisConnect removes it.
        /// </summary>
        static List<string> _connectedIPList = new List<string>();
        readonly Wonsor3DDeviceInfo _info;
        /// <summary>
        /// Time of the last sign of life, refreshed by a probe that does not report
        /// CAMERR_CAM_NOT_CONNECT, and by reads and recovery. With the defaults (5000 ms interval,
        /// 20000 ms timeout), a camera that stops answering is dropped on the first tick more than
        /// 20 s after its last good answer.
        /// </summary>
        DateTime _lastHealthTime = DateTime.MinValue;
        /// <summary>
        /// Heartbeat timer. It is created stopped, started by Connect, stopped by DisConnect and at
        /// the start of every ReadZMap, and restarted afterwards.
        /// </summary>
        Timer _timer;
        /// <summary>
        /// Armed only after a successful read. Its callback restarts the heartbeat and then disarms
        /// this timer, so it fires once per arming.
        /// </summary>
        Timer _timerDelayRecover;
        /// <summary>
        /// Set when the heartbeat drops the link. While it is set, the next Connect first
        /// rediscovers cameras and requires this IP to be among them.
        /// </summary>
        bool _isLostConnect;
        /// <summary>
        /// Cached camera config. Each getter refreshes it from the camera, and each setter writes
        /// the whole struct back, so the other fields are sent with the values they had at the last
        /// read.
        /// </summary>
        private WSWrapper.CAM_EXPORT_CAMCONFIG m_cfg;
        /// <summary>
        /// Cached camera mode, with the same read-modify-write pattern as m_cfg. ReadZMap and
        /// TriggerMode change fields here before sending the struct.
        /// </summary>
        private WSWrapper.CAM_EXPORT_MODE m_mode;

        /// <summary>
        /// Kept in a field so the delegate whose function pointer is given to the native library
        /// stays referenced for as long as this object is.
        /// </summary>
        protected WSWrapper.CAM_CAP_DEPTH_CB funcOnCapDepth;
        public event EventHandler ConnectionLost;
        public event EventHandler<Camera3DLaserStatusChangedEventArgs> LaserStatusChanged;
        /// <summary>
        /// Result of the last LS_INIT_Connect. DisConnect closes the camera only when this is zero,
        /// which is the success code.
        /// </summary>
        private WSWrapper.CAMERROR_CODE m_bConnected;
        public event EventHandler<ICamera3DDataArrivedEventArgs> DataArrived;
        /// <summary>
        /// Only element 0 is used; it holds the native camera handle.
        /// </summary>
        private int[] Handle = new int[4] { 0, 0, 0, 0 };

        /// <summary>
        /// Replaced with new arrays on every callback, so a ZMapData already returned is not
        /// overwritten by the next frame. Set to null when the callback receives no buffer.
        /// </summary>
        private ushort[] dataDepthMapTemp;
        private ushort[] dataIntensityTemp;

        /// <summary>
        /// Reset at the start of ReadZMap and set by Depth when a frame, or an empty callback,
        /// arrives.
        /// </summary>
        protected ManualResetEvent _snapImageWaitEvent = new ManualResetEvent(false);
        /// <summary>
        /// Frame size from the last callback: points per line and number of captured lines.
        /// </summary>
        public int Imagewidth;
        public int ImageHeight;

        public Wonsor3DDevice(Wonsor3DDeviceInfo info)
        {
            _info = info;
            // Both timers are created with an infinite due time, so neither one runs before
            // Connect or ReadZMap arms it.
            _timer = new Timer(new TimerCallback(OnTimerCallBack), null, Timeout.Infinite, Timeout.Infinite);
            _timerDelayRecover = new Timer(new TimerCallback(OnTimerDelayRecoverCallBack), null, Timeout.Infinite, Timeout.Infinite);
            // A handle is created the first time an IP is seen; later devices with the same IP
            // reuse it.
            if (!resisteredHandle.ContainsKey(_info.IP))
            {
                Handle[0] = WSWrapper.LS_INIT_CreateCam();
                resisteredHandle.Add(_info.IP, Handle[0]);
            }
            else
            {
                if (resisteredHandle.ContainsKey(_info.IP))
                {
                    Handle[0] = resisteredHandle[_info.IP];
                }
            }
        }

        /// <summary>
        /// Runs DelayofRecoverLostConectionCheck ms after a successful read. It refreshes the
        /// health time first, so the restarted heartbeat does not count the idle time since the
        /// read toward the timeout. It then restarts the heartbeat at its normal interval and
        /// disarms itself.
        /// </summary>
        private void OnTimerDelayRecoverCallBack(object state)
        {
            _lastHealthTime = DateTime.Now;
            _timer.Change(Wonsor3DHelper.CameraHeartbeatInterval, Wonsor3DHelper.CameraHeartbeatInterval);
            _timerDelayRecover.Change(Timeout.Infinite, Timeout.Infinite);
        }

        private void OnTimerCallBack(object state)
        {
            // Tears the link down and raises ConnectionLost when the last healthy moment is older
            // than the timeout. Otherwise it probes the camera, and a good answer moves the health
            // time forward.
            if ((DateTime.Now - _lastHealthTime).TotalMilliseconds > Wonsor3DHelper.CameraHeartbeatTimeout)
            {
                DisConnect();
                // Set here as well as in DisConnect, because DisConnect clears the flag only when
                // m_bConnected is zero.
                IsConnected = false;
                // Makes the next Connect rediscover the camera before reconnecting.
                _isLostConnect = true;
                OnConnectionLost();
            }
            else
            {
                CheckCameraLinkState();
            }
        }
        /// <summary>
        /// Uses a temperature read, with a 500 ms limit, as a liveness probe. Any result other than
        /// CAMERR_CAM_NOT_CONNECT counts as alive, including other error codes.
        /// </summary>
        void CheckCameraLinkState()
        {
            float Temp = 0;
            var camerror = WSWrapper.LS_GET_Temperature(Handle[0], ref Temp, 500);
            if (camerror != WSWrapper.CAMERROR_CODE.CAMERR_CAM_NOT_CONNECT)
            {
                _lastHealthTime = DateTime.Now;
            }
        }

        protected virtual void OnConnectionLost()
        {
            ConnectionLost?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void OnDataArrived(ICamera3DDataArrivedEventArgs e)
        {
            DataArrived?.Invoke(this, e);
        }
        protected virtual void OnLaserStatusChanged(Camera3DLaserStatusEnum status)
        {
            LaserStatusChanged?.Invoke(this, new Camera3DLaserStatusChangedEventArgs(status));
        }
        /// <summary>
        /// Does nothing when already connected. Any exception is logged and not rethrown, so
        /// callers learn the outcome only from IsConnected.
        /// </summary>
        public unsafe void Connect()
        {
            try
            {
                if (!IsConnected)
                {
                    if (_isLostConnect)
                    {
                        // Discovery result is used only to confirm that this IP is still on the
                        // network. The stored _info is not updated from it.
                        var vals = Wonsor3DHelper.GetCamera();
                        if (vals.Count == 0)
                        {
                            RunningLog.WriteError(VPModule.Camera3D, "Camera3D", "Wonsor", "0003", "No devices found. IP=" + _info.IP);
                            return;
                        }
                        var camInfo = vals.FirstOrDefault(x => x.IP == _info.IP);
                        if (camInfo == null)
                        {
                            RunningLog.WriteError(VPModule.Camera3D, "Camera3D", "Wonsor", "0003", "Re get CameraInfo falied, " + _info.IP);
                            return;
                        }
                        RunningLog.WriteInfo(VPModule.Camera3D, "Camera3D", "Wonsor", $"Re get CameraInfo after lost connection{Handle[0]}, {_info.IP}");

                    }
                    // A second instance with the same IP is refused while the first is connected.
                    if (_connectedIPList.Contains(_info.IP))
                    {
                        RunningLog.WriteError(VPModule.Camera3D, "Camera3D", "Wonsor", "0003", "Camera " + _info.IP + " is connected by other.");
                        return;
                    }
                    RunningLog.WriteInfo(VPModule.Camera3D, "Camera3D", "Wonsor", $"Connect create camera done {Handle[0]}, {_info.IP}");

                    // The callback is stored and registered before LS_INIT_Connect, so frames that
                    // arrive after connecting already have a target.
                    LS_SET_DepthDelegate(Depth);
                    WSWrapper.LS_CBK_RegCallback(Handle[0], WSWrapper.CAM_CBTYPE.CAM_CBTYPE_CAP_DEPTH, Marshal.GetFunctionPointerForDelegate(funcOnCapDepth));
                    RunningLog.WriteInfo(VPModule.Camera3D, "Camera3D", "Wonsor", "Connect RegCallback done");
                    m_bConnected = WSWrapper.LS_INIT_Connect(Handle[0], _info.locatIP, _info.IP);
                    if (m_bConnected == 0)
                    {
                        IsConnected = true;
                        _isLostConnect = false;

                        // After connecting, it reads the mode, sets _ucUserOperatorMode to 128 and
                        // writes the mode back. It then loads the config so ReadZMap has scaling
                        // values.
                        var camerror = WSWrapper.LS_GET_CamMode(Handle[0], ref m_mode, 500);
                        RunningLog.WriteInfo(VPModule.Camera3D, "Camera3D", "Wonsor", $"Connect Get CamMode");

                        m_mode._ucUserOperatorMode = 128;
                        WSWrapper.LS_SET_CamMode(Handle[0], m_mode, 500);
                        RunningLog.WriteInfo(VPModule.Camera3D, "Camera3D", "Wonsor", $"Connect Set CamMode");
                        WSWrapper.LS_GET_CamConfig(Handle[0], ref m_cfg, 500);
                        // Heartbeat starts at CameraHeartbeatInterval.
                        _timer.Change(Wonsor3DHelper.CameraHeartbeatInterval, Wonsor3DHelper.CameraHeartbeatInterval);
                        // This probe runs right away so _lastHealthTime is current. Otherwise a
                        // stale or MinValue time would make the first tick report a timeout and
                        // disconnect.
                        CheckCameraLinkState();
                        // Recorded only on success, so a failed attempt does not block later
                        // connects.
                        _connectedIPList.Add(_info.IP);
                    }
                    else
                    {
                        IsConnected = false;
                        // Camera is closed after a failed connect; the handle stays in
                        // resisteredHandle for reuse.
                        WSWrapper.LS_ERA_CloseCamera(Handle[0]);
                    }
                }
            }
            catch (Exception ex)
            {
                RunningLog.WriteError(VPModule.Camera3D, "Camera3D", "Wonsor", "0003", "Connect Failed:"+ex.Message);
            }

        }
        /// <summary>
        /// Connect passes Depth here before registering; the stored field keeps the delegate alive.
        /// </summary>
        public void LS_SET_DepthDelegate(WSWrapper.CAM_CAP_DEPTH_CB rbk)
        {
            funcOnCapDepth = rbk;
        }
        /// <summary>
        /// Native capture callback. It always signals the wait event, even when the buffers are
        /// null, so ReadZMap wakes up instead of waiting for the full timeout; for null buffers the
        /// arrays are cleared so the read reports failure.
        /// </summary>
        private unsafe void Depth(void* pBuf, void* pGrayBuf, WSWrapper.CAM_DEPTHDATA_PARAM* param, IntPtr pOwner)
        {
            if (((IntPtr)pBuf) == IntPtr.Zero || ((IntPtr)param) == IntPtr.Zero)
            {
                dataDepthMapTemp = null;
                dataIntensityTemp = null;
                _snapImageWaitEvent.Set();
                return;
            }
            // Width is points per profile line and height is the number of captured lines, so each
            // array holds width×height entries; for example, 2048 points × 1000 lines gives
            // 2,048,000.
            int nImageWidth = (*param)._iPointNumPerLine;  // image width
            int nImageWidthHeight = (*param)._iCapturedProfileLineNum;
            Imagewidth = nImageWidth;
            ImageHeight = nImageWidthHeight;
            dataDepthMapTemp = new ushort[nImageWidth * nImageWidthHeight];
            dataIntensityTemp = new ushort[nImageWidth * nImageWidthHeight];

            var sw1 = new Stopwatch();
            sw1.Start();
            // Intensity is filled before depth. When the gray buffer is null, BufToGrey writes
            // nothing and the intensity array stays all zeros.
            BufToGrey((byte*)pGrayBuf, param);
            sw1.Start();
            BufToDepth(pBuf, param);
            sw1.Stop();
            _snapImageWaitEvent.Set();
        }

        /// <summary>
        /// Widens one byte per pixel from the gray buffer into the ushort intensity array, for
        /// Imagewidth×ImageHeight pixels that Depth set just before.
        /// </summary>
        private unsafe void BufToGrey(byte* pGrayBuf, WSWrapper.CAM_DEPTHDATA_PARAM* param)
        {
            if ((IntPtr)pGrayBuf != IntPtr.Zero)
            {
                for (int i = 0; i < Imagewidth * ImageHeight; i++)
                {
                    dataIntensityTemp[i] = pGrayBuf[i];
                }
            }
        }
        private unsafe void BufToDepth(void* pDepthBuf, WSWrapper.CAM_DEPTHDATA_PARAM* param)
        {
            // Number of 4-byte values in the buffer: lines × points × 3.
            int nDataLen = (*param)._iCapturedProfileLineNum * (*param)._iPointNumPerLine * 3;
            List<float> dataList = new List<float>();
            for (int i = 2; i < nDataLen; i += 3)
            {
                float valTemp = *((float*)((int*)pDepthBuf + i));
                if (valTemp > 1e-5)
                {
                    dataList.Add(valTemp);
                }
            }
            float zMax = 0;
            float zMin = 0;
            if (dataList.Count > 0)
            {
                zMax = dataList.Max();
                zMin = dataList.Min();
            }


            int nMaxX = (*param)._iPointNumPerLine;
            int nMaxY = (*param)._iCapturedProfileLineNum;


            //取得图像在内存中的首地址和一行图像占据的字节数
            Bitmap bitmap = new Bitmap(nMaxX, nMaxY, PixelFormat.Format8bppIndexed);
            // Bitmap is used only for its locked Stride. Bytes go into the managed depthvalue
            // array, and the bitmap is unlocked and disposed without being written.
            BitmapData bd = bitmap.LockBits(new Rectangle(0, 0, nMaxX, nMaxY), ImageLockMode.WriteOnly, PixelFormat.Format8bppIndexed);

            int lineByteCount = bd.Stride; //一行中的字节数
            // Row padding in bytes. For example, a width of 1001 with a GDI+ stride rounded up to
            // a multiple of 4 (1004) gives a skip of 3.
            int skip = lineByteCount - nMaxX; //需要跳过的字节数	        
            IntPtr p = bd.Scan0;//图像在内存中的首地址
            int dataLen = lineByteCount * nMaxY;

            int pos = 0;
            int pos2 = 0;
            byte[] depthvalue = new byte[dataLen];
            // pos2 starts at 2 and advances by 3 per point, so every read is a Z value. pos
            // advances by 1 per pixel plus skip per row.
            pos2 = 2;
            for (int j = 0; j < nMaxY; j++)
            {
                for (int i = 0; i < nMaxX; i++)
                {
                    depthvalue[pos++] = Rescale(*((float*)((int*)pDepthBuf + pos2)), zMax, zMin);

                    pos2 += 3;
                }
                pos += skip;
            }
            // Copies byte-scaled depth (0..255) into the ushort map, row by row, leaving out
            // the row padding.
            for (int j = 0; j < nMaxY; j++)
            {
                for (int i = 0; i < nMaxX; i++)
                {
                    dataDepthMapTemp[j * nMaxX + i] = depthvalue[j * lineByteCount + i];
                }
            }
            bitmap.UnlockBits(bd);
            bitmap.Dispose();

        }
        /// <summary>
        /// Maps a value linearly from min..max onto 0..255, truncating the result. Values below min
        /// give 0, values above max give 255, and a range narrower than 1e-5 gives 0. Example: min
        /// 10, max 30, value 20 gives 0.5×255 = 127.5, which becomes 127.
        /// </summary>
        public byte Rescale(float value, float max, float min)
        {
            if (value < min)
            {
                return 0;
            }
            else if (value > max)
            {
                return 255;
            }
            else if (Math.Abs(max - min) < 1e-5)
            {
                return 0;
            }
            else
            {
                return (byte)(((value - min) / (max - min)) * 255);
            }
        }

        /// <summary>
        /// Same effect as DisConnect.
        /// </summary>
        public void Destroy()
        {
            DisConnect();
        }

        /// <summary>
        /// Stops the heartbeat first, so no tick runs during teardown. It closes the camera and
        /// releases the IP only when the last connect succeeded. The heartbeat callback also calls
        /// this method.
        /// </summary>
        public void DisConnect()
        {
            _timer?.Change(Timeout.Infinite, Timeout.Infinite);
            if (m_bConnected == 0)
            {
                WSWrapper.LS_ERA_CloseCamera(Handle[0]);
                IsConnected = false;
                RunningLog.WriteInfo(VPModule.Camera3D, "Wonsor3D", "DisConnect close camera done " + _info.IP + ".");
                if (_connectedIPList.Contains(_info.IP))
                {
                    _connectedIPList.Remove(_info.IP);
                }
            }
        }

        /// <summary>
        /// Pauses health checking, starts a capture, sends one grab signal and waits for the native
        /// callback. It returns the frame, or a failed result with null data.
        /// </summary>
        public IOperationResult<IZMapData> ReadZMap(int height, int timeout = 20000)
        {
            // Both timers are stopped and the health time refreshed, so a long capture is not
            // mistaken for a lost link.
            _timerDelayRecover?.Change(Timeout.Infinite, Timeout.Infinite);
            _lastHealthTime = DateTime.Now;
            _timer?.Change(Timeout.Infinite, Timeout.Infinite);
            // Only when the caller keeps the default 20000 ms and asks for more than 20000 lines
            // does the wait grow to 100000 ms. For example, height 30000 gives 100 s, while an
            // explicit 15000 stays 15000.
            var timeout2 = timeout;
            if (timeout2==20000 && height>20000)
            {
                timeout2 = 100000;
            }
            IZMapData imagedata = null;
            // Event is reset before the grab, so a Set left over from an earlier frame does not
            // end this wait early.
            _snapImageWaitEvent.Reset();
            if (IsConnected)
            {
                // BatchPoint's getter queries the camera. Its setter writes _uiGrabNumber and the
                // point-cloud callback count, so the camera delivers the requested number of lines
                // in one callback.
                if (height != BatchPoint)
                {
                    BatchPoint = height;
                }

                if (height < 1)
                {
                    RunningLog.WriteError(VPModule.Camera3D, "Camera3D", "Wonsor", "0004", $"ReadZmap failed due to Height < 1");
                    var r = new OperationResult<IZMapData>()
                    {
                        Result = imagedata,
                    };
                    r.IsSuccess = false;
                    return r;

                }
                // Transfer mode is forced to 2 only when neither capture mode nor transfer mode is
                // already 2.
                if (m_mode._ucCaptureMode != 2 && m_mode._ucTransMode != 2)
                {
                    m_mode._ucTransMode = 2;
                    WSWrapper.LS_SET_CamMode(Handle[0], m_mode, 500);
                }
                var camerror = WSWrapper.CAMERROR_CODE.CAMERR_OK;

                // Every failure below logs and re-arms the heartbeat at 1 s with a fresh health
                // time, then returns failure with null data. After StartCapture has succeeded, the
                // failure paths also stop the capture.
                camerror = WSWrapper.LS_ERA_StartCapture(this.Handle[0]);
                if (camerror != WSWrapper.CAMERROR_CODE.CAMERR_OK)
                {
                    RunningLog.WriteError(VPModule.Camera3D, "Camera3D", "Wonsor", "0004", $"ReadZmap failed due to prepare to grasp for failure，{camerror}");

                    _lastHealthTime = DateTime.Now;
                    _timer?.Change(1000, 1000);
                    var r = new OperationResult<IZMapData>()
                    {
                        Result = imagedata,
                    };
                    r.IsSuccess = false;
                    return r;
                }

                camerror = WSWrapper.LS_ERA_SendGrabSignalToCam(this.Handle[0], false, 0);
                if (camerror != WSWrapper.CAMERROR_CODE.CAMERR_OK)
                {
                     RunningLog.WriteError(VPModule.Camera3D, "Camera3D", "Wonsor", "0004", $"ReadZmap failed due to GetImage Failed，{camerror}");
                    WSWrapper.LS_ERA_StopCapture(Handle[0]);

                   

                    _lastHealthTime = DateTime.Now;
                    _timer?.Change(1000, 1000);
                    var r = new OperationResult<IZMapData>()
                    {
                        Result = imagedata,
                    };
                    r.IsSuccess = false;
                    return r;
                }
                var t = CpuClock.Current;
                // Blocks until Depth sets the event or timeout2 elapses.
                if (!_snapImageWaitEvent.WaitOne(timeout2))
                {
                    WSWrapper.LS_ERA_StopCapture(Handle[0]);
                    RunningLog.WriteError(VPModule.Camera3D, "Camera3D", "Wonsor","0004", $"ReadZmap failed due to timeout {timeout}");

                    _lastHealthTime = DateTime.Now;
                    _timer?.Change(1000, 1000);
                    var r = new OperationResult<IZMapData>()
                    {
                        Result = imagedata,
                    };
                    r.IsSuccess = false;
                    return r;
                }
                // Capture is stopped after every completed wait, before the data is checked.
                WSWrapper.LS_ERA_StopCapture(Handle[0]);
                // Null here means the callback ran without a depth buffer or parameters.
                if (dataDepthMapTemp == null)
                {
                    RunningLog.WriteError(VPModule.Camera3D, "Camera3D", "Wonsor", "0004", $"ReadZmap failed due to empty frame");

                    _lastHealthTime = DateTime.Now;
                    _timer?.Change(1000, 1000);
                    var r = new OperationResult<IZMapData>()
                    {
                        Result = imagedata,
                    };
                    r.IsSuccess = false;
                    return r;
                }
                imagedata = new ZMapData
                {
                    DataHeight = ImageHeight,
                    DataWidth = this.Imagewidth,
                    XResolution = m_cfg._fXScaling,
                    YResolution = m_cfg._fYScaling,
                    ZResolution = m_cfg._fZScaling,
                    Intensity = this.dataIntensityTemp,
                    Data = this.dataDepthMapTemp
                };
                // Elapsed CpuClock time for the wait and packaging, logged to two decimals.
                var t2 = CpuClock.Current - t;
                RunningLog.WriteInfo(VPModule.Camera3D, "Camera3D", "Wonsor", "ReadZmap time used " + t2.ToString("f2"));

            }
            // Reached even when not connected. In that case the result reports failure with null
            // data and the heartbeat is not re-armed.
            if (imagedata != null)
                _timerDelayRecover.Change(Wonsor3DHelper.DelayofRecoverLostConectionCheck, Wonsor3DHelper.DelayofRecoverLostConectionCheck);
            var r2 = new OperationResult<IZMapData>()
            {
                Result = imagedata,
            };
            r2.IsSuccess = imagedata != null;
            return r2;
        }

        /// <summary>
        /// Queried from the camera on every read, with a 500 ms limit. It is 0 when the call does
        /// not fill RateMax.
        /// </summary>
        public double MaxFrameRate
        {
            get
            {
                uint RateMax = 0;
                WSWrapper.LS_GET_MaxFrame(Handle[0], ref RateMax, 500);

                return (double)RateMax;
            }
        }

        /// <summary>
        /// Set by Connect, DisConnect and the heartbeat; ReadZMap captures only while this is true.
        /// </summary>
        public bool IsConnected { get; set; }


        public int BatchPoint
        {
            get
            {
                WSWrapper.LS_GET_CamMode(Handle[0], ref m_mode, 500);
                return (int)m_mode._uiGrabNumber;
            }
            set
            {
                // Goes through the string form, so a negative value makes UInt32.Parse throw
                // OverflowException before anything is sent.
                m_mode._uiGrabNumber = UInt32.Parse(value.ToString());
                WSWrapper.LS_SET_CamMode(Handle[0], m_mode, 500);
                // Grab number and callback count are kept equal, so one callback carries the whole
                // grab.
                WSWrapper.LS_SET_PointCloudCallBackNum(Handle[0], (int)m_mode._uiGrabNumber);
            }
        }


        public double Exposure
        {
            get
            {
                // Refreshes m_cfg from the camera. ReadZMap's XYZ scaling comes from whatever
                // m_cfg was last read here, in SamplingCycle or on Connect.
                var val = WSWrapper.LS_GET_CamConfig(Handle[0], ref m_cfg, 500);
                return (double)m_cfg._uiExpo;
            }
            set
            {
                // Fractional exposure is truncated by the uint cast.
                m_cfg._uiExpo = (uint)value;
                WSWrapper.LS_SET_CamConfig(Handle[0], m_cfg, 500);
            }
        }

        public double SamplingCycle
        {
            get
            {
                WSWrapper.LS_GET_CamConfig(Handle[0], ref m_cfg, 500);
                return (double)m_cfg._usFrame;
            }
            set
            {
                // Fractional values are truncated by the ushort cast.
                m_cfg._usFrame = (ushort)value;
                WSWrapper.LS_SET_CamConfig(Handle[0], m_cfg, 500);
            }
        }

        public int TriggerMode
        {
            get
            {
                WSWrapper.LS_GET_CamMode(Handle[0], ref m_mode, 500);
                return m_mode._ucCaptureMode;
            }
            set
            {
                m_mode._ucCaptureMode = (byte)value;
                // Pairs capture mode with a transfer mode: 0 or 1 gets transfer mode 2, and 2 gets
                // 1. Other values leave the transfer mode unchanged.
                switch (m_mode._ucCaptureMode)
                {
                    case 0:
                    case 1:
                        m_mode._ucTransMode = 2;
                        break;
                    case 2:
                        m_mode._ucTransMode = 1;
                        break;
                }
                var rtCode = WSWrapper.LS_SET_CamMode(Handle[0], m_mode, 500);
                // A failed write is only logged; the cached m_mode keeps the new values anyway.
                if (rtCode != WSWrapper.CAMERROR_CODE.CAMERR_OK)
                {
                    RunningLog.WriteError(VPModule.Camera3D, "Camera3D", "Wonsor", "0002", $"TriggerMode set {m_mode._ucCaptureMode} Failed:{rtCode}");
                }
            }
        }
    }

    /// <summary>
    /// Timing values are read once from ResourceManager, with defaults of 20000 ms (timeout), 5000
    /// ms (interval) and 60000 ms (recover delay), and used as Timer and elapsed-millisecond
    /// values.
    /// </summary>
    public static class Wonsor3DHelper
    {
        public static int CameraHeartbeatTimeout { get; } = ResourceManager.GetValue<int>("Camera3D", "3DCameraHeartbeatTimeout", 20000);
        public static int CameraHeartbeatInterval { get; } = ResourceManager.GetValue<int>("Camera3D", "3DCameraHeartbeatInterval", 5000);
        public static int DelayofRecoverLostConectionCheck { get; } = ResourceManager.GetValue<int>("Camera3D", "DelayofRecoverLostConectionCheck", 60000);

        /// <summary>
        /// Null until the driver loads successfully.
        /// </summary>
        private static bool? _hasDriver;
        public static bool HasDriver
        {
            get
            {
                // LS_LibINIT is called only until it succeeds. A failure is logged and leaves the
                // flag null, so the next read tries again and returns false meanwhile.
                if (!_hasDriver.HasValue)
                {
                    try
                    {
                        WSWrapper.LS_LibINIT();
                        _hasDriver = true;
                    }
                    catch
                    {
                        RunningLog.WriteError(VPModule.Camera3D, "Camera3D", "Wonsor", "00001", "LoadDriver Failed");
                    }
                }
                return _hasDriver == true;
            }
        }
        public struct IpInfo
        {
            public string localIp;//本机ip
            public string cameraIp;//相机ip
        }
        //检查错误码
        public static bool IsOk(int errorCode)
        {
            // Zero is treated as success.
            return errorCode == 0;
        }
        /// <summary>
        /// Turns the ANSI discovery string into device infos with only IP and locatIP set. Entries
        /// that do not parse still add an info whose IPs are null.
        /// </summary>
        internal static IList<IVPCamera3DInfo> GetCamera()
        {
            var rtVal = new List<IVPCamera3DInfo>();
            IntPtr ptr = WSWrapper.LS_INIT_DetectNetCams();
            string str = Marshal.PtrToStringAnsi(ptr);
            var info = AnalysisIpInfos(str);
            for (var i = 0; i < info.Length; ++i)
            {
                rtVal.Add(new Wonsor3DDeviceInfo
                {
                    IP = info[i].cameraIp,
                    locatIP = info[i].localIp
                });
            }

            return rtVal;
        }

        private static IpInfo[] AnalysisIpInfos(string ips)
        {
            string[] entries = ips.Split(new string[1] { "###" }, StringSplitOptions.RemoveEmptyEntries);
            IpInfo[] ipInfoArray = new IpInfo[entries.Length];
            for (int index = 0; index < entries.Length; ++index)
            {
                string entry = entries[index];
                string trimmedEntry = entry.Trim();
                if (trimmedEntry.Length > 0)
                {
                    string addressPart = trimmedEntry.Split(new string[1] { "@@@" }, StringSplitOptions.RemoveEmptyEntries)[0];
                    char[] pairSeparator = new char[1] { ';' };
                    string[] ipPair = addressPart.Split(pairSeparator, StringSplitOptions.RemoveEmptyEntries);
                    if (ipPair.Length == 2)
                    {
                        ipInfoArray[index].localIp = ipPair[1];
                        char[] separator = new char[1] { '(' };
                        string[] cameraIpParts = ipPair[0].Split(separator, StringSplitOptions.RemoveEmptyEntries);
                        ipInfoArray[index].cameraIp = cameraIpParts[0];
                    }
                }
            }
            return ipInfoArray;
        }
    }

    /// <summary>
    /// Discovery fills only IP and locatIP, so ToString can show empty SN and ModelName.
    /// </summary>
    class Wonsor3DDeviceInfo : IVPCamera3DInfo
    {
        public int Index { get; set; }
        public string IP { get; set; }
        public string locatIP { get; set; }
        public string SN { get; set; }
        public string ModelName { get; set; }
        public string DeviceVersion { get; set; }
        public string ManufacturerName { get; set; }



        public override string ToString()
        {
            return $"Wonsor3D SN={SN},IP={IP},ModelName={ModelName}";
        }
    }
}
