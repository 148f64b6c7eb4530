/*
 * Drives a 3D laser profile sensor through the LJFunc native library: it opens the Ethernet link,
 * reads and writes per-program settings, and captures one batch of height data as a Z-map. Connect
 * opens the link, falling back to the other library type when opening or reading the model fails,
 * then sorts the model into a laser type and loads the current settings through LoadParam.
 * ReadZMap prepares high-speed communication and starts measurement, then blocks on a
 * ManualResetEvent. MyCallbackFunc is called by the library, copies the first non-empty batch into
 * _heightData and _instensityData, raises _imageAvailable and sets the event. Settings go through
 * SetParam and GetParam, which split a setting enum into category, item and a little-endian byte
 * buffer.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using DALMELIO.Core;
using DALMELIO.Core.DataManager.Memory;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
using DALMELIO.Core.Times;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Log;

namespace DALMELIO.Services.Zalnovio.Device.Camera3D.Keyence
{
    public class Keyence3DDevice : IVPCamera3DDevice
    {
        public event EventHandler ConnectionLost;
        public event EventHandler<Camera3DLaserStatusChangedEventArgs> LaserStatusChanged;
        public event EventHandler<ICamera3DDataArrivedEventArgs> DataArrived;

        /// <summary>
        /// Laser family taken from the model string in Connect; kept apart from LJFunc.LJType,
        /// which selects the library API, and used to pick the exposure and sampling tables and the
        /// exposure setting item.
        /// </summary>
        private enum KeyenceLaserModelType
        {
            LJ_X,
            LJ_V,
            LJ_V_B,
            LJ_S
        }

        /// <summary>
        /// Used to trim the zero padding from the fixed-size ASCII buffers filled by the library.
        /// </summary>
        private const char NullChar = '\0';

        private readonly Keyence3DDeviceInfo _info;
        public bool IsConnected { get; private set; }

        /// <summary>
        /// Starts true and is cleared in Connect only for the three model strings listed there; the
        /// Exposure setter reads it.
        /// </summary>
        private bool _isSupport4800us = true;
        private int _deviceId;
        private string _strModel;
        private string _version;
        private LJX8IF_ETHERNET_CONFIG _ethernetConfig;
        /// <summary>
        /// Handshake flag between MyCallbackFunc and ReadZMap: 0 means no batch has been stored
        /// yet, 1 means one has and later callbacks are ignored. ReadZMap sets it back to 0 before
        /// each start.
        /// </summary>
        private int _imageAvailable;
        private int _lastImageSizeHeight;
        /// <summary>
        /// Serial numbers from GetSerialNumber; they stay empty when the library call fails.
        /// </summary>
        private string _controllerSerialNo;
        private string _headerSerialNo;
        private int _useExternalBatchStart;
        /// <summary>
        /// Replaced with a fresh array on each accepted callback, so a ZMapData built from it keeps
        /// its own buffer.
        /// </summary>
        private ushort[] _heightData;
        private ushort[] _instensityData;
        /// <summary>
        /// Holding the delegate in a field keeps it reachable for as long as the instance lives,
        /// since the native side keeps the function pointer after
        /// InitializeHighSpeedDataCommunicationSimpleArray.
        /// </summary>
        private HighSpeedDataCallBackForSimpleArray _highSpeedCallBack;

        private int _batchPoint;
        private int _exposure;
        private int _sampleCycle;
        private int _triggerMode;
        /// <summary>
        /// -1 means the active program has not been read yet; the ProgramNo getter fills it on
        /// first use.
        /// </summary>
        private int _programNo = -1;
        private bool _isBatchProcessing;
        private KeyenceLaserModelType _laserModelType;

        /// <summary>
        /// Starts unsignaled, is reset at the start of ReadZMap and is set in the callback's
        /// finally block, so ReadZMap wakes after each stored batch and after each failed copy.
        /// </summary>
        private readonly ManualResetEvent _waitDataEvent = new ManualResetEvent(false);

        public Keyence3DDevice(Keyence3DDeviceInfo info)
        {
            _info = info;
            _deviceId = info.DeviceId;
            // Binds the instance method once so every ReadZMap passes the same delegate object.
            _highSpeedCallBack = MyCallbackFunc;
        }

        /// <summary>
        /// Static and shared by every instance, keyed by the IP string: Connect refuses an IP
        /// already in it and DisConnect removes it, so only one instance holds a given address at a
        /// time.
        /// </summary>
        private static HashSet<string> _connectedSet = new HashSet<string>();

        #region ===========IVPCamera3DDevice Methods ==============

        /// <summary>
        /// Opens the device and leaves IsConnected true only when every step up to the model read
        /// succeeds; every failure path logs and returns with IsConnected still false and nothing
        /// added to _connectedSet.
        /// </summary>
        public void Connect()
        {
            if (IsConnected || _connectedSet.Contains(_info.IP))
            {
                RunningLog.WriteWarning(VPModule.System, "KeyenceCamera3D", $"IP={_info.IP} is already connected.");
                return;
            }

            // Expects exactly a dotted four-part address: fewer parts throw
            // IndexOutOfRangeException, and a part above 255 makes Convert.ToByte throw
            // OverflowException.
            var ipAddress = _info.IP.Split('.');
            _ethernetConfig.abyIpAddress = new byte[]
            {
                Convert.ToByte(ipAddress[0]),
                Convert.ToByte(ipAddress[1]),
                Convert.ToByte(ipAddress[2]),
                Convert.ToByte(ipAddress[3])
            };
            _ethernetConfig.wPortNo = (ushort)_info.Port;

            // Remembers the library type in use before any switch, so the later model check can
            // tell whether the first open succeeded without a switch.
            var preLJType = LJFunc.LJType;
            var ret = LJFunc.EthernetOpen(_deviceId, ref _ethernetConfig);

            // On a failed open the library type is toggled and the open is retried once; only the
            // non-LJ_X library type needs Initialize before the retry.
            if (!IsOK(ret))
            {
                LJFunc.SwitchLJType();
                if (LJFunc.LJType != KeyenceCameraType.LJ_X)
                {
                    ret = LJFunc.Initialize();
                    if (!IsOK(ret))
                    {
                        RunningLog.WriteError(VPModule.System, "KeyenceCamera3D", "0x70000010",
                            $"IP={_info.IP} Initialize Failed.Ret=" + GetErrorMessage(ret));
                        return;
                    }
                }

                ret = LJFunc.EthernetOpen(_deviceId, ref _ethernetConfig);
                if (!IsOK(ret))
                {
                    RunningLog.WriteError(VPModule.System, "KeyenceCamera3D", "0x70000010",
                        $"IP={_info.IP} LJX8IF_EthernetOpen Failed.Ret=" + GetErrorMessage(ret));
                    return;
                }
            }

            _strModel = GetModel(_deviceId);
            // An empty model after an open that needed no type switch is handled by closing,
            // toggling the type, initializing and reopening, then reading the model again.
            if (string.IsNullOrEmpty(_strModel) && preLJType == LJFunc.LJType)
            {
                // 解决传感器断开后重新连接时连接类型不对的问题
                ret = LJFunc.CommunicationClose(_deviceId);

                LJFunc.SwitchLJType();
                ret = LJFunc.Initialize();
                if (!IsOK(ret))
                {
                    RunningLog.WriteError(VPModule.System, "KeyenceCamera3D", "0x70000010",
                        $"IP={_info.IP} Initialize Failed.Ret=" + GetErrorMessage(ret));
                    return;
                }

                ret = LJFunc.EthernetOpen(_deviceId, ref _ethernetConfig);
                if (!IsOK(ret))
                {
                    RunningLog.WriteError(VPModule.System, "KeyenceCamera3D", "0x70000010",
                        $"IP={_info.IP} LJX8IF_EthernetOpen Failed.Ret=" + GetErrorMessage(ret));
                    return;
                }

                _strModel = GetModel(_deviceId);
            }

            // Classification by prefix: a model starting with LJ-S gives LJ_S, one starting with
            // LJ-V gives LJ_V_B if the string contains a B anywhere and LJ_V otherwise, and every
            // other string, including an empty one, falls back to LJ_X.
            if (_strModel.StartsWith("LJ-S"))
            {
                _laserModelType = KeyenceLaserModelType.LJ_S;
                if (_strModel == "LJ-S015" || _strModel == "LJ-S025" || _strModel == "LJ-S040")
                {
                    _isSupport4800us = false;
                }
            }
            else if (_strModel.StartsWith("LJ-V"))
            {
                if (_strModel.Contains("B"))
                {
                    _laserModelType = KeyenceLaserModelType.LJ_V_B;
                }
                else
                {
                    _laserModelType = KeyenceLaserModelType.LJ_V;
                }
            }
            else
            {
                _laserModelType = KeyenceLaserModelType.LJ_X;
            }

            // Stops and finalizes any high-speed session left open on this device id; the return
            // codes are overwritten without being checked, so a failure here does not stop the
            // connect.
            ret = LJFunc.StopHighSpeedDataCommunication(_deviceId);
            ret = LJFunc.FinalizeHighSpeedDataCommunication(_deviceId);

            var lv8IfVersionInfo = LJFunc.GetVersion();
            _version = string.Format("{0}.{1}.{2}.{3}", lv8IfVersionInfo.nMajorNumber, lv8IfVersionInfo.nMinorNumber,
                lv8IfVersionInfo.nRevisionNumber, lv8IfVersionInfo.nBuildNumber);

            (var controllerSerialNo, var headerSerialNo) = GetSerialNumber(_deviceId);
            _headerSerialNo = headerSerialNo;
            _controllerSerialNo = controllerSerialNo;

            RunningLog.WriteInfo(VPModule.System, "KeyenceCamera3D", $"Info={_info} Model={_strModel} " +
                                                                       $"Opened Version={_version} " +
                                                                       $"ControllerSerialNo={controllerSerialNo},headerSerialNo={headerSerialNo}");
            // The connected state and the IP reservation are set before LoadParam, so a failed
            // settings read still leaves the device connected, with the cached values at their
            // defaults.
            IsConnected = true;
            _connectedSet.Add(_info.IP);

            LoadParam();
        }

        /// <summary>
        /// Refreshes the cached settings from the active program through ProgramNo. A failed read
        /// leaves the field unchanged, and with the LJ_S library type only the exposure is read.
        /// </summary>
        private void LoadParam()
        {
            var exposureParam = IsLJSLaser ? LJX8IF_Program_SettingItem.Expsure_LS : LJX8IF_Program_SettingItem.Exposure;
            TryGetIntValue(exposureParam, ref _exposure);

            if (KeyenceCameraType.LJ_S != LJFunc.LJType)
            {
                TryGetIntValue(LJX8IF_Program_SettingItem.BatchPointNum, ref _batchPoint);
                TryGetIntValue(LJX8IF_Program_SettingItem.SampleCycle, ref _sampleCycle);
                TryGetIntValue(LJX8IF_Program_SettingItem.TriggerMode, ref _triggerMode);
                TryGetParamBooleanValue(LJX8IF_Program_SettingItem.BatchOnOff, ref _isBatchProcessing);
            }
        }

        /// <summary>
        /// Reads both serial numbers into two 16-byte pinned buffers, decodes them as ASCII and
        /// trims the trailing zero bytes; a failed library call gives two empty strings.
        /// </summary>
        private static (string controllerSerialNo, string headerSerialNo) GetSerialNumber(int deviceId)
        {
            //Serial number
            var controllerSerialNumber = new byte[16];
            var headerSerialNumber = new byte[16];
            using var controllerSerialNumberPinned = new PinnedObject(controllerSerialNumber);
            using var headerSerialNumberPinned = new PinnedObject(headerSerialNumber);
            var ret = LJFunc.GetSerialNumber(deviceId, controllerSerialNumberPinned.Pointer, headerSerialNumberPinned.Pointer);
            if (!IsOK(ret))
                return (string.Empty, string.Empty);
            var controllerSerialNo = Encoding.ASCII.GetString(controllerSerialNumber).TrimEnd(NullChar);
            var headerSerialNo = Encoding.ASCII.GetString(headerSerialNumber).TrimEnd(NullChar);
            
            if(InstanceLogBase.IsDebugEnable)RunningLog.WriteDebug(VPModule.System, nameof(Camera3DKeyence), $"GetSerialNumber done. deviceId = {deviceId}");
            
            return (controllerSerialNo, headerSerialNo);
        }

        /// <summary>
        /// Reads the head model into a 32-byte pinned buffer. An empty string means the call
        /// failed, and Connect relies on that to start its type-switch retry.
        /// </summary>
        private static string GetModel(int deviceId)
        {
            var buffer = new byte[32];
            using (var pinned = new PinnedObject(buffer))
            {
                var ret = LJFunc.GetHeadModel(deviceId, pinned.Pointer);
                
                if(InstanceLogBase.IsDebugEnable)RunningLog.WriteDebug(VPModule.System, nameof(Camera3DKeyence), $"GetModel done. ret = {ret},Model = {Encoding.ASCII.GetString(buffer).TrimEnd(NullChar)}");
                
                if (!IsOK(ret))
                    return string.Empty;
                return Encoding.ASCII.GetString(buffer).TrimEnd(NullChar);
            }
        }

        public void Destroy()
        {
            DisConnect();
        }

        /// <summary>
        /// Teardown order: stop and finalize high-speed communication, stop measuring on the LJ_X
        /// library type, close communication, then finalize the library for the other type. The IP
        /// is released first, and a failed Finalize logs and returns before IsConnected is cleared.
        /// </summary>
        public void DisConnect()
        {
            if (!IsConnected) return;
            _connectedSet.Remove(_info.IP);

            var ret = LJFunc.StopHighSpeedDataCommunication(_deviceId);
            ret = LJFunc.FinalizeHighSpeedDataCommunication(_deviceId);

            if (LJFunc.LJType == KeyenceCameraType.LJ_X)
            {
                ret = LJFunc.LJX8IF_StopMeasure(_deviceId);
            }

            ret = LJFunc.CommunicationClose(_deviceId);

            if (KeyenceCameraType.LJ_X != LJFunc.LJType)
            {
                ret = LJFunc.Finalize();
                if (!IsOK(ret))
                {
                    RunningLog.WriteError(VPModule.System, "KeyenceCamera3D", "0x0070002B",
                        $"IP={_info.IP} Finalize Failed.Ret=" + GetErrorMessage(ret));
                    return;
                }
            }

            IsConnected = false;
        }

		private void OnConnectFuncCallBack(int dwDeviceId, int cmd)
        {
        }

        /// <summary>
        /// Every library call in this class is judged by comparing its int return with Rc.Ok.
        /// </summary>
        private static bool IsOK(int ret)
        {
            return ret == (int)Rc.Ok;
        }

        /// <summary>
        /// Turns a library return code into log text: Ok gives an empty string, a known code gives
        /// its text followed by ",ErrorCode:" and the number, and any other value gives "Unknown
        /// error. ErrorCode:" and the number.
        /// </summary>
        public static string GetErrorMessage(int errorCode)
        {
            var rc = (Rc)errorCode;
            if (rc == Rc.Ok)
            {
                return string.Empty;
            }

            string msg = string.Empty;
            switch (rc)
            {
                case Rc.ErrOpenDevice:
                    msg = "Failed to open the device";
                    break;
                case Rc.ErrNoDevice:
                    msg = "Device not open";
                    break;
                case Rc.ErrSend:
                    msg = "Command send error";
                    break;
                case Rc.ErrReceive:
                    msg = "Response reception error";
                    break;
                case Rc.ErrTimeout:
                    msg = "Timeout";
                    break;
                case Rc.ErrNomemory:
                    msg = "No free space";
                    break;
                case Rc.ErrParameter:
                    msg = "Parameter error";
                    break;
                case Rc.ErrRecvFmt:
                    msg = "Received header format error";
                    break;
                case Rc.ErrHispeedNoDevice:
                    msg = "Not open error (for high-speed communication)";
                    break;
                case Rc.ErrHispeedOpenYet:
                    msg = "Already open error (for high-speed communication)";
                    break;
                case Rc.ErrHispeedRecvYet:
                    msg = "Already performing high-speed communication error (for high-speed communication)";
                    break;
                case Rc.ErrBufferShort:
                    msg = "Insufficient buffer size";
                    break;
            }

            if (string.IsNullOrEmpty(msg))
            {
                msg = string.Format("Unknown error. ErrorCode:{0}", errorCode);
            }
            else
            {
                msg = string.Format("{0},ErrorCode:{1}", msg, errorCode);
            }

            return msg;
        }

        /// <summary>
        /// Native high-speed callback. It may run on a thread owned by the library, and it shares
        /// _heightData, _instensityData, _imageAvailable and _lastImageSizeHeight with the thread
        /// blocked in ReadZMap.
        /// </summary>
        private void MyCallbackFunc(IntPtr profileHeaderArray, IntPtr heightProfileArray, IntPtr luminanceProfileArray,
            uint luminanceEnable, uint profileDataCount, uint count, uint notify, uint user)
        {
            if(InstanceLogBase.IsDebugEnable)
            RunningLog.WriteDebug(VPModule.System, "KeyenceCamera3D", $"Info={_info} MyCallbackFunc notify={notify} imageAvailable={_imageAvailable} profileDataCount={profileDataCount} luminanceEnable={luminanceEnable} count={count}");

            // A callback with bit 0x00010000 set in notify is ignored. It returns before the
            // finally block, so it does not wake ReadZMap.
            if (notify != 0 && (notify & 0x00010000) != 0)
            {
                return;
            }

            // Empty batches and any batch arriving after one has been stored also return without
            // setting the event, so the waiter is woken only by the first batch that holds data.
            if (count == 0)
                return;

            if (_imageAvailable == 1)
                return;

            // Element count is points per profile times profiles. For example, 3200 points by 1000
            // profiles gives 3,200,000 elements, so the LJ_X path copies 6,400,000 bytes of 16-bit
            // heights.
            var urcCopyLength = (int)profileDataCount * (int)count;
            try
            {
                _heightData = new ushort[urcCopyLength];
                // The two library types deliver data in different layouts: LJ_X gives 16-bit
                // values for both heights and luminance, copied as raw bytes, while the other
                // type's luminance goes through CopyToUShortArray, which widens one source byte
                // into each ushort.
                if (LJFunc.LJType == KeyenceCameraType.LJ_X)
                {
                    CopyUShort(heightProfileArray, _heightData, urcCopyLength * 2);

                    if (luminanceEnable == 1)
                    {
                        _instensityData = new ushort[urcCopyLength];
                        CopyUShort(luminanceProfileArray, _instensityData, urcCopyLength * 2);
                    }
                }
                else
                {
                    CopyArray(heightProfileArray, _heightData, urcCopyLength);

                    if (luminanceEnable == 1)
                    {
                        _instensityData = new ushort[urcCopyLength];
                        CopyToUShortArray(luminanceProfileArray, _instensityData, urcCopyLength);
                    }
                }

                // Set only after every copy finishes, so ReadZMap never sees the flag without
                // complete arrays. The height is the profile count of this batch.
                _imageAvailable = 1;
                _lastImageSizeHeight = (int)count;
            }
            catch (Exception ex)
            {
                RunningLog.WriteWarning(VPModule.System, "KeyenceCamera3D", $"Info={_info} MyCallbackFunc Exception={ex.Message}");
            }
            finally
            {
                // Signals even after an exception; ReadZMap then finds _imageAvailable still 0 and
                // reports "Failed" instead of waiting for the timeout.
                _waitDataEvent.Set();
            }
        }

        /// <summary>
        /// Pins the managed array and copies raw bytes into it. The length is in bytes, which is
        /// why the caller doubles the element count.
        /// </summary>
        private static unsafe void CopyUShort(IntPtr source, ushort[] destination, int length)
        {
            fixed (void* ptrDestination = destination)
            {
                NativeMemory.Copy((IntPtr)ptrDestination, source, length);
            }
        }
        
        /// <summary>
        /// Pins the array with a GCHandle and copies with the kernel32 CopyMemory. The byte count
        /// is the marshalled size of one element times length, so 1000 ushorts copy 2000 bytes;
        /// reading destination[0] needs at least one element.
        /// </summary>
        private static void CopyArray<T>(IntPtr source, T[] destination, int length)
        {
            GCHandle gcHandle = GCHandle.Alloc(destination, GCHandleType.Pinned);
            try
            {
                IntPtr pinnedDestination = Marshal.UnsafeAddrOfPinnedArrayElement(destination, 0);
                int lengthInBytes = Marshal.SizeOf(destination[0]) * length;
                CopyMemory(pinnedDestination, source, (UIntPtr)lengthInBytes);
            }
            finally
            {
                gcHandle.Free();
            }
        }
        
        /// <summary>
        /// Splits the range into 4096-element chunks and fills them in parallel, widening byte i of
        /// the source into element i of the destination. For example, 10000 gives 3 chunks: 0 to
        /// 4095, 4096 to 8191 and 8192 to 9999. The chunks do not overlap, so no two tasks write
        /// the same element.
        /// </summary>
        private static unsafe void CopyToUShortArray(IntPtr source, ushort[] destination, int lengthInBytes)
        {
            // 根据数据的大小确定分块大小，并避免缓存冲突
            const int chunkSize = 4096; // 适当调整这个值以优化性能，根据硬件和数据特性进行调整
            int totalChunks = (lengthInBytes + chunkSize - 1) / chunkSize;

            // 使用并行循环处理每个数据块
            Parallel.For(0, totalChunks, chunkIndex =>
            {
                int start = chunkIndex * chunkSize;
                int end = Math.Min(start + chunkSize, lengthInBytes);

                byte* sourcePtr = (byte*)source + start;
                fixed (ushort* destPtr = destination)
                {
                    ushort* destSegmentPtr = destPtr + start;

                    for (int i = start; i < end; i++)
                    {
                        *destSegmentPtr++ = *sourcePtr++;
                    }
                }
            });
        }
        
        [DllImport("kernel32.dll", CallingConvention = CallingConvention.StdCall)]
        private static extern void CopyMemory(IntPtr destination, IntPtr source, UIntPtr length);

        /// <summary>
        /// Captures one batch and blocks for up to timeout milliseconds (20000 by default). The
        /// result is successful only when a ZMapData was built; otherwise its message is "Timeout",
        /// "Failed", or the Z-unit failure text.
        /// </summary>
        public IOperationResult<IZMapData> ReadZMap(int height, int timeout = 20000)
        {
            // On the LJ_S library type the height argument is not checked and does not change the
            // batch size.
            if (height <= 0 && KeyenceCameraType.LJ_S != LJFunc.LJType)
                return new OperationResult<IZMapData>("Height is Zero");

            // Cleared before anything is started, so a signal left from an earlier call cannot end
            // this wait early.
            _waitDataEvent.Reset();

            var startTime = CpuClock.Current;

            var ret = 0;

            var deviceId = _deviceId;

            // A new batch size is written to the device and the high-speed session is finalized,
            // so the initialize below opens it again with the new profile count.
            if (height != BatchPoint && KeyenceCameraType.LJ_S != LJFunc.LJType)
            {
                BatchPoint = height;
                ret = LJFunc.FinalizeHighSpeedDataCommunication(_deviceId);
            }

            ret = LJFunc.InitializeHighSpeedDataCommunicationSimpleArray(deviceId, ref _ethernetConfig, (ushort)_info.HighSpeedPort,
                _highSpeedCallBack, (uint)BatchPoint, (uint)deviceId);
            // An already-open session is accepted. Other failures are only logged and the capture
            // goes on, so the wait later ends as a timeout.
            if (!IsOK(ret) && ret != (int)Rc.ErrHispeedOpenYet)
            {
                RunningLog.WriteError(VPModule.System, "Camera3D", "Keyence", "0x00700017", " IP=" + _info.IP
                    + ", InitializeHighSpeedDataCommunicationSimpleArray failed, ret=" + GetErrorMessage(ret));
            }

            // These structs are filled by the pre-start call and later give the Z-map width and
            // pitches, so they stay default when pre-start fails.
            LJX8IF_PROFILE_INFO p_profileInfo = default;
            LJS8IF_HEIGHT_IMAGE_INFO p_heightInfo = default;
            if (LJFunc.LJType != KeyenceCameraType.LJ_S)
            {
                var prestartReqStruct = new LJX8IF_HIGH_SPEED_PRE_START_REQUEST
                {
                    bySendPosition = Convert.ToByte(2)
                };
                ret = LJFunc.LJX8IF_PreStartHighSpeedDataCommunication(deviceId, ref prestartReqStruct, ref p_profileInfo);
            }
            else
            {
                var heightInfoStruct = new LJS8IF_HIGH_SPEED_PRE_START_REQUEST
                {
                    bySendPosition = Convert.ToByte(2)
                };
                var byMeasurementtype = (byte)1;
                ret = LJFunc.LJS8IF_PreStartHighSpeedDataCommunication(deviceId, ref heightInfoStruct, byMeasurementtype,
                    ref p_heightInfo);
            }

            if (!IsOK(ret))
            {
                RunningLog.WriteError(VPModule.System, "Camera3D", "Keyence", "0x00700017", " IP=" + _info.IP
                    + ", LJX8IF_PreStartHighSpeedDataCommunication Failed,Ret=" + GetErrorMessage(ret));
            }

            ushort dZUnit = 0;
            if (LJFunc.LJType != KeyenceCameraType.LJ_S)
            {
                ret = LJFunc.LJX8IF_GetZUnitSimpleArray(deviceId, ref dZUnit);
                // A zero Z unit is treated as a failure like a bad return code, because it scales
                // ZResolution. This is the only failure in the prepare steps that returns early.
                if (!IsOK(ret) || dZUnit == 0)
                {
                    RunningLog.WriteError(VPModule.System, "KeyenceCamera3D", "0x00700017",
                        $"Info={_info} LJX8IF_GetZUnitSimpleArray Failed,Ret={GetErrorMessage(ret)}");
                    return new OperationResult<IZMapData>("Keyence GetZUnit Failed.Ret=" + GetErrorMessage(ret));
                }
            }

            // Re-armed just before data can flow, so the callback stores exactly one batch for
            // this call.
            _imageAvailable = 0;
            _lastImageSizeHeight = 0;
            ret = LJFunc.StartHighSpeedDataCommunication(deviceId);
            if (!IsOK(ret))
            {
                RunningLog.WriteError(VPModule.System, "Camera3D", "Keyence", "0x00700017", " IP=" + _info.IP
                    + ", StartHighSpeedDataCommunication Failed,Ret=" + GetErrorMessage(ret));
            }

            // With _useExternalBatchStart positive, no measure start or trigger is sent from here
            // and only an info log is written; the wait then depends on data arriving without it.
            if (_useExternalBatchStart > 0)
            {
                if(InstanceLogBase.IsInfoEnable)
                    RunningLog.WriteInfo(VPModule.System, "KeyenceCamera3D", $"Info={_info} (Acquire) Measure UseExternalBatchStart {_useExternalBatchStart}");
            }
            else
            {
                // Start Measurement
                if (LJFunc.LJType != KeyenceCameraType.LJ_S)
                {
                    ret = LJX8Func.LJX8IF_StartMeasure(deviceId);
                }
                else
                {
                    ret = LJFunc.Trigger(deviceId);
                }

                if (!IsOK(ret))
                {
                    RunningLog.WriteError(VPModule.System, "Camera3D", "Keyence", "0x00700017", " IP=" + _info.IP
                        + ", LJX8IF_StartMeasure Failed,Ret=" + GetErrorMessage(ret));
                }
            }

            if(InstanceLogBase.IsDebugEnable)
            RunningLog.WriteDebug(VPModule.System, "KeyenceCamera3D", $"Info={_info} (Acquire) acquiring image... Start Laser TimeUsed={(CpuClock.Current - startTime) * 1000:f3} ms");

            // Listeners get On after the start commands and Off after the session stops, whether
            // or not data arrived.
            OnLaserStatusChanged(Camera3DLaserStatusEnum.On);

            startTime = CpuClock.Current;
            ZMapData zMapData = null;
            string errorMsg = string.Empty;

            // A signal without _imageAvailable set means the callback threw while copying, so the
            // result is "Failed" rather than "Timeout".
            if (_waitDataEvent.WaitOne(timeout))
            {
                if (_imageAvailable == 1)
                {
                    // Width and pitches come from the pre-start info. Without the LJ_S type,
                    // XResolution is lXPitch/100 and ZResolution is dZUnit/100, so 2500 gives
                    // 25.0, and YResolution is fixed at 1; with LJ_S each pitch is divided by 100
                    // and then by 1000, so 2500000 gives 25.0.
                    zMapData = new ZMapData
                    {
                        DataHeight = _lastImageSizeHeight,
                        DataWidth = (LJFunc.LJType == KeyenceCameraType.LJ_S) ? p_heightInfo.wXPointNum : p_profileInfo.nProfileDataCount,
                        XResolution = (LJFunc.LJType != KeyenceCameraType.LJ_S) ? p_profileInfo.lXPitch / 100.0F : ((float)p_heightInfo.dwPitchX / 100 / 1000),
                        YResolution = (LJFunc.LJType != KeyenceCameraType.LJ_S) ? 1 : ((float)p_heightInfo.dwPitchY / 100 / 1000),
                        ZResolution = (LJFunc.LJType != KeyenceCameraType.LJ_S) ? dZUnit / 100.0F : ((float)p_heightInfo.dwPitchZ / 100 / 1000),
                        Data = _heightData,
                        Intensity = _instensityData ?? Array.Empty<ushort>()
                    };
                    
                    if(InstanceLogBase.IsDebugEnable)
                    RunningLog.WriteDebug(VPModule.System, "KeyenceCamera3D",
                        $"Info={_info} Acquire Data(Width={zMapData.DataWidth}, Height={zMapData.DataHeight}," +
                        $"XResolution={zMapData.XResolution},YResolution={zMapData.YResolution},ZResolution={zMapData.ZResolution}) " +
                        $"TimeUsed={(CpuClock.Current - startTime) * 1000:f3} ms");
                }
                else
                {
                    errorMsg = "Failed";
                }
            }
            else
            {
                errorMsg = "Timeout";
            }

            // Runs on success, failure and timeout alike, so each call that gets past the Z-unit
            // check ends its session.
            LJFunc.StopHighSpeedDataCommunication(deviceId);
            OnLaserStatusChanged(Camera3DLaserStatusEnum.Off);
            
            if(InstanceLogBase.IsDebugEnable)RunningLog.WriteDebug(VPModule.System, nameof(Camera3DKeyence), $"ReadZMap done height={height}");

            // IsSuccess is set through the base type after construction and follows only whether a
            // Z-map was built, whatever the text in errorMsg.
            var isSuccess = zMapData != null;
            var operationResult = new OperationResult<IZMapData>(errorMsg) { Result = zMapData };
            ((OperationResult)operationResult).IsSuccess = isSuccess;
            return operationResult;
        }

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

        #endregion

        private bool IsLJXLaser => _laserModelType == KeyenceLaserModelType.LJ_X;

        private bool IsLJVLaser => _laserModelType == KeyenceLaserModelType.LJ_V || _laserModelType == KeyenceLaserModelType.LJ_V_B;

        public bool IsLJSLaser => _laserModelType == KeyenceLaserModelType.LJ_S;

        /// <summary>
        /// Both V variants have their own table; every other laser type, LJ_S included, gets the
        /// LJ_X table.
        /// </summary>
        public string[] SamplingCycles
        {
            get
            {
                if (_laserModelType == KeyenceLaserModelType.LJ_V_B)
                {
                    return Keyence3DParams.SampleCycles_LJ_V_B;
                }

                if (_laserModelType == KeyenceLaserModelType.LJ_V)
                {
                    return Keyence3DParams.SampleCycles_LJ_V;
                }

                return Keyence3DParams.SampleCycles_LJ_X;
            }
        }

        public string[] Exposures
        {
            get
            {
                if (IsLJSLaser) return Keyence3DParams.Exposures_LJ_S;
                if (IsLJVLaser) return Keyence3DParams.Exposures_LJ_V;
                return Keyence3DParams.Exposures_LJ_X;
            }
        }

        /// <summary>
        /// The getter reads the active program once and caches it; a failed read keeps -1, so the
        /// next get asks the device again.
        /// </summary>
        public int ProgramNo
        {
            get
            {
                if (_programNo == -1)
                {
                    var ctrlProgramNo = (byte)0;
                    var ret = LJFunc.GetActiveProgram(_deviceId, ref ctrlProgramNo);
                    if (IsOK(ret))
                    {
                        _programNo = ctrlProgramNo;
                    }
                }
                
                if(InstanceLogBase.IsDebugEnable)RunningLog.WriteDebug(VPModule.System, nameof(Camera3DKeyence), $"Get ProgramNo={_programNo}");

                return _programNo;
            }
            set
            {
                // Clamped to the program range and cast to byte. Because -1 never equals a byte,
                // the first set always sends a change.
                var newProgramNo = (byte)Math.Max(Keyence3DParams.ProgramNo_Min, Math.Min(Keyence3DParams.ProgramNo_Max, value));
                if (newProgramNo != _programNo)
                {
                    var ret = LJFunc.ChangeActiveProgram(_deviceId, newProgramNo);
                    if (!IsOK(ret))
                    {
                        if(InstanceLogBase.IsWarningEnable)
                        RunningLog.WriteWarning(VPModule.System, "KeyenceCamera3D", $"Info={_info} LJX8IF_ChangeActiveProgram Failed.Ret={GetErrorMessage(ret)}. "
                            +$"OldValue={_programNo},NewValue={newProgramNo},OriValue={value}");
                    }
                    else
                    {
                        // Settings are per program, so a successful switch reloads every cached
                        // setting from the new program.
                        _programNo = newProgramNo;
                        LoadParam();
                    }
                    
                    if(InstanceLogBase.IsDebugEnable)RunningLog.WriteDebug(VPModule.System, nameof(Camera3DKeyence), $"Set ProgramNo={_programNo}");
                }
            }
        }

        public int BatchPoint
        {
            get => _batchPoint;
            set
            {
                // Clamped to the batch point range before sending; when the device rejects the
                // value, _batchPoint keeps its old value and a warning is logged.
                var newBatchPointNum = Math.Max(Keyence3DParams.BatchPointNum_Min, Math.Min(Keyence3DParams.BatchPointNum_Max, value));
                if (!TrySetIntValue(ref _batchPoint, LJX8IF_Program_SettingItem.BatchPointNum, newBatchPointNum))
                {
                    RunningLog.WriteWarning(VPModule.System, "KeyenceCamera3D",
                        $"Info={_info} BatchPoint Set Failed. OldValue={_batchPoint},NewValue={value}.");
                }

                if(InstanceLogBase.IsDebugEnable)RunningLog.WriteDebug(VPModule.System, nameof(Camera3DKeyence), $"Set BatchPoint={_batchPoint}");
            }
        }

        public double Exposure
        {
            get => _exposure;
            set
            {
                // The value is an index into Exposures: it is clamped to 0 through Length minus 1
                // and truncated, so with 10 entries 3.7 gives 3, -2 gives 0 and 15 gives 9.
                var newExposure = (int)Math.Max(0, Math.Min(Exposures.Length - 1, value));
                if (newExposure != _exposure)
                {
                    // On a model flagged without 4800us support, that index is only stored in the
                    // cache and nothing is sent to the device.
                    if (newExposure == ((int)KeyenceExposureEnum.us4800) && !_isSupport4800us)
                    {
                        _exposure = newExposure;
                        return;
                    }
                    else
                    {
                        // LJ_S lasers use their own exposure setting item; every other type uses
                        // the common one.
                        var exposureParam = IsLJSLaser ? LJX8IF_Program_SettingItem.Expsure_LS : LJX8IF_Program_SettingItem.Exposure;

                        if (!TrySetIntValue(ref _exposure, exposureParam, newExposure))
                        {
                            RunningLog.WriteWarning(VPModule.System, "KeyenceCamera3D", $"Info={_info} Exposure Set Failed. " +
                                                                                          $"OldValue={_exposure},NewValue={value}.");
                        }
                    }

                    if(InstanceLogBase.IsDebugEnable)RunningLog.WriteDebug(VPModule.System, nameof(Camera3DKeyence), $"Set Exposure={_exposure}");
                }
            }
        }

        public double SamplingCycle
        {
            get => _sampleCycle;
            set
            {
                // Clamped to the table index range like Exposure, but with no equality check, so
                // every set sends a write to the device.
                var newSampleCycle = (int)Math.Max(0, Math.Min(SamplingCycles.Length - 1, value));
                if (!TrySetIntValue(ref _sampleCycle, LJX8IF_Program_SettingItem.SampleCycle, newSampleCycle))
                {
                    RunningLog.WriteWarning(VPModule.System, "KeyenceCamera3D", $"Info={_info} SampleCycle Set Failed. " +
                                                                                  $"OldValue={_sampleCycle},NewValue={value}.");
                }

                if(InstanceLogBase.IsDebugEnable)RunningLog.WriteDebug(VPModule.System, nameof(Camera3DKeyence), $"Set SamplingCycle={_sampleCycle}");
            }
        }

        public KeyenceTriggerModeEnum KTriggerMode
        {
            get => (KeyenceTriggerModeEnum)TriggerMode;
            set => TriggerMode = (int)value;
        }

        public int TriggerMode
        {
            get => _triggerMode;
            set
            {
                // Not clamped; the raw int is sent as is, and on failure the cached value stays
                // unchanged.
                if (!TrySetIntValue(ref _triggerMode, LJX8IF_Program_SettingItem.TriggerMode, value))
                {
                    RunningLog.WriteWarning(VPModule.System, "KeyenceCamera3D", $"Info={_info} TriggerMode Set Failed. " +
                                                                                  $"OldValue={_triggerMode},NewValue={value}.");
                }
            }
        }

        public bool IsBatchProcessing
        {
            get => _isBatchProcessing;
            set
            {
                if (!TrySetBooleanValue(ref _isBatchProcessing, LJX8IF_Program_SettingItem.BatchOnOff, value))
                {
                    RunningLog.WriteWarning(VPModule.System, "KeyenceCamera3D", $"Info={_info} BatchOnOff Set Failed. " +
                                                                                  $"OldValue={_isBatchProcessing},NewValue={value}.");
                }
            }
        }

        /// <summary>
        /// Writes to the active program, which comes from ProgramNo and may cost a device read the
        /// first time. The call is timed by the Performance scope.
        /// </summary>
        public bool SetParam(LJX8IF_Program_SettingItem ctrlParamItem, int paramValue)
        {
            using (new Performance($"[Camera3D][Keyence] SetParam {ctrlParamItem} Value={paramValue}"))
            {
                return SetParam(ProgramNo, ctrlParamItem, paramValue);
            }
        }

        /// <summary>
        /// Sends one setting and succeeds only when the call returns Ok and the device response is
        /// 0. Exceptions are caught and logged at debug level, and the method returns false.
        /// </summary>
        private bool SetParam(int programNo, LJX8IF_Program_SettingItem ctrlParamItem, int paramValue)
        {
            var startTime = CpuClock.Current;
            if(InstanceLogBase.IsDebugEnable)RunningLog.WriteDebug(VPModule.System, "KeyenceCamera3D", $"IP={_info.IP} SetParam programNo={programNo} " +
                                                                     $"ctrlParamItem={ctrlParamItem} ctrlInt={(int)ctrlParamItem} " +
                                                                     $"paramValue={paramValue}");
            try
            {
                var sendPosition = (byte)2;

                TransCategory(ctrlParamItem, out var category, out var item, out var dataSize);

                using var settingDataPinned = new PinnedObject(TransIntToByte(paramValue, dataSize));

                // The target type is 16 plus the program number; category and item come from
                // TransCategory.
                var targetSetting = new LJX8IF_TARGET_SETTING
                {
                    byType = (byte)(16 + programNo),
                    byItem = (byte)item,
                    byCategory = (byte)category
                };
                var response = 0U;
                var ret = LJFunc.SetSetting(_deviceId, sendPosition, targetSetting, settingDataPinned.Pointer, (uint)dataSize,
                    ref response);
                if (!IsOK(ret) || response != 0)
                {
                    if(InstanceLogBase.IsWarningEnable)
                    RunningLog.WriteWarning(VPModule.System, "KeyenceCamera3D", $"IP={_info.IP} LJX8IF_SetSetting " +
                                                                                 $" Item={ctrlParamItem} Value={paramValue} Failed.Ret={GetErrorMessage(ret)},Error={response}");
                    return false;
                }

                if(InstanceLogBase.IsDebugEnable)
                RunningLog.WriteDebug(VPModule.System, "KeyenceCamera3D", 
                    $"IP={_info.IP} SetParam programNo={programNo} ctrlParamItem={ctrlParamItem} ctrlInt={(int)ctrlParamItem} paramValue={paramValue} TimeUsed={(CpuClock.Current - startTime) * 1000} ms");
                return true;
            }
            catch (Exception ex)
            {
                RunningLog.WriteDebug(VPModule.System, "KeyenceCamera3D", $"IP={_info.IP} LJX8IF_SetSetting programNo={programNo}" +
                                                                              $" ctrlParamItem={ctrlParamItem} paramValue={paramValue} Error.Ex:{ex}");
                return false;
            }
        }

        /// <summary>
        /// Updates paramValue only when the read succeeds, so callers keep their previous value on
        /// failure.
        /// </summary>
        private bool TryGetIntValue(LJX8IF_Program_SettingItem ctrlParamItem, ref int paramValue)
        {
            if (GetParam(ctrlParamItem, out var newParamValue))
            {
                paramValue = newParamValue;
                return true;
            }

            return false;
        }

        /// <summary>
        /// The cache field is written only after the device accepts the value, so cache and device
        /// stay in step on failure.
        /// </summary>
        private bool TrySetIntValue(ref int oldValue, LJX8IF_Program_SettingItem ctrlParamItem, int value)
        {
            if (SetParam(ctrlParamItem, value))
            {
                oldValue = value;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Sends true as 1 and false as 0.
        /// </summary>
        private bool TrySetBooleanValue(ref bool oldValue, LJX8IF_Program_SettingItem ctrlParamItem, bool value)
        {
            if (SetParam(ctrlParamItem, value ? 1 : 0))
            {
                oldValue = value;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Any nonzero setting value reads back as true.
        /// </summary>
        private bool TryGetParamBooleanValue(LJX8IF_Program_SettingItem ctrlParamItem, ref bool paramValue)
        {
            if (GetParam(ctrlParamItem, out var newParamValue))
            {
                paramValue = (newParamValue != 0);
                return true;
            }

            return false;
        }

        private bool GetParam(LJX8IF_Program_SettingItem ctrlParamItem, out int paramValue)
        {
            return GetParam(ProgramNo, ctrlParamItem, out paramValue);
        }

        /// <summary>
        /// The buffer starts zeroed and is decoded even when the call fails, but the method then
        /// returns false, so TryGet callers discard the value.
        /// </summary>
        private bool GetParam(int programNo, LJX8IF_Program_SettingItem ctrlParamItem, out int paramValue)
        {
            paramValue = 0;
            var startTime = CpuClock.Current;
            if(InstanceLogBase.IsDebugEnable)RunningLog.WriteDebug(VPModule.System, "KeyenceCamera3D", $"IP={_info.IP} GetParam programNo={programNo} ctrlParamItem={ctrlParamItem}");
            try
            {
                var recvTarget = (byte)2;

                //转换目标和设置项
                TransCategory(ctrlParamItem, out var category, out var item, out var dataSize);

                var settingData = new byte[dataSize];
                using var settingDataPinned = new PinnedObject(settingData);

                var target = new LJX8IF_TARGET_SETTING
                {
                    byType = (byte)(16 + programNo),
                    byItem = (byte)item,
                    byCategory = (byte)category
                };
                var rc = LJFunc.GetSetting(_deviceId, recvTarget, target, settingDataPinned.Pointer, (uint)dataSize);
                paramValue = TransByteToInt(settingData, dataSize);

                if (!IsOK(rc))
                {
                    if(InstanceLogBase.IsWarningEnable)
                    RunningLog.WriteWarning(VPModule.System, "KeyenceCamera3D", $"IP={_info.IP} LJX8IF_GetSetting " +
                                                                                 $" Item={ctrlParamItem} Failed.Ret={GetErrorMessage(rc)}");
                }

                if(InstanceLogBase.IsDebugEnable)
                RunningLog.WriteDebug(VPModule.System, "KeyenceCamera3D", $"IP={_info.IP} GetParam programNo={programNo} ctrlParamItem={ctrlParamItem} ctrlInt={(int)ctrlParamItem} paramValue={paramValue} TimeUsed={(CpuClock.Current - startTime) * 1000} ms");
               
                return IsOK(rc);
            }
            catch (Exception ex)
            {
                RunningLog.WriteDebug(VPModule.System, "KeyenceCamera3D", $"IP={_info.IP} LJX8IF_GetSetting programNo={programNo} ctrlParamItem={ctrlParamItem} Error.Ex:{ex}");
                return false;
            }
        }

        /// <summary>
        /// 根据 LJX8IF_Program_SettingItem 获取 目标，项，数据长度
        /// </summary>
        private bool TransCategory(LJX8IF_Program_SettingItem ctrlParamItem, out int category, out int item, out int dataSize)
        {
            // Splits the enum value into its high and low byte: 258 gives category 1 and item 2.
            var ctrlInt = (int)ctrlParamItem;

            category = ctrlInt / 256;
            item = ctrlInt % 256;

            // Settings are 4 bytes wide except MeasureRangeZDirection, which uses 8.
            dataSize = 4;

            if (ctrlParamItem == LJX8IF_Program_SettingItem.MeasureRangeZDirection)
                dataSize = 8;

            return true;
        }

        /// <summary>
        /// Little-endian encoding of at most 4 bytes, with any extra bytes left zero: 0x1234 with
        /// size 4 gives 34 12 00 00, and with size 8 the last four bytes are also zero.
        /// </summary>
        private static byte[] TransIntToByte(int intValue, int size)
        {
            var retValue = new byte[size];
            for (var i = 0; i < Math.Min(size, 4); i++)
            {
                retValue[i] = (byte)((intValue >> (i * 8)) & 0xff);
            }
            return retValue;
        }

        /// <summary>
        /// Reads at most the first 4 bytes as little-endian by starting from the highest byte and
        /// shifting left: 34 12 00 00 goes 0, 0, 0x12, then 0x1234. For an 8-byte setting, bytes 4
        /// to 7 are ignored.
        /// </summary>
        private static int TransByteToInt(byte[] byteValue, int size)
        {
            var result = 0;

            size = Math.Min(byteValue.Length, Math.Min(size, 4));

            for (var i = 0; i < size; i++)
            {
                result <<= 8;
                result |= byteValue[size - i - 1];
            }

            return result;
        }
    }
}
