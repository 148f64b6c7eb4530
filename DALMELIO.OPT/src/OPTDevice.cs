/*
 * Drives one camera through the SciCam SDK and exposes it as an IVPCameraDevice. Open or Connect
 * finds the discovered camera whose serial matches the part of the configured SN after '#'. It
 * then opens that camera, reads node ranges into Features and starts a background thread. That
 * thread grabs payloads, converts them to 8-bit gray or 24-bit bitmaps, stores the latest in
 * _snapBitmap, raises ImageArrived and signals _snapImageWaitEvent. GrabImage either fires a soft
 * trigger and waits on that event or, while continuous grabbing is on, polls _snapBitmap. A
 * device-lost event sets the static isReconnecting flag so the next Open rediscovers and reopens
 * the camera.
 */
using static WelmeFen.BasicFunctions;
using SciCamera.Net;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Threading;
using DALMELIO.Algorithm.Wrapper.Tool;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
using DALMELIO.Core.Times;
using DALMELIO.Core.Utilities;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Log;
using static SciCamera.Net.SciCam;
using PixelFormat = System.Drawing.Imaging.PixelFormat;

namespace DALMELIO.OPT
{
    /// <summary>
    /// Keeps a cached copy of each camera parameter in private fields. Getters return the cache.
    /// Setters write the camera node first and update the cache only after the SDK reports success,
    /// so the cache holds either the last value the camera accepted or the value
    /// LoadParamFromCamera read.
    /// </summary>
    public class OPTDevice : IVPCameraDevice
    {
        /// <summary>
        /// Set by every constructor call, so it holds the most recently constructed instance.
        /// ReconnectProcess raises OnConnectionLost through this field rather than through the
        /// instance that received the event.
        /// </summary>
        public static OPTDevice device;
        public static SCI_DEVICE_INFO_LIST _m_stDevList = new SCI_DEVICE_INFO_LIST();
        public static SCI_DEVICE_INFO_LIST _m_Test_stDevList = new SCI_DEVICE_INFO_LIST();
        public CameraFeatures Features { get; }

        public static List<IVPCameraInfo> _infos = new List<IVPCameraInfo>();
        private const long _optLine1 = 0;
        private const long _triggerMode_On = 1;
        private Bitmap _snapBitmap = null;
        /// <summary>
        /// Used by OnGrabImage to fire the trigger for a single snap, and exposed through
        /// SoftTriggerManager.
        /// </summary>
        internal OPTSoftTriggerManager _softTriggerManager;
        /// <summary>
        /// _snaplock guards the state checks and flag changes in StartGrabbing. _bufferlock
        /// serialises callers of GrabImage, so only one caller at a time triggers a frame and takes
        /// _snapBitmap.
        /// </summary>
        private readonly object _snaplock = new object();
        private readonly object _bufferlock = new object();
        private readonly object _singleGrabLock = new object();
        /// <summary>
        /// Chosen in the constructor from the FactoryDebug/IsSnapCacheImage setting, which defaults
        /// to "1". When true, GetBitmap rents bitmaps from BitmapPool instead of allocating new
        /// ones.
        /// </summary>
        private bool _useMemoryPool = true;
        /// <summary>
        /// Reset by OnGrabImage before each soft trigger and set by GetConvertedInfo once a
        /// converted bitmap is stored; this is how a waiting snap learns that its frame arrived.
        /// </summary>
        protected ManualResetEvent _snapImageWaitEvent = new ManualResetEvent(false);
        /// <summary>
        /// Holding the callback delegate in a field keeps the garbage collector from reclaiming it
        /// while native code can still call it. The field is static, so each connect replaces the
        /// delegate stored by any earlier instance.
        /// </summary>
        private static SciCam.fnOnEventDelegate m_DevEventCallBackFun;
        /// <summary>
        /// The SDK handle for this camera. CreateDevice binds it to a discovered entry, and every
        /// node read or write in this class goes through it.
        /// </summary>
        public SciCam _currentDev = new SciCam();
        private ManualResetEvent _releaseCompleteEvent = new ManualResetEvent(true);
        /// <summary>
        /// IsOpen and IsConnected are plain flags set by Open, ConnectDevice and ReconnectProcess.
        /// OnClose returns at once unless IsConnected is true.
        /// </summary>
        public bool IsOpen { get; set; }
        public bool IsConnected { get; set; }
        /// <summary>
        /// True only between StartGrabbing and StopGrabbing. While it is true, OnGrabImage polls
        /// for the latest frame instead of firing a soft trigger.
        /// </summary>
        public bool IsGrabbing { get; private set; }
        /// <summary>
        /// Raised from the grab thread for every converted frame, not from the thread that called
        /// GrabImage.
        /// </summary>
        public event EventHandler<ImageArrivedEventArgs> ImageArrived;
        public event EventHandler ConnectionLost;
        
