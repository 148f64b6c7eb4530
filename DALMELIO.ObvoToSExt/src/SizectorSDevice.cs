/*
 * Wraps one ObvoToS sensor as a 3D camera device: it opens and closes the link, reports state
 * changes and SDK logs, and captures single height maps on demand. The constructor creates the
 * sensor and registers the state, data, head-pack and log callbacks, which the SDK invokes on its
 * own threads. Connect opens the sensor, loads optional software post-processing steps from a
 * file, and waits briefly for a state callback. ReadZMap resets a shared event and fires a
 * software trigger, then waits for OnDataHandler to store the frame and signal. It then applies
 * the post-processing steps and converts the frame through GetData into a ZMapData. The exposure
 * and trigger properties read from and write to the sensor on each access, and the exposure
 * intensity setters clamp their values.
 */
using BraveTro;
using System;
using System.Threading;
using System.Threading.Tasks;
using DALMELIO.Core;
using DALMELIO.Core.DataManager.Memory;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
using DALMELIO.Core.Times;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Services.Zalnovio.Device.Camera3D;
using System.Xml;
using System.IO;
using System.Collections.Generic;
using System.Linq;

namespace DALMELIO.ObvoToSExt
{
    /// <summary>
    /// 只维护连接、相机的状态
    /// </summary>
    class SizectorSDevice : IVPCamera3DDevice
    {
        #region Fields
        /// <summary>
        /// Supplies the SN used as a prefix in log lines, the Info passed to Open, and the
        /// DeviceName used in ReadZMap and DisConnect messages.
        /// </summary>
        private readonly SizectorSInfo _info;

        /// <summary>
        /// 相机句柄
        /// </summary>
        private readonly ObvoToS _sensor;

        /// <summary>
        /// 相机状态
        /// </summary>
        private DeviceStateType _deviceStateType;

        /// <summary>
        /// 是否连接
        /// </summary>
        private bool _isConnected = false;

        /// <summary>
        /// 硬件版本
        /// </summary>
        private string _sensorPhyFWVersion;
        /// <summary>
        /// SDK版本
        /// </summary>
        private string _sdkVersion;

        /// <summary>
        /// Written by OnDataHandler on the SDK's thread and read by ReadZMap once _waitData is
        /// signalled; each data callback replaces it.
        /// </summary>
        private UnmanagedDataFrameUndefinedStruct _lastDataFrame;
        private DataFormatType _lastDataFormat;
        private int _imageValid;
        /// <summary>
        /// 表示状态回调
        /// </summary>
        public bool IsConnected => _isConnected && _deviceStateType != 0;
        #endregion

        /// <summary>
        /// Manual-reset event shared by OnDataHandler, which sets it, and ReadZMap, which resets it
        /// before each trigger and then waits on it. It stays signalled until the next Reset.
        /// </summary>
        private ManualResetEvent _waitData = new ManualResetEvent(false);

        /// <summary>
        /// Raised only from OnDeviceStateChangeHandler, when the state becomes 0 while _isConnected
        /// is still true.
        /// </summary>
        public event EventHandler ConnectionLost;
        /// <summary>
        /// ReadZMap raises this with Opened after firing the trigger and with Closed after the wait
        /// ends, whether it succeeded or not.
        /// </summary>
        public event EventHandler<Camera3DLaserStatusChangedEventArgs> LaserStatusChanged;
        public event EventHandler<ICamera3DDataArrivedEventArgs> DataArrived;

        /// <summary>
        /// Set on each successful Connect to the file under the current working directory, not the
        /// executable's folder.
        /// </summary>
        private string _mppPath = "";
        /// <summary>
        /// 标记是否在连接过后进行了连接状态回调
        /// 连接后等待其进行一个断开-链接的状态回调后继续执行后续流程，避免出现"Failed operation"的现象。
        /// </summary>
        private volatile bool _isConnectedStateCallBackDoneAfterConnect = false;
        /// <summary>
        /// Software post-processing steps, which ReadZMap applies in list order. The list stays
        /// empty until a Connect finds the file, and each such Connect replaces it rather than
        /// adding to it.
        /// </summary>
        private List<SoftwarePostProcessSetting> _softwarePostProcessSettings = new List<SoftwarePostProcessSetting>();
        /// <summary>
        /// Callbacks are registered here, before any Open, so state changes raised during Connect
        /// already reach OnDeviceStateChangeHandler. The SDK version is formatted with two
        /// decimals, so 1.5 becomes "1.50".
        /// </summary>
        public SizectorSDevice(SizectorSInfo info)
        {
            _info = info;
            _sdkVersion = ObvoToS.GetSDKVersion().ToString("f2");

            _sensor = new ObvoToS((LogMediaType)3, 1, false);

            _sensor.SetDeviceStateChangeCallBack(OnDeviceStateChangeHandler);

            _sensor.SetDataCallBack(OnDataHandler);

            _sensor.SetHeadPackCallBack(OnHeadPackHandler);

            _sensor.SetLogCallBack(HandleLog);
        }

