/*
 * Drives a line-laser 3D height camera over Ethernet through the SR7LinkFunc native calls and
 * returns each batch scan as a 16-bit height map, optionally with brightness. Connect picks a
 * device id that no other connected IP holds, opens the link, reads model and version, and
 * registers the IP in a static map that every instance shares. ReadZMap starts a measurement,
 * waits for data, copies heights and optionally intensity into pinned buffers, stops the
 * measurement and rescales the raw heights with ConvertZMapData. Most properties read or write one
 * device setting through GetParam and SetParam, which split a setting enum into category and item
 * bytes and move values as little-endian byte buffers. Each property also keeps a cached copy,
 * which stays unchanged when a device call fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
using DALMELIO.Core.Times;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Log;

namespace DALMELIO.Services.Zalnovio.Device.Camera3D.SSZN
{
    /// <summary>
    /// SR7 3D高度相机运行在Vps的设备。物理测量的单位是米
    /// </summary>
    internal class Sszn3DDevice : IVPCamera3DDevice
    {
        /// <summary>
        /// Outcome of the copy stage in ReadZMap; only OK and ErrorHeightData are assigned in this
        /// class.
        /// </summary>
        private enum ReadResult
        {
            Failed = -1,
            OK = 0,

            /// <summary>
            /// 读取高度出现错误
            /// </summary>
            ErrorHeightData,
            /// <summary>
            /// 读取亮度出现错误
            /// </summary>
            ErrorIntensityData,
        }

        /// <summary>
        /// Holds the camera IP that Connect parses and that keys the shared device map.
        /// </summary>
        private readonly SsznDeviceInfo _info;
        /// <summary>
        /// Native handle index for every SR7LinkFunc call; starts as the constructor index and
        /// Connect may replace it with a free slot.
        /// </summary>
        private int _deviceId;
        /// <summary>
        /// The callback is held in a field so the same delegate instance stays referenced for as
        /// long as the device object lives.
        /// </summary>
        private TcpConnectFunc _connectFunc;
        private string _strModel;
        private bool _camBOnline;
        private int _programNo;
        private string _version;
        /// <summary>
        /// Shared by all instances: camera IP to the device id that IP holds. Connect reads it to
        /// avoid id clashes, and Connect and DisConnect change it, always under _lock.
        /// </summary>
        private static Dictionary<string, int> _connectDeviceList = new(4);
        private const int NullDataValue = -1000000000;
        private const double HeightDataToPhysicalMM = 0.00001;
        private const int LASER_0 = 0;
        private const int LASER_1 = 1;
        private const int POWER_OFF_HOLD = 2;
        private const int POWER_OFF_LOST = 1;
        private const int GROUP_0 = 0;
        private const int GROUP_1 = 1;
        private bool _isBatchProcessing;
        private SsznTriggerModeEnum _triggerMode;
        private int _exposure;
        private EncoderTypeEnum _encoderType;
        private int _refiningPoints;
        private int _batchPoint;
        private SsznImageTypeEnum _imageType;

        /// <summary>
        /// Upper and lower limits that ConvertZMapData maps to the ends of the 16-bit range; raw
        /// device counts are these values times 100000.
        /// </summary>
        public double MaxHeight { get; set; } = 10.0;
        public double MinHeight { get; set; } = -10.0;

        /// <summary>
        /// Wraps a bare IP string in SsznDeviceInfo and passes it to the main constructor.
        /// </summary>
        public Sszn3DDevice(string ip, int index)
            : this(new SsznDeviceInfo(ip), index)
        {

        }

        /// <summary>
        /// Only stores state; no device call happens until Connect.
        /// </summary>
        public Sszn3DDevice(SsznDeviceInfo info, int index)
        {
            _info = info;
            _deviceId = index;
            _connectFunc = OnConnectFuncCallBack;
        }
        /// <summary>
        /// Static, so one lock covers the shared device map for every instance.
        /// </summary>
        private static object _lock = new object();

        public bool IsConnected { get; private set; }
        public event EventHandler ConnectionLost;
        public event EventHandler<Camera3DLaserStatusChangedEventArgs> LaserStatusChanged;
        public event EventHandler<ICamera3DDataArrivedEventArgs> DataArrived;

        /// <summary>
        /// Does nothing when already connected. A bad IP text throws from Split, indexing or
        /// Convert.ToByte before any device call, e.g. fewer than four parts or a part above 255.
        /// </summary>
        public void Connect()
        {
            if (IsConnected)
            {
                return;
            }
            SR7IF_ETHERNET_CONFIG ethernetConfig = new SR7IF_ETHERNET_CONFIG();
            string[] tmpIp = _info.IP.Split('.');
            ethernetConfig.abyIpAddress = new byte[4] { Convert.ToByte(tmpIp[0]), Convert.ToByte(tmpIp[1]), Convert.ToByte(tmpIp[2]), Convert.ToByte(tmpIp[3]) };
            // If a different IP already holds this device id, take the lowest id from 0 to 3 that
            // no entry holds; with all four taken the id stays as it is. Example: map {A:0, B:1},
            // a new camera asks for 1 and gets 2.
            lock (_lock)
            {
                if (_connectDeviceList.Any(x => x.Key != _info.IP && x.Value == _deviceId))
                {
                    for (int i = 0; i < 4; i++)
                    {
                        if (!_connectDeviceList.Values.Contains(i))
                        {
                            _deviceId = i;
                            break;
                        }
                    }
                }
            }
            // Opens the link with a 2000 timeout and registers the callback that reports a dropped
            // connection.
            var result = SR7LinkFunc.SR7IF_EthernetOpenExt(_deviceId, ref ethernetConfig, 2000, _connectFunc);
            // On failure the method logs and returns with IsConnected still false, so a later
            // Connect call tries again.
            if (!IsOK(result))
            {
                RunningLog.WriteError(VPModule.CAMERA_3D, "Camera3D", "Sszn", "0x00700018", $" IP={_info.IP},ID={_deviceId} SR7IF_EthernetOpenExt Failed.Ret={GetErrorMessage(result)}");
                return;
            }
            var strModelPtr = SR7LinkFunc.SR7IF_GetModels(_deviceId); // 必须在连接成功后调用
            _strModel = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(strModelPtr);
            // GetCamBOnline returns 2 only when camera B answers, so this flag means both heads
            // are present.
            _camBOnline = GetCamBOnline() > 1;
            var versionBufferPtr = SR7LinkFunc.SR7IF_GetVersion();
            _version = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(versionBufferPtr);
            RunningLog.WriteInfo(VPModule.CAMERA_3D, "SsznCamera3D", $"IP={_info.IP}, ID={_deviceId}, Model={_strModel}, Version={_version}, CameraNum={GetCamBOnline()} connect success.");

            //需要设置触发模式
            SetParam(SR7IF_SETTING_ITEM.CYCLICAL_PATTERN, GROUP_0);
            // Dictionary.Add throws if this IP is already in the map, e.g. when a second instance
            // connects to the same address.
            lock (_lock)
            {
                _connectDeviceList.Add(_info.IP, _deviceId);
            }
            // Set last, so a failure in any earlier step leaves the device marked as not
            // connected.
            IsConnected = true;
        }

        /// <summary>
        /// Same as DisConnect; kept to meet the device interface.
        /// </summary>
        public void Destroy()
        {
            DisConnect();
        }

        /// <summary>
        /// Does nothing if not connected. Clearing IsConnected first means a connection callback
        /// that fires during the close sees false and raises no ConnectionLost.
        /// </summary>
        public void DisConnect()
        {
            if (IsConnected)
            {
                IsConnected = false;
                SR7LinkFunc.SR7IF_StopMeasure(_deviceId);
                // Measurement is stopped before the link is closed, and the IP is then dropped
                // from the shared map so its id can be reused.
                SR7LinkFunc.SR7IF_CommClose(_deviceId);
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.CAMERA_3D, "SSZN3DCamera", $"DisConnect done. deviceID = {_deviceId}");
                }
                lock (_lock)
                {
                    _connectDeviceList.Remove(_info.IP);
                }
            }
        }

        /// <summary>
        /// Native connection callback: any call while connected is taken as a lost link, whatever
        /// cmd holds. DisConnect frees the handle and map entry, then ConnectionLost is raised.
        /// </summary>
        private void OnConnectFuncCallBack(int dwDeviceId, int cmd)
        {
            if (IsConnected)
            {
                this.DisConnect();
                IsConnected = false;
                OnConnectionLost();
            }
        }

        /// <summary>
        /// True only for SR7IF_OK; every other code, including SR7IF_NORMAL_STOP, counts as a
        /// failure.
        /// </summary>
        private bool IsOK(int ret)
        {
            return ret == (int)SR7IF_ERROR.SR7IF_OK;
        }
        /// <summary>
        /// Returns the number of camera heads: 2 when SR7IF_GetOnlineCameraB returns 0, else 1.
        /// Callers use it to size per-head arrays and to test for camera B.
        /// </summary>
        private int GetCamBOnline()
        {
            var result = SR7LinkFunc.SR7IF_GetOnlineCameraB(_deviceId);
            if (result != 0)
            {
                return 1;
            }
            return 2; // 0 for online & power on
        }
        /// <summary>
        /// SR7IF_OK gives an empty string. A known error gives its text plus the code. An
        /// unknown code gives "Unknown error" plus the code.
        /// </summary>
        public static string GetErrorMessage(int errorCode)
        {
            // Any int can be cast to the enum; values with no named case reach the default branch
            // and keep an empty message.
            SR7IF_ERROR err = (SR7IF_ERROR)errorCode;
            if (err == SR7IF_ERROR.SR7IF_OK)
            {
                return string.Empty;
            }
            string message = string.Empty;
            switch (err)
            {
                case SR7IF_ERROR.SR7IF_NORMAL_STOP://正常的停止激活
                    message = "A normal stop caused by external IO or other causes";//由外部IO或其他原因引起的正常停止
                    break;
                case SR7IF_ERROR.SR7IF_ERROR_NOT_FOUND://未找到项目
                    message = "Item is not found.";
                    break;
                case SR7IF_ERROR.SR7IF_ERROR_COMMAND://命令无法识别
                    message = "Command not recognized.";
                    break;
                case SR7IF_ERROR.SR7IF_ERROR_PARAMETER://无效参数
                    message = "Parameter is invalid.";
                    break;
                case SR7IF_ERROR.SR7IF_ERROR_UNIMPLEMENTED://功能未实现
                    message = "Feature not implemented.";
                    break;
                case SR7IF_ERROR.SR7IF_ERROR_HANDLE://手柄无效
                    message = "Handle is invalid.";
                    break;
                case SR7IF_ERROR.SR7IF_ERROR_MEMORY://记忆不足
                    message = " Out of memory.";
                    break;
                case SR7IF_ERROR.SR7IF_ERROR_TIMEOUT://行动超时
                    message = " Action timed out.";
                    break;
                case SR7IF_ERROR.SR7IF_ERROR_DATABUFFER://缓冲区不够大
                    message = "Buffer not large enough for data.";
                    break;
                case SR7IF_ERROR.SR7IF_ERROR_STREAM://流错误
                    message = "Error in stream.";
                    break;
                case SR7IF_ERROR.SR7IF_ERROR_CLOSED://资源不再可用
                    message = "Resource is no longer avaiable.";
                    break;
                case SR7IF_ERROR.SR7IF_ERROR_VERSION://版本号无效
                    message = "Invalid version number.";
                    break;
                case SR7IF_ERROR.SR7IF_ERROR_ABORT://操作终止
                    message = "Operation aborted.";
                    break;
                case SR7IF_ERROR.SR7IF_ERROR_ALREADY_EXISTS://与现有物品发生冲突
                    message = "Conflicts with existing item.";
                    break;
                case SR7IF_ERROR.SR7IF_ERROR_FRAME_LOSS://弹簧相机的帧损失
                    message = "Loss of frame.";
                    break;
                case SR7IF_ERROR.SR7IF_ERROR_ROLL_DATA_OVERFLOW://持续模式数据溢出
                    message = "Continue mode Data overflow.";
                    break;
                case SR7IF_ERROR.SR7IF_ERROR_ROLL_BUSY://阅读忙
                    message = "Read Busy.";
                    break;
                case SR7IF_ERROR.SR7IF_ERROR_MODE://错误模式
                    message = " Err mode.";
                    break;
                case SR7IF_ERROR.SR7IF_ERROR_CAMERA_NOT_ONLINE://相机不在线
                    message = "Camera not online.";
                    break;
                case SR7IF_ERROR.SR7IF_ERROR://定义一般错误
                    message = "General error.";
                    break;
                default:
                    break;
            }

            // An empty message here means the code matched no case, so the text becomes the
            // unknown-error form.
            if (string.IsNullOrEmpty(message))
            {
                message = $"Unknown error. ErrorCode:{errorCode}";
            }
            else
            {
                message = $"{message},ErrorCode:{errorCode}";
            }

            return message;
        }

        /// <summary>
        /// Reads one profile without a batch run: profData gets Width points and encoderData one
        /// value per camera head. Both arrays are created before the native call, so on failure
        /// they are still returned, zero-filled.
        /// </summary>
        public bool GetProfileData(out int[] profData, out uint[] encoderData)
        {

            var camBOnline = GetCamBOnline();
            encoderData = new uint[camBOnline];

            int w = this.Width;
            profData = new int[w];

            // Pinning keeps the managed arrays from moving while the native call writes through
            // their pointers.
            using (PinnedObject profDataPin = new PinnedObject(profData))
            using (PinnedObject encoderDataPin = new PinnedObject(encoderData))
            {
                // Returns false on a native error after logging it; the outputs then hold zeros.
                int sr7Ret = SR7LinkFunc.SR7IF_GetSingleProfile(((uint)(_deviceId)), profDataPin.Pointer, encoderDataPin.Pointer);
                if (!IsOK(sr7Ret))
                {
                    RunningLog.WriteError(VPModule.CAMERA_3D, "Camera3D", "Sszn", "0x0070001A", $" IP={_info.IP},ID={_deviceId} SR7IF_GetSingleProfile Failed.Ret={GetErrorMessage(sr7Ret)}");
                    return false;
                }
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.CAMERA_3D, "SSZN3DCamera", $"GetProfileData done. deviceID = {_deviceId}");
                }

                return true;
            }
        }

        /// <summary>
        /// Runs one batch scan of height profiles and returns it as a ZMapData. height must be
        /// positive and becomes the device BATCH_POINT. Every failure after the start stops
        /// measurement and returns a failed result with the device's error text.
        /// </summary>
        public IOperationResult<IZMapData> ReadZMap(int height, int timeout = 20000)
        {
            if (height <= 0)
            {
                return new OperationResult<IZMapData>($"Height is less or equal to 0,Height={height}");
            }

            // Reading BatchPoint queries the device, so the setting is written only when the count
            // differs, e.g. two scans of 1000 write it once.
            if (height != BatchPoint)
            {
                BatchPoint = height;
            }
            double timeNow = CpuClock.Current;
            bool trigger = this.IOTrigger;
            int sr7Ret = 0;
            // IOTrigger chooses an external IO start on group 0; otherwise the device starts
            // measuring at once. Both calls get the same timeout.
            if (this.IOTrigger) //IOTrigger
            {
                sr7Ret = SR7LinkFunc.SR7IF_StartIOTriggerMeasure(_deviceId, timeout, GROUP_0);
            }
            else
            {
                sr7Ret = SR7LinkFunc.SR7IF_StartMeasure(_deviceId, timeout);
            }
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.CAMERA_3D, "SsznCamera3D", $"IP={_info.IP} SR7IF_StartMeasure TimeUsed={(CpuClock.Current - timeNow) * 1000} ms");
            }
            if (!IsOK(sr7Ret))
            {
                RunningLog.WriteError(VPModule.CAMERA_3D, "Camera3D", "Sszn", "0x00700017", $" IP={_info.IP} SR7IF_StartMeasure Failed,IOTrigger={trigger} TimeUsed={(CpuClock.Current - timeNow) * 1000} ms.Ret={GetErrorMessage(sr7Ret)}");
                return new OperationResult<IZMapData>("StartMeasure Failed.Ret=" + GetErrorMessage(sr7Ret));
            }
            // BeginSampling is raised only after a successful start; the branches that follow
            // raise EndSampling on all paths except the SR7IF_ERROR_MODE failure.
            OnLaserStatusChanged(Camera3DLaserStatusEnum.BeginSampling);

            // ReceiveData must succeed before any profile or intensity data is copied out.
            sr7Ret = SR7LinkFunc.SR7IF_ReceiveData(_deviceId, IntPtr.Zero);
            if (sr7Ret == (int)SR7IF_ERROR.SR7IF_ERROR_MODE)
            {
                SR7LinkFunc.SR7IF_StopMeasure(_deviceId);
                RunningLog.WriteError(VPModule.CAMERA_3D, "Camera3D", "Sszn", "0x00700017", $" IP={_info.IP} SR7IF_ReceiveData Failed.Ret=" + GetErrorMessage(sr7Ret));
                return new OperationResult<IZMapData>("ReceiveData Failed.Ret=" + GetErrorMessage(sr7Ret));
            }
            else if (!IsOK(sr7Ret))
            {
                SR7LinkFunc.SR7IF_StopMeasure(_deviceId);
                OnLaserStatusChanged(Camera3DLaserStatusEnum.EndSampling);
                RunningLog.WriteError(VPModule.CAMERA_3D, "Camera3D", "Sszn", "0x00700017", $" IP={_info.IP} SR7IF_ReceiveData Failed.Ret=" + GetErrorMessage(sr7Ret));
                return new OperationResult<IZMapData>("ReceiveData Failed.Ret=" + GetErrorMessage(sr7Ret));
            }
            ReadResult readResult = ReadResult.OK;

            // Height (profiles in the batch) and Width (points per profile) are read from the
            // device here, and every buffer is sized from their product, e.g. 1000 profiles of
            // 3200 points give 3,200,000 entries.
            var h = this.Height;
            var w = this.Width;
            int count = h * w;
            int[] rawZMapData = new int[count];
            byte[] intensityData = new byte[count];

            timeNow = CpuClock.Current;
            using (PinnedObject heightDataPin = new PinnedObject(rawZMapData))
            {
                sr7Ret = SR7LinkFunc.SR7IF_GetProfileData(_deviceId, IntPtr.Zero, heightDataPin.Pointer);


                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.CAMERA_3D, "SsznCamera3D", $"IP={_info.IP} SR7IF_GetProfileData 获取高度数据 TimeUsed={(CpuClock.Current - timeNow) * 1000} ms");
                }
                // On a height read error the buffer is filled with the no-data marker, and the
                // check below ends the scan with a failed result.
                if (!IsOK(sr7Ret))
                {
                    for (int i = 0; i < count; i++)
                    {
                        rawZMapData[i] = NullDataValue;
                    }
                    RunningLog.WriteError(VPModule.CAMERA_3D, "Camera3D", "Sszn", "0x00700017", $" IP={_info.IP} SR7IF_GetProfileData Failed.TimeUsed={(CpuClock.Current - timeNow) * 1000} ms.Ret={GetErrorMessage(sr7Ret)}");
                    readResult = ReadResult.ErrorHeightData;
                }
            }

            if (readResult != ReadResult.OK)
            {
                SR7LinkFunc.SR7IF_StopMeasure(_deviceId);
                OnLaserStatusChanged(Camera3DLaserStatusEnum.EndSampling);
                return new OperationResult<IZMapData>("GetProfileData 获取高度数据 Failed.Ret=" + GetErrorMessage(sr7Ret));
            }
            bool hasIntensityData = false;
            // Brightness is fetched only when the cached image type and the device's own
            // BATCH_OUTPUT both say Height_Intensity. If the device disagrees, a warning is logged and only
            // heights are returned.
            if (ImageType == SsznImageTypeEnum.Height_Intensity)
            {
                bool ret = GetParam(SR7IF_SETTING_ITEM.BATCH_OUTPUT, out int p);
                if (ret && p == (int)SsznImageTypeEnum.Height_Intensity)
                {
                    timeNow = CpuClock.Current;
                    using (PinnedObject intensityDataPin = new PinnedObject(intensityData))
                    {
                        sr7Ret = SR7LinkFunc.SR7IF_GetIntensityData(_deviceId, IntPtr.Zero, intensityDataPin.Pointer);

                        if (InstanceLogBase.IsDebugEnable)
                        {
                            RunningLog.WriteDebug(VPModule.CAMERA_3D, "SsznCamera3D", $"IP={_info.IP} SR7IF_GetProfileData 获取亮度数据 TimeUsed={(CpuClock.Current - timeNow) * 1000} ms");
                        }
                        if (!IsOK(sr7Ret))
                        {
                            for (int i = 0; i < intensityData.Length; i++)
                            {
                                intensityData[i] = byte.MaxValue;
                            }
                            RunningLog.WriteError(VPModule.CAMERA_3D, "Camera3D", "Sszn", "0x00700017", $" IP={_info.IP} SR7IF_GetIntensityData Failed.TimeUsed={(CpuClock.Current - timeNow) * 1000} ms.Ret={GetErrorMessage(sr7Ret)}");
                        }
                        else
                        {
                            hasIntensityData = true;
                        }
                    }
                }
                else if (InstanceLogBase.IsWarningEnable)
                {
                    RunningLog.WriteWarning(VPModule.CAMERA_3D, "SsznCamera3D", $"IP={_info.IP} can not get intensityData 获取亮度数据 GetParam BATCH_OUTPUT Value={p}");
                }
            }
            // Measurement is stopped before conversion so the device is idle while the CPU
            // rescales the data.
            SR7LinkFunc.SR7IF_StopMeasure(_deviceId);
            OnLaserStatusChanged(Camera3DLaserStatusEnum.EndSampling);

            timeNow = CpuClock.Current;
            double physicalRange;
            // physicalRange is the height step per 16-bit level and becomes ZResolution below.
            ushort[] heightArray = ConvertZMapData(rawZMapData, MaxHeight, MinHeight, out physicalRange);
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.CAMERA_3D, "SsznCamera3D", $"IP={_info.IP} HeightData ConvertZMapData TimeUsed={(CpuClock.Current - timeNow) * 1000} ms");
            }

            // Height and Width are queried again here rather than taken from h and w above.
            ZMapData zMapData = new ZMapData()
            {
                Data = heightArray,
                DataHeight = this.Height,
                DataWidth = this.Width,
                XResolution = (float)this.XInterval,
                ZResolution = (float)physicalRange,
            };

            // Each brightness byte is widened to ushort with the same value, so intensity stays in
            // 0 to 255.
            if (hasIntensityData)
            {
                timeNow = CpuClock.Current;
                ushort[] intensityArray = new ushort[intensityData.Length];
                for (int i = 0; i < intensityData.Length; i++)
                {
                    intensityArray[i] = intensityData[i];
                }
                zMapData.Intensity = intensityArray;
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.CAMERA_3D, "SsznCamera3D", $"IP={_info.IP} IntensityData ConvertTo ushort TimeUsed={(CpuClock.Current - timeNow) * 1000} ms");
                }
            }
            return OperationResult.CreateSuccessResult<IZMapData>(zMapData);
        }
        /// <summary>
        /// Convert to ushort[]
        /// </summary>
        /// <param name="data"></param>
        /// <param name="maxHeight">单位是 米</param>
        /// <param name="minHeight">单位是 米</param>
        /// <param name="heightRange">可测量的Z距离。单位是 米</param>
        /// <returns></returns>
        public static ushort[] ConvertZMapData(int[] data, double maxHeight, double minHeight, out double heightRange)
        {
            ushort[] result = new ushort[data.Length];
            int max = (int)(maxHeight * 100000d);
            int min = (int)(minHeight * 100000d);
            int heightWidth = max - min;
            float factor = 65534f / heightWidth;

            // Each index writes only its own slot of result, so the loop can run on several
            // threads without locking.
            Parallel.For(0, data.Length, (i) =>
            {
                if (data[i] <= NullDataValue)
                {
                    result[i] = 0;
                }
                else if (data[i] > max)
                {
                    result[i] = UInt16.MaxValue;
                }
                else
                {
                    result[i] = (ushort)Math.Max(1f, Math.Min(UInt16.MaxValue, (data[i] - min) * factor + 1));
                }
            });
            // The span is divided by 65534 because levels 1 to 65535 cover it, with 0 kept for no
            // data.
            heightRange = heightWidth / 100000d / 65534d;
            return result;
        }

        /// <summary>
        /// Raised from ReadZMap around each scan; handlers run on the calling thread.
        /// </summary>
        protected virtual void OnLaserStatusChanged(Camera3DLaserStatusEnum status)
        {
            LaserStatusChanged?.Invoke(this, new Camera3DLaserStatusChangedEventArgs(status));
        }

        /// <summary>
        /// Nothing in this class raises DataArrived; this helper is the hook for it.
        /// </summary>
        protected virtual void OnDataArrived(ICamera3DDataArrivedEventArgs e)
        {
            DataArrived?.Invoke(this, e);
        }
        /// <summary>
        /// Called only from the native connection callback, after DisConnect has run.
        /// </summary>
        protected virtual void OnConnectionLost()
        {
            ConnectionLost?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Points per profile, read from the device on each access, so it reflects the current
        /// device settings.
        /// </summary>
        public int Width
        {
            get
            {
                return SR7LinkFunc.SR7IF_ProfileDataWidth(_deviceId, IntPtr.Zero);
            }
        }

        /// <summary>
        /// Profiles in the current batch, read from the device on each access.
        /// </summary>
        public int Height
        {
            get
            {
                return SR7LinkFunc.SR7IF_ProfilePointSetCount(_deviceId, IntPtr.Zero);
            }
        }

        /// <summary>
        /// Spacing between points along a profile as reported by the device; ReadZMap passes it as
        /// XResolution.
        /// </summary>
        public double XInterval
        {
            get
            {
                return SR7LinkFunc.SR7IF_ProfileData_XPitch(_deviceId, IntPtr.Zero);
            }
        }

        public bool IsCamBOnline
        {
            get
            {
                return GetCamBOnline() > 1;
            }
        }

        /// <summary>
        /// 【1,64】
        /// </summary>
        public int ProgramNo
        {
            // The device numbers programs from 0 and the property from 1. A failed read keeps the
            // cached number, so a device on program 5 reads as 6.
            get
            {
                int programNo = 0;
                var ret = SR7LinkFunc.SR7IF_GetActivityProgramNo(_deviceId, ref programNo);
                if (IsOK(ret))
                {
                    _programNo = programNo;
                }
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.CAMERA_3D, "SsznCamera3D", $"Get ProgramNo={_programNo}");
                }
                return _programNo + 1;
            }
            set
            {
                // Clamps to 1..64, then shifts to the device's 0..63, e.g. 70 sends 63 and 0 sends
                // 0.
                int programNo = Math.Max(1, Math.Min(64, value)) - 1;
                var ret = SR7LinkFunc.SR7IF_SwitchProgram(_deviceId, programNo);
                if (!IsOK(ret))
                {
                    RunningLog.WriteWarning(VPModule.CAMERA_3D, "Set ProgramNo", $"[Camera3D][Sszn] SR7IF_SwitchProgram Failed.Ret={GetErrorMessage(ret)}. OldValue={_programNo},NewValue={programNo},OriValue={value}");
                }
                else
                {
                    _programNo = programNo;
                }
                // Batch mode is switched on after each program change, whether or not the switch
                // worked.
                TrySetBooleanValue(ref _isBatchProcessing, SR7IF_SETTING_ITEM.BATCH_ON_OFF, true);
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.CAMERA_3D, "SsznCamera3D", $"Set ProgramNo={_programNo}");
                }
            }
        }

        /// <summary>
        /// Local flag only, with no device call; ReadZMap uses it to choose between an IO-triggered
        /// start and an immediate start.
        /// </summary>
        public bool IOTrigger { get; set; }

        /// <summary>
        /// 【0,1,2】0是相机采样，1是脉冲信号采样，2是IO触发采样，
        /// </summary>
        public SsznTriggerModeEnum IOTriggerMode
        {
            get
            {
                // Starts from the cache so that a failed read returns the last known mode.
                int trig = (int)_triggerMode;
                TryGetIntValue(SR7IF_SETTING_ITEM.TRIG_MODE, ref trig);
                _triggerMode = (SsznTriggerModeEnum)trig;
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.CAMERA_3D, "SsznCamera3D", $"Get IOTriggerMode={_triggerMode}");
                }
                return _triggerMode;
            }
            set
            {
                // The cache takes the new mode only when SetParam reports success; otherwise it
                // keeps the old value.
                int trig = (int)_triggerMode;
                TrySetIntValue(ref trig, SR7IF_SETTING_ITEM.TRIG_MODE, (int)value);
                _triggerMode = (SsznTriggerModeEnum)trig;
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.CAMERA_3D, "SsznCamera3D", $"Set IOTriggerMode={_triggerMode}");
                }
            }
        }

        public EncoderTypeEnum EncoderType
        {
            get
            {
                // Same read-through-cache pattern as IOTriggerMode: a failed read returns the last
                // known type.
                int encoderType = (int)_encoderType;
                TryGetIntValue(SR7IF_SETTING_ITEM.ENCODER_TYPE, ref encoderType);
                _encoderType = (EncoderTypeEnum)encoderType;
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.CAMERA_3D, "SsznCamera3D", $"Get EncoderType={_encoderType}");
                }
                return _encoderType;
            }
            set
            {
                int encoderType = (int)_encoderType;
                TrySetIntValue(ref encoderType, SR7IF_SETTING_ITEM.ENCODER_TYPE, (int)value);
                _encoderType = (EncoderTypeEnum)encoderType;
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.CAMERA_3D, "SsznCamera3D", $"Set EncoderType={_encoderType}");
                }
            }
        }

        /// <summary>
        /// 是否启用批处理
        /// </summary>
        public bool IsBatchProcessing
        {
            // Device value 0 means off and any nonzero value means on; a failed read returns the
            // cached flag.
            get
            {
                TryGetParamBooleanValue(SR7IF_SETTING_ITEM.BATCH_ON_OFF, ref _isBatchProcessing);
                return _isBatchProcessing;
            }
            set
            {
                TrySetBooleanValue(ref _isBatchProcessing, SR7IF_SETTING_ITEM.BATCH_ON_OFF, value);
            }
        }

        public int RefiningPoints
        {
            // Read and write straight through to REFINING_POINTS, a 2-byte device setting.
            get
            {
                TryGetIntValue(SR7IF_SETTING_ITEM.REFINING_POINTS, ref _refiningPoints);
                return _refiningPoints;
            }
            set
            {
                TrySetIntValue(ref _refiningPoints, SR7IF_SETTING_ITEM.REFINING_POINTS, value);
            }
        }

        public int BatchPoint
        {
            // 2-byte device setting, so only values up to 65535 carry through the byte conversion;
            // ReadZMap writes it to set the scan length.
            get
            {
                TryGetIntValue(SR7IF_SETTING_ITEM.BATCH_POINT, ref _batchPoint);
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.CAMERA_3D, "SsznCamera3D", $"Get BatchPoint={_batchPoint}");
                }
                return _batchPoint;
            }
            set
            {
                TrySetIntValue(ref _batchPoint, SR7IF_SETTING_ITEM.BATCH_POINT, value);
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.CAMERA_3D, "SsznCamera3D", $"Set BatchPoint={_batchPoint}");
                }
            }
        }
        /// <summary>
        /// 曝光值（粗调值）
        /// </summary>
        public double Exposure
        {
            get
            {
                // The device stores an index into SsznExposureEnum, so the double result is always
                // a whole number.
                TryGetIntValue(SR7IF_SETTING_ITEM.EXP_TIME, ref _exposure);
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.CAMERA_3D, "SsznCamera3D", $"Set Exposure={_exposure}");
                }
                return _exposure;
            }
            set
            {
                // Clamps to a valid index of SsznExposureEnum and drops any fraction, e.g. with 10
                // names, 12.7 becomes 9 and -1 becomes 0.
                int exposure = (int)Math.Max(0, Math.Min(Enum.GetNames(typeof(SsznExposureEnum)).Length - 1, value));
                TrySetIntValue(ref _exposure, SR7IF_SETTING_ITEM.EXP_TIME, exposure);
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.CAMERA_3D, "SsznCamera3D", $"Set Exposure={_exposure}");
                }
            }
        }

        /// <summary>
        /// Enum view of Exposure; each access performs one device read or write through that
        /// property.
        /// </summary>
        public SsznExposureEnum SsznExposure
        {
            get
            {
                return (SsznExposureEnum)((int)Exposure);
            }
            set
            {
                this.Exposure = (int)value;
            }
        }

        public double SamplingCycle
        {
            get
            {
                // 4-byte setting; _sampleCycle holds 100 until a read or write succeeds.
                TryGetIntValue(SR7IF_SETTING_ITEM.SAMPLED_CYCLE, ref _sampleCycle);
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.CAMERA_3D, "SsznCamera3D", $"Get SamplingCycle={_sampleCycle}");
                }
                return _sampleCycle;
            }
            set
            {
                // Clamps to 10..67000 and drops the fraction, e.g. 5 becomes 10 and 70000.9
                // becomes 67000.
                int clampedCycle = (int)Math.Max(10, Math.Min(67000, value));
                TrySetIntValue(ref _sampleCycle, SR7IF_SETTING_ITEM.SAMPLED_CYCLE, clampedCycle);
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.CAMERA_3D, "SsznCamera3D", $"Set SamplingCycle={_sampleCycle}");
                }
            }
        }

        /// <summary>
        /// Int view of IOTriggerMode; an int outside the enum is cast and sent to the device
        /// unchanged.
        /// </summary>
        public int TriggerMode
        {
            get
            {
                return (int)IOTriggerMode;
            }
            set
            {
                IOTriggerMode = (SsznTriggerModeEnum)value;
            }
        }

        private int _sampleCycle = 100;

        /// <summary>
        /// Picks whether a batch carries heights only or heights plus brightness; ReadZMap reads it
        /// to decide whether to fetch intensity.
        /// </summary>
        public SsznImageTypeEnum ImageType
        {
            get
            {
                int imageType = (int)_imageType;
                TryGetIntValue(SR7IF_SETTING_ITEM.BATCH_OUTPUT, ref imageType);
                _imageType = (SsznImageTypeEnum)imageType;
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.CAMERA_3D, "SsznCamera3D", $"Set ImageType={_imageType}");
                }
                return _imageType;
            }
            set
            {
                int imageType = (int)_imageType;
                // The cache changes only when the write succeeds, so a failed write leaves the old
                // type.
                if (TrySetIntValue(ref imageType, SR7IF_SETTING_ITEM.BATCH_OUTPUT, (int)value))
                {
                    _imageType = (SsznImageTypeEnum)imageType;
                }
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.CAMERA_3D, "SsznCamera3D", $"Set ImageType={_imageType}");
                }
            }
        }

        /// <summary>
        /// Writes to laser A (LASER_0) in the current working setup (configNum -1).
        /// </summary>
        public bool SetParam(SR7IF_SETTING_ITEM ctrlParamItem, int paramValue)
        {
            return SetParam(LASER_0, -1, ctrlParamItem, paramValue);
        }

        /// <summary>
        /// 设置3D相机参数迭代
        /// </summary>
        /// <param name="iAB">0:表示激光A面 1:表示激光B面</param>
        /// <param name="configNum">0:目前工作配置 1-64:（eg.	1）Config #0-15</param>
        /// <param name="ctrlParamItem">控制参数，详见文档</param>
        /// <param name="paramValue">值</param>
        /// <returns></returns>
        private bool SetParam(int iAB, int configNum, SR7IF_SETTING_ITEM ctrlParamItem, int paramValue)
        {
            double timeNow = CpuClock.Current;
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.CAMERA_3D, "SsznCamera3D", $"IP={_info.IP} SetParam iAB={iAB} configNum={configNum} ctrlParamItem={ctrlParamItem} ctrlInt={(int)ctrlParamItem} paramValue={paramValue}");
            }
            try
            {
                int ctrlCmdItem = 2; // 写入ROM并同步
                int category;
                int item;
                // The first sub-item picks the laser face; the other three are always 0.
                int[] subItem = new int[4] { iAB, 0, 0, 0 };
                int dataSize;
                if (!TransCategory(ctrlParamItem, out category, out item, out dataSize))
                {
                    if (InstanceLogBase.IsWarningEnable)
                    {
                        RunningLog.WriteWarning(VPModule.CAMERA_3D, "SsznCamera3D", $"IP={_info.IP} TransCategory {ctrlParamItem} Err.");
                    }
                    return false;
                }
                // The value is cut to the setting's byte size, e.g. 300 written to a 1-byte
                // setting arrives as 44.
                byte[] data = TransIntToByte(paramValue, dataSize);
                using (PinnedObject pin = new PinnedObject(data))
                {
                    int sr7Ret;
                    // -1 passes through as the working setup; a stored config n is sent as 0x000F
                    // + n, e.g. 1 becomes 0x10.
                    if (configNum == -1)
                    {
                        sr7Ret = SR7LinkFunc.SR7IF_SetSetting((uint)_deviceId, ctrlCmdItem, configNum, category, item, subItem, pin.Pointer, dataSize);
                    }
                    else
                    {
                        sr7Ret = SR7LinkFunc.SR7IF_SetSetting((uint)_deviceId, ctrlCmdItem, 0x000F + configNum, category, item, subItem, pin.Pointer, dataSize);
                    }
                    if (!IsOK(sr7Ret))
                    {
                        if (InstanceLogBase.IsWarningEnable)
                        {
                            RunningLog.WriteWarning(VPModule.CAMERA_3D, "SsznCamera3D", $"IP={_info.IP} SR7IF_SetSetting Item={ctrlParamItem} Value={paramValue} Failed.Ret={GetErrorMessage(sr7Ret)}");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                RunningLog.WriteError(VPModule.CAMERA_3D, "Camera3D", "Sszn", "0x00700017", $" IP={_info.IP} SR7IF_SetSetting Item={ctrlParamItem} Value={paramValue} Error.Ex:{ex}");
                return false;
            }
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.CAMERA_3D, "SsznCamera3D", $"IP={_info.IP} SetParam iAB={iAB} configNum={configNum} ctrlParamItem={ctrlParamItem} ctrlInt={(int)ctrlParamItem} paramValue={paramValue} TimeUsed={(CpuClock.Current - timeNow) * 1000} ms");
            }
            return true;
        }

        /// <summary>
        /// The ref value changes only on success, which keeps the cached fields of the properties
        /// at their last good value.
        /// </summary>
        private bool TryGetIntValue(SR7IF_SETTING_ITEM ctrlParamItem, ref int paramValue)
        {
            if (GetParam(ctrlParamItem, out int parsedParamValue))
            {
                paramValue = parsedParamValue;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Sets the cache to the requested value whenever SetParam returns true.
        /// </summary>
        private bool TrySetIntValue(ref int oldValue, SR7IF_SETTING_ITEM ctrlParamItem, int value)
        {
            if (SetParam(ctrlParamItem, value))
            {
                oldValue = value;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Sends 1 for true and 0 for false, and updates the cache on success.
        /// </summary>
        private bool TrySetBooleanValue(ref bool oldValue, SR7IF_SETTING_ITEM ctrlParamItem, bool value)
        {
            if (SetParam(ctrlParamItem, (value ? 1 : 0)))
            {
                oldValue = value;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Device value 0 becomes false and any other value true.
        /// </summary>
        private bool TryGetParamBooleanValue(SR7IF_SETTING_ITEM ctrlParamItem, ref bool paramValue)
        {
            if (GetParam(ctrlParamItem, out int parsedParamValue))
            {
                paramValue = parsedParamValue != 0;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reads laser A in the current working setup.
        /// </summary>
        private bool GetParam(SR7IF_SETTING_ITEM ctrlParamItem, out int paramValue)
        {
            return GetParam(LASER_0, -1, ctrlParamItem, out paramValue);
        }
        /// <summary>
        /// Settings up to 0x3000 are read from the device; 0x3001 to 0x4000 are computed here;
        /// anything above returns false with paramValue 0.
        /// </summary>
        private bool GetParam(int iAB, int configNum, SR7IF_SETTING_ITEM ctrlParamItem, out int paramValue)
        {
            double timeNow = CpuClock.Current;
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.CAMERA_3D, "SsznCamera3D", $"IP={_info.IP} GetParam iAB={iAB} configNum={configNum} ctrlParamItem={ctrlParamItem} ctrlInt={(int)ctrlParamItem}");
            }
            int ctrlInt = (int)ctrlParamItem;
            paramValue = 0;
            try
            {
                // Device settings are read into a buffer of the mapped size and decoded as a
                // little-endian integer.
                if (ctrlInt <= 0x3000)
                {
                    int category;
                    int item;
                    int[] subItem = new int[4] { iAB, 0, 0, 0 };
                    int dataSize;
                    if (!TransCategory(ctrlParamItem, out category, out item, out dataSize))
                    {
                        if (InstanceLogBase.IsWarningEnable)
                        {
                            RunningLog.WriteWarning(VPModule.CAMERA_3D, "SsznCamera3D", $"IP={_info.IP} TransCategory {ctrlParamItem} Err.");
                        }
                        return false;
                    }
                    byte[] data = new byte[dataSize];
                    using (PinnedObject pin = new PinnedObject(data))
                    {
                        int sr7Ret;

                        if (configNum == -1)
                        {
                            sr7Ret = SR7LinkFunc.SR7IF_GetSetting((uint)_deviceId, configNum, category, item, subItem, pin.Pointer, dataSize);
                        }
                        else
                        {
                            sr7Ret = SR7LinkFunc.SR7IF_GetSetting((uint)_deviceId, 0x000F + configNum, category, item, subItem, pin.Pointer, dataSize);
                        }

                        // paramValue stays 0 on a failed read, and callers keep their cached value
                        // because false is returned.
                        if (!IsOK(sr7Ret))
                        {
                            RunningLog.WriteError(VPModule.CAMERA_3D, "Camera3D", "Sszn", "0x00700017", $" IP={_info.IP} SR7IF_GetSetting Item={ctrlParamItem} Failed.Ret={GetErrorMessage(sr7Ret)}");
                            return false;
                        }
                        paramValue = TransByteToInt(data, dataSize);
                        if (InstanceLogBase.IsDebugEnable)
                        {
                            RunningLog.WriteDebug(VPModule.CAMERA_3D, "SsznCamera3D", $"IP={_info.IP} GetParam iAB={iAB} configNum={configNum} ctrlParamItem={ctrlParamItem} ctrlInt={(int)ctrlParamItem} ParamValue={paramValue} Timeused={(CpuClock.Current - timeNow) * 1000} ms");
                        }
                        return true;
                    }
                }
                else if (ctrlInt <= 0x4000 && ctrlInt > 0x3000)
                {
                    // X_PIXEL is computed rather than read: total profile width divided by the
                    // number of heads, e.g. 6400 points with camera B online gives 3200.
                    // TransCategory rejects it, so it has to be handled here.
                    if (ctrlParamItem == SR7IF_SETTING_ITEM.X_PIXEL)
                    {
                        var camBOnline = SR7LinkFunc.SR7IF_GetOnlineCameraB(_deviceId) == 0 ? 2 : 1;
                        paramValue = SR7LinkFunc.SR7IF_ProfileDataWidth(_deviceId, IntPtr.Zero) / camBOnline;
                        return true;
                    }
                    return false;
                }
            }
            catch (Exception ex)
            {
                RunningLog.WriteError(VPModule.CAMERA_3D, "Camera3D", "Sszn", "0x00700017", $" IP={_info.IP} SR7IF_GetSetting Item={ctrlParamItem} Error.Ex:{ex}");
                return false;
            }
            return false;
        }

        /// <summary>
        /// Splits a setting enum into category (high byte) and item (low byte), e.g. 0x0105 gives
        /// category 1 and item 5. It also looks up the byte size the device expects, and returns
        /// false for X_PIXEL and any unmapped item.
        /// </summary>
        private bool TransCategory(SR7IF_SETTING_ITEM ctrlParamItem, out int category, out int item, out int dataSize)
        {
            int ctrlInt = (int)ctrlParamItem;
            category = ctrlInt / 0x100;
            item = ctrlInt % 0x100;
            dataSize = 1;
            switch (ctrlParamItem)
            {
                case SR7IF_SETTING_ITEM.TRIG_MODE://1触发模式1
                    dataSize = 1;
                    break;
                case SR7IF_SETTING_ITEM.SAMPLED_CYCLE://2采样周期
                    dataSize = 4;
                    break;
                case SR7IF_SETTING_ITEM.BATCH_ON_OFF://3批处理开启关闭
                    dataSize = 1;
                    break;
                case SR7IF_SETTING_ITEM.ENCODER_INPUTMODE://4编码器输入模式
                    dataSize = 1;
                    break;
                case SR7IF_SETTING_ITEM.REFINING_POINTS://5细化点
                    dataSize = 2;
                    break;
                case SR7IF_SETTING_ITEM.BATCH_POINT://6批处理点
                    dataSize = 2;
                    break;
                case SR7IF_SETTING_ITEM.ENCODER_TYPE://7编码器类型
                    dataSize = 1;
                    break;
                case SR7IF_SETTING_ITEM.CYCLICAL_PATTERN://8循环型
                    dataSize = 1;
                    break;
                case SR7IF_SETTING_ITEM.DISTANCE_3DSHOW://9
                    dataSize = 4;
                    break;
                case SR7IF_SETTING_ITEM.BATCH_OUTPUT://10批输出
                    dataSize = 1;
                    break;
                case SR7IF_SETTING_ITEM.Z_MEASURING_RANGE://11 Z测量范围
                    dataSize = 1;
                    break;
                case SR7IF_SETTING_ITEM.Binning://12装箱 
                    dataSize = 1;
                    break;
                case SR7IF_SETTING_ITEM.OFFSET_HEIGHT_Z://unit e-5
                    dataSize = 2;
                    break;
                case SR7IF_SETTING_ITEM.HEIGHT_Z://unit e-5
                    dataSize = 4;
                    break;
                case SR7IF_SETTING_ITEM.SENSITIVITY:
                    dataSize = 1;
                    break;
                case SR7IF_SETTING_ITEM.EXP_TIME:
                    dataSize = 1;
                    break;
                case SR7IF_SETTING_ITEM.LIGHT_CONTROL:
                    dataSize = 1;
                    break;
                case SR7IF_SETTING_ITEM.LIGHT_MAX:
                    dataSize = 1;
                    break;
                case SR7IF_SETTING_ITEM.LIGHT_MIN:
                    dataSize = 1;
                    break;
                case SR7IF_SETTING_ITEM.COUNT_INVALIDDATA_INTERPOLATE_POINT:
                    dataSize = 4;
                    break;
                case SR7IF_SETTING_ITEM.PEAK_SENSITIVITY:
                    dataSize = 1;
                    break;
                case SR7IF_SETTING_ITEM.PEAK_SELECT:
                    dataSize = 1;
                    break;
                case SR7IF_SETTING_ITEM.X_SAMPLING:
                    dataSize = 1;
                    break;
                case SR7IF_SETTING_ITEM.FILTER_X_MEDIAN:
                    dataSize = 1;
                    break;
                case SR7IF_SETTING_ITEM.FILTER_Y_MEDIAN:
                    dataSize = 1;
                    break;
                case SR7IF_SETTING_ITEM.FILTER_X_SMOOTH:
                    dataSize = 1;
                    break;
                case SR7IF_SETTING_ITEM.FILTER_Y_SMOOTH:
                    dataSize = 2;
                    break;
                case SR7IF_SETTING_ITEM.CHANGE_3D_25D:
                    dataSize = 1;
                    break;
                case SR7IF_SETTING_ITEM.X_PIXEL:
                    item = 0;
                    dataSize = 1;
                    return false;
                default:
                    item = 0;
                    dataSize = 1;
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Little-endian encoding: byte i holds bits 8i to 8i+7, e.g. 300 with size 2 gives [0x2C,
        /// 0x01].
        /// </summary>
        private static byte[] TransIntToByte(int intValue, int size)
        {
            byte[] byteValue = new byte[size];
            for (int i = 0; i < size; i++)
            {
                byteValue[i] = (byte)(intValue >> (i * 8) & 0xFF);
            }
            return byteValue;
        }
        /// <summary>
        /// Inverse of TransIntToByte. Reads at most 4 bytes and never past the array end, taking
        /// the highest byte first, e.g. [0x2C, 0x01] gives 300. 1- and 2-byte values are not
        /// sign-extended, so 0xFF reads as 255.
        /// </summary>
        private static int TransByteToInt(byte[] byteValue, int size)
        {
            int result = 0;
            size = Math.Min(byteValue.Length, Math.Min(size, 4));
            for (int i = 0; i < size; i++)
            {
                result <<= 8;
                result |= byteValue[size - 1 - i];
            }
            return result;
        }

    }
}
