/*
 * Wraps one Zendadex laser profile sensor behind IVPCamera3DDevice: it connects by IP, loads a
 * parameter file, reads a batch of profiles as a height map with intensity, and exposes
 * acquisition settings as properties backed by the sensor. Connect creates a Sensor or reuses one
 * cached per IP in a static dictionary, and a static list of connected IPs keeps two instances
 * from holding the same IP at once. ReadZMap starts acquisition and blocks on a ManualResetEvent
 * that the sensor's acquisition-completed handler sets, then copies the last image out and stops
 * acquisition. The BatchPoint, Exposure, TriggerMode and ImageType getters query the sensor,
 * correct the value when needed and cache it. Their setters write only when the value differs from
 * the cached field, so these properties need a sensor created by Connect first.
 */
using Zendadex.Sample;
using System;
using System.Collections.Generic;
using System.IO;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Services.Zalnovio.Device.Camera3D;
using RunningLog = DALMELIO.Models.Base.Specific.Log.RunningLog;

namespace DALMELIO.ZendaDex
{
    /// <summary>
    /// One instance per physical sensor IP; the two static collections below are shared by all
    /// instances and carry the connection state across them.
    /// </summary>
    internal class ZendaDex3DDevice : IVPCamera3DDevice
    {
        /// <summary>
        /// Sensor objects keyed by IP. This class only adds to it, after the first successful full
        /// connect, so a later Connect for the same IP, from this or another instance, reuses the
        /// same Sensor instead of creating a new SensorManager.
        /// </summary>
        private static Dictionary<string, Sensor> _initCameraList = new Dictionary<string, Sensor>();
        /// <summary>
        /// IPs currently held by a connected instance. Connect refuses an IP already listed, and
        /// DisConnect and Connect's exception handler remove it again.
        /// </summary>
        private static List<string> _connectedCameraList = new List<string>();
        /// <summary>
        /// Never null: the constructor substitutes a default info object.
        /// </summary>
        private readonly ZendaDex3DDeviceInfo _info;
        /// <summary>
        /// Null until Connect either looks it up in the cache or creates it; the reconnect path and
        /// every sensor-backed property use it as it stands.
        /// </summary>
        private Sensor _sensor;
        private SensorManager _sensorManager;

        // 新增成员变量
        private int m_Height;
        /// <summary>
        /// Width and height (profile count) of the image copied by the last successful ReadZMap.
        /// </summary>
        private int m_Width;
        /// <summary>
        /// Cached DataTriggerMode as an int; refreshed by the TriggerMode getter and by
        /// LoadParameterSet.
        /// </summary>
        private int _triggerMode;
        private const int NullDataValue = -1000000000;
        /// <summary>
        /// Depth and intensity arrays of the last full image; ReadZMap hands these same references
        /// to the ZMapData it returns.
        /// </summary>
        private ushort[] dataDepthMap;
        private ushort[] dataIntensity;

        private int[][] m_HeightData = new int[2][];
        /// <summary>
        /// Reset at the start of each ReadZMap and set by OnCompletedAcqEvent; a manual-reset event
        /// stays signalled until the next Reset, so a completion that arrives before WaitOne begins
        /// is not lost.
        /// </summary>
        protected System.Threading.ManualResetEvent _snapImageWaitEvent = new System.Threading.ManualResetEvent(false);

        /// <summary>
        /// Set after a failed link check or after DisConnect; while it is true and the device is
        /// not connected, Connect takes the reconnect path on the existing _sensor and skips the
        /// in-use check.
        /// </summary>
        private bool _isLostConnect;
        /// <summary>
        /// Cached profile count per read; 2000 is only the starting value until the sensor is
        /// queried.
        /// </summary>
        private int _batchPoint = 2000;
        /// <summary>
        /// Cached acquisition type; the property getters and setters write it back to the sensor
        /// when the sensor reports a type other than ZMap or ZMapIntensityLaserLineThickness.
        /// </summary>
        private ZendaDexImageTypeEnum _imageType = ZendaDexImageTypeEnum.Height_Intensity;
        private int _port = 40;
        private double _exposure = 100;
        private int _samplingCycle = 100; // 由于ZendaDex的X方向恒定，所以采样率不可变更，这个值没修改
        /// <summary>
        /// Relative path, so File.Exists resolves it against the process's current directory;
        /// Connect loads it only when the file is found.
        /// </summary>
        private string _profile = "../../profile/_3D_Snapshot.par";

        // HEARTBEAT CONSTANTS
        private const int HeartbeatInterval = 200; // ms, polling interval
        private const int HeartbeatTimeout = 2000; // ms, no response threshold

        // 注册句柄
        private static Dictionary<string, int> registeredHandle = new Dictionary<string, int>();