        /// <summary>
        /// 相机的SDK存在日志信息
        /// </summary>
        /// <param name="logStr"></param>
        private void HandleLog(string logStr)
        {
            // Trailing NUL characters from the native buffer are trimmed so the fixed offsets
            // below count only text. A null string stays null and makes Substring throw, and the
            // catch below logs that case.
            logStr = logStr?.Trim('\0');
            try
            {
                // The fixed layout is as follows: characters 0–1 are the hex level, 2–3 the hex
                // type, 4–7 the hex title, 9–17 the time, and index 22 onward the content. A
                // string shorter than 22 characters makes Substring throw, so it is logged raw by
                // the catch.
                var level = (MPLogImportanceType)uint.Parse(logStr.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
                var type = (MPLogTypeType)uint.Parse(logStr.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
                #region 日志等级过滤 Only(Info，Warn[xNotic].)
                // Filters by type before the rest is parsed. Info and Success are dropped unless
                // info logging is on, and Notic is dropped unless warning logging is on. Failure
                // and any unlisted type always go on.
                switch (type)
                {
                    case MPLogTypeType.Info:
                    case MPLogTypeType.Success:
                        if (!InstanceLogBase.IsInfoEnable)
                            return;
                        break;
                    case MPLogTypeType.Notic:
                        if (!InstanceLogBase.IsWarningEnable)
                            return;
                        break;
                    case MPLogTypeType.Failure:
                    default:
                        break;
                }
                #endregion
                var title = (MPLogTittleType)uint.Parse(logStr.Substring(4, 4), System.Globalization.NumberStyles.HexNumber);
                var time = logStr.Substring(9, 9);
                var content = logStr.Substring(22, logStr.Length - 22);
                var logInfo = $"[{level}] [{type}] [{title}] Time={time},Content={content}";
                logInfo = "SN=" + _info.SN + " Log FromSDk=" + logInfo;
                // A type that passed the filter through its default branch matches no case here,
                // so nothing is written for it.
                switch (type)
                {
                    case MPLogTypeType.Info:
                    case MPLogTypeType.Success:
                        RunningLog.WriteInfo(VPModule.RUNNING, "ObvoToSCamera3D", logInfo);
                        break;
                    case MPLogTypeType.Notic:
                        RunningLog.WriteWarning(VPModule.RUNNING, "ObvoToSCamera3D", logInfo);
                        break;
                    case MPLogTypeType.Failure:
                        RunningLog.WriteError(VPModule.RUNNING, "Camera3D", "ObvoToS", "0x00700036", logInfo);
                        break;
                }
            }
            catch (Exception ex)
            {
                // Any parse failure is logged here with the raw string and the exception instead
                // of being thrown back into the SDK callback.
                RunningLog.WriteError(VPModule.RUNNING, "Camera3D", "ObvoToS", "0x00700036", $"Log FromSDk={logStr}, Error:{ex}");
            }
        }

        /// <summary>
        /// Runs on the SDK's callback thread. Every call sets the flag that Connect polls, so any
        /// state change ends Connect's wait, including the disconnect–reconnect pair that follows
        /// Open.
        /// </summary>
        private void OnDeviceStateChangeHandler(DeviceStateType deviceState)
        {
            var oldState = _deviceStateType;
            _deviceStateType = deviceState;
            _isConnectedStateCallBackDoneAfterConnect = true;
            RunningLog.WriteInfo(VPModule.RUNNING, "ObvoToSCamera3D", $"SN={_info.SN} State Changed From='{oldState}' To '{deviceState}'");
            //相机断开连接
            if (deviceState == 0 && _isConnected)//发生断开连接事件
            {
                _isConnected = false;
                OnConnectionLost();
                RunningLog.WriteError(VPModule.RUNNING, "Camera3D", "ObvoToS", "0x0070002B", "SN=" + _info.SN + " Disconnected");
            }
        }

        /// <summary>
        /// 包头回调的信息，可以从此处获取温度等状态
        /// </summary>
        /// <param name="HeadPack"></param>
        private void OnHeadPackHandler(HeadPackStructType HeadPack)
        {
            // The threshold is inclusive: 80.0 logs and 79.9 does not. The check runs for every
            // head pack, so the warning repeats on each pack while the temperature stays high.
            if (HeadPack.DebugInfo.TempCore.TempValueC >= 80 && InstanceLogBase.IsWarningEnable)//温度大于80度
            {
                RunningLog.WriteWarning(VPModule.RUNNING, "ObvoToSCamera3D", $"SN={_info.SN} TempCore 温度过高:{HeadPack.DebugInfo.TempCore.TempValueC}");
            }

            if (HeadPack.DebugInfo.Temp0.TempValueC >= 80 && InstanceLogBase.IsWarningEnable)//温度大于80度
            {
                RunningLog.WriteWarning(VPModule.RUNNING, "ObvoToSCamera3D", $"SN={_info.SN} Temp0 温度过高:{HeadPack.DebugInfo.Temp0.TempValueC}");
            }
        }

        /// <summary>
        /// Runs on the SDK's thread. It only stores the frame and signals; all post-processing and
        /// conversion happen later in ReadZMap, on the caller's thread.
        /// </summary>
        private void OnDataHandler(DataFormatType dataFormat, UnmanagedDataFrameUndefinedStruct dataFrame)
        {
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.RUNNING, "ObvoToSCamera3D", $"SN={_info.SN} OnDataHandler DataFormat={dataFormat}");
            }
            _lastDataFormat = dataFormat;
            _lastDataFrame = dataFrame;
            Interlocked.Exchange(ref _imageValid, 1);
            // This releases the WaitOne in ReadZMap. Because the event is manual-reset, it stays
            // signalled until ReadZMap resets it again.
            _waitData.Set();
        }

