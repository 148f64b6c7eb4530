/*
 * Drives one networked Wonsor 3D camera through the WSWrapper native SDK. Connect opens the camera
 * and registers a depth callback. ReadZMap triggers a capture and blocks until that callback has
 * turned the native buffers into depth and intensity arrays. The properties read or write the
 * cached mode and config structures on the device. SDK handles per IP and the list of connected
 * IPs are static, so all instances share them. A heartbeat timer probes the camera between reads;
 * ReadZMap pauses it, and a second timer restarts it after a delay.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
using DALMELIO.Core.Times;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Services.Zalnovio.Device.Camera3D;
using WSDevice = Wonsor.WSWrapper;
using static Wonsor.WSWrapper;

namespace DALMELIO.Wonsor
{
    /// <summary>
    /// 3D Camera device.
    /// </summary>
    internal class Wonsor3DDevice : IVPCamera3DDevice
    {
        /// <summary>
        /// Supplies the camera IP, which keys the shared handle table and connected list, and the
        /// local adapter address that Connect passes to the SDK.
        /// </summary>
        readonly Wonsor3DDeviceInfo _info;
        /// <summary>
        /// Shared by every instance; this class adds entries and never removes them, so a handle
        /// outlives the device object that created it.
        /// </summary>
        private static Dictionary<string, int> resisteredHandle = new Dictionary<string, int>();
        /// <summary>
        /// IPs currently connected by any instance; Connect refuses an IP already listed, and
        /// DisConnect removes it after closing the camera.
        /// </summary>
        private static List<string> _connectedIPList = new List<string>();

        public event EventHandler ConnectionLost;
        public event EventHandler<Camera3DLaserStatusChangedEventArgs> LaserStatusChanged;
        public event EventHandler<Models.Base.Specific.Device.ICamera3DDataArrivedEventArgs> DataArrived;

        /// <summary>
        /// Heartbeat timer: Connect starts it, DisConnect and ReadZMap stop it, and it resumes
        /// after a read.
        /// </summary>
        private Timer _timer;
        /// <summary>
        /// One-shot delay timer: ReadZMap arms it after a successful read, and its callback
        /// restarts the heartbeat and then disarms itself.
        /// </summary>
        private Timer _timerDelayRecover;
        /// <summary>
        /// Time of the last sign of life; the heartbeat compares it with CameraHeartbeatTimeout,
        /// and each place that restarts the heartbeat refreshes it first so the pause isn't counted
        /// as silence.
        /// </summary>
        private DateTime _lastHealthTime = DateTime.MinValue;
        /// <summary>
        /// Set when the heartbeat declares the camera lost; Connect then re-scans the network
        /// before reconnecting, and clears it on success.
        /// </summary>
        private bool _isLostConnect; //丢失连接
        private int[] Handle = new int[4];

        #region sdk param
        /// <summary>
        /// Cached camera config: Connect and the Exposure and SamplingCycle getters refresh it from
        /// the device, and both setters write the whole struct back, so unchanged fields go out as
        /// last read.
        /// </summary>
        CAM_EXPORT_CAMCONFIG m_cfg;
        /// <summary>
        /// Cached capture mode, refreshed by Connect and the BatchPoint and TriggerMode getters,
        /// and written back whole by the mode setters and ReadZMap.
        /// </summary>
        CAM_EXPORT_MODE m_mode;
        /// <summary>
        /// Set by LS_SET_DepthDelegate; Connect registers its function pointer with the SDK as the
        /// depth-capture callback.
        /// </summary>
        protected CAM_CAP_DEPTH_CB funcOnCapDepth;
        /// <summary>
        /// Result of the last connect attempt; DisConnect closes the camera only when this is
        /// CAMERR_OK.
        /// </summary>
        CAMERROR_CODE m_bConnected;
        /// <summary>
        /// Filled by the depth callback and handed to ReadZMap. Each callback allocates new arrays,
        /// so a returned ZMapData isn't overwritten by the next frame. Null marks an empty frame.
        /// </summary>
        private ushort[] dataDepthMapTemp;
        private ushort[] dataIntensityTemp;
        /// <summary>
        /// Size of the last frame: points per line and number of captured lines.
        /// </summary>
        public int Imagewidth;
        public int ImageHeight;
        /// <summary>
        /// Signalled by the depth callback; ReadZMap resets it before triggering and then waits on
        /// it.
        /// </summary>
        protected ManualResetEvent _snapImageWaitEvent = new ManualResetEvent(false);
        #endregion

        public Wonsor3DDevice(Wonsor3DDeviceInfo info)
        {
            this._info = info;
            // Both timers start disarmed with an infinite due time, so nothing fires until Connect
            // or ReadZMap changes them.
            this._timer = new Timer(OnTimerCallBack, null, Timeout.Infinite, Timeout.Infinite);
            this._timerDelayRecover = new Timer(OnTimerDelayRecoverCallBack, null, Timeout.Infinite, Timeout.Infinite);
            // A handle is created for each IP not yet in the dictionary; a known IP reuses its
            // handle.
            if (!resisteredHandle.ContainsKey(_info.IP))
            {
                Handle[0] = WSDevice.LS_INIT_CreateCam();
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

        #region timer for healthcheck
        /// <summary>
        /// Runs once after the post-read delay. It refreshes the health time before restarting the
        /// heartbeat so the capture time isn't counted, then disarms itself.
        /// </summary>
        private void OnTimerDelayRecoverCallBack(object state)
        {
            _lastHealthTime = DateTime.Now;
            _timer.Change(Wonsor3DHelper.CameraHeartbeatInterval, Wonsor3DHelper.CameraHeartbeatInterval);
            _timerDelayRecover.Change(-1, -1);
        }

        /// <summary>
        /// Each heartbeat tick, with defaults of a 5000 ms interval and a 20000 ms timeout: once
        /// more than 20000 ms have passed without a successful probe, the tick disconnects, marks
        /// the camera lost and raises ConnectionLost; otherwise it probes again.
        /// </summary>
        private void OnTimerCallBack(object state)
        {
            if ((DateTime.Now - _lastHealthTime).TotalMilliseconds > Wonsor3DHelper.CameraHeartbeatTimeout)
            {
                DisConnect();
                this.IsConnected = false;
                _isLostConnect = true;
                OnConnectionLost();
            }
            else
            {
                CheckCameraLinkState();
            }
        }
        /// <summary>
        /// 心跳检测，读温度未返回未连接则重置最后心跳时间，否则不重置
        /// </summary>
        private void CheckCameraLinkState()
        {
            float temp = 0.0f;
            // Any result other than CAMERR_CAM_NOT_CONNECT counts as alive, including other error
            // codes; the temperature value itself is not used.
            if (WSDevice.LS_GET_Temperature(Handle[0], ref temp, 500) != CAMERROR_CODE.CAMERR_CAM_NOT_CONNECT)
            {
                _lastHealthTime = DateTime.Now;
            }
        }
        #endregion
        #region EventHandler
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
        #endregion

        #region Connect & Disconnnect
        /// <summary>
        /// Does nothing if already connected. After a lost connection, the camera must show up
        /// again in a fresh network scan before connecting. Failures are logged rather than thrown,
        /// so callers learn the outcome from IsConnected.
        /// </summary>
        public unsafe void Connect()
        {
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.None, "Wonsor", "Connect camera " + _info.IP + " start.");
            }
            try
            {
                if (!this.IsConnected)
                {
                    if (this._isLostConnect)
                    {
                        //掉线的设备只发送了属性为EV_PROPERTY_NEW_DEVICE_COM1的消息，不能通过ConnectTOCam连接，因此重新获取设备。
                        IList<Models.Base.Specific.Device.IVPCamera3DInfo> cameras = Wonsor3DHelper.GetCamera();
                        if (cameras.Count == 0)
                        {
                            RunningLog.WriteError(VPModule.None, "Camera3D", "Wonsor", "0x00700018", "No devices found. IP=" + _info.IP);
                            return;
                        }
                        else
                        {
                            if (cameras.FirstOrDefault(x => x.IP == _info.IP) == null)
                            {
                                RunningLog.WriteError(VPModule.None, "Camera3D", "Wonsor", "0x00700018", "Re get CameraInfo falied, " + _info.IP);
                                return;
                            }
                            else
                            {
                                RunningLog.WriteInfo(VPModule.None, "Camera3D", "Wonsor", string.Format("Re get CameraInfo after lost connection{0}, {1}", this.Handle[0], _info.IP));
                            }
                        }
                    }
                    // Another instance already holds this IP, so this one stays disconnected.
                    if (_connectedIPList.Contains(_info.IP))
                    {
                        RunningLog.WriteError(VPModule.None, "Camera3D", "Wonsor", "0x00700018", "Camera " + _info.IP + " is connected by other.");
                        return;
                    }
                    RunningLog.WriteInfo(VPModule.None, "Camera3D", "Wonsor", string.Format("Connect create camera done {0}, {1}", this.Handle[0], _info.IP));
                    // Depth is stored in a field before its function pointer is taken; the field
                    // keeps the delegate reachable, because the garbage collector doesn't track a
                    // pointer handed to native code.
                    LS_SET_DepthDelegate(Depth);
                    WSDevice.LS_CBK_RegCallback(Handle[0], CAM_CBTYPE.CAM_CBTYPE_CAP_DEPTH, Marshal.GetFunctionPointerForDelegate(funcOnCapDepth));
                    RunningLog.WriteInfo(VPModule.None, "Camera3D", "Wonsor", "Connect RegCallback done");
                    //连接设备，连接成功。IP和LOCALIP字符串要用字符指针指向当前字符串，ip是设备的地址可在连接前按双IP规则分配，如果ip字符串为NULL，自动分配IP（如果和扫描得到的设备IP冲突，则设备无法正常使用），localIp为网卡地址需确保和设备IP一致
                    //如果有一个在连接一个没连接，但ip是一样的话，此时会连接失败
                    m_bConnected = WSDevice.LS_INIT_Connect(Handle[0], _info.locatIP, _info.IP);
                    // On success the mode is read, its user operator mode is set to 128 and
                    // written back, and the config is cached for later reads; only then does the
                    // heartbeat start and the IP get claimed.
                    if (m_bConnected == CAMERROR_CODE.CAMERR_OK)
                    {
                        this.IsConnected = true;
                        this._isLostConnect = false;
                        WSDevice.LS_GET_CamMode(Handle[0], ref m_mode, 500);
                        RunningLog.WriteInfo(VPModule.None, "Camera3D", "Wonsor", "Connect Get CamMode");
                        m_mode._ucUserOperatorMode = 128;
                        WSDevice.LS_SET_CamMode(Handle[0], m_mode, 500);
                        RunningLog.WriteInfo(VPModule.None, "Camera3D", "Wonsor", "Connect Set CamMode");
                        WSDevice.LS_GET_CamConfig(Handle[0], ref m_cfg, 500);
                        _timer.Change(Wonsor3DHelper.CameraHeartbeatInterval, Wonsor3DHelper.CameraHeartbeatInterval);
                        CheckCameraLinkState(); //首次连接check一下状态
                        _connectedIPList.Add(_info.IP);
                    }
                    else
                    {
                        // A failed connect closes the handle but keeps it in the shared table, so
                        // a retry with this IP reuses it.
                        this.IsConnected = false;
                        WSDevice.LS_ERA_CloseCamera(Handle[0]); //关闭设备
                    }
                }
            }
            catch (Exception ex)
            {
                RunningLog.WriteError(VPModule.None, "Camera3D", "Wonsor", "0x00700018", "Connect Failed:" + ex.Message);
            }
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.None, "Wonsor", string.Format("Connect camera {0} done {1}.", _info.IP, m_bConnected));
            }
        }
        public void LS_SET_DepthDelegate(CAM_CAP_DEPTH_CB rbk)
        {
            funcOnCapDepth = rbk;
        }

        /***注册回调函数***开始***/
        unsafe void Depth(void* pBuf, void* pGrayBuf, CAM_DEPTHDATA_PARAM* param, IntPtr pOwner)
        {
            // Runs on the SDK's callback thread for each frame. It sizes both arrays, fills
            // intensity and then depth, and only then signals ReadZMap, so the waiting thread sees
            // complete arrays.
            if (DALMELIO.Core.Log.InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.None, "Wonsor", "Depth callback triggered start.");
            }
            // Releasing the waiter on a null buffer lets ReadZMap return without waiting for the
            // timeout; the arrays are cleared so the read reports failure.
            if (pBuf == null || param == null)
            {
                dataDepthMapTemp = null;
                dataIntensityTemp = null;
                this._snapImageWaitEvent.Set();
                return;
            }
            // Width is points per line and height is the number of captured lines; for example,
            // 1280 points by 1000 lines gives arrays of 1,280,000 values.
            int width = param->_iPointNumPerLine;
            int height = param->_iCapturedProfileLineNum;

            Imagewidth = width;
            ImageHeight = height;

            dataDepthMapTemp = new ushort[width * height];
            dataIntensityTemp = new ushort[width * height];
            Stopwatch timer3 = new Stopwatch();
            timer3.Start();
            BufToGrey((byte*)pGrayBuf, param);
            timer3.Start();
            BufToDepth(pBuf, param);
            timer3.Stop();
            _snapImageWaitEvent.Set();
            if (DALMELIO.Core.Log.InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.None, "Wonsor", "Depth callback triggered done.");
            }
        }
        /// <summary>
        /// Widens each 8-bit gray value to ushort, one per point; with no gray buffer, the
        /// intensity array stays all zeros.
        /// </summary>
        unsafe void BufToGrey(byte* pGrayBuf, CAM_DEPTHDATA_PARAM* param)
        {
            if (pGrayBuf != null)
            {
                for (int i = 0; i < Imagewidth * ImageHeight; i++)
                {
                    dataIntensityTemp[i] = pGrayBuf[i];
                }                          
            }
        }

        /// <summary>
        /// The depth buffer holds three floats per point, and only the third of each triple is
        /// used. A first pass finds min and max over values above 0.00001, so zero points don't
        /// stretch the range; a second pass rescales every point to 0–255.
        /// </summary>
        unsafe void BufToDepth(void* pDepthBuf, CAM_DEPTHDATA_PARAM* param)
        {
            List<float> depthmapmax = new List<float>();
            // Three floats per point: 1000 lines of 1280 points gives 3,840,000 floats, of which
            // indices 2, 5, 8 and so on are read.
            int bufsize = param->_iCapturedProfileLineNum * param->_iPointNumPerLine * 3;

            for (int i = 2; i < bufsize;)
            {
                if (((float*)pDepthBuf)[i] > 0.00001)
                    depthmapmax.Add(((float*)pDepthBuf)[i]);
                i = i + 3;
            }

            float maxdepth = 0, mindepth = 0;
            if (depthmapmax.Count > 0)
            {
                maxdepth = depthmapmax.Max();
                mindepth = depthmapmax.Min();
            }
            int width = param->_iPointNumPerLine;
            int height = param->_iCapturedProfileLineNum;
            int PitchSize = 0, OffsetSize = 0;
            int pos = 0, src = 0;
            Bitmap bitMap;
            BitmapData bitData;
            // The bitmap supplies the row stride, which GDI+ rounds up to a multiple of 4 bytes
            // for 8-bit rows; a width of 1281 gives stride 1284 and 3 padding bytes per row.
            bitMap = new Bitmap(width, height, PixelFormat.Format8bppIndexed);
            bitData = bitMap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, PixelFormat.Format8bppIndexed);
            PitchSize = bitData.Stride;
            OffsetSize = PitchSize - width;
            var pBmp = bitData.Scan0;
            int Size = PitchSize * height;

            pos = 0;
            src = 0;
            Byte[] values = new byte[Size];
            // Starts at the third float of the first point and advances one point, three floats,
            // per pixel.
            src = 2;

            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    values[pos++] = Rescale(((float*)pDepthBuf)[src], maxdepth, mindepth);
                    src = src + 3;
                }
                // Skips the row padding so each row starts at a multiple of the stride.
                pos += OffsetSize;
            }

            // Each row copies width bytes out of the stride-padded byte image, widened to ushort,
            // into an array of width times height.
            for (int y = 0; y < height; y++)
            {
                Array.Copy(values, y * PitchSize, dataDepthMapTemp, y * width, width);
            }
            bitMap.UnlockBits(bitData);
            bitMap.Dispose();
        }
        /// <summary>
        /// Linear map of [min, max] onto 0–255 with truncation: min 10, max 20 and value 15 give
        /// 127.5, cast to 127. Values below min give 0, which covers the filtered near-zero points;
        /// values above max give 255; a flat range gives 0.
        /// </summary>
        public byte Rescale(float value, float max, float min)
        {
            if (value < min)
                return 0;
            else if (value > max)
                return 255;
            else
            {
                if (Math.Abs(max - min) < 0.00001)
                    return 0;
                else
                    return (byte)(((value - min) / (max - min)) * 255);
            }
        }
        /***注册回调函数***结束   ***/
        #endregion

        #region Destroy & Disconnect
        public void Destroy()
        {
            // Destroy only disconnects; the SDK handle stays in the shared table.
            DisConnect();
        }

        /// <summary>
        /// Stops the heartbeat, then closes the camera and releases the IP only when the last
        /// connect attempt returned CAMERR_OK. The heartbeat also calls this when it declares the
        /// camera lost.
        /// </summary>
        public void DisConnect()
        {
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.None, "Wonsor", "DisConnect camera " + _info.IP + ".");
            }
            //断开相机
            _timer?.Change(Timeout.Infinite, Timeout.Infinite);
            if (m_bConnected == CAMERROR_CODE.CAMERR_OK)
            {
                WSDevice.LS_ERA_CloseCamera(Handle[0]);
                this.IsConnected = false;
                RunningLog.WriteInfo(VPModule.None, "Wonsor3D", "DisConnect close camera done " + _info.IP + ".");
                if (_connectedIPList.Contains(_info.IP))
                    _connectedIPList.Remove(_info.IP);
            }
        }
        #endregion
        #region GetMapData
        /// <summary>
        /// Performs one capture synchronously: triggers the camera, then blocks until the depth
        /// callback signals or the timeout elapses. Both timers are paused on entry. Each failure
        /// after capture starts resumes the heartbeat at 1000 ms, while success arms the delayed
        /// restart instead.
        /// </summary>
        public IOperationResult<IZMapData> ReadZMap(int height, int timeout = 20000)
        {
            DateTime start = DateTime.Now;
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.None, "Wonsor", string.Format("ReadZMap height={0}start of camera {1}.",height, _info.IP));
            }
            _timerDelayRecover?.Change(-1, -1);
            _lastHealthTime = DateTime.Now;
            _timer?.Change(-1, -1);

            int usedTimeout = timeout;
            // Only the default timeout is extended: height 30000 with timeout 20000 waits 100000
            // ms, while an explicit 25000 stays 25000.
            if(usedTimeout == 20000 && height > 20000)
            {
                usedTimeout = 100000;
            }

            IZMapData data = null;
            // Reset before triggering so a signal left by an earlier frame can't end this wait
            // early.
            _snapImageWaitEvent.Reset();

            if (this.IsConnected)
            {
                // Reading BatchPoint queries the device and refreshes m_mode, so the mode checks
                // below see the camera's current values; the grab number is written only when it
                // differs.
                if (height != this.BatchPoint)
                {
                    this.BatchPoint = height;
                }
                if (height < 1)
                {
                    RunningLog.WriteError(VPModule.None, "Camera3D", "Wonsor", "0x00700017", "ReadZmap failed due to Height < 1");
                    return new OperationResult<IZMapData>() { Result = data, IsSuccess = false };
                }

                // Leaves the mode alone when either capture or transfer mode is already 2;
                // otherwise it forces transfer mode 2, the value TriggerMode sets for capture
                // modes 0 and 1.
                if (m_mode._ucCaptureMode != 2
                    && m_mode._ucTransMode != 2)
                {
                    m_mode._ucTransMode = 2;  // 设置回调图的模式
                    WSDevice.LS_SET_CamMode(Handle[0], m_mode, 500);
                }

                CAMERROR_CODE CB = CAMERROR_CODE.CAMERR_OK;
                CB = WSDevice.LS_ERA_StartCapture(Handle[0]);                
                if (CB != CAMERROR_CODE.CAMERR_OK)
                {
                    RunningLog.WriteError(VPModule.None, "Camera3D", "Wonsor", "0x00700017", string.Format("ReadZmap failed due to prepare to grasp for failure，{0}", CB));
                    _lastHealthTime = DateTime.Now;
                    _timer?.Change(1000, 1000);
                return new OperationResult<IZMapData>() { Result = data, IsSuccess = false };
                }
                CB = WSDevice.LS_ERA_SendGrabSignalToCam(Handle[0], false, 0);
                if (CB != CAMERROR_CODE.CAMERR_OK)
                {
                    RunningLog.WriteError(VPModule.None, "Camera3D", "Wonsor", "0x00700017", string.Format("ReadZmap failed due to GetImage Failed，{0}", CB));
                    WSDevice.LS_ERA_StopCapture(this.Handle[0]);
                    _lastHealthTime = DateTime.Now;
                    _timer?.Change(1000, 1000);
                    return new OperationResult<IZMapData>() { Result = data, IsSuccess = false };
                }

                double second = CpuClock.Current;
                // A timeout stops capture and fails. A null-buffer callback signals at once and
                // then fails below as an empty frame.
                if (!_snapImageWaitEvent.WaitOne(usedTimeout))
                {
                    WSDevice.LS_ERA_StopCapture(this.Handle[0]);
                    RunningLog.WriteError(VPModule.None, "Camera3D", "Wonsor", "0x00700017", string.Format("ReadZmap failed due to timeout {0}", timeout));
                    _lastHealthTime = DateTime.Now;
                    _timer?.Change(1000, 1000);
                    return new OperationResult<IZMapData>() { Result = data, IsSuccess = false };
                }
                WSDevice.LS_ERA_StopCapture(this.Handle[0]);
                if (dataDepthMapTemp == null)
                {
                    RunningLog.WriteError(VPModule.None, "Camera3D", "Wonsor", "0x00700017", "ReadZmap failed due to empty frame");
                    _lastHealthTime = DateTime.Now;
                    _timer?.Change(1000, 1000);
                    return new OperationResult<IZMapData>() { Result = data, IsSuccess = false };
                }
                ZMapData zMapData = new ZMapData();
                zMapData.DataHeight = ImageHeight;
                zMapData.DataWidth = Imagewidth;
                // The scalings come from the last config read, on Connect or by the Exposure or
                // SamplingCycle getter.
                zMapData.XResolution = m_cfg._fXScaling;     // X向分辨率（单位：MM）
                zMapData.YResolution = m_cfg._fYScaling;    // Y向分辨率（单位：MM）
                zMapData.ZResolution = m_cfg._fZScaling;    // Z向分辨率（单位：MM）
                zMapData.Intensity = dataIntensityTemp;
                zMapData.Data = dataDepthMapTemp;
                data = zMapData;
                var usedTime = CpuClock.Current - second;
                RunningLog.WriteInfo(VPModule.None, "Camera3D", "Wonsor", "ReadZmap time used " + usedTime.ToString("f2"));
            }
            else
            {
                RunningLog.WriteError(VPModule.None, "Camera3D", "Wonsor", "0x00700017", "ReadZmap failed due to camera not connected");
                return new OperationResult<IZMapData>() { Result = data, IsSuccess = false };
            }
            // Only a connected device with a finished capture reaches this point.
            _timerDelayRecover.Change(Wonsor3DHelper.DelayofRecoverLostConectionCheck, Wonsor3DHelper.DelayofRecoverLostConectionCheck);
            if (InstanceLogBase.IsDebugEnable)
            {
                DateTime end = DateTime.Now;
                RunningLog.WriteDebug(VPModule.None, "Wonsor", string.Format("ReadZMap height={0} done of camera {1}, timeused={2}ms.", height, _info.IP, (end - start).TotalMilliseconds));
            }
            return new OperationResult<IZMapData>() { Result = data, IsSuccess = true };
        }
        #endregion

        #region Camera3DDevice Member
        /// <summary>
        /// MaxFrameRate
        /// </summary>
        public double MaxFrameRate
        {
            // Queried from the device on every read with a 500 ms SDK timeout; frameRate starts at
            // 0 and is returned as the SDK leaves it.
            get
            {
                uint frameRate = 0;
                WSDevice.LS_GET_MaxFrame(Handle[0], ref frameRate, 500);
                return frameRate;
            }
        }

        /// <summary>
        /// IsConnected
        /// </summary>
        public bool IsConnected
        {
            // Plain flag set by Connect, DisConnect and the heartbeat; reading it doesn't query
            // the device.
            get;
            set;
        }

        /// <summary>
        /// BatchPoint
        /// </summary>
        public int BatchPoint
        {
            // Reads the mode from the device, overwriting the cached m_mode, and returns its grab
            // number.
            get
            {
                WSDevice.LS_GET_CamMode(Handle[0], ref m_mode, 500);
                int ret = (int)m_mode._uiGrabNumber;
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.None, "Wonsor", string.Format("Get BatchPoint value={0}.", ret));
                }
                return ret;
            }
            // Writes the grab number into the cached mode, sends it, then sets the point-cloud
            // callback count to the same value. A negative value makes uint.Parse throw
            // OverflowException before anything is sent.
            set
            {
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.None, "Wonsor", string.Format("Set BatchPoint value={0}.", value));
                }
                //设置工作模式。能量阈值和个数为CAM_EXPORT_MODE结构中的四个成员变量，具体设置参考工具
                //测试工具中默认设置了能量的阈值和点数的阈值
                //最终点数超过传入点数，就不用剔除距离阈值外的点（最后剔除的点够数，但是不符合预期）
                //日志中建议打印 参数数值，函数返回值

                m_mode._uiGrabNumber = uint.Parse(value.ToString());
                WSDevice.LS_SET_CamMode(Handle[0], m_mode, 500);

                //扫描点数有值，设置的时候要主动设置回调的扫描点数
                WSDevice.LS_SET_PointCloudCallBackNum(Handle[0], (int)(this.m_mode._uiGrabNumber));
            }
        }

        /// <summary>
        /// Exposure
        /// </summary>
        public double Exposure
        {
            get
            {
                // Refreshes the whole cached config, including the X, Y and Z scalings that
                // ReadZMap copies, and returns its exposure field.
                WSDevice.LS_GET_CamConfig(Handle[0], ref m_cfg, 500);
                double ret = m_cfg._uiExpo;
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.None, "Wonsor", string.Format("Get Exposure value={0}.", ret));
                }
                return ret;
            }

            // Truncates to uint, so 1500.7 becomes 1500, and writes the whole cached config,
            // sending the other fields back as last read.
            set
            {
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.None, "Wonsor", string.Format("Set Exposure value={0}.", value));
                }
                m_cfg._uiExpo = (uint)value;
                WSDevice.LS_SET_CamConfig(this.Handle[0], this.m_cfg, 500);
            }
        }

        /// <summary>
        /// SamplingCycle
        /// </summary>
        public double SamplingCycle
        {
            get
            {
                // Same config read as Exposure, returning the frame field.
                WSDevice.LS_GET_CamConfig(Handle[0], ref m_cfg, 500);
                double ret = m_cfg._usFrame;
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.None, "Wonsor", string.Format("Get SamplingCycle value={0}.", ret));
                }
                return ret;
            }
            // Truncates to ushort and writes the whole cached config.
            set
            {
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.None, "Wonsor", string.Format("Set SamplingCycle value={0}.", value));
                }
                //配置相机硬件参数
                //相机参数建议初始化时候统一设置下。设置模式的时候，也会用结构CAM_EXPORT_MODE中的数值去对相机参数结构赋值
                m_cfg._usFrame = (ushort)value;
                WSDevice.LS_SET_CamConfig(Handle[0], m_cfg, 500);
            }
        }

        /// <summary>
        /// TriggerMode
        /// </summary> 
        public int TriggerMode
        {
            // Reads the mode from the device and returns its capture mode byte.
            get
            {
                WSDevice.LS_GET_CamMode(Handle[0], ref m_mode, 500);
                byte ret = m_mode._ucCaptureMode;
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.None, "Wonsor", string.Format("Get TriggerMode value={0}.", ret));
                }
                return ret;
            }
            // Works on the cached m_mode without rereading it. Capture modes 0 and 1 set transfer
            // mode 2, mode 2 sets transfer mode 1, and any other value keeps the transfer mode; a
            // rejected mode is logged, not thrown.
            set
            {
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.None, "Wonsor", string.Format("Set TriggerMode value={0}.", value));
                }
                //设置工作模式(3个模式，4个名词)
                m_mode._ucCaptureMode = (byte)value;

                CAMERROR_CODE error;
                switch (m_mode._ucCaptureMode)
                {
                    //几个名词的概念
                    //上位机触发——主机发送触发信号控制相机采集
                    //外部IO触发——外部信号触发
                    case 0:
                    case 1:
                        m_mode._ucTransMode = 2;  // 设置回调图的模式
                        break;
                    case 2:
                        m_mode._ucTransMode = 1;
                        break;
                    default:
                        break;
                }
                //存在一个模式不支持的情况，哪些模式不支持，测试工具有相关打印信息
                error = WSDevice.LS_SET_CamMode(Handle[0], m_mode, 500);
                if (error != CAMERROR_CODE.CAMERR_OK)
                {
                    RunningLog.WriteError(VPModule.None, "Camera3D", "Wonsor", "0x0070001E", string.Format("TriggerMode set {0} Failed:{1}", m_mode._ucCaptureMode, error));

                }
            }
        } 
        #endregion
    }
}