        internal OPTCameraInfo _info { get; set; }
        public IReadOnlyDictionary<string, CameraIOInfo> IOInfos => _ioInfos;
        public IVPCameraInfo CameraInfo => _info;
        public IVpCameraSoftTriggerManager SoftTriggerManager => _softTriggerManager;
        private CameraTransformEnum _transform;
        public CameraScanTypeEnum ScanType => _scanType;
        /// <summary>
        /// The discard pattern assigns _pixelFormat only when SetParamValue succeeds; otherwise it
        /// evaluates the old value and leaves the field unchanged. Writing PixelFormat through
        /// SetParamValue stops and restarts acquisition around the write.
        /// </summary>
        public string Format { get => _pixelFormat; set => _ = SetParamValue(typeof(string), "PixelFormat", value, out _) ? _pixelFormat = value : _pixelFormat; }
        /// <summary>
        /// Clamps the request to the CropWidth maximum that LoadParamFromCamera or SetIntFeature
        /// last read, so those ranges must be loaded first. For example, with MaxValue 2448 a
        /// request of 3000 is sent as 2448, and SetIntFeature then rounds it down to the camera's
        /// increment.
        /// </summary>
        public int Width
        {
            get => _width;
            set
            {
                // A request equal to the cached value is skipped, so a no-op set causes no
                // acquisition stop and restart.
                if (_width != value)
                {
                    string type = "Width";
                    if (InstanceLogBase.IsDebugEnable)
                    {
                        RunningLog.WriteDebug(VPModule.SYSTEM, "OPTCamera", $"Set Format {value}.");
                    }
                    if (value > Features.CropWidth.MaxValue)
                    {
                        value = (int)Features.CropWidth.MaxValue;
                    }
                    // SetIntFeature returns false when it had to round the value. In that case it
                    // has already stored the rounded width through a nested call to this setter,
                    // so this assignment is skipped and the rounded value stays.
                    if (SetIntFeature(type, Features.CropWidth, value))
                    {
                        _width = value;
                    }
                }
            }
        }
        /// <summary>
        /// Works like Width against CropHeight and the Height node, including the clamp to MaxValue
        /// and the rounding to the increment.
        /// </summary>
        public int Height
        {
            get => _height;
            set
            {
                if (_height != value)
                {
                    string type = "Height";
                    if(InstanceLogBase.IsDebugEnable)
                    {
                        RunningLog.WriteDebug(VPModule.SYSTEM, "OPTCamera", $"Set Format {value}.");
                    }
                    if (value > Features.CropHeight.MaxValue)
                    {
                        value = (int)Features.CropHeight.MaxValue;
                    }
                    if (SetIntFeature(type, Features.CropHeight, value))
                    {
                        _height = value;
                    }
                }
            }
        }
        /// <summary>
        /// Writes the ExposureTime float node and caches the value only on success. No range check
        /// is done here, so the camera itself decides whether an out-of-range value is accepted.
        /// </summary>
        public double Exposure { get => _exposure; set => _ = SetParamValue(typeof(double), "ExposureTime", value, out _) ? _exposure = value : _exposure; }
        /// <summary>
        /// Sent on every set, even when it equals the cached value. The cache changes only if the
        /// float write succeeds.
        /// </summary>
        public double Gain
        {
            get => _gain;
            set
            {
                string type = "Gain";
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.SYSTEM, "OPTCamera", $"Set Format {value}.");
                }
                if (SetParamValue(typeof(double), type, value, out _))
                {
                    _gain = value;
                }
            }
        }

        /// <summary>
        /// Works like Gain against the Gamma node. Both connect paths also set GammaEnable to true.
        /// </summary>
        public double Gamma { get => _gamma;
            set
            {
                string type = "Gamma";
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.SYSTEM, "OPTCamera", $"Set Format {value}.");
                }
                if (SetParamValue(typeof(double), type, value, out _))
                {
                    _gamma = value;
                }
            } 
        }
        /// <summary>
        /// Writes OffsetX with no clamp. SetIntFeature rounds the value down to the increment and
        /// then refreshes the width and X ranges together.
        /// </summary>
        public int X
        {
            get => _x;
            set
            {
                if (_x != value)
                {
                    string type = "OffsetX";
                    if (InstanceLogBase.IsDebugEnable)
                    {
                        RunningLog.WriteDebug(VPModule.SYSTEM, "OPTCamera", $"Set Format {value}.");
                    }
                    if (SetIntFeature(type, Features.CropX, value))
                    {
                        _x = value;
                    }
                }
            }
        }
        /// <summary>
        /// Mirrors X for OffsetY, refreshing the height and Y ranges after a successful write.
        /// </summary>
        public int Y
        {
            get => _y;
            set
            {
                if (_y != value)
                {
                    string type = "OffsetY";
                    if (InstanceLogBase.IsDebugEnable)
                    {
                        RunningLog.WriteDebug(VPModule.SYSTEM, "OPTCamera", $"Set Format {value}.");
                    }
                    if (SetIntFeature(type, Features.CropY, value))
                    {
                        _y = value;
                    }
                }
            }
        }
       
        /// <summary>
        /// Stops acquisition on the device, swaps the transform and restarts acquisition, so frames
        /// converted afterwards use the new rotation. GetConvertedInfo reads _transform for each
        /// frame and swaps bitmap width and height for R90 and R270.
        /// </summary>
        public CameraTransformEnum Transform {
            get => _transform;
            set
            {
                _currentDev.StopGrabbing();
                _transform = value;
                _currentDev.StartGrabbing();
            }
        
        }


        /// <summary>
        /// Writes the float node named LineDebouncerTime. If the camera rejects the value, an error
        /// is logged and the cache keeps its old value.
        /// </summary>
        public double LineDebouncerTime { get => _lineDebouncerTime;
             set
            {
                string type = "LineDebouncerTime";
                if (SetParamValue(typeof(double), type, value, out _))
                {
                    _lineDebouncerTime = value;
                }
                else
                {
                    RunningLog.WriteError(VPModule.SYSTEM, "OPTCamera", "0x00700035", $"Set LineDebounceTime failed.");
                }
            }
        }
        public CameraExposureAutoEnum AutoExposureType { get; set; }

        public double TriggerDelay { get=>_triggerDelay;
            set
            {
            } }

        public double AutoTargetValue { get; set; }
        public bool AutoAOIUsageWhiteBalance { get; set; }
        public int AutoAOIOffsetX { get; set; } 
        public int AutoAOIOffsetY { get; set; }
        public int AutoAOIWidth { get; set; }
        public int AutoAOIHeight { get; set; }

        /// <summary>
        /// The enum is passed boxed to SetParamValue. That method maps the TriggerSoftware member
        /// name to the camera's Software entry and sends every other name unchanged, so the other
        /// member names must match the camera's TriggerSource entries.
        /// </summary>
        public CameraTriggerSourceEnum TriggerSource {
            get => _triggerSource;
            set
            {
                string type = "TriggerSource";
                if (SetParamValue(typeof(CameraTriggerSourceEnum), type, value, out _))
                {
                    _triggerSource = value;
                }
            }
        }
        /// <summary>
        /// Writes the enum member name to the TimerTriggerActivation node through the string branch
        /// of SetParamValue. The write is skipped when the cached value already matches.
        /// </summary>
        public CameraTriggerActivationEnum TriggerActivation {
            get => _triggerActivation;
            set
            {
                if (_triggerActivation != value)
                {
                    string type = "TimerTriggerActivation";
                    if (SetParamValue(typeof(String), type, value, out _))
                    {
                        _triggerActivation = value;
                    }
                }
            } 
        }
        public CameraTiggerSelectorEnum TriggerSelector
        {
            get { return _triggerSelector; }
            set
            {
                string type = "TriggerSelector";
                if (SetParamValue(typeof(string), type, value, out _))
                {
                    _triggerSelector = value;
                }
            }
        }
        /// <summary>
        /// Starts at On, matching the TriggerMode On that ConnectDevice writes after it starts
        /// acquisition.
        /// </summary>
        private CameraTriggerModeEnum _triggerMode = CameraTriggerModeEnum.On;
        private CameraTriggerSourceEnum _triggerSource;
        private CameraTiggerSelectorEnum _triggerSelector;
        /// <summary>
        /// m_hGrabThread runs GrabThreadProcess; m_bThreadState keeps its loop running and is
        /// cleared by OnClose. IsSingleGrab records that the camera is already in software-trigger
        /// mode, so ExecuteSoftwareTrigger can skip reconfiguring it.
        /// </summary>
        private Thread m_hGrabThread;
        private bool m_bThreadState;
        private bool IsSingleGrab = false;
        public int HardImageNum { get; set; }

        /// <summary>
        /// CpuClock timestamps. start is taken when a software trigger fires, end when a mono frame
        /// has been converted, and getImage when OnGrabImage is about to return. getImage minus
        /// start is the trigger-to-return time that OnGrabImage prints in milliseconds.
        /// </summary>
        private double start = CpuClock.Current;
        private double end;
        private double getImage;

        /// <summary>
        /// Changing the mode raises _switchTriggerMode, so the grab thread stops calling Grab while
        /// acquisition is stopped, the mode and source are rewritten and acquisition is restarted.
        /// The finally block lowers the flag even when a write throws; otherwise the grab thread
        /// would stay paused.
        /// </summary>
        public CameraTriggerModeEnum TriggerMode {
            get => _triggerMode;
            set {
                if (_triggerMode != value)
                {
                    _switchTriggerMode = true;
                    try
                    {
                        _currentDev.StopGrabbing();
                        string type = "TriggerMode";
                        // SetParamValue compares value.ToString() with the On member name. On
                        // selects hardware triggering on Line1, and any other value switches to
                        // free run with a Software source.
                        if (SetParamValue(typeof(string), type, value, out _))
                        {
                            _triggerMode = value;
                        }
                        _currentDev.StartGrabbing();
                    }
                    catch (Exception e)
                    {
                        RunningLog.WriteWarning(VPModule.SYSTEM, "OPTCamera", $"Set TriggerMode {value} failed.");
                    }
                    finally
                    {
                        _switchTriggerMode = false;
                    }
                }
            }
        }
     
        public double  AcquisitionFrequency { get; set; }
        public CameraAcquisitionModeEnum AcquisitionMode { get; set; }
        public string LineSelector { get; set; }
        public string LineMode { get; set; }
        public string LineSource { get; set; }
        public bool IsStroboscopicPhoto { get; set; } = false;
        public string StroboscopicOutput { get; set; }
        /// <summary>
        /// Static, so shared by all instances. It lists the serial numbers of cameras this process
        /// has opened through ConnectDevice and is used to refuse a second connection to the same
        /// GigE camera. OnClose removes the entry.
        /// </summary>
        public static List<string> _connectedDevices = new List<string>();
        private string serialNumber = string.Empty;
        /// <summary>
        /// Static flag set when any camera reports a disconnect. While it is set, Open takes the
        /// rediscovery path, and Close, Destroy and DisConnect skip OnClose. Open clears it after a
        /// successful reopen.
        /// </summary>
        private static bool isReconnecting = false;
        /// <summary>
        /// The TranslaterDescription attribute gives each member its text key.
        /// </summary>
        public enum AutoWhiteBalanceEnum
        {
            [TranslaterDescription("Camera.AutoWhiteBalance.Off")]
            Off = 0,
            [TranslaterDescription("Camera.AutoWhiteBalance.Once")]
            Once = 1,
        }

        /// <summary>
        /// Read by GrabThreadProcess on each pass; while it is true, the thread sleeps instead of
        /// grabbing.
        /// </summary>
        private bool _switchTriggerMode;
        private bool IsColorCamera;

        private AutoWhiteBalanceEnum _autoWhiteBalance;
        /// <summary>
        /// Copies count bytes from src to dest. GetConvertedInfo uses it when the converted image's
        /// rows are laid out exactly like the bitmap's rows.
        /// </summary>
        [DllImport("Kernel32.dll", EntryPoint = "CopyMemory")]
        public static extern void CopyMemory(IntPtr dest, IntPtr src, uint count);
        private CameraScanTypeEnum _scanType = CameraScanTypeEnum.Area;
        #region 图像参数
        private string _pixelFormat;
        private double _exposure;
        private double _gain;
        private double _triggerDelay;
        private double _gamma;
        private double _lineDebouncerTime;

        private int _x;
        private int _y;
        private int _width;
        private int _height;
        private CameraTriggerActivationEnum _triggerActivation;
        private float _whiteBalanceRatioR;
        private float _whiteBalanceRatioG;
        private float _whiteBalanceRatioB;
        #endregion
        /// <summary>
        /// Backs IOInfos; DisableStroboscopic and GetLineDebouncerTime read from it.
        /// </summary>
        private readonly Dictionary<string, CameraIOInfo> _ioInfos = new Dictionary<string, CameraIOInfo>();

        /// <summary>
        /// Only stores the features and info and builds the soft-trigger manager; no camera is
        /// touched until Open or Connect. It also makes this instance the value of the static
        /// device field.
        /// </summary>
        internal OPTDevice(CameraFeatures features, OPTCameraInfo camInfo)
        {
            Features = features;
            _info = camInfo;
            _softTriggerManager = new OPTSoftTriggerManager();
            _useMemoryPool = ResourceManager.AppSettings("FactoryDebug", "IsSnapCacheImage", "1") == "1";
            device = this;
        }
        /// <summary>
        /// Has two paths. After a disconnect event, it rediscovers devices, recreates and reopens
        /// the handle, reapplies the startup node values, reloads parameters and restarts the grab
        /// thread, ignoring IsOpen. Otherwise it returns if already open, logs the discovered list
        /// and delegates to ConnectDevice, setting IsOpen only when that succeeds.
        /// </summary>
        public void Open()
        {
            int iDeviceIndex = -1;
            uint snRet;
            if (isReconnecting)
            {
                OPTCameraHelper.DiscoveryDevices();
                // The index is looked up again in the list that DiscoveryDevices has just
                // refreshed.
                iDeviceIndex = FindCameraInfoIndex();
                if (iDeviceIndex < 0)
                {
                    RunningLog.WriteError(VPModule.SYSTEM, "Camera", "OPTCamera", "0x00700010", $"Camera not found for serial number: {_info.SN}.");
                    IsConnected = false;
                    return;
                }
                snRet = _currentDev.CreateDevice(ref OPTCameraHelper._stDevList.pDevInfo[iDeviceIndex]);
                // CreateDevice and OpenDevice each accept SCI_CAMERA_OK or the code 100100017 as
                // success. Any other result is logged and leaves IsConnected false with
                // isReconnecting still set, so a later Open retries this same path.
                switch (snRet)
                {
                    case (uint)SciCamErrorDefine.SCI_CAMERA_OK:
                    case 100100017:
                        snRet = _currentDev.OpenDevice();
                        switch (snRet)
                        {
                            case (uint)SciCamErrorDefine.SCI_CAMERA_OK:
                            case 100100017:
                                IsOpen = true;
                                IsConnected = true;
                                isReconnecting = false;
                                // The event callback is registered on the recreated handle so that
                                // a further disconnect is reported.
                                m_DevEventCallBackFun = new SciCam.fnOnEventDelegate(DevEventCallbackFun);
                                _currentDev.RegisterEventCallback(m_DevEventCallBackFun, IntPtr.Zero);
                                snRet = _currentDev.SetBoolValue("GammaEnable", true);
                                snRet = _currentDev.SetEnumValueByString("LineSelector", "Line1");
                                var devInfo = OPTCameraHelper._stDevList.pDevInfo[iDeviceIndex];
                                if (devInfo.tlType == SciCam.SciCamTLType.SCI_TL_USB)
                                {
                                    snRet = _currentDev.SetEnumValueByString("TriggerSelector", "FrameBurstStart");


                                }
                                // For GigE the serial number is refreshed from the device info.
                                // For USB, serialNumber keeps the value stored by the first
                                // connect.
                                if (devInfo.tlType == SciCam.SciCamTLType.SCI_TL_GIGE)
                                {
                                    SCI_DEVICE_GIGE_INFO device = (SCI_DEVICE_GIGE_INFO)SciCam.ByteToStruct(devInfo.info.gigeInfo, typeof(SCI_DEVICE_GIGE_INFO));
                                    serialNumber = device.serialNumber;

                                }
                                // Refreshes Features and every cached field from the reopened
                                // camera. This also rewrites PixelFormat through the Format
                                // setter.
                                LoadParamFromCamera();


                                IsConnected = true;
                                // A new grab thread is started because OnConnectionLost aborted
                                // the previous one.
                                m_bThreadState = true;
                                m_hGrabThread = new Thread(GrabThreadProcess);
                                m_hGrabThread.Start();

                                _currentDev.StartGrabbing();
                                return;
                        }
                        RunningLog.WriteError(VPModule.SYSTEM, "Camera", "OPTCamera", "0x00700010", "Reopen device failed.");
                        IsConnected = false;
                        return;
                }

                RunningLog.WriteError(VPModule.SYSTEM, "Camera", "OPTCamera", "0x00700010", "Create device failed.");
                IsConnected = false;
                return;
            }

            if (IsOpen)
            {
                return;
            }
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.SYSTEM, "OPTCamera", $"Camera {_info.SN} open start.");
            }
            // The device list is refreshed and logged entry by entry before connecting. Each entry
            // is read as a GigE info block to get its model, serial and IP.
            OPTCameraHelper.DiscoveryDevices();
            string msg = "_m_stDevList:\n";
            for (int i = 0; i < OPTCameraHelper._stDevList.count; i++)
            {
                var device = (SCI_DEVICE_GIGE_INFO)SciCam.ByteToStruct(OPTCameraHelper._stDevList.pDevInfo[i].info.gigeInfo, typeof(SCI_DEVICE_GIGE_INFO));
                var modelName = device.modelName;
                var sn = device.serialNumber;
                var ipAddress = I4tos(device.ip);
                string camInfo = $"[{i}] GigE: {modelName}({sn})----[{ipAddress}]";
                msg += $"{i} : {camInfo}\n";
            }
            RunningLog.WriteInfo(VPModule.SYSTEM, "OPTCamera", "DeviceInfos when opening camera:"+msg);
            if (!ConnectDevice())
            {
                return;
            }

            IsOpen = true;
        }
        /// <summary>
        /// Returns the first position in the discovered list whose serial matches the part of
        /// _info.SN after the first '#', or -1 if none matches. For example, an SN of "Cam#A123"
        /// matches a device reporting serial A123. The SN must contain '#', because Split must
        /// yield a second element. Each entry is read through its GigE info block.
        /// </summary>
        private int FindCameraInfoIndex()
        {
            for (int i = 0; i < OPTCameraHelper._stDevList.count; i++)
            {
                var __device = (SCI_DEVICE_GIGE_INFO)SciCam.ByteToStruct(OPTCameraHelper._stDevList.pDevInfo[i].info.gigeInfo, typeof(SCI_DEVICE_GIGE_INFO));
                string drawingNo = __device.serialNumber;
                if (_info.SN.Split('#')[1] == drawingNo)
                {
                    return i;
                }
            }
            return -1;
        }
        /// <summary>
        /// Performs the first-time connection. It binds _currentDev to the matched entry, refuses a
        /// GigE serial already in _connectedDevices, and rewrites the GigE network settings while
        /// keeping the current IP. It then opens the device, applies startup node values, loads
        /// parameters, records the serial, and starts both the grab thread and SDK acquisition.
        /// Each failure returns false; success returns true after TriggerMode On is written.
        /// </summary>
        public bool ConnectDevice()
        {
            int iDeviceIndex = FindCameraInfoIndex();
            if (iDeviceIndex < 0)
            {
                return false;
            }

            _currentDev.CreateDevice(ref OPTCameraHelper._stDevList.pDevInfo[iDeviceIndex]);
            var devInfo = OPTCameraHelper._stDevList.pDevInfo[iDeviceIndex];
            var nType = devInfo.tlType;

            string sN = string.Empty;
            if (nType == SciCam.SciCamTLType.SCI_TL_GIGE)
            {
                SCI_DEVICE_GIGE_INFO device = (SCI_DEVICE_GIGE_INFO)SciCam.ByteToStruct(devInfo.info.gigeInfo, typeof(SCI_DEVICE_GIGE_INFO));
                serialNumber = device.serialNumber;
                // A serial that is already recorded means another instance in this process has
                // this camera open, so the connection is refused.
                if (_connectedDevices.Contains(serialNumber))
                {
                    return false;
                }
                var ip = I4tos(device.ip);
                string subNetmaskText = "255.255.255.0";
                string defaultGatewayText = "0.0.0.0";
                uint __subNetmask =
                   BitConverter.ToUInt32(IPAddress.Parse(subNetmaskText).GetAddressBytes().ToArray(), 0);
                uint __defaultGateway =
                   BitConverter.ToUInt32(Enumerable.Reverse(IPAddress.Parse(defaultGatewayText).GetAddressBytes()).ToArray(), 0);
                // Any non-zero result from Gige_ModifyCamIp ends the connection before OpenDevice
                // is called.
                if (SciCam.Gige_ModifyCamIp(serialNumber, device.ip, __subNetmask, __defaultGateway) != 0)
                {
                    RunningLog.WriteError(VPModule.SYSTEM, "Camera", "OPTCamera", "0x00700010", "Modify IP failed.");
                    return false;
                }
            }
            else if (nType == SciCam.SciCamTLType.SCI_TL_USB)
            {
                SCI_DEVICE_USB3_INFO device = (SCI_DEVICE_USB3_INFO)SciCam.ByteToStruct(devInfo.info.usb3Info, typeof(SCI_DEVICE_USB3_INFO));
                serialNumber = device.serialNumber;
            }
            if (OPTCameraHelper._stDevList.count == 0)
            {
                RunningLog.WriteError(VPModule.SYSTEM, "Camera", "OPTCamera", "0x00700010", "Create device failed.");
                return false;
            }

            if (_currentDev.OpenDevice() != (uint)SciCamErrorDefine.SCI_CAMERA_OK)
            {
                RunningLog.WriteError(VPModule.SYSTEM, "Camera", "OPTCamera", "0x00700010", "Open device failed.");
                return false;
            }
            // The delegate is kept in the static field so it stays reachable while the SDK holds
            // it. It routes the device-lost event to ReconnectProcess.
            m_DevEventCallBackFun = new SciCam.fnOnEventDelegate(DevEventCallbackFun);
            _currentDev.RegisterEventCallback(m_DevEventCallBackFun, IntPtr.Zero);
            // Startup node values: gamma is enabled, Line1 is selected for line settings, and USB
            // cameras use FrameBurstStart as the trigger selector.
            _currentDev.SetBoolValue("GammaEnable", true);
            _currentDev.SetEnumValueByString("LineSelector", "Line1");
            if (nType == SciCam.SciCamTLType.SCI_TL_USB)
            {
                _currentDev.SetEnumValueByString("TriggerSelector", "FrameBurstStart");
            }
            IsConnected = true;
            // IsConnected is set and parameters are loaded before the serial is recorded and
            // before the grab thread starts.
            LoadParamFromCamera();
            _connectedDevices.Add(serialNumber);
            // m_bThreadState must be true before the thread starts, or GrabThreadProcess would
            // leave its loop at once.
            m_bThreadState = true;
            m_hGrabThread = new Thread(GrabThreadProcess);
            m_hGrabThread.Start();

            // SDK acquisition starts here, and TriggerMode On then makes the camera wait for a
            // trigger. No frames reach the grab thread until a trigger is received.
            _currentDev.StartGrabbing();
            _currentDev.SetEnumValueByString("TriggerMode", "On");
            return true;
        }
        /// <summary>
        /// Formats the SDK's uint IP with IPAddress, which takes the lowest byte as the first
        /// octet: 0x0A00A8C0 becomes 192.168.0.10.
        /// </summary>
        private string I4tos(uint ip)
        {
            IPAddress a = new IPAddress(ip);
            string c = a.ToString();
            return c;
        }
        /// <summary>
        /// Marks the listed features as supported. It then reads the minimum, maximum and increment
        /// of each integer and float node into Features, and each node's current value into its
        /// cached field. A failed read is logged, but the values are still copied from the node
        /// struct. Gain and exposure increments are fixed at 0.01 and 1. The method ends with pixel
        /// formats and the trigger enum lists, from which HardTrigger and AcquisitionStart support
        /// are derived.
        /// </summary>
        public void LoadParamFromCamera()
        {
            var features = Features;
            features.Gain.IsSupported = true;
            features.Gamma.IsSupported = true;
            features.Exposure.IsSupported = true;
            features.Crop.IsSupported = true;
            features.CropX.IsSupported = true;
            features.CropY.IsSupported = true;
            features.CropWidth.IsSupported = true;
            features.CropHeight.IsSupported = true;
            features.PixelFormat.IsSupported = true;
            features.rotaryEncoderSrcActivation.IsSupported = true;
            features.LineDebouncerTime.IsSupported = true;

            // The same struct is reused for Width, Height, OffsetX and OffsetY; each GetIntValue
            // call overwrites it.
            SCI_NODE_VAL_INT val_int = new SCI_NODE_VAL_INT();
            if (_currentDev.GetIntValue("Width", ref val_int) != (uint)SciCamErrorDefine.SCI_CAMERA_OK)
            {
                RunningLog.WriteError(VPModule.SYSTEM, "Camera", "OPTCamera", "0x00700010", "Get Width failed.");
            }
            features.CropWidth.MinValue = val_int.nMin;
            features.CropWidth.MaxValue = val_int.nMax;
            features.CropWidth.Increment = val_int.nInc;
            _width = (int)val_int.nVal;

            if (_currentDev.GetIntValue("Height", ref val_int) != (uint)SciCamErrorDefine.SCI_CAMERA_OK)
            {
                RunningLog.WriteError(VPModule.SYSTEM, "Camera", "OPTCamera", "0x00700010", "Get Height failed.");
            }
            features.CropHeight.MinValue = val_int.nMin;
            features.CropHeight.MaxValue = val_int.nMax;
            features.CropHeight.Increment = val_int.nInc;
            _height = (int)val_int.nVal;

            if (_currentDev.GetIntValue("OffsetX", ref val_int) != (uint)SciCamErrorDefine.SCI_CAMERA_OK)
            {
                RunningLog.WriteError(VPModule.SYSTEM, "Camera", "OPTCamera", "0x00700010", "Get OffsetX failed.");
            }
            features.CropX.MinValue = val_int.nMin;
            features.CropX.MaxValue = val_int.nMax;
            features.CropX.Increment = val_int.nInc;
            _x = (int)val_int.nVal;

            if (_currentDev.GetIntValue("OffsetY", ref val_int) != (uint)SciCamErrorDefine.SCI_CAMERA_OK)
            {
                RunningLog.WriteError(VPModule.SYSTEM, "Camera", "OPTCamera", "0x00700010", "Get OffsetY failed.");
            }
            features.CropY.MinValue = val_int.nMin;
            features.CropY.MaxValue = val_int.nMax;
            features.CropY.Increment = val_int.nInc;
            _y = (int)val_int.nVal;

            SCI_NODE_VAL_FLOAT val_float = new SCI_NODE_VAL_FLOAT();
            if (_currentDev.GetFloatValue("Gain", ref val_float) != (uint)SciCamErrorDefine.SCI_CAMERA_OK)
            {
                RunningLog.WriteError(VPModule.SYSTEM, "Camera", "OPTCamera", "0x00700010", "Get Gain failed.");
            }
            features.Gain.MinValue = val_float.dMin;
            features.Gain.MaxValue = val_float.dMax;
            features.Gain.Increment = 0.01;
            _gain = val_float.dVal;

            if (_currentDev.GetFloatValue("ExposureTime", ref val_float) != (uint)SciCamErrorDefine.SCI_CAMERA_OK)
            {
                RunningLog.WriteError(VPModule.SYSTEM, "Camera", "OPTCamera", "0x00700010", "Get ExposureTime failed.");
            }
            features.Exposure.MinValue = (double)val_float.dMin;
            features.Exposure.MaxValue = (double)val_float.dMax;
            features.Exposure.Increment = 1;
            _exposure = val_float.dVal;

            if (_currentDev.GetFloatValue("Gamma", ref val_float) != (uint)SciCamErrorDefine.SCI_CAMERA_OK)
            {
                RunningLog.WriteError(VPModule.SYSTEM, "Camera", "OPTCamera", "0x00700010", "Get Gamma failed.");
            }
            features.Gamma.MinValue = (double)val_float.dMin;
            features.Gamma.MaxValue = (double)val_float.dMax;
            features.Gamma.Increment = (double)val_float.dInc;
            _gamma = (double)val_float.dVal;

            // Only a successful read updates the debouncer range and cached value, and a failed
            // read is not logged.
            if (_currentDev.GetFloatValue("LineDebounceTime", ref val_float) == (uint)SciCamErrorDefine.SCI_CAMERA_OK)
            {
                features.LineDebouncerTime.IsSupported = true;
                features.LineDebouncerTime.MaxValue = val_float.dMax;
                features.LineDebouncerTime.MinValue = val_float.dMin;
                features.LineDebouncerTime.Increment = val_float.dInc;
                _lineDebouncerTime = val_float.dVal;

            }
            // Pixel formats are reduced to two names. Any entry whose description contains Mono
            // becomes Mono8, and every other non-empty entry becomes RGB8; for entries Mono8,
            // Mono12 and BayerRG8 the list becomes Mono8 and RGB8. The entry whose val equals nVal
            // sets Format, and that setter writes the reduced name back to the camera and restarts
            // acquisition.
            SCI_NODE_VAL_ENUM val_enum = new SCI_NODE_VAL_ENUM();
            _currentDev.GetEnumValue("PixelFormat", ref val_enum);

            SCI_NODE_VAL_ENUM_ITEM enumItem;
            foreach (SCI_NODE_VAL_ENUM_ITEM items in val_enum.items)
            {
                enumItem = items;
                if (items.val == val_enum.nVal)
                {
                    if (enumItem.desc.ToString().Contains("Mono"))
                    {
                        Format = "Mono8";
                    }
                    else Format = "RGB8";
                }
                if (enumItem.desc.Length != 0)
                {
                    if (enumItem.desc.ToString().Contains("Mono"))
                    {
                        if (!features.PixelFormat.Values.Contains("Mono8"))
                        {
                            features.PixelFormat.Values.Add("Mono8");
                        }
                    }
                    else
                    {
                        if (!features.PixelFormat.Values.Contains("RGB8"))
                        {
                            features.PixelFormat.Values.Add("RGB8");
                        }
                    }

                }
            }

            // The hardware trigger count gets a fixed range of 1 to 255 rather than one read from
            // the camera.
            features.HardTriggerNum.IsSupported = true;
            features.HardTriggerNum.MinValue = 1;
            features.HardTriggerNum.MaxValue = 255;

            LoadEnumFeature("TriggerSource",features.HardTriggerSource, out _);
            LoadEnumFeature("TriggerSelector",features.TriggerSelector, out _);
            LoadEnumFeature("TimerTriggerActivation",features.HardTriggerActivation, out _);
            // HardTrigger needs a readable TriggerSource plus a FrameStart or FrameBurstStart
            // selector. AcquisitionStart needs the source plus an AcquisitionStart selector.
            features.HardTrigger.IsSupported = features.HardTriggerSource.IsSupported && (features.TriggerSelector.Contains(CameraFeatureNames.TriggerSelector.FrameStart) || features.TriggerSelector.Contains(CameraFeatureNames.TriggerSelector.FrameBurstStart));
            features.AcquisitionStart.IsSupported = features.HardTriggerSource.IsSupported && features.TriggerSelector.Contains(CameraFeatureNames.TriggerSelector.AcquisitionStart);
        }

        /// <summary>
        /// Replaces feature.Values with the node's distinct, non-empty item descriptions and marks
        /// the feature supported. On a failed read the feature is left untouched and value stays
        /// empty. The current value is found by using nVal as a position in items.
        /// </summary>
        public void LoadEnumFeature(string name, CameraEnumFeature feature, out string value)
        {
            value = string.Empty;
            SCI_NODE_VAL_ENUM val_enum = new SCI_NODE_VAL_ENUM();
            if (_currentDev.GetEnumValue(name, ref val_enum) != (uint)SciCamErrorDefine.SCI_CAMERA_OK)
            {
                RunningLog.WriteError(VPModule.SYSTEM, "Camera", "OPTCamera", "0x00700010", $"Get {name} failed.");
                return;
            }
            feature.Values.Clear();
            foreach (var item in val_enum.items)
            {
                if (!feature.Values.Contains(item.desc) && item.desc != "")
                {
                    feature.Values.Add(item.desc);
                }
            }
            feature.IsSupported = true;
            value = val_enum.items[val_enum.nVal].desc;
        }
        /// <summary>
        /// Rounds value down to a multiple of the node's increment, stops acquisition, writes the
        /// value, refreshes the related ranges and restarts acquisition. With increment 4, a
        /// request of 1001 becomes 1000 and is written. Because 1000 differs from 1001, the
        /// matching property is set to 1000; that re-enters this method, writes 1000, finds no
        /// difference, restarts acquisition and returns true. The outer call then returns false, so
        /// its caller keeps the cached 1000. The increment read must be non-zero.
        /// </summary>
        public bool SetIntFeature(string type, CameraRangeFeature feature, int value)
        {
            SCI_NODE_VAL_INT valInt = new SCI_NODE_VAL_INT();
            _currentDev.GetIntValue(type, ref valInt);
            int incValue = (int)(value / valInt.nInc * valInt.nInc);
            _currentDev.StopGrabbing();
            if (_currentDev.SetIntValue(type, (long)incValue) == (uint)SciCamErrorDefine.SCI_CAMERA_OK)
            {
                // Width and OffsetX ranges are refreshed together, as are Height and OffsetY,
                // because the camera may change one limit when the other value changes. The Width
                // and Height setters clamp against these refreshed maximums on their next call.
                if (type == "Width" || type == "OffsetX")
                {
                    var info = Features;
                    _currentDev.GetIntValue("Width", ref valInt);
                    info.CropWidth.MinValue = valInt.nMin;
                    info.CropWidth.MaxValue = valInt.nMax;
                    info.CropWidth.Increment = valInt.nInc;
                    _currentDev.GetIntValue("OffsetX", ref valInt);
                    info.CropX.MinValue = valInt.nMin;
                    info.CropX.MaxValue = valInt.nMax;
                    info.CropX.Increment = valInt.nInc;
                }
                else if (type == "Height" || type == "OffsetY")
                {
                    var info = Features;
                    _currentDev.GetIntValue("Height", ref valInt);
                    info.CropHeight.MinValue = valInt.nMin;
                    info.CropHeight.MaxValue = valInt.nMax;
                    info.CropHeight.Increment = valInt.nInc;
                   
                    _currentDev.GetIntValue("OffsetY", ref valInt);
                    info.CropY.MinValue = valInt.nMin;
                    info.CropY.MaxValue = valInt.nMax;
                    info.CropY.Increment = valInt.nInc;
                }
                if (incValue != value)//自动修复相机参数和界面输入值的不符
                {
                    if (type == "Width")
                    {
                        Width= incValue;
                        return false;//虽然相机参数设置成功，但是界面显示的参数值设置失败了
                    }
                    if (type == "Height")
                    {
                        Height = incValue;
                        return false;
                    }
                    if (type == "OffsetX")
                    {
                        X = incValue;
                        return false;
                    }
                    if (type == "OffsetY")
                    {
                        Y = incValue;
                        return false;
                    }
                }
                _currentDev.StartGrabbing();
                return true;
            }
            _currentDev.StartGrabbing();

            return false; 
        }

        /// <summary>
        /// Passes a payload straight to GetConvertedInfo and discards its result. The grab thread
        /// calls GetConvertedInfo directly.
        /// </summary>
        private void OnPayloadReceived(IntPtr payload, IntPtr tag)
        {
            GetConvertedInfo(payload);
        }


        /// <summary>
        /// Calls ConnectDevice only when not yet connected, and does not set IsOpen. StartGrabbing
        /// also requires IsOpen.
        /// </summary>
        public void Connect()
        {
            if (IsConnected)
            {
                return;
            }

            ConnectDevice();
        }


        /// <summary>
        /// Switches to free-running capture: TriggerMode Off lets the camera stream without
        /// triggers, and the grab thread keeps replacing _snapBitmap. The trigger nodes are written
        /// before the state checks under _snaplock, so they are written on every call. Clearing
        /// IsSingleGrab makes the next ExecuteSoftwareTrigger put the camera back into software
        /// triggering.
        /// </summary>
        public void StartGrabbing()
        {
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.SYSTEM, "OPTCamera", $"Camera {_info.SN} start grabbing.");
            }
            
            _currentDev.SetEnumValueByString("TriggerMode", "Off");
          
            // If the Software source cannot be set, the method logs and returns with IsGrabbing
            // still false.
            if (_currentDev.SetEnumValueByString("TriggerSource", "Software")!= (uint)SciCamErrorDefine.SCI_CAMERA_OK)
            {
                RunningLog.WriteError(VPModule.SYSTEM, "Camera", "OPTCamera", "0x00700010", "Start grabbing failed.");
                return;
            }

            lock (_snaplock)
            {
                if (IsGrabbing)
                {
                    return;
                }

                if (!IsOpen)
                {
                    return;
                }

                if (!IsConnected)
                {
                    return;
                }

                AcquisitionMode = CameraAcquisitionModeEnum.Continues;
                IsGrabbing = true;
                IsSingleGrab = false;
            }
        }

        /// <summary>
        /// Clears IsGrabbing first, so OnGrabImage goes back to the soft-trigger path. It then
        /// returns the camera to triggered mode with a Software source; write failures are only
        /// logged. SDK acquisition keeps running, and the grab thread keeps looping for triggered
        /// frames.
        /// </summary>
        public void StopGrabbing()
        {
            double start = CpuClock.Current;
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.SYSTEM, "OPTCamera", $"Camera {_info.SN} stop grabbing.");
            }
            double stop = CpuClock.Current;
            IsGrabbing = false;

            if (_currentDev.SetEnumValueByString("TriggerMode", "On")!= (uint)SciCamErrorDefine.SCI_CAMERA_OK)
            {
                RunningLog.WriteError(VPModule.SYSTEM, "Camera", "OPTCamera", "0x00700010", "Set TriggerMode on failed when grabbing one image.");
            }
            if (_currentDev.SetEnumValueByString("TriggerSource", "Software")!= (uint)SciCamErrorDefine.SCI_CAMERA_OK)
            {
                RunningLog.WriteError(VPModule.SYSTEM, "Camera", "OPTCamera", "0x00700010", "Set TriggerSource software failed when grabbing one image.");
            }
            
        }

        /// <summary>
        /// Failures come back as an ImageDataImpl carrying a message rather than as an exception.
        /// </summary>
        public IImageData GrabImage(int timeout)
        {
            return OnGrabImage(timeout);
        }

        private IImageData OnGrabImage(int timeout)
        {
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.SYSTEM, "OPTCamera", $"Grab image.");
            }
            // The whole snap runs under _bufferlock, so two callers cannot both fire a trigger and
            // then take each other's bitmap.
            lock (_bufferlock)
            {
                if (IsGrabbing)
                {
                    return RetrieveImage(timeout);
                }
                // The wait event is reset before the trigger fires. A Set left over from an
                // earlier frame therefore cannot satisfy this wait, and the Set for the new frame
                // cannot be missed.
                _softTriggerManager.Enable();
                _snapImageWaitEvent.Reset();
                _softTriggerManager.SoftTrigger(this);
                if (!_snapImageWaitEvent.WaitOne(timeout))
                {
                    if (InstanceLogBase.IsDebugEnable)
                    {
                        RunningLog.WriteDebug(VPModule.SYSTEM, "OPTCamera", $"Sn={CameraInfo.SN} OnGrabImage done timeout.");
                    }
                    return new ImageDataImpl("SnapImageTimeOut");
                }
                // The bitmap is taken and the field cleared so the next snap cannot return this
                // frame again. A null here means the event was set without a stored bitmap.
                var bmp = _snapBitmap;
                _snapBitmap = null;
                if (bmp == null)
                {
                    
                    if (InstanceLogBase.IsDebugEnable)
                    {
                        RunningLog.WriteDebug(VPModule.SYSTEM, "OPTCamera", $"Sn={CameraInfo.SN} OnGrabImage done image is null.");
                    }
                    return new ImageDataImpl("SnapImageFailed");
                }
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.SYSTEM, "OPTCamera", $"Sn={CameraInfo.SN} OnGrabImage done.");
                }

                // Prints the time from the last software trigger to this point in milliseconds;
                // ExecuteSoftwareTrigger updates start.
                getImage = CpuClock.Current;
                Console.WriteLine("Getimage:{0}", (getImage - start) * 1000);
                return BitmapToImageData(bmp);
            }
          
        }
        /// <summary>
        /// Used while continuous grabbing is on. It polls _snapBitmap every 2 ms until a frame is
        /// present or timeout milliseconds have passed, so a timeout of 100 allows about 50 checks.
        /// The lock is re-entrant for the thread that already holds it in OnGrabImage. _snapBitmap
        /// is not cleared here, so repeated calls can return the same latest frame.
        /// </summary>
        private IImageData RetrieveImage(int timeout)
        {
            lock (_bufferlock)
            {
                var start = DateTime.Now;
                while (true)
                {
                    if (_snapBitmap != null)
                    {
                        break;
                    }

                    if ((DateTime.Now - start).TotalMilliseconds > timeout)
                    {
                        break;
                    }

                    Thread.Sleep(2);
                }

                if (_snapBitmap != null)
                {
                    return BitmapToImageData(_snapBitmap);
                }
                return new ImageDataImpl("Get OPTCamera get image failed.");
            }
        }

        /// <summary>
        /// Wraps the bitmap with its own width and height and the Bitmap image type.
        /// </summary>
        private IImageData BitmapToImageData(Bitmap bmp)
        {
            return new ImageDataImpl(bmp, bmp.Width, bmp.Height, ImageType.Bitmap);
        }
        /// <summary>
        /// Runs on the grab thread for each payload. Returns -1 for a null payload, a failed
        /// attribute read, an incomplete payload, a mode other than SCI_PAYLOAD_MODE_CHUNK_IMG, or
        /// a failed image fetch; otherwise 0, even when conversion fails inside. Mono pixel types
        /// become an 8-bit indexed bitmap and every other type a 24-bit bitmap. Each stored frame
        /// replaces _snapBitmap, is raised through ImageArrived, and sets the snap wait event.
        /// </summary>
        unsafe int GetConvertedInfo(IntPtr payload)
        {
            if (payload == IntPtr.Zero)
            {
                return -1;
            }
            SCI_CAM_PAYLOAD_ATTRIBUTE payloadAttribute = new SCI_CAM_PAYLOAD_ATTRIBUTE();
            if (SciCam.PayloadGetAttribute(payload, ref payloadAttribute) != (uint)SciCamErrorDefine.SCI_CAMERA_OK)
            {
                return -1;
            }
            bool bIsComplete = payloadAttribute.isComplete;
            SciCamPayloadMode payloadMode = payloadAttribute.payloadMode;
            SciCamPixelType pixelType = payloadAttribute.imgAttr.pixelType;
            ulong width = payloadAttribute.imgAttr.width;
            ulong height = payloadAttribute.imgAttr.height;

            if (bIsComplete && payloadMode == SciCamPayloadMode.SCI_PAYLOAD_MODE_CHUNK_IMG)
            {
                IntPtr image = IntPtr.Zero;
                if (SciCam.PayloadGetImage(payload, ref image) != (uint)SciCamErrorDefine.SCI_CAMERA_OK)
                {
                    return -1;
                }

                long pConvertedImageSize = 0;

                switch (pixelType)
                {
                    case SciCamPixelType.SCI_PIXFMT_MONO1P:
                    case SciCamPixelType.SCI_PIXFMT_MONO2P:
                    case SciCamPixelType.SCI_PIXFMT_MONO4P:
                    case SciCamPixelType.SCI_PIXFMT_MONO8S:
                    case SciCamPixelType.SCI_PIXFMT_MONO8:
                    case SciCamPixelType.SCI_PIXFMT_MONO10:
                    case SciCamPixelType.SCI_PIXFMT_MONO10P:
                    case SciCamPixelType.SCI_PIXFMT_MONO12:
                    case SciCamPixelType.SCI_PIXFMT_MONO12P:
                    case SciCamPixelType.SCI_PIXFMT_MONO14:
                    case SciCamPixelType.SCI_PIXFMT_MONO16:
                    case SciCamPixelType.SCI_PIXFMT_MONO10_PACKED:
                    case SciCamPixelType.SCI_PIXFMT_MONO12_PACKED:
                    case SciCamPixelType.SCI_PIXFMT_MONO14P:
                        {
                            PixelFormat notConvertPixFmt = PixelFormat.Format8bppIndexed;

                            // The conversion is called twice: first with a null buffer so the SDK
                            // reports the needed size in pConvertedImageSize, then into a buffer
                            // of that size.
                            if (SciCam.PayloadConvertImage(ref payloadAttribute.imgAttr, image,
                                        SciCamPixelType.SCI_PIXFMT_MONO8, IntPtr.Zero, ref pConvertedImageSize, true) == (uint)SciCamErrorDefine.SCI_CAMERA_OK)
                            {
                                IntPtr dstImageBuff = Marshal.AllocHGlobal((int)pConvertedImageSize);
                                try
                                {
                                    if (SciCam.PayloadConvertImage(ref payloadAttribute.imgAttr, image,
                      SciCamPixelType.SCI_PIXFMT_MONO8, dstImageBuff, ref pConvertedImageSize, true) == (uint)SciCamErrorDefine.SCI_CAMERA_OK)
                                    {

                                        byte[] convertedImage = new byte[pConvertedImageSize];
                                        Marshal.Copy(dstImageBuff, convertedImage, 0, (int)pConvertedImageSize);
                                        Bitmap bitmap = null;
                                        BitmapData bitmapData = null;

                                        // For R90 and R270 the bitmap is created height by width,
                                        // because a quarter turn swaps the dimensions; a 1920x1080
                                        // frame becomes a 1080x1920 bitmap.
                                        if (_transform == CameraTransformEnum.R90 || _transform == CameraTransformEnum.R270)
                                        {
                                            bitmap = GetBitmap((int)height, (int)width, notConvertPixFmt);
                                            bitmapData = bitmap.LockBits(new Rectangle(0, 0, (int)(height), (int)(width)), ImageLockMode.ReadWrite, notConvertPixFmt);
                                        }
                                        else
                                        {
                                            bitmap = GetBitmap((int)width, (int)height, notConvertPixFmt);
                                            bitmapData = bitmap.LockBits(new Rectangle(0, 0, (int)(width), (int)(height)), ImageLockMode.ReadWrite, notConvertPixFmt);
                                        }

                                        IntPtr pDataBuff = bitmapData.Scan0;//获取图像的首字节
                                        int bitPP = (int)(width);//计算图像一行所占的字节数
                                        // For MONO8, width times height is the whole image size in
                                        // bytes. It is copied in one block when the bitmap has no
                                        // row padding.
                                        int res = (int)(width * height);
                                        if (_transform != CameraTransformEnum.None)
                                        {
                                            // Maps the transform to the rotation type by
                                            // subtracting one, so None is excluded and the
                                            // remaining members must stay in the same order as
                                            // DalreNo_Enum_RotationType.
                                            var type =(DalreNo_Enum_RotationType) ((int)_transform - 1);
                                            var sw = CpuClock.Current;
                                            byte* srcPointer =(byte*)dstImageBuff.ToPointer(); 
                                            byte* dscPointer =(byte*)pDataBuff.ToPointer();
                                            // The rotation helper receives both the packed source
                                            // row length and the bitmap stride, along with 1 byte
                                            // per pixel.
                                            DALRENOHelper.ImageRotationFunction(srcPointer, (int)(width), (int)(height), bitPP, 1,
                                                type,  bitmapData.Stride, dscPointer);
                                            if (InstanceLogBase.IsDebugEnable)
                                            {
                                                RunningLog.WriteInfo(VPModule.SYSTEM, "Balser", $"Sn={CameraInfo.SN} DoTransform TimeUsed={(CpuClock.Current - sw) * 1000} ms.");
                                            }
                                        }
                                        else
                                        {
                                            // GDI+ pads each bitmap row to a multiple of 4 bytes.
                                            // When no padding is needed, one block copy moves the
                                            // whole image. Otherwise rows are copied one at a
                                            // time: width 1001 gives a 1004-byte stride, and 1001
                                            // bytes are copied per row.
                                            if (bitmapData.Stride == bitPP)
                                            {
                                                CopyMemory(bitmapData.Scan0, dstImageBuff, (uint)res);
                                            }
                                            else
                                            {
                                                int len = Math.Min(bitPP, bitmapData.Stride);
                                                for (int y = 0; y < bitmapData.Height; y++)
                                                {
                                                    Buffer.MemoryCopy((void*)(dstImageBuff + y * bitPP), (void*)(bitmapData.Scan0 + y * bitmapData.Stride), len, len);
                                                }
                                            }
                                        }
                                        bitmap.UnlockBits(bitmapData);

                                        //将位图设置为灰度调色板
                                        var pal = bitmap.Palette;

                                        // Palette returns a copy, so entries 0 to 255 are filled
                                        // with equal R, G and B and the copy is assigned back;
                                        // without that assignment the bitmap keeps its previous
                                        // palette.
                                        for (int m = 0; m < 256; ++m)
                                        {
                                            pal.Entries[m] = Color.FromArgb(m, m, m);
                                        }
                                        bitmap.Palette = pal;
                                        // The bitmap is stored before ImageArrived fires and
                                        // before the event is set, so a waiting OnGrabImage finds
                                        // it when it wakes.
                                        _snapBitmap = bitmap;
                                        end = CpuClock.Current;


                                        OnImageArrived(BitmapToImageData(bitmap));
                                        _snapImageWaitEvent.Set();
                                    }
                                }
                                catch (Exception ex)
                                {
                                    RunningLog.WriteError(VPModule.SYSTEM, "Camera", "OPTCamera", "0x00700010",$"Convert image failed: {ex.Message}");
                                }
                                finally
                                {
                                    // The unmanaged buffer is freed whether the conversion
                                    // succeeded, failed or threw.
                                    Marshal.FreeHGlobal(dstImageBuff);
                                }
                            }
                            break;
                        }
                    // Every non-mono pixel type is converted to RGB8, using the same pair of calls
                    // that first gets the size and then converts.
                    default:
                        if (SciCam.PayloadConvertImage(ref payloadAttribute.imgAttr, image,
                      SciCamPixelType.SCI_PIXFMT_RGB8, IntPtr.Zero, ref pConvertedImageSize, true) == (uint)SciCamErrorDefine.SCI_CAMERA_OK)
                        {
                            IntPtr convertedImagePt = Marshal.AllocHGlobal((int)pConvertedImageSize);
                            try
                            {
                                if (SciCam.PayloadConvertImage(ref payloadAttribute.imgAttr, image,
                              SciCamPixelType.SCI_PIXFMT_RGB8, convertedImagePt, ref pConvertedImageSize, true) == (uint)SciCamErrorDefine.SCI_CAMERA_OK)
                                {
                                    byte[] convertedImage = new byte[pConvertedImageSize];
                                    Marshal.Copy(convertedImagePt, convertedImage, 0, (int)pConvertedImageSize);
                                    // Selects swapped width and height for quarter-turn
                                    // transforms, as the mono path does.
                                    var useRtoB = _transform == CameraTransformEnum.R90 || _transform == CameraTransformEnum.R270;
                                    Bitmap bitmap = null;
                                    BitmapData bitmapData = null ;
                                    if (useRtoB)
                                    {
                                        bitmap = GetBitmap((int)height, (int)width, PixelFormat.Format24bppRgb);
                                        bitmapData = bitmap.LockBits(new Rectangle(0, 0, (int)(height), (int)(width)), ImageLockMode.WriteOnly, PixelFormat.Format24bppRgb);
                                    }
                                    else
                                    {
                                        bitmap = GetBitmap((int)width, (int)height, PixelFormat.Format24bppRgb);
                                        bitmapData = bitmap.LockBits(new Rectangle(0, 0, (int)(width), (int)(height)), ImageLockMode.WriteOnly, PixelFormat.Format24bppRgb);
                                    }
                                    
                                   
                                    if (_transform != CameraTransformEnum.None)
                                    {
                                        var type = (DalreNo_Enum_RotationType)((int)_transform - 1);

                                        var sw =  CpuClock.Current;
                                        byte* srcPointer = (byte*)convertedImagePt.ToPointer();
                                        byte* dscPointer = (byte*)bitmapData.Scan0.ToPointer();
                                        // Three bytes per pixel: a 1001-pixel source row is 3003
                                        // bytes, while the 24-bit bitmap's stride is padded to
                                        // 3004.
                                        int bitPP = (int)(width*3);
                                        DALRENOHelper.ImageRotationFunction(srcPointer, (int)(width), (int)(height), bitPP, 3,
                                                type, bitmapData.Stride, dscPointer);

                                        if (InstanceLogBase.IsDebugEnable)
                                        {
                                            RunningLog.WriteInfo(VPModule.SYSTEM, "Balser", $"Sn={CameraInfo.SN} DoTransform TimeUsed={(CpuClock.Current - sw) * 1000} ms.");
                                        }
                                    }
                                    else
                                    {
                                        int bitPP = (int)width * 3;
                                        if (bitmapData.Stride == bitPP)
                                        {
                                            // With no row padding, the whole converted buffer of
                                            // pConvertedImageSize bytes is copied in one call.
                                            CopyMemory(bitmapData.Scan0, convertedImagePt, (uint)pConvertedImageSize);
                                        }
                                        else
                                        {
                                            int len = Math.Min(bitPP, bitmapData.Stride);
                                            for (int y = 0; y < bitmapData.Height; y++)
                                            {
                                                Buffer.MemoryCopy((void*)(convertedImagePt + y * bitPP), (void*)(bitmapData.Scan0 + y * bitmapData.Stride), len, len);
                                            }
                                        }
                                        
                                    }
                                    bitmap.UnlockBits(bitmapData);
                                    _snapBitmap = bitmap;

                                    OnImageArrived(BitmapToImageData(bitmap));
                                    _snapImageWaitEvent.Set();
                                }
                            }
                            catch (Exception ex)
                            {
                                RunningLog.WriteError(VPModule.SYSTEM, "Camera", "OPTCamera", "0x00700010", $"Convert image failed: {ex.Message}");
                            }
                            finally
                            {
                                Marshal.FreeHGlobal(convertedImagePt);
                            }
                        }
                        break;
                }
            }
            else
            {
                return -1;
            }

            return 0;
        }
        /// <summary>
        /// Returns a bitmap of the requested size and format, either rented from BitmapPool or
        /// newly allocated. For the pool, 8-bit indexed maps to Mono8, 24-bit RGB to BGR8 (GDI+
        /// stores that format's pixels as B, G, R), and 32-bit ARGB to RGBA8. Any other format
        /// falls back to Mono8.
        /// </summary>
        private Bitmap GetBitmap(int width, int height, PixelFormat pf = PixelFormat.Undefined)
        {
            Bitmap bitmap = null;
            if (_useMemoryPool)
            {
                DALMELIO.Core.PixelFormat tpf = DALMELIO.Core.PixelFormat.Mono8;
                switch (pf)
                {
                    case PixelFormat.Format8bppIndexed:
                        tpf = DALMELIO.Core.PixelFormat.Mono8;
                        break;
                    case PixelFormat.Format24bppRgb:
                        tpf = DALMELIO.Core.PixelFormat.BGR8; 
                        break;
                    case PixelFormat.Format32bppArgb:
                        tpf = DALMELIO.Core.PixelFormat.RGBA8; 
                        break;
                }
                bitmap = BitmapPool.Rent(width, height, tpf).Control as Bitmap;
            }
            else
            {
                bitmap = new Bitmap(width, height, pf);
            }

            return bitmap;
        }

        /// <summary>
        /// Fires one software trigger. The first call after connect or after StartGrabbing sets
        /// TriggerMode On with a Software source and sets IsSingleGrab, so later calls send only
        /// the TriggerSoftware command. The trigger time is stored in start for the timing that
        /// OnGrabImage prints. Failures are logged, not returned.
        /// </summary>
        public void ExecuteSoftwareTrigger()
        {
            if (!IsSingleGrab)
            {
                if (_currentDev.SetEnumValueByString("TriggerMode", "On") != (uint)SciCamErrorDefine.SCI_CAMERA_OK)
                {
                    RunningLog.WriteError(VPModule.SYSTEM, "Camera", "OPTCamera", "0x00700010", "Set TriggerMode on failed when grabbing one image.");
                }
                if (_currentDev.SetEnumValueByString("TriggerSource", "Software") != (uint)SciCamErrorDefine.SCI_CAMERA_OK)
                {
                    RunningLog.WriteError(VPModule.SYSTEM, "Camera", "OPTCamera", "0x00700010","Set TriggerSource software failed when grabbing one image.");
                }
                IsSingleGrab = true;


            }
            start = CpuClock.Current;
            if (_currentDev.SetCommandValue("TriggerSoftware")!= (uint)SciCamErrorDefine.SCI_CAMERA_OK)
            {
                RunningLog.WriteError(VPModule.SYSTEM, "Camera", "OPTCamera", "0x00700010","Excuse TriggerSoftware failed.");
            }

        }

        /// <summary>
        /// Runs on the grab thread. Handlers run before the snap wait event is set, so a slow
        /// handler delays a waiting GrabImage.
        /// </summary>
        protected virtual void OnImageArrived(IImageData image)
        {
            ImageArrived?.Invoke(this, new ImageArrivedEventArgs(image));
        }

        /// <summary>
        /// Close, Destroy and DisConnect all run OnClose unless a reconnect is pending. While
        /// isReconnecting is set, Close and Destroy do nothing, and DisConnect only clears IsOpen
        /// and IsConnected.
        /// </summary>
        public void Close()
        {
            if (!isReconnecting)
            {
                OnClose();
            }
        }

        public void Destroy()
        {
            if (!isReconnecting)
            {
                OnClose();
            }
        }

        public void DisConnect()
        {
            if (!isReconnecting)
            {
                OnClose();
            }
            else
            {
                IsOpen =false;
                IsConnected = false;
            }
        }
        /// <summary>
        /// Stops SDK acquisition when grabbing, then closes and deletes the device handle. It
        /// removes the serial from _connectedDevices so that this or another instance can connect
        /// to the camera again, and clears m_bThreadState so the grab thread leaves its loop on its
        /// next pass. Close and delete failures are logged, and the remaining steps still run.
        /// </summary>
        public void OnClose()
        {
            if (!IsConnected)
            {
                return;
            }

            if (IsGrabbing)
            {
                if (_currentDev.StopGrabbing() != (uint)SciCamErrorDefine.SCI_CAMERA_OK)
                {
                    RunningLog.WriteError(VPModule.SYSTEM, "Camera", "OPTCamera", "0x00700010", "Stop grabbing failed when closing device.");
                }
            }

            if (_currentDev.CloseDevice() != (uint)SciCamErrorDefine.SCI_CAMERA_OK)
            {
                RunningLog.WriteError(VPModule.SYSTEM, "Camera", "OPTCamera", "0x00700010", "Close device failed.");
            }

            if (_currentDev.DeleteDevice() != (uint)SciCamErrorDefine.SCI_CAMERA_OK)
            {
                RunningLog.WriteError(VPModule.SYSTEM, "Camera", "OPTCamera", "0x00700010", "Delete device failed.");
            }
            _connectedDevices.Remove(serialNumber);
            _currentDev.StopGrabbing();
            m_bThreadState = false;
        }

        /// <summary>
        /// The 'as' cast stores null for any object that is not an OPTCameraInfo.
        /// </summary>
        public void UpdateCameraInfo(IVPCameraInfo Info)
        {
            _info = Info as OPTCameraInfo;
        }

        /// <summary>
        /// Turns every stroboscopic line off through DisableStroboscopic and reports false.
        /// </summary>
        public bool EnableStroboscopic(string line)
        {
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.SYSTEM, "IKap", $"Enable stroboscopic.");
            }
            DisableStroboscopic();
            return false;
        }

        /// <summary>
        /// Clears IsStroboscopicEnabled on each IO entry that supports it. Only the cached flags
        /// change; no camera node is written.
        /// </summary>
        public void DisableStroboscopic()
        {
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.SYSTEM, "IKap", $"Disable stroboscopic.");
            }
            foreach (var item in IOInfos.Values)
            {
                if (item.CanStroboscopic && item.IsStroboscopicEnabled)
                {
                    item.IsStroboscopicEnabled = false;
                }
            }
        }
        /// <summary>
        /// Returns the cached debouncer time for the named line from IOInfos, or 0 when that name
        /// is not present.
        /// </summary>
        public double GetLineDebouncerTime(string line)
        {
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.SYSTEM, "IKap", $"Get line {line} debouncer time.");
            }
            if (IOInfos.TryGetValue(line, out var io))
            {
                return io.IOLineDebouncerTimeAbs;
            }
            return 0;
        }

        /// <summary>
        /// Dispatches on dataType. A double writes a float node. A string handles PixelFormat,
        /// TriggerMode and TimerTriggerActivation. Enum handles only PixelFormat.
        /// OPTEnumTriggerMode and CameraTriggerSourceEnum set trigger nodes. Any other type or name
        /// returns false, and outValue is always null.
        /// </summary>
        public bool SetParamValue(Type dataType, string type, object value, out object outValue)
        {
            outValue = null;

            if (dataType == typeof(double))
            {
                if (_currentDev.SetFloatValue(type, (double)value) == (uint)SciCamErrorDefine.SCI_CAMERA_OK)
                {
                    return true;
                }
            }
            else if (dataType == typeof(string))
            {
                // PixelFormat is written with acquisition stopped, and acquisition is restarted on
                // both success and failure.
                if (type == "PixelFormat")
                {
                    _currentDev.StopGrabbing();
                    if (_currentDev.SetEnumValueByString(type, value.ToString()) == (uint)SciCamErrorDefine.SCI_CAMERA_OK)
                    {
                        _currentDev.StartGrabbing();
                        return true;
                    }
                    else
                    {
                        _currentDev.StartGrabbing();
                        RunningLog.WriteError(VPModule.SYSTEM, "Camera", "OPTCamera", "0x00700010", $"Set PixelFormat {value} failed.");
                        return false;
                    }
                }
                else if (type == "TriggerMode")
                {
                    // Compared by name, so any enum member named On selects hardware triggering:
                    // TriggerMode On with source Line1. Every other value selects TriggerMode Off
                    // with a Software source. Each path stops at its first failed write.
                    var valueStr = value.ToString();
                    if (valueStr == OPTEnum.OPTEnumTriggerMode.On.ToString())
                    {
                        if (_currentDev.SetEnumValueByString("TriggerMode", "On") != (uint)SciCamErrorDefine.SCI_CAMERA_OK)
                        {
                            RunningLog.WriteError(VPModule.SYSTEM, "Camera", "OPTCamera", "0x00700010", $"Set TriggerMode On failed.");
                            return false;
                        }
                        if (_currentDev.SetEnumValueByString("TriggerSource", "Line1") != (uint)SciCamErrorDefine.SCI_CAMERA_OK)
                        {
                            RunningLog.WriteError(VPModule.SYSTEM, "Camera", "OPTCamera", "0x00700010", $"Set TriggerSource Line1 failed.");
                            return false;
                        }
                        return true;
                    }

                    if (_currentDev.SetEnumValueByString("TriggerMode", "Off") != (uint)SciCamErrorDefine.SCI_CAMERA_OK)
                    {
                        RunningLog.WriteError(VPModule.SYSTEM, "Camera", "OPTCamera", "0x00700010", $"Set TriggerMode Off failed.");
                        return false;
                    }
                    if (_currentDev.SetEnumValueByString("TriggerSource", "Software") != (uint)SciCamErrorDefine.SCI_CAMERA_OK)
                    {
                        RunningLog.WriteError(VPModule.SYSTEM, "Camera", "OPTCamera", "0x00700010", $"Set TriggerSource Software failed.");
                        return false;
                    }
                    return true;
                }
                else if (type == "TimerTriggerActivation")
                {
                    var res= _currentDev.SetEnumValueByString(type, value.ToString()) == (uint)SciCamErrorDefine.SCI_CAMERA_OK;
                    if (res)
                    {
                        return true;
                    }
                    else
                    {
                        RunningLog.WriteError(VPModule.SYSTEM, "Camera", "OPTCamera", "0x00700010", $"Set {type} failed with value {value}.");
                        return false;
                    }
                }
            }
            else if (dataType == typeof(Enum))
            {
                if (type == "PixelFormat")
                {
                    if (_currentDev.SetEnumValueByString(type, value.ToString()) == (uint)SciCamErrorDefine.SCI_CAMERA_OK)
                    {
                        return true;
                    }
                }
            }
            else if (dataType == typeof(OPTEnum.OPTEnumTriggerMode))
            {
                // Makes the same mode and source writes as the string TriggerMode branch. It also
                // starts SDK acquisition after switching On and stops it after switching Off.
                if ((OPTEnum.OPTEnumTriggerMode)value == OPTEnum.OPTEnumTriggerMode.On)
                {
                        if (_currentDev.SetEnumValueByString("TriggerMode", "On") != (uint)SciCamErrorDefine.SCI_CAMERA_OK)
                        {
                            RunningLog.WriteError(VPModule.SYSTEM, "Camera", "OPTCamera", "0x00700010", $"Set TriggerMode On failed.");
                            return false;
                        }
                        if (_currentDev.SetEnumValueByString("TriggerSource", "Line1") != (uint)SciCamErrorDefine.SCI_CAMERA_OK)
                        {
                            RunningLog.WriteError(VPModule.SYSTEM, "Camera", "OPTCamera", "0x00700010", $"Set TriggerSource Line1 failed.");
                            return false;
                        }
                        _currentDev.StartGrabbing();
                        return true;
                }

                if (_currentDev.SetEnumValueByString("TriggerMode", "Off") != (uint)SciCamErrorDefine.SCI_CAMERA_OK)
                {
                    RunningLog.WriteError(VPModule.SYSTEM, "Camera", "OPTCamera", "0x00700010", $"Set TriggerMode Off failed.");
                    return false;
                }
                if (_currentDev.SetEnumValueByString("TriggerSource", "Software") != (uint)SciCamErrorDefine.SCI_CAMERA_OK)
                {
                    RunningLog.WriteError(VPModule.SYSTEM, "Camera", "OPTCamera", "0x00700010", $"Set TriggerSource Software failed.");
                    return false;
                }
                    _currentDev.StopGrabbing();
                return true;
            }
            else if(dataType == typeof(CameraTriggerSourceEnum))
            {
                string strValue;

                // The TriggerSoftware member name is mapped to the camera's Software entry; every
                // other member name is sent as it is.
                if (value.ToString()== "TriggerSoftware")
                {
                    strValue = "Software";
                }
                else
                    strValue = value.ToString();

                if (_currentDev.SetEnumValueByString("TriggerSource", strValue) != (uint)SciCamErrorDefine.SCI_CAMERA_OK)
                {
                    RunningLog.WriteError(VPModule.SYSTEM, "Camera", "OPTCamera", "0x00700010", $"Set TriggerSource " + strValue + " failed.");
                    return false;
                }
                else return true;
            }
            return false;
        }
        /// <summary>
        /// Aborts the grab thread and raises ConnectionLost. Open starts a new thread when it later
        /// reopens the camera.
        /// </summary>
        public void OnConnectionLost()
        {
            m_hGrabThread.Abort();
            ConnectionLost?.Invoke(this, EventArgs.Empty);
        }
        /// <summary>
        /// Called by the SDK for device events. Every event writes a line to the console, and event
        /// id 1001 starts the reconnect sequence.
        /// </summary>
        public void DevEventCallbackFun(ref SCI_CAM_EVENT evt, IntPtr tag)
        {
            Console.WriteLine("注册设备监听事件回调函数成功");
            if (evt.id == 1001)//设备断开连接
            {
                ReconnectProcess(ref evt);
            }
        }
        /// <summary>
        /// Sets the static reconnect flag, stops and closes the device, clears IsOpen and notifies
        /// listeners through the static device instance. Open's reconnect path later recreates the
        /// handle with CreateDevice.
        /// </summary>
        public void ReconnectProcess(ref SCI_CAM_EVENT evt)
        {
            isReconnecting = true;
            _currentDev.StopGrabbing();
            _currentDev.CloseDevice();
            IsOpen = false;
            device.OnConnectionLost();
        }
        /// <summary>
        /// Loops until m_bThreadState is cleared. Each pass grabs one payload unless a trigger-mode
        /// change is in progress, converts it when Grab succeeds, frees the payload on every
        /// grabbing pass, and then sleeps 5 ms. The same payload variable is reused across passes.
        /// </summary>
        private void GrabThreadProcess()
        {
            IntPtr payload = IntPtr.Zero;
            while (m_bThreadState)
            {
                if (!_switchTriggerMode)
                {
                    if (_currentDev.Grab(ref payload) == (uint)SciCamErrorDefine.SCI_CAMERA_OK)
                    {
                        GetConvertedInfo(payload);
                    }
                    _currentDev.FreePayload(payload);
                }
                Thread.Sleep(5);
                    
            }

        }
        /// <summary>
        /// Writes a string value to an enum node and only logs a failure, so callers cannot tell
        /// whether the value took effect.
        /// </summary>
        public void SetEnumFeature(string featureName, string value)
        {
            if (_currentDev.SetEnumValueByString(featureName, value) != (uint)SciCamErrorDefine.SCI_CAMERA_OK)
            {
                RunningLog.WriteError(VPModule.SYSTEM, "OPTCamera", "", $"Set {featureName} to {value} failed.");
            }
        }
    }
}