        // 心跳相关字段
        private DateTime _lastHealthTime = DateTime.MinValue;

        public ZendaDex3DDevice(ZendaDex3DDeviceInfo info)
        {
            // Substituting a default object lets every later use of _info.IP and _info.Name skip
            // null checks.
            _info = info ?? new ZendaDex3DDeviceInfo();
        }

        /// <summary>
        /// Public setter: the connection flags and the static list are only kept consistent when
        /// changes go through Connect and DisConnect.
        /// </summary>
        public bool IsConnected { get; set; }

        /// <summary>
        /// Changes only the IP; nothing is reconnected, and the static list and cache are keyed by
        /// the new IP on the next Connect.
        /// </summary>
        public void UpdateInfo(string ip)
        {
            _info.IP = ip;
        }

        /// <summary>
        /// 定时回调
        /// </summary>
        /// <param name="state"></param>
        private void OnTimerCallBack(object state)
        {
        }

        /// <summary>
        /// Restarts the health time from now.
        /// </summary>
        private void OnTimerDelayRecoverCallBack(object state)
        {
            // 初始化时，重置心跳时间
            _lastHealthTime = DateTime.Now;
        }

        /// <summary>
        /// 检查相机连接状态
        /// </summary>
        private void CheckCameraLinkState()
        {
            try
            {
                // Both conditions must hold before the sensor is queried; any other outcome,
                // including an exception, marks the link as lost so the next Connect goes through
                // the reconnect path.
                if (IsConnected && registeredHandle.ContainsKey(_info.IP))
                {
                    // A reported state other than Connected is treated as a lost link, not as a
                    // transient error.
                    SensorState state = _sensor.GetSensorState();
                    if (state.SensorConnection == SensorState.ConnectionState.Connected)
                    {
                        // 通过健康检查更新心跳时间
                        _lastHealthTime = DateTime.Now;

                        UpdateHeartbeat();

                        // 其他状态检查（可选）
                        if (!string.IsNullOrEmpty(state.LastConnectionMessage))
                        {
                            // Logs the healthy state only when the sensor has a connection message
                            // to report.
                            RunningLog.WriteInfo(VPModule.PhosKey, $"ZendaDex3D", $"Connection healthy: {_info.IP}");
                        }
                    }
                    else
                    {
                        RunningLog.WriteError(VPModule.PhosKey, "Camera3D", "ZendaDex", "0x00700030",
                            $"Connection state abnormal: {_info.IP}, State: {state.SensorConnection}.");

                        _isLostConnect = true;
                    }
                }
                else
                {
                    RunningLog.WriteError(VPModule.PhosKey, "Camera3D", "ZendaDex", "0x00700030",
                        $"Device not connected or handle not registered: {_info.IP}");

                    _isLostConnect = true;
                }
            }
            catch (Exception ex)
            {
                RunningLog.WriteError(VPModule.PhosKey, "Camera3D", "ZendaDex", "0x00700030",
                    $"Camera connect check error: {ex.Message}");

                _isLostConnect = true;
            }
        }

        // 触发心跳丢失
        protected virtual void OnConnectionLost()
        {
            // Raised only through this method; subscribers are read once into the null-conditional
            // call.
            ConnectionLost?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler ConnectionLost;

        /// <summary>
        /// 连接激光
        /// </summary>
		public void Connect()
        {
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.PhosKey, "ZendaDex", "Connect camera " + _info.IP + " start.");
            }