        #region Methods
        /// <summary>
        /// 连接相机
        /// </summary>
        public void Connect()
        {
            // Does nothing if the device is already connected, so calling Connect twice does not
            // reopen the sensor or reload the settings.
            if (!_isConnected)//未连接
            {
                var ret = _sensor.Open(_info.Info);
                if (ret)//连接成功
                {
                    // Cleared right after a successful Open so that only a state callback arriving
                    // from here on ends the wait loop below.
                    _isConnectedStateCallBackDoneAfterConnect = false;
                    _mppPath = Path.Combine(Directory.GetCurrentDirectory(), "ObvoToS", "MPPostProcessSettings.mppp");
                    if (File.Exists(_mppPath))
                    {
                        // The file is first parsed as XML, so malformed XML throws out of Connect
                        // before Utils.LoadPostProcessFile runs.
                        XmlDocument document = new XmlDocument();
                        XmlReaderSettings settings = new XmlReaderSettings();
                        settings.IgnoreComments = true; //忽略文档里面的注释
                        settings.CloseInput = true; //read完后关闭Stream
                        XmlReader reader = XmlReader.Create(_mppPath, settings);
                        document.Load(reader);

                        _softwarePostProcessSettings = Utils.LoadPostProcessFile(_mppPath);
                    }
                    else
                    {
                        RunningLog.WriteWarning(VPModule.RUNNING, "ObvoToSCamera3D", "Load mppp failed due to file is not exist.");
                    }
                    // Auto-reconnect is off, so after ConnectionLost the link comes back only
                    // through a new Connect call.
                    _sensor.SetAutoReconnect(false);//关闭自动重连
                    _sensor.HoldState = 0;
                    // Formatted with two decimals. If Open fails, this line is skipped and the
                    // message below shows the previous value, or an empty one on a first attempt.
                    _sensorPhyFWVersion = _sensor.GetPhyFWVersion().ToString("f2");

                    _isConnected = true;
                }

                // Written for both outcomes, and the Success or Failed text shows which one
                // occurred.
                var msg = $"{_info} SDKVersion={_sdkVersion} PhyFWVersion={_sensorPhyFWVersion} Opened {(ret ? "Success" : "Failed")}";
                RunningLog.WriteInfo(VPModule.RUNNING, "ObvoToSCamera3D", msg);

                // The wait runs even when Open failed. It polls every 5 ms for up to 1000 ms,
                // roughly 200 rounds, and logs an info line on each round. On a first failed
                // attempt the flag is still false, so the full second is spent unless a callback
                // arrives.
                var sw = System.Diagnostics.Stopwatch.StartNew();
                while (!_isConnectedStateCallBackDoneAfterConnect && sw.ElapsedMilliseconds < 1000)
                {
                    RunningLog.WriteInfo(VPModule.RUNNING, "ObvoToSCamera3D", $"Wait for connection state ({_isConnectedStateCallBackDoneAfterConnect}) changed be fore continue.");
                    Thread.Sleep(5);
                }
                sw.Stop();
            }
        }