            try
            {
                // A call on an already connected instance does nothing but log the debug start and
                // done lines.
                if (!IsConnected)
                {
                    // 断连重试
                    if (_isLostConnect)
                    {
                        // Reuses the Sensor from the earlier connect. The acquisition-completed
                        // handler added on the first connect stays attached to that object, so the
                        // reconnect path does not subscribe again and does not reload the profile
                        // or acquisition type.
                        _sensor.Connect();

                        SensorState state = _sensor.GetSensorState();
                        if (state.SensorConnection != SensorState.ConnectionState.Connected)
                        {
                            // On failure the flags stay as they were: still lost and not
                            // connected, so the next call retries the same path.
                            RunningLog.WriteError(VPModule.PhosKey, "Camera3D", "ZendaDex", "0x00700014", "Re connect sensor failed, " + _info.IP);
                        }
                        else
                        {
                            // Stopping acquisition and clearing the buffer before marking the
                            // device connected keeps data buffered before the drop from reaching
                            // the next read.
                            _sensor.StopAcquisition();
                            _sensor.ClearBuffer();

                            // 重连成功
                            IsConnected = true;
                            _isLostConnect = false;
                            // The IP is claimed again here without the in-use check that the full
                            // path performs.
                            _connectedCameraList.Add(_info.IP);

                            UpdateHeartbeat();

                            // Calibration is reloaded from the sensor after each successful
                            // reconnect, as on a first connect.
                            _sensor.LoadCalibrationDataFromSensor(); // 连接上后，加载标定数据

                            RunningLog.WriteInfo(VPModule.PhosKey, "ZendaDex3D", "Re connect sensor success, " + _info.IP);
                        }
                        return;
                    }

                    // Another instance already holds this IP, so this one stays disconnected
                    // rather than sharing the sensor.
                    if (_connectedCameraList.Contains(_info.IP))
                    {
                        RunningLog.WriteError(VPModule.PhosKey, "Camera3D", "ZendaDex", "0x00700018",
                                   "Connect sensor " + _info.IP + " is connected by other.");
                        return;
                    }
                    else
                    {
                        if (_initCameraList.ContainsKey(_info.IP))
                        {
                            // Reuses the Sensor cached by an earlier successful connect for this
                            // IP.
                            _sensor = _initCameraList[_info.IP];
                        }
                        else
                        {
                            _sensorManager = new SensorManager(false);
                            // The second argument is the number of sensors cached so far, e.g. 0
                            // for the first IP and 1 for the second; a new SensorManager replaces
                            // _sensorManager on each creation.
                            _sensor = _sensorManager.CreateSensor(_info.Name, _initCameraList.Count, _info.IP, _info.GetPortAsUshort());
                        }
                    }

                    _sensor.Connect();

                    // Only a Connected state counts as success; the state is read back right after
                    // Connect instead of relying on Connect not throwing.
                    if (_sensor.GetSensorState().SensorConnection == SensorState.ConnectionState.Connected)
                    {
                        // 清空相机IP端口互占
                        _sensor.StopAcquisition();
                        // Flags and the list are updated before the profile and calibration steps,
                        // so if one of them throws, the exception handler sees IsConnected and
                        // releases the IP.
                        _sensor.ClearBuffer();
                        IsConnected = true;
                        _isLostConnect = false;
                        _connectedCameraList.Add(_info.IP);

                        // 加载参数集
                        if (!string.IsNullOrEmpty(_profile) && File.Exists(_profile))
                        {
                            // The profile's success flag is not checked; a failed load leaves the
                            // earlier sensor settings in place and only logs.
                            LoadParameterSet(_profile);
                        }

                        _sensor.LoadCalibrationDataFromSensor(); // 连接上后，加载标定数据
                        // The acquisition type and mode are set after the profile, so the sensor
                        // always ends up with the intensity-plus-line-thickness type in
                        // repeat-snapshot mode, whatever the profile contained.
                        _sensor.SetMetaDataExportEnable(true);

                        // 采集类型设置
                        Zendadex.Api.SetImageAcquisitionType(_sensor._sensorObject, Zendadex.Api.ImageAcquisitionType.ZMapIntensityLaserLineThickness);
                        // 采集方式 连续采集
                        Zendadex.Api.SetAcquisitionMode(_sensor._sensorObject, Zendadex.Api.AcquisitionMode.RepeatSnapshot);

                        // The handler is added only on this full path, which signals ReadZMap's
                        // wait event when a batch completes.
                        _sensor.AcqusitionCompletedEvent += OnCompletedAcqEvent;

                        // 初始化后，缓存相机实例，方便重连
                        if (!_initCameraList.ContainsKey(_info.IP))
                        {
                            // Cached only after a successful connect, so a failed first attempt
                            // creates a fresh Sensor next time.
                            _initCameraList.Add(_info.IP, _sensor);
                        }

                        RunningLog.WriteInfo(VPModule.PhosKey, "ZendaDex3D", "Connect sensor " + _info.IP + " done.");
                    }
                    else
                    {
                        // Clearing both flags sends the next call down the full path again rather
                        // than the reconnect path.
                        IsConnected = false;
                        _isLostConnect = false;

                        RunningLog.WriteError(VPModule.PhosKey, "Camera3D", "ZendaDex", "0x00700018",
                                   "Connect sensor " + _info.IP + " failed.");
                    }
                }
            }
            catch (Exception ex)
            {
                RunningLog.WriteError(VPModule.PhosKey, "Camera3D", "ZendaDex", "0x00700018",
                    "Connect sensor " + _info.IP + " failed Ex." +
                    ex.Message + ".");
                // _isLostConnect is left unchanged here. The next call takes whichever path the
                // flag selects. IsConnected is still set only when this call added the IP to the
                // connected list, so the IP is released again for later Connect calls.
                if (IsConnected)
                    _connectedCameraList.Remove(_info.IP);
                IsConnected = false;
            }

            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.PhosKey, "ZendaDex", "Connect camera " + _info.IP + " done.");
            }
        }

        private void InitializeDeviceParameters(Sensor sensor)
        {
            try
            {
                sensor.GetSensorInformation();
                sensor.GetAcquisitionParameters();

                // 配置图像采集
                if (BatchPoint > 0)
                {
                    sensor.ConfigureImageAquisition(
                        Zendadex.Api.ImageAcquisitionType.ZMap,
                        (uint)BatchPoint);
                }

                RunningLog.WriteError(VPModule.PhosKey, "Camera3D", "ZendaDex", "0x00700033", "Device parameters initialized: " + _info.IP);
            }
            catch (Exception ex)
            {
                RunningLog.WriteError(VPModule.PhosKey, "Camera3D", "ZendaDex", "0x00700033", "Failed to initialize device parameters: " + ex.Message);
            }
        }

        /// <summary>
        /// Only disconnects; the Sensor stays in the static cache for a later Connect on the same
        /// IP.
        /// </summary>
        public void Destroy()
        {
            DisConnect();
        }

        // 断开设备
        public void DisConnect()
        {
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.PhosKey, "ZendaDex", "DisConnect camera " + _info.IP + ".");
            }
            StopHeartbeatMonitoring();

            // Only a connected instance talks to the sensor; otherwise only the flag is reset.
            if (IsConnected)
            {
                try
                {
                    _sensor.StopAcquisition();
                    _sensor.Disconnect();

                    IsConnected = false;
                    // Marking the link as lost makes the next Connect reuse this Sensor through
                    // the reconnect path.
                    _isLostConnect = true;
                }
                catch (Exception ex)
                {
                    RunningLog.WriteError(VPModule.PhosKey, "Camera3D", "ZendaDex", "0x0070002B",
                        "Disconnect sensor " + _info.IP + " failed Ex." +
                        ex.Message + ".");
                }
                finally
                {
                    // Runs in finally so the IP is released even when StopAcquisition or
                    // Disconnect throws; the inner catch keeps a failure here from escaping
                    // DisConnect.
                    try
                    {
                        if (_connectedCameraList.Contains(_info.IP))
                            _connectedCameraList.Remove(_info.IP);
                    }
                    catch { }
                }
            }

            //重置
            IsConnected = false;
        }

        /// <summary>
        /// Carries one image's dimensions and both arrays to DataArrived subscribers.
        /// </summary>
        private class ZendaDex3DDataArrivedEventArgs : ICamera3DDataArrivedEventArgs
        {
            public int Width { get; }
            public int Height { get; }
            public ushort[] DepthData { get; }
            public ushort[] IntensityData { get; }

            /// <summary>
            /// The untyped Data view exposes only the depth array; intensity is reachable through
            /// IntensityData.
            /// </summary>
            public object Data => DepthData; // 假设此设备仅提供深度数据

            public ZendaDex3DDataArrivedEventArgs(int width, int height, ushort[] depthData, ushort[] intensityData)
            {
                Width = width;
                Height = height;
                DepthData = depthData;
                IntensityData = intensityData;
            }
        }

        /// <summary>
        /// 采集往返高度
        /// </summary>
        /// <param name="requestedHeight"> 需要采集的图像批量</param>
        /// <param name="timeout"> 超时设置，默认20s</param>
        public IOperationResult<IZMapData> ReadZMap(int requestedHeight, int timeout = 20000)
        {
            // Start time for the debug summary, which includes the wait and the copy.
            DateTime readStart = DateTime.Now;
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.PhosKey, "ZendaDex", $"ReadZMap requestHeight={requestedHeight} start of camera {_info.IP}.");
            }

            _lastHealthTime = DateTime.Now; // 重置检查心跳时间，函数开始时配置，精简线程
            // Reading BatchPoint here is done only for its side effect: it queries the sensor and
            // clamps the stored count to 10..10000. Without a connection there is no sensor to ask.
            if (timeout == 20000 && IsConnected)
            {
                _ = BatchPoint;
            }

            IZMapData readMap = null;
            bool ret = true;
            // Reset before StartAcquisition, so only a completion raised by this read can release
            // the wait below.
            _snapImageWaitEvent.Reset();

            if (IsConnected)
            {
                // The setter clamps, so a request of 5 stores 10 and the sensor captures 10
                // profiles, not 5. It runs before the check below, so a request of 0 still writes
                // 10 to the sensor before the read fails.
                if (requestedHeight != BatchPoint)
                {
                    BatchPoint = requestedHeight;
                }

                if (requestedHeight < 1)
                {
                    RunningLog.WriteError(VPModule.PhosKey, "Camera3D", "ZendaDex", "0x00700017",
                   "ReadZMap Failed due to requestedHeight < 1.");
                    return new OperationResult<IZMapData>
                    {
                        Result = readMap,
                        IsSuccess = false
                    };
                }

                // 开启图像采集
                _sensor.StartAcquisition();

                var stopWatch = DALMELIO.Core.Times.CpuClock.Current;

                // WaitOne returns false when timeout milliseconds pass without
                // OnCompletedAcqEvent.
                if (!_snapImageWaitEvent.WaitOne(timeout))
                {
                    // 中止图像采集
                    _sensor.StopAcquisition();
                    // Stopping and clearing on timeout keeps a late partial batch from being
                    // returned by the next read.
                    _sensor.ClearImageData();

                    RunningLog.WriteError(VPModule.PhosKey, "Camera3D", "ZendaDex", "0x00700017",
                   "IP=" + _info.IP + " ，batch timeout.");
                    ret = false;
                }
                else
                {
                    try
                    {
                        SensorImageData image = _sensor.GetLastImageData();

                        // A null image or one that is not yet full is treated as a failed read.
                        if (image != null && image.ContainsFullImages())
                        {
                            // CurrentHeight is the number of profiles actually captured in this
                            // image.
                            m_Height = image.CurrentHeight;
                            m_Width = image.Width;
                            dataDepthMap = image.ZMapImage.GetImage();
                            dataIntensity = image.ZMapIntensityImage.GetImage();

                            if (dataDepthMap != null || dataIntensity != null)
                            {
                                // 像素分辨率
                                float xres = 0.0f;
                                float zres = 0.0f;
                                // The sensor reports lateral and height resolution through out
                                // parameters; both start at zero in case the call leaves them
                                // untouched.
                                _sensor.GetZmapResolution(out xres, out zres);

                                // 赋值
                                readMap = new ZMapData()
                                {
                                    Data = dataDepthMap,
                                    Intensity = dataIntensity,
                                    DataHeight = m_Height,
                                    DataWidth = m_Width,
                                    XResolution = (float)xres,
                                    YResolution = (float)xres,
                                    ZResolution = (float)zres,
                                };
                            }
                            else
                            {
                                RunningLog.WriteError(VPModule.PhosKey, "Camera3D", "ZendaDex", "0x00700017",
                               "ReadZMap Failed due to data is not Depth & Intensity.");
                                return new OperationResult<IZMapData>
                                {
                                    Result = readMap,
                                    IsSuccess = false
                                };
                            }
                        }
                        else
                        {
                            RunningLog.WriteError(VPModule.PhosKey, "Camera3D", "ZendaDex", "0x00700017",
                           "ReadZMap Failed due to image is not full.");
                            return new OperationResult<IZMapData>
                            {
                                Result = readMap,
                                IsSuccess = false
                            };
                        }

                        // Measures from StartAcquisition to the end of the copy, so it covers the
                        // wait for the batch and the data transfer.
                        var timeUsed = DALMELIO.Core.Times.CpuClock.Current - stopWatch;
                        RunningLog.WriteInfo(VPModule.PhosKey, $"ZendaDex3D", $"ReadZMap time used {timeUsed:f2}ms");
                    }
                    catch (Exception ex)
                    {
                        RunningLog.WriteError(VPModule.PhosKey, "Camera3D", "ZendaDex", "0x00700017",
                       "ReadZMap Failed due exception = " + ex.Message + ".");
                    }
                    finally
                    {
                        // The finally block also runs on the early returns above, so acquisition
                        // is stopped and image data cleared on every path after a completed wait.
                        _sensor.StopAcquisition();
                        _sensor.ClearImageData();
                    }
                }
            }

            if (InstanceLogBase.IsDebugEnable)
            {
                DateTime readEnd = DateTime.Now;
                RunningLog.WriteDebug(VPModule.PhosKey, "ZendaDex", $"ReadZMap done isSuccess={ret} height={requestedHeight} of camera IP={_info.IP}, timeused={(readEnd - readStart).TotalMilliseconds}.");
            }

            return new OperationResult<IZMapData>
            {
                Result = readMap,
                IsSuccess = ret
            };
        }

        // 图像采集完成事件处理
        private void OnCompletedAcqEvent(
                 object sender,
                 EventArgs e)
        {
            // Sets the event first so ReadZMap is released before any logging.
            _snapImageWaitEvent.Set();
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.PhosKey, "PhosKey", "OnCompletedAcqEvent done of camera IP=" + _info.IP + " .");
            }
        }

        /// <summary>
        /// 处理图像数据
        /// </summary>
        private void ProcessData(int width, int height, ushort[] depthData, ushort[] intensityData)
        {
            // Raises DataArrived only when both arrays are present.
            if (depthData != null && intensityData != null)
            {
                var args = new ZendaDex3DDataArrivedEventArgs(width, height, depthData, intensityData);
                DataArrived?.Invoke(this, args);
            }
        }

        /// <summary>
        /// 更新激光状态
        /// </summary>
        private void UpdateLaserStatus(bool isOn)
        {
            // Maps the bool to the laser status enum and raises LaserStatusChanged.
            var camera3DLaserStatus = isOn ? Camera3DLaserStatusEnum.On : Camera3DLaserStatusEnum.Off;
            LaserStatusChanged?.Invoke(this, new Camera3DLaserStatusChangedEventArgs(camera3DLaserStatus));
        }

        // 数据到达事件
        public event EventHandler<ICamera3DDataArrivedEventArgs> DataArrived;

        /// <summary>
        /// 激光状态变化
        /// </summary>
        public event EventHandler<Camera3DLaserStatusChangedEventArgs> LaserStatusChanged;

        /// <summary>
        /// 开始心跳监控
        /// </summary>
        private void StartHeartbeatMonitoring()
        {
        }

        /// <summary>
        /// 停止心跳监控
        /// </summary>
        private void StopHeartbeatMonitoring()
        {
        }

        /// <summary>
        /// 心跳检查回调
        /// </summary>
        private void CheckHeartbeat(object state)
        {
        }

        /// <summary>
        /// 更新心跳时间
        /// </summary>
        private void UpdateHeartbeat()
        {
        }

        /// <summary>
        /// 加载设备参数集
        /// </summary>
        public bool LoadParameterSet(string profile)
        {
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.PhosKey, "ZendaDex", $"LoadParameterSet profile={profile} of camera {_info.IP}.");
            }

            var ret = true;

            // A nonzero return from the Api means failure. The file is first loaded into the
            // sensor object, then pushed to the device, and values are read back only when both
            // steps succeed.
            if (Zendadex.Api.LoadParameterSetFromFile(_sensor._sensorObject, profile) != 0)
            {
                RunningLog.WriteError(VPModule.PhosKey, "Camera3D", "ZendaDex", "0x0070003E", "Load profile failed, profile: " + profile);
                ret = false;
            }
            else
            {
                // 发送到设备
                if (Zendadex.Api.SendParameterSetToSensor(_sensor._sensorObject) != 0)
                {
                    RunningLog.WriteError(VPModule.PhosKey, "Camera3D", "ZendaDex", "0x0070003E", "Send profile to sensor failed, profile: " + profile);
                    ret = false;
                }
                else
                {
                    // 获取曝光时间
                    var exposureTime = 0;
                    Zendadex.Api.GetExposureTime(_sensor._sensorObject, 0, out exposureTime);
                    // Channel 0 exposure is copied into the cache so the Exposure property starts
                    // from the profile's value.
                    _exposure = exposureTime;

                    // 获取图像高度
                    uint batchPoint = 0;
                    Zendadex.Api.GetNumberOfProfilesToCapture(_sensor._sensorObject, out batchPoint);
                    // The field keeps the value read here; e.g. 12000 is written back to the
                    // sensor as 10000 below, and the next BatchPoint read returns 10000.
                    _batchPoint = (int)batchPoint;

                    // 图像高度有最大个数限制
                    if (_batchPoint > 10000)
                    {
                        Zendadex.Api.SetNumberOfProfilesToCapture(_sensor._sensorObject, 10000);
                    }

                    // 获取触发模式
                    Zendadex.Api.DataTriggerMode triggerMode = Zendadex.Api.DataTriggerMode.FreeRunning;
                    Zendadex.Api.GetDataTriggerMode(_sensor._sensorObject, out triggerMode);
                    // Caches the profile's trigger mode without the Internal-to-FreeRunning switch
                    // that the TriggerMode getter performs.
                    _triggerMode = (int)triggerMode;

                    // 获取图像类型
                    Zendadex.Api.ImageAcquisitionType imageType = 0;
                    Zendadex.Api.GetImageAcquisitionType(_sensor._sensorObject, out imageType);
                    // Only these two types are accepted; their Api values are cast directly to
                    // ZendaDexImageTypeEnum.
                    if (imageType == Zendadex.Api.ImageAcquisitionType.ZMapIntensityLaserLineThickness ||
                        imageType == Zendadex.Api.ImageAcquisitionType.ZMap)
                    {
                        _imageType = (ZendaDexImageTypeEnum)imageType;
                    }
                    else
                    {
                        // An unsupported type from the profile is replaced on the sensor by the
                        // type cached before this load, after stopping acquisition.
                        _sensor.StopAcquisition();
                        RunningLog.WriteWarning(VPModule.PhosKey, "ZendaDex3D", "Image type not supported, reset to default (ZMapIntensityLaserLineThickness).");
                        Zendadex.Api.SetImageAcquisitionType(_sensor._sensorObject, (Zendadex.Api.ImageAcquisitionType)_imageType);
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// 每次采集的high点数
        /// </summary>
        public int BatchPoint
        {
            // Reads the count from the sensor on every access; on a read failure the cached value
            // is returned unchanged.
            get
            {
                uint expo;
                int ret = Zendadex.Api.GetNumberOfProfilesToCapture(_sensor._sensorObject, out expo);
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.PhosKey, "ZendaDex", $"Get BatchPoint {expo}, ret={ret}.");
                }

                if (ret == 0)
                {
                    // 图像高度有最大最小值限制，最小10，最大10000
                    if (expo < 10)
                    {
                        // Out-of-range counts are corrected on the sensor too, e.g. a stored 5 is
                        // rewritten as 10 and 10 is returned; the write's result is not checked.
                        expo = 10;
                        ret = Zendadex.Api.SetNumberOfProfilesToCapture(_sensor._sensorObject, 10);
                    }
                    else if (expo > 10000)
                    {
                        expo = 10000;
                        ret = Zendadex.Api.SetNumberOfProfilesToCapture(_sensor._sensorObject, 10000);
                    }
                    _batchPoint = (int)expo;
                }

                return _batchPoint;
            }
            set
            {
                // Compares with the cached field, not the sensor, so a value equal to the cache is
                // not written even if the sensor holds another.
                if (_batchPoint != value)
                {
                    if (InstanceLogBase.IsDebugEnable)
                    {
                        RunningLog.WriteDebug(VPModule.PhosKey, "ZendaDex", $"Set BatchPoint {value}.");
                    }

                    int batchPoint = value;

                    // The cached acquisition type is written before the count each time the count
                    // changes.
                    Zendadex.Api.SetImageAcquisitionType(_sensor._sensorObject, (Zendadex.Api.ImageAcquisitionType)_imageType);

                    // 图像高度有最大最小值限制，最小10，最大10000
                    if (batchPoint < 10)
                    {
                        batchPoint = 10;
                    }
                    else if (batchPoint > 10000)
                    {
                        batchPoint = 10000;
                    }

                    // The cache takes the clamped value only when the sensor accepts it, e.g. a
                    // request of 20000 stores 10000.
                    if (Zendadex.Api.SetNumberOfProfilesToCapture(_sensor._sensorObject, (uint)batchPoint) == 0)
                    {
                        _batchPoint = batchPoint;
                    }
                }
            }
        }

        /// <summary>
        /// 设置曝光
        /// </summary>
        public double Exposure
        {
            get
            {
                int expo;
                // Channel 0 exposure; a failed read returns the cached value.
                int ret = Zendadex.Api.GetExposureTime(_sensor._sensorObject, 0, out expo);
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.PhosKey, "ZendaDex", $"Get Exposure {expo}, ret={ret}.");
                }

                if (ret == 0)
                {
                    // 曝光时间最小为1
                    if (expo < 1)
                    {
                        // An exposure below 1 is raised to 1 on the sensor and 1 is cached, e.g. 0
                        // becomes 1; the write's result is not checked.
                        ret = Zendadex.Api.SetExposureTime(_sensor._sensorObject, 0, 1);
                    }

                    _exposure = expo >= 1 ? expo : 1;
                }

                return _exposure;
            }
            set
            {
                if (_exposure != value)
                {
                    if (InstanceLogBase.IsDebugEnable)
                    {
                        RunningLog.WriteDebug(VPModule.PhosKey, "ZendaDex", $"Set Exposure {value}.");
                    }

                    // The cast truncates toward zero, so 99.7 is sent as 99 while the cache keeps
                    // 99.7.
                    if (Zendadex.Api.SetExposureTime(_sensor._sensorObject, 0, (int)value) == 0)
                    {
                        _exposure = value;
                    }
                }
            }
        }

        /// <summary>
        /// 采样率，由于ZendaDex的X方向恒定，所以采样率不可变更，这个值没修改
        /// </summary>
        public double SamplingCycle
        {
            get
            {
                // Fixed at the initial 100; the setter ignores any value.
                return _samplingCycle;
            }
            set
            {
            }
        }

        /// <summary>
        /// 设备触发模式
        /// 0 FreeRunning
        /// 2 External
        /// </summary>
        public int TriggerMode
        {
            get
            {
                Zendadex.Api.DataTriggerMode triggerMode = default;
                // A failed read returns the cached mode unchanged.
                int ret = Zendadex.Api.GetDataTriggerMode(_sensor._sensorObject, out triggerMode);
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.PhosKey, "ZendaDex", $"Get TriggerMode {triggerMode}, ret={ret}.");
                }

                if (ret == 0)
                {
                    // Internal传感器自行发出的自由模式，这里会自动切换
                    if (triggerMode == Zendadex.Api.DataTriggerMode.Internal)
                    {
                        // A sensor in Internal mode is switched to FreeRunning and FreeRunning is
                        // cached and returned, whether or not the write succeeded.
                        ret = Zendadex.Api.SetDataTriggerMode(_sensor._sensorObject, Zendadex.Api.DataTriggerMode.FreeRunning);
                        RunningLog.WriteInfo(VPModule.PhosKey, "ZendaDex", "Set TriggerMode Internal, switch to FreeRunning.");
                        _triggerMode = (int)Zendadex.Api.DataTriggerMode.FreeRunning;
                    }
                    else
                    {
                        _triggerMode = (int)triggerMode;
                    }
                }

                return _triggerMode;
            }
            set
            {
                if (_triggerMode != value)
                {
                    if (InstanceLogBase.IsDebugEnable)
                    {
                        RunningLog.WriteDebug(VPModule.PhosKey, "ZendaDex", $"Set TriggerMode {value}.");
                    }

                    // The int is cast directly to DataTriggerMode; only a zero return from the
                    // sensor updates the cache.
                    if (Zendadex.Api.SetDataTriggerMode(_sensor._sensorObject, (Zendadex.Api.DataTriggerMode)value) == 0)
                    {
                        _triggerMode = value;
                    }
                }
            }
        }

        /// <summary>
        /// 设备IP端口
        /// </summary>
        public int Port
        {
            get
            {
                // Stored only; Connect takes its port from the device info, not from this
                // property.
                return _port;
            }
            set
            {
                if (_port != value)
                {
                    _port = value;
                }
            }
        }

        /// <summary>
        /// 扫描类型 0，深度图像；4，强度图像；6，深度 + 强度图像
        /// 具体见
        /// https://www.automation24.at/media/AUO/csv_ZendaDex_Sensor_SDK.pdf
        /// </summary>
        public ZendaDexImageTypeEnum ImageType
        {
            get
            {
                Zendadex.Api.ImageAcquisitionType imageType = default;
                int ret = Zendadex.Api.GetImageAcquisitionType(_sensor._sensorObject, out imageType);

                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.PhosKey, "ZendaDex", $"Get ImageType {imageType}, ret={ret}.");
                }

                // A failed read returns the cached type.
                if (ret == 0)
                {
                    if (imageType != Zendadex.Api.ImageAcquisitionType.ZMapIntensityLaserLineThickness &&
                        imageType != Zendadex.Api.ImageAcquisitionType.ZMap)
                    {
                        // An unsupported type on the sensor is overwritten with the cached one
                        // after stopping acquisition, and the cached type is returned.
                        _sensor.StopAcquisition();
                        Zendadex.Api.SetImageAcquisitionType(_sensor._sensorObject, (Zendadex.Api.ImageAcquisitionType)_imageType);
                    }
                    else
                    {
                        _imageType = (ZendaDexImageTypeEnum)imageType;
                    }
                }

                return _imageType;
            }
            set
            {
                if (_imageType != value)
                {
                    if (InstanceLogBase.IsDebugEnable)
                    {
                        RunningLog.WriteDebug(VPModule.PhosKey, "ZendaDex", $"Set ImageType {value}.");
                    }

                    // Acquisition is stopped before the type changes; the cache updates only when
                    // the sensor accepts the new type.
                    _sensor.StopAcquisition();

                    if (Zendadex.Api.SetImageAcquisitionType(_sensor._sensorObject, (Zendadex.Api.ImageAcquisitionType)value) == 0)
                    {
                        _imageType = value;
                    }
                }
            }
        }

        /// <summary>
        /// 配方文件
        /// 配置文件中涉及的参数有如下:
        /// - SensorSpeed/BatchPoint:波形采集候每批次总个数
        /// - SensorSpeed/BatchPoint:数据采集率
        /// - Filter/IntensityFilterThreshold:数据强度阈值
        /// - LaserTriangulation/ExposureTime:曝光时间
        /// </summary>
        public string Profile
        {
            get
            {
                return _profile;
            }
            set
            {
                // Setting the path already cached does not reload the file.
                if (_profile != value)
                {
                    if (InstanceLogBase.IsDebugEnable)
                    {
                        RunningLog.WriteDebug(VPModule.PhosKey, "ZendaDex", $"Set Profile {value}.");
                    }

                    // A missing file is only logged and the previous profile stays in effect.
                    if (File.Exists(value))
                    {
                        _sensor.StopAcquisition();

                        // Acquisition is stopped first, and the path is cached only when both the
                        // load and the send to the sensor succeed.
                        if (LoadParameterSet(value))
                        {
                            _profile = value;
                        }
                    }
                    else
                    {
                        RunningLog.WriteError(VPModule.PhosKey, "Camera3D", "ZendaDex3D", "0x0070003E",
                       "Profile file not exist, profile: " + value);
                    }
                }
            }
        }
    }
}