        /// <summary>
        /// 释放相机对象
        /// </summary>
        public void Destroy()
        {
            // Only disconnects: the sensor object, its callbacks and the wait event stay in place,
            // so Connect can be called again afterwards.
            DisConnect();
        }

        /// <summary>
        /// 断开计算机连接
        /// </summary>
        public void DisConnect()
        {
            if (InstanceLogBase.IsInfoEnable)
            {
                RunningLog.WriteInfo(VPModule.RUNNING, "ObvoToSCamera3D", "Disconnect camera " + _info.Info.DeviceName);
            }
            // _isConnected is cleared before Close so that the state-0 callback the close may
            // trigger does not raise ConnectionLost.
            if (_isConnected)//已连接
            {
                _isConnected = false;
                _sensor.SetAutoReconnect(false);
                _sensor.Close();
            }
        }


        /// <summary>
        /// 读取ZMap数据，阻塞
        /// </summary>
        /// <param name="height">物体的目标高度</param>
        /// <param name="timeout">通讯超时时间(ms)</param>
        /// <returns>成功返回资源，多数时候转型为ZMapData</returns>
        public IOperationResult<IZMapData> ReadZMap(int height, int timeout = 20000)
        {
            // Used only for the total duration in the final debug log line.
            var start = DateTime.Now;
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.RUNNING, "ObvoToSCamera3D", $"ReadZMap height={height} start,camera {_info.Info.DeviceName}");
            }
            // Checks the sensor's own state rather than _isConnected. This early return happens
            // before the laser Opened event, so no Closed event follows it.
            if (_sensor.DeviceState == 0)
            {
                RunningLog.WriteError(VPModule.RUNNING, "Camera3D", "ObvoToS", "0x00700017", $"ReadZMap height={height} failed,camera {_info.Info.DeviceName} not connect.");
                return new OperationResult<IZMapData>("Device Disconnected");
            }
            double time;
            time = CpuClock.Current;
            // The reset must come before the trigger. A Set left over from an earlier frame would
            // otherwise end WaitOne at once and return that older _lastDataFrame.
            _waitData.Reset();
            _sensor.FireSoftwareTrigger();
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.RUNNING, "ObvoToSCamera3D", $"SN={_info.SN} FireSoftwareTrigger TimeUsed={(CpuClock.Current - time) * 1000} ms");
            }
            OnLaserStatusChanged(Camera3DLaserStatusEnum.Opened);
            IZMapData pData = null;
            string errMsg = string.Empty;
            time = CpuClock.Current;
            // timeout is in milliseconds with a default of 20000. On expiry, pData stays null and
            // the result carries "Timeout".
            if (_waitData.WaitOne(timeout))
            {
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.RUNNING, "ObvoToSCamera3D", $"SN={_info.SN} Wait Data TimeUsed={(CpuClock.Current - time) * 1000} ms");
                }
                // Size and scale are read from the stored frame before post-processing. A data
                // callback arriving during the steps below replaces _lastDataFrame with a new
                // frame.
                HeadPackDataInfoStructType dataInfo = _lastDataFrame.FrameInfo.DataInfo;
                PointScaleSettingStructType pointScaleSetting = _lastDataFrame.FrameInfo.PostProcessSettings.PointScaleSetting;
                time = CpuClock.Current;
                // Each configured step is called on _lastDataFrame in list order, before
                // conversion, and GetData then reads that same frame. Types other than the three
                // handled here are skipped.
                if (_softwarePostProcessSettings != null && _softwarePostProcessSettings.Count > 0)
                {
                    foreach (var postProcess in _softwarePostProcessSettings)
                    {
                        if (postProcess.Type == SoftwarePostProcessType.RemoveBurrs)//去飞点
                        {
                            if (InstanceLogBase.IsDebugEnable)
                            {
                                RunningLog.WriteDebug(VPModule.RUNNING, "ObvoToSCamera3D"
                                    , $"SN={_info.SN} 设置RemoveBurrs 去飞点:Param[0]={postProcess.Param[0]}" +
                                    $",postProcess.Param[1]={postProcess.Param[1]},Param[2]={postProcess.Param[3]},Param[4]={postProcess.Param[4]},Param[5]={postProcess.Param[5]}" +
                                    $",Param[6]={postProcess.Param[6]},Param[7]={postProcess.Param[7]},Param[8]={postProcess.Param[8]}.");
                            }
                            // RemoveBurrs takes Param[0]–Param[5] as uint, Param[6] as a bool that
                            // is true when nonzero, and Param[7]–Param[8] as uint. The list
                            // therefore needs at least nine values.
                            BraveTro.Process.PostProcessRemoveBurrs(_lastDataFrame, (uint)postProcess.Param[0]
                                                                 , (uint)postProcess.Param[1]
                                                                 , (uint)postProcess.Param[2]
                                                                 , (uint)postProcess.Param[3]
                                                                 , (uint)postProcess.Param[4]
                                                                 , (uint)postProcess.Param[5]
                                                                 , (postProcess.Param[6] == 0) ? false : true
                                                                 , (uint)postProcess.Param[7]
                                                                 , (uint)postProcess.Param[8]
                                                                 );

                        }
                        else if (postProcess.Type == SoftwarePostProcessType.Mend)//修补
                        {
                            if (InstanceLogBase.IsDebugEnable)
                            {
                                RunningLog.WriteDebug(VPModule.RUNNING, "ObvoToSCamera3D", $"SN={_info.SN} 设置Mend 修补  :Param[0]={postProcess.Param[0]}" +
                                    $",postProcess.Param[1]={postProcess.Param[1]},Param[2]={postProcess.Param[3]},Param[4]={postProcess.Param[4]},Param[5]={postProcess.Param[5]}");
                            }
                            // Mend takes Param[0]–Param[1] as uint, Param[2] as a bool that is
                            // true when nonzero, and Param[3]–Param[5] as uint.
                            BraveTro.Process.PostProcessMend(_lastDataFrame, (uint)postProcess.Param[0]
                                                          , (uint)postProcess.Param[1]
                                                          , (postProcess.Param[2] == 0) ? false : true
                                                          , (uint)postProcess.Param[3]
                                                          , (uint)postProcess.Param[4]
                                                          , (uint)postProcess.Param[5]
                                                          );
                        }
                        else if (postProcess.Type == SoftwarePostProcessType.Filtrate)//平滑
                        {
                            if (InstanceLogBase.IsDebugEnable)
                            {
                                RunningLog.WriteDebug(VPModule.RUNNING, "ObvoToSCamera3D", $"SN={_info.SN} 设置 Filtrate 平滑  :Param[0]={postProcess.Param[0]},postProcess.Param[1]={postProcess.Param[1]}" +
                                    $",Param[2]={postProcess.Param[3]},Param[4]={postProcess.Param[4]},Param[5]={postProcess.Param[5]},Param[6]={postProcess.Param[6]}");
                            }
                            // Argument order differs from index order here. Param[0]–Param[2] go
                            // in as uint, Param[4] is the fourth argument as a bool,
                            // Param[5]–Param[6] follow as uint, and Param[3] is the last argument
                            // as a bool.
                            BraveTro.Process.PostProcessFiltrate(_lastDataFrame, (uint)postProcess.Param[0]
                                                              , (uint)postProcess.Param[1]
                                                              , (uint)postProcess.Param[2]
                                                              , (postProcess.Param[4] == 0) ? false : true
                                                              , (uint)postProcess.Param[5]
                                                              , (uint)postProcess.Param[6]
                                                              , (postProcess.Param[3] == 0) ? false : true
                                                              );
                        }
                    }
                }

                // GetData returns false for any data format other than the four it handles. In
                // that case pData stays null and the result carries the format in its message.
                if (GetData(_lastDataFrame, out var zData, out var greyData))
                {
                    if (InstanceLogBase.IsDebugEnable)
                    {
                        RunningLog.WriteDebug(VPModule.RUNNING, "ObvoToSCamera3D", $"SN={_info.SN} Data Convert TimeUsed={(CpuClock.Current - time) * 1000} ms");
                    }
                    ZMapData zMapData = new ZMapData();
                    zMapData.DataWidth = dataInfo.XPixResolution;
                    zMapData.DataHeight = dataInfo.YPixResolution;
                    zMapData.Data = zData;
                    zMapData.Intensity = greyData;
                    zMapData.XResolution = pointScaleSetting.XIncrement;//压缩设置后等于 X分辨率x压缩倍率，以提供正确的X值。
                    // The Y and Z scale values come from the same point-scale setting as X and are
                    // copied unchanged.
                    zMapData.YResolution = pointScaleSetting.YIncrement;
                    zMapData.ZResolution = pointScaleSetting.ZIncrement;
                    pData = zMapData;
                }
                else
                {
                    errMsg = $"Data Format=({dataInfo.DataFormat}) Not Support";
                    RunningLog.WriteError(VPModule.RUNNING, "Camera3D", "ObvoToS", "0x00700017", $"ReadZMap height={height} failed data format not support,camera {_info.Info.DeviceName}.");
                }
            }
            else
            {
                errMsg = $"Timeout";
                RunningLog.WriteError(VPModule.RUNNING, "Camera3D", "ObvoToS", "0x00700017", $"ReadZMap height={height} failed timeout,camera {_info.Info.DeviceName}.");
            }
            // Raised on both the success and the failure path, pairing with the Opened event
            // raised after the trigger.
            OnLaserStatusChanged(Camera3DLaserStatusEnum.Closed);
            if (InstanceLogBase.IsDebugEnable)
            {
                DateTime end = DateTime.Now;
                RunningLog.WriteDebug(VPModule.RUNNING, "ObvoToSCamera3D", $"ReadZMap height={height} done,camera {_info.Info.DeviceName}, timeused={(end - start).TotalMilliseconds}.");
            }
            // IsSuccess depends only on whether a ZMapData was built. errMsg stays empty on
            // success.
            var result = new OperationResult<IZMapData>(errMsg) { Result = pData };
            result.IsSuccess = pData != null;
            return result;
        }

        /// <summary>
        /// Converts the frame into row-major height and grey arrays of width × height entries. The
        /// product is computed as int, so 2000 × 1500 gives 3,000,000 entries.
        /// </summary>
        private unsafe bool GetData(UnmanagedDataFrameUndefinedStruct data, out ushort[] heightData, out ushort[] greyData)
        {
            ushort width = data.FrameInfo.DataInfo.XPixResolution;
            int height = data.FrameInfo.DataInfo.YPixResolution;
            int pointCount = width * height;
            // Empty arrays are assigned first so both out parameters are set on the false path.
            // For FixZMapSimple, greyData also stays empty.
            heightData = new ushort[0];
            greyData = new ushort[0];
            DataFormatType dataFormat = data.FrameInfo.DataInfo.DataFormat;
            if (dataFormat == DataFormatType.FloatPointCloud || dataFormat == DataFormatType.FixPointCloud
                || dataFormat == DataFormatType.FixZMap || dataFormat == DataFormatType.FixZMapSimple)
            {
                //New PointCloud Data
                ushort[] heights = new ushort[pointCount];
                ushort[] greys = new ushort[pointCount];
                switch (dataFormat)
                {
                    case DataFormatType.FloatPointCloud:
                        {
                            // Float Z values are mapped to steps above Z0Pos with (Z − Z0Pos) /
                            // ZIncrement, truncated. With Z0Pos = 10, ZIncrement = 0.01 and Z =
                            // 12.345, this gives 234.5, which becomes 234.
                            DataPointFloat3DStruct* srcData = (DataPointFloat3DStruct*)(void*)data.Data;
                            float z0Pos = data.FrameInfo.PostProcessSettings.PointScaleSetting.Z0Pos;
                            float zIncrement = data.FrameInfo.PostProcessSettings.PointScaleSetting.ZIncrement;
                            // This is the Z value of the top step, 65535. With Z0Pos = 10 and
                            // ZIncrement = 0.01 it is 665.35, and larger Z values clamp to
                            // ushort.MaxValue.
                            float zMax = z0Pos + zIncrement * 65535f;
                            // Each index writes only its own slot in heights and greys, so the
                            // parallel loop needs no locking.
                            Parallel.For(0, pointCount, delegate (int idx)
                            {
                                DataPointFloat3DStruct point = srcData[idx];
                                greys[idx] = (ushort)(point.IsValid ? point.Gray : 0);
                                if (point.IsValid)
                                {
                                    if (point.Z < z0Pos)
                                    {
                                        heights[idx] = 0;
                                    }
                                    else if (point.Z > zMax)
                                    {
                                        heights[idx] = ushort.MaxValue;
                                    }
                                    else
                                    {
                                        heights[idx] = (ushort)((point.Z - z0Pos) / zIncrement);
                                    }
                                }
                                else
                                {
                                    // Invalid points get 0 for both height and grey, so a height
                                    // of 0 stands for either an invalid point or one at or below
                                    // Z0Pos.
                                    heights[idx] = 0;
                                }
                            });
                            heightData = heights;
                            greyData = greys;
                            break;
                        }
                    case DataFormatType.FixPointCloud:
                        {
                            // The fixed-point formats already carry integer Z and grey values,
                            // which are copied as they are. Invalid points become 0 in both
                            // arrays.
                            DataPointFix3DStruct* srcData = (DataPointFix3DStruct*)(void*)data.Data;
                            Parallel.For(0, pointCount, delegate (int idx)
                            {
                                DataPointFix3DStruct dataPointFix3DStruct = srcData[idx];
                                heights[idx] = ((!dataPointFix3DStruct.IsValid) ? ((ushort)0) : dataPointFix3DStruct.Z);
                                greys[idx] = (ushort)(dataPointFix3DStruct.IsValid ? dataPointFix3DStruct.Gray : 0);
                            });
                            heightData = heights;
                            greyData = greys;
                            break;
                        }
                    case DataFormatType.FixZMap:
                        {
                            DataPointFixZMapStruct* srcData = (DataPointFixZMapStruct*)(void*)data.Data;
                            Parallel.For(0, pointCount, delegate (int idx)
                            {
                                DataPointFixZMapStruct dataPointFixZMapStruct = srcData[idx];
                                heights[idx] = ((!dataPointFixZMapStruct.IsValid) ? ((ushort)0) : dataPointFixZMapStruct.Z);
                                greys[idx] = (ushort)(dataPointFixZMapStruct.IsValid ? dataPointFixZMapStruct.Gray : 0);
                            });
                            heightData = heights;
                            greyData = greys;
                            break;
                        }
                    case DataFormatType.FixZMapSimple:
                        {
                            // In this format each point is a single ushort height read straight
                            // from the buffer. For 3,000,000 points, the copy below moves
                            // 6,000,000 bytes.
                            ushort* srcData = (ushort*)(void*)data.Data;
                            fixed (ushort* heightsPtr = heights)
                            {
                                // Copies pointCount * 2 bytes, two per ushort sample. This format carries
                                // no grey values, so greyData stays an empty array.
                                NativeMemory.Copy((IntPtr)heightsPtr, (IntPtr)srcData, pointCount * 2);
                            }
                            Parallel.For(0, pointCount, delegate (int idx)
                            {
                                // Entries that IsValid reports false for are replaced with 0.
                                if (!ManagedDataFrameFixZMapSimpleStruct.IsValid(heights[idx]))
                                {
                                    heights[idx] = 0;
                                }
                            });
                            heightData = heights;
                            break;
                        }
                }
                // Returns true for all four formats. For FixZMapSimple, ZMapData.Intensity
                // therefore ends up as an empty array.
                return true;
            }
            return false;
        }
        #endregion


        protected virtual void OnLaserStatusChanged(Camera3DLaserStatusEnum status)
        {
            LaserStatusChanged?.Invoke(this, new Camera3DLaserStatusChangedEventArgs(status));
        }

        protected virtual void OnDataArrived(ICamera3DDataArrivedEventArgs e)
        {
            DataArrived?.Invoke(this, e);
        }

        protected virtual void OnConnectionLost()
        {
            ConnectionLost?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// 采频周期
        /// </summary>
        public double SamplingCycle { get; set; }
        /// <summary>
        /// 批次点数
        /// </summary>
        public int BatchPoint { get; set; }
        /// <summary>
        /// A double is narrowed to float, and the ExposureIntensity2D setter then clamps it to
        /// 0.1–100, so 150 becomes 100 and 0 becomes 0.1.
        /// </summary>
        public double Exposure { get => ExposureIntensity2D; set => ExposureIntensity2D = (float)value; }
        /// <summary>
        /// An int passes through two enum casts to the sensor's trigger source without any range
        /// check.
        /// </summary>
        public int TriggerMode { get => (int)MPTriggerSource; set => MPTriggerSource = (ObvoToSTriggerSource)value; }

        #region 相机属性
        public ObvoToSTriggerSource MPTriggerSource
        {
            get
            {
                // Reads the sensor on every get, with no cached value. Debug lines for this
                // property go to the LVM module.
                var value = (int)_sensor.TriggerSource;
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.LVM, "LVM", $"Get MPTriggerSource {value}");
                }
                return (ObvoToSTriggerSource)value;
            }
            set
            {
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.LVM, "LVM", $"Set MPTriggerSource {value}");
                }
                _sensor.TriggerSource = (TriggerSourceType)value;
            }
        }
        public MPExposureModeType ExposureMode
        {
            get
            {
                var value = (int)_sensor.ExposureBasicSetting.ExposureMode;
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.LVM, "LVM", $"Get ExposureMode {value}");
                }
                return (MPExposureModeType)value;
            }
            set
            {
                // Read, change one field, write back: the whole setting is written back so the
                // change reaches the sensor, and the other fields keep their current values.
                var setting = _sensor.ExposureBasicSetting;
                setting.ExposureMode = (ExposureModeType)value;
                _sensor.ExposureBasicSetting = setting;
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.LVM, "LVM", $"Set ExposureMode {value}");
                }
            }
        }
        public int ExposureNumber
        {
            get
            {
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.RUNNING, "LVM", $"Get ExposureNumber {_sensor.ExposureBasicSetting.ExposureNumber}");
                }
                return _sensor.ExposureBasicSetting.ExposureNumber;
            }
            set
            {
                var setting = _sensor.ExposureBasicSetting;
                // The value is cast to byte; in the default unchecked context, 256 wraps to 0 and
                // 300 to 44.
                setting.ExposureNumber = (byte)value;
                _sensor.ExposureBasicSetting = setting;
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.RUNNING, "LVM", $"Set ExposureNumber {value}");
                }
            }
        }
        /// <summary>
        /// 2D曝光
        /// </summary>
        public float ExposureIntensity2D
        {
            get
            {
                float value = _sensor.ExposureIntensity2D;
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.RUNNING, "LVM", $"Get ExposureIntensity2D {value}.");
                }
                return value;
            }
            set
            {
                // Clamped to 0.1–100 before it reaches the sensor, so 0 becomes 0.1 and 120
                // becomes 100. The debug line logs both the requested and the applied value.
                var newValue = Math.Min(100, Math.Max(0.1f, value));
                _sensor.ExposureIntensity2D = newValue;
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.RUNNING, "LVM", $"Set ExposureIntensity2D {value}, actual={newValue}.");
                }
            }
        }
        public float ExposureIntensity3D_1st
        {
            get
            {
                float value = _sensor.ExposureIntensity3D_1st;
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.RUNNING, "LVM", $"Get ExposureIntensity3D_1st {value}.");
                }
                return value;
            }
            set
            {
                // Same 0.1–100 clamp as the 2D intensity, applied to the first 3D exposure.
                var newValue = Math.Min(100, Math.Max(0.1f, value));
                _sensor.ExposureIntensity3D_1st = newValue;
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.RUNNING, "LVM", $"Set ExposureIntensity2D {value}, actual={newValue}。");
                }
            }
        }
        public float ExposureIntensity3D_2nd
        {
            get
            {
                float value = _sensor.ExposureIntensity3D_2nd;
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.RUNNING, "LVM", $"Get ExposureIntensity3D_2nd {value}.");
                }
                return value;
            }
            set
            {
                // Same 0.1–100 clamp, applied to the second 3D exposure.
                var newValue = Math.Min(100, Math.Max(0.1f, value));
                _sensor.ExposureIntensity3D_2nd = newValue;
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.RUNNING, "LVM", $"Set ExposureIntensity3D_2nd {value}, actual={newValue}。");
                }
            }
        }
        public float ExposureIntensity3D_3rd
        {
            get
            {
                float value = _sensor.ExposureIntensity3D_3rd;
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.RUNNING, "LVM", $"Get ExposureIntensity3D_3rd {value}.");
                }
                return value;
            }
            set
            {
                // Same 0.1–100 clamp, applied to the third 3D exposure.
                var newValue = Math.Min(100, Math.Max(0.1f, value));
                _sensor.ExposureIntensity3D_3rd = newValue;
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.RUNNING, "LVM", $"Set ExposureIntensity3D_3rd {value}, actual={newValue}。");
                }
            }
        }
        #endregion
    }
}
