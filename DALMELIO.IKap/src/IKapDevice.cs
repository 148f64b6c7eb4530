/*
 * Connects the application's camera interface to an IKap camera. The camera is reached either
 * through a frame-grabber board (IKapBoard calls on _pBoard) or, when _pBoard stays at its -1
 * sentinel, through an IKapC stream that the code calls memory mode. Open initializes the IKapC
 * manager, enumerates devices and calls ConnectDevice. ConnectDevice opens camera and board, fills
 * the Features ranges through LoadParamFromCamera, and then runs CreateStream to register native
 * callbacks and allocate a user buffer. Board frames arrive in IKapB_OnFrameReadyFunc, which
 * copies them into a Bitmap stored in _snapBitmap and raises ImageArrived; GrabImage either polls
 * that field or runs a one-frame grab. Property setters push values to the camera or the board,
 * branching on area-scan versus line-scan, and the static _connectedDevices list stops one serial
 * string from being connected twice.
 */
using static WelmeFen.BasicFunctions;
using SydaRia;
using IKapCDotNet;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using DALMELIO.Algorithm.Wrapper.Tool;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
using DALMELIO.Core.Times;
using static DALMELIO.Ikap.Camera.IKapEnum;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Services.Zalnovio.Device.Camera;

namespace DALMELIO.IKap
{
    public class IKapDevice : IVPCameraDevice
    {
        /// <summary>
        /// Latest frame built by the board frame-ready callback. OnGrabImage takes it and sets it
        /// back to null, and RetrieveImage polls it until it becomes non-null.
        /// </summary>
        private Bitmap _snapBitmap;
        /// <summary>
        /// Held by StartGrabbing so that the IsGrabbing check and the StartGrab call happen as one
        /// step.
        /// </summary>
        private readonly object _snaplock = new object();
        /// <summary>
        /// Held by OnGrabImage and by RetrieveImage. OnGrabImage calls RetrieveImage while it
        /// already holds this lock, which works because C# lock (Monitor) is reentrant on the same
        /// thread.
        /// </summary>
        private readonly object _bufferlock = new object();

        /// <summary>
        /// Replaced in the constructor by an application setting. GetBitmap reads it to choose
        /// between renting from BitmapPool and allocating a new Bitmap.
        /// </summary>
        private bool _useMemoryPool = true;
        private const int IKap_Device_Num = 4;

        /// <summary>
        /// Stream handle used only in memory mode, when _pBoard is -1. CreateStream allocates it,
        /// StartGrab, StopGrab and WaitGrab drive it, and ReleaseStream frees it.
        /// </summary>
        public ITKSTREAM _hStream = new ITKSTREAM();
        public List<ITKBUFFER> _listBuffer = new List<ITKBUFFER>();
        /// <summary>
        /// The value -1 means no board has been opened. StartGrab, StopGrab, StopGrabbing,
        /// WaitGrab, CreateStream, ReleaseStream and LoadParamFromCamera all test for this sentinel
        /// to choose between the board path and the memory-mode path.
        /// </summary>
        public IntPtr _pBoard = new IntPtr(-1);                 //Board handle
        /// <summary>
        /// Size of the buffer ring. It is written to the board as IKP_FRAME_COUNT, used as the
        /// stream buffer count in memory mode, and used as the modulus when the board callback
        /// advances _nCurFrameIndex.
        /// </summary>
        public int _nFrameCount = 5;                            //Number of frame buffers is 5
        /// <summary>
        /// Unmanaged block of _nBufferSize bytes. CreateStream allocates it with AllocHGlobal and
        /// ReleaseStream frees it; -1 means nothing is allocated. The memory-mode frame callback
        /// copies each accepted frame into it.
        /// </summary>
        public IntPtr _pUserBuffer = new IntPtr(-1);            //User-mode buffer
        /// <summary>
        /// GetPixelFormat reads this: for 0 or 4 it asks the library for the format value instead
        /// of using its own name table.
        /// </summary>
        public int _nType = -1;                                 // Board type
        public int _nWidth = -1;
        public int _nHeight = -1;
        public int _nChannelDepth = 8;
        public uint _nChannels = 1;
        public int _nPixelDepth = 8;
        public int _nDevIndex = -1;
        public int _nBoardIndex = -1;
        /// <summary>
        /// Taken with Monitor.TryEnter by IKapC_OnFrameReadyFunc. If another thread holds it, the
        /// frame is dropped so the native callback thread is never blocked.
        /// </summary>
        public readonly object _mutexImage = new object();
        public uint _uCameraPixelFormat = IKapC.ITKBUFFER_VAL_FORMAT_RGB888;
        private List<uint> _formatIndex = new List<uint>();
        public bool _bIsAreaType = true;
        
        protected ManualResetEvent _snapImageWaitEvent = new ManualResetEvent(false);

        public SynchronizationContext _grabStopSync;
        public SynchronizationContext _imageUpdateSync;

        public bool _bIsContinousGrab = false;
        /// <summary>
        /// Set true by StartGrab and false by StopGrab and StopGrabbing. The Gamma setter reads it
        /// to decide whether acquisition must be paused around the write. It is volatile because
        /// the callbacks and the setters can run on different threads.
        /// </summary>
        public volatile bool _bGrabingImage = false;
        /// <summary>
        /// Handshake flag for memory mode. The stream callback copies a frame only while this is
        /// false and then sets it true. StartGrab resets it to false so that the next frame is
        /// accepted.
        /// </summary>
        public volatile bool _bUpdateImage = false;
        public int _nBayerPattern = 0;
        /// <summary>
        /// Filled by DetectDevice, which appends to it without clearing and keeps only devices
        /// whose board index is not -1.
        /// </summary>
        private List<IkapCameraHelper.IKDeviceInfo> _listDeviceInfo = new List<IkapCameraHelper.IKDeviceInfo>();

        public string _devName;
        public int _nCurFrameIndex = 0;
        public int _nBufferSize;
        public bool _bIsOpened;
        public volatile bool _bShowing;
        public CameraFeatures Features { get; }
        public event EventHandler<ImageArrivedEventArgs> ImageArrived;
        public event EventHandler ConnectionLost;
        internal IKCamera info { get; set; }
        public int HardImageNum { get; set; }
        public bool IsStroboscopicPhoto { get; set; }
        public string StroboscopicOutput { get; set; }
        public void ExecuteSoftwareTrigger()
        {
        }

        /// <summary>
        /// Logs the request, clears every enabled stroboscopic line through DisableStroboscopic,
        /// and returns false for any line argument.
        /// </summary>
        public bool EnableStroboscopic(string line)
        {
            if (InstanceLogBase.IsDebugEnable)
                RunningLog.WriteDebug(VPModule.Algorithm, "IKap", $"Enable stroboscopic.");

            DisableStroboscopic();
            return false;
        }

        /// <summary>
        /// Touches only the in-memory CameraIOInfo entries; no camera or board call is made here.
        /// Lines that cannot strobe, or are already off, are left unchanged.
        /// </summary>
        public void DisableStroboscopic()
        {
            if (InstanceLogBase.IsDebugEnable)
                RunningLog.WriteDebug(VPModule.Algorithm, "IKap", $"Disable stroboscopic.");
            foreach (var line in this.IOInfos.Values)
            {
                if (line.CanStroboscopic && line.IsStroboscopicEnabled)
                {
                    line.IsStroboscopicEnabled = false;
                }
            }
        }

        /// <summary>
        /// Backs IOInfos, which DisableStroboscopic and GetLineDebouncerTime read.
        /// </summary>
        private readonly Dictionary<string, CameraIOInfo> _ioInfos = new Dictionary<string, CameraIOInfo>();
        /// <summary>
        /// Starts as Line; LoadParamFromCamera sets it from _bIsAreaType once the camera reports
        /// its DeviceScanType.
        /// </summary>
        private CameraScanTypeEnum _scanType = CameraScanTypeEnum.Line;
        private double _gamma = 1;
        /// <summary>
        /// Cached area-scan trigger source text. LoadParamFromCamera loads it from the camera, and
        /// the IKapAreaScanTriggerSource setter changes it only after the camera accepts the new
        /// value.
        /// </summary>
        public string _IKapAreaScanTriggerSource = "IO";
        public double _IKapImageTimeout = 60;
        public IKapEnumTriggerSelector _IKapEnumTriggerSelector;
        public IKapEnumTriggerMode _IKapEnumTriggerMode;
        public IKapEnumTriggerSource _IKapEnumTriggerSource;
        public IKapEnumEncoderSourceActivation _IKapEnumEncoderSourceActivation;
        public int _IKapFrameCount = 0;
        public IKapEnumLineSelector _IKapLineSelector;
        /// <summary>
        /// SetBoardFeatureValue keeps this field and _IKapFrameStartTriggerMode as an exclusive
        /// pair: when the trigger is on, exactly one of them is On, chosen by IKapTriggerSelector.
        /// </summary>
        public IKapEnumTriggerMode _IKapLineStartTriggerMode;
        public IKapEnumTriggerMode _IKapFrameStartTriggerMode;
        public CameraTriggerModeEnum _triggerMode = CameraTriggerModeEnum.Off;
        private CameraExposureAutoEnum _exposureAuto = CameraExposureAutoEnum.Off;
        public CameraTriggerActivationEnum _triggerActivation = CameraTriggerActivationEnum.RisingEdge;
        private double _exposure;
        private double _gain;
        private double _triggerDelay;
        private CameraTransformEnum _transform;
        private int _x;
        private int _y;
        private int _width;
        private int _height;
        private double _lineDebouncerTime;
        public IVPCameraInfo CameraInfo => info;
        /// <summary>
        /// Stores the feature set and camera info and creates the soft-trigger manager. The memory
        /// pool is used only when the FactoryDebug/IsSnapCacheImage setting is exactly "1", which
        /// is also the default passed in.
        /// </summary>
        internal IKapDevice(CameraFeatures features, IKCamera camInfo)
        {
            Features = features;
            info = camInfo;
            _softTriggerManager = new IKapSoftTriggerManager();
            _useMemoryPool = "1" == ResourceManager.AppSettings("FactoryDebug", "IsSnapCacheImage", "1");

        }
        public IVpCameraSoftTriggerManager SoftTriggerManager => _softTriggerManager;

        /// <summary>
        /// Writes a named camera feature after aligning numeric values to feature.Increment. The
        /// value goes through Convert.ToInt64 (which rounds to a whole number), is divided by
        /// Increment, truncated and multiplied back. For example, 1000 with Increment 64 gives
        /// 15.625, truncated to 15, times 64 gives 960. If either IKapC call fails, the method
        /// returns false before anything is written.
        /// </summary>
        public bool SetFeatureValue(CameraRangeFeature feature, string featureName, object featureValue)
        {
            ITKFEATURE feat = new ITKFEATURE();
            uint pDataType = 0;
            uint status = IKapC.ItkDevAllocFeature(info.g_hCamera, featureName, ref feat);
            if (!CheckIKapC(status))
            {
                return false;
            }
            status = IKapC.ItkFeatureGetType(feat, ref pDataType);
            if (!CheckIKapC(status))
            {
                return false;
            }
            int intValue = 0;
            double doubleValue = 0.0;
            // Only type codes 1 to 4 are stepped here. Codes 1 and 2 produce an int, and codes 3
            // and 4 produce a double that is still a whole multiple of Increment.
            if (pDataType == 1 || pDataType == 2 || pDataType == 3 || pDataType == 4)
            {
                if (pDataType == 1 || pDataType == 2)
                {
                    intValue = (int)((int)(Convert.ToInt64(featureValue) / feature.Increment) * feature.Increment);
                    // Keeps the aligned integer for later callers.
                    // SetBoardFeatureValue("RegionWidth") and the line-scan Width setter read
                    // tmpWidth instead of their own argument.
                    tmpWidth = intValue;
                }
                else
                {
                    doubleValue = (double)((int)(Convert.ToInt64(featureValue) / feature.Increment) * feature.Increment);
                }
            }
            // Chooses the setter from the type code: 1 Int32, 2 Int64, 3 or 4 Double, 6 or 7
            // string, 8 execute command. For any other code, status still holds the successful
            // result of ItkFeatureGetType, so the method returns true without writing anything.
            if (pDataType == 1)
            {
                status = IKapC.ItkFeatureSetInt32(feat, intValue);
            }
            else if (pDataType == 2)
            {
                status = IKapC.ItkFeatureSetInt64(feat, (long)intValue);
            }
            else if (pDataType == 3 || pDataType == 4)
            {
                status = IKapC.ItkFeatureSetDouble(feat, doubleValue);
            }
            else if (pDataType == 6 || pDataType == 7)
            {
                status = IKapC.ItkFeatureFromString(feat, featureValue.ToString());
            }
            else if (pDataType == 8)
            {
                status = IKapC.ItkFeatureExecuteCommand(feat);
            }
            if (!CheckIKapC(status))
            {
                return false;
            }
            return true;
        }
        public bool SetFeatureValue(string featureName, object featureValue)
        {
            ITKFEATURE feat = new ITKFEATURE();
            uint pDataType = 0;
            uint status = IKapC.ItkDevAllocFeature(info.g_hCamera, featureName, ref feat);
            if (!CheckIKapC(status))
            {
                return false;
            }
            status = IKapC.ItkFeatureGetType(feat, ref pDataType);
            if (!CheckIKapC(status))
            {
                return false;
            }
            if (pDataType == 1)
            {
                status = IKapC.ItkFeatureSetInt32(feat, Convert.ToInt32(featureValue));
            }
            else if (pDataType == 2)
            {
                status = IKapC.ItkFeatureSetInt64(feat, Convert.ToInt64(featureValue));
            }
            else if (pDataType == 3 || pDataType == 4)
            {
                status = IKapC.ItkFeatureSetDouble(feat, Convert.ToDouble(featureValue));
            }
            else if (pDataType == 6 || pDataType == 7)
            {
                status = IKapC.ItkFeatureFromString(feat, featureValue.ToString());
            }
            else if (pDataType == 8)
            {
                status = IKapC.ItkFeatureExecuteCommand(feat);
            }
            if (!CheckIKapC(status))
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Maps logical names to IKapSetInfo board keys. RegionWidth ignores featureValue and
        /// writes tmpWidth, so it must run after the stepped SetFeatureValue call that sets it.
        /// Names not handled here return false.
        /// </summary>
        public bool SetBoardFeatureValue(string featureName, object featureValue)
        {
            if (featureName == "RegionWidth")
            {
                return CheckIKapBoard(IKapBoard.IKapSetInfo(_pBoard, (uint)(IKapBoard.IKP_IMAGE_WIDTH), tmpWidth));
            }
            if (featureName == "RegionHeight")
            {
                return CheckIKapBoard(IKapBoard.IKapSetInfo(_pBoard, (uint)(IKapBoard.IKP_IMAGE_HEIGHT), Convert.ToInt32(featureValue)));
            }
            if (featureName == "RegionOffsetX")
            {
                return CheckIKapBoard(IKapBoard.IKapSetInfo(_pBoard, (uint)(IKapBoard.IKP_IMAGE_ROI_X), Convert.ToInt32(featureValue)));
            }
            if (featureName == "ImageTimeout")
            {
                return CheckIKapBoard(IKapBoard.IKapSetInfo(_pBoard, (uint)(IKapBoard.IKP_TIME_OUT), Convert.ToInt32(featureValue)));
            }
            if (featureName == "TriggerSource")
            {
                // With the trigger on, only "rotaryEncoder1" is applied; any other source falls
                // through to the final return false. With the trigger off, the call reports
                // success without touching the board.
                if (IKapTriggerMode == IKapEnumTriggerMode.On)
                {
                    if (featureValue.ToString() == "rotaryEncoder1")
                    {
                        return CheckIKapBoard(IKapBoard.IKapSetInfo(_pBoard, (uint)(IKapBoard.IKP_INTEGRATION_TRIGGER_SOURCE), IKapBoard.IKP_INTEGRATION_TRIGGER_SOURCE_VAL_SHAFT_ENCODER1));
                    }
                }
                else
                {
                    return true;
                }
            }
            else if (featureName == "TriggerMode")
            {
                // Reads the IKapTriggerMode property, whose setter has already stored the new
                // value. Turning the trigger on sets the per-selector modes, programs the board
                // and camera through SetCameraFeatures, and restarts the grab. Turning it off
                // clears both modes, resets the sync setup and stops the grab. It returns true
                // whatever the device calls report.
                if (IKapTriggerMode == IKapEnumTriggerMode.On)
                {
                    if (this.IKapTriggerSelector == IKapEnumTriggerSelector.LineStart)
                    {
                        _IKapLineStartTriggerMode = IKapEnumTriggerMode.On;
                        _IKapFrameStartTriggerMode = IKapEnumTriggerMode.Off;
                    }
                    if (this.IKapTriggerSelector == IKapEnumTriggerSelector.FrameStart)
                    {
                        _IKapFrameStartTriggerMode = IKapEnumTriggerMode.On;
                        _IKapLineStartTriggerMode = IKapEnumTriggerMode.Off;
                    }
                    SetCameraFeatures();
                    StartHardTriggerGrab();
                }
                else
                {
                    _IKapLineStartTriggerMode = IKapEnumTriggerMode.Off;
                    _IKapFrameStartTriggerMode = IKapEnumTriggerMode.Off;
                    ResetCameraFeatures();
                    StopHardTriggerGrab();
                }
                return true;
            }
            else if (featureName == "TriggerSelector")
            {
                // Same mode bookkeeping as TriggerMode, but the running grab is left untouched;
                // only the board and camera synchronization setup changes.
                if (IKapTriggerMode == IKapEnumTriggerMode.On)
                {
                    if (this.IKapTriggerSelector == IKapEnumTriggerSelector.LineStart)
                    {
                        _IKapLineStartTriggerMode = IKapEnumTriggerMode.On;
                        _IKapFrameStartTriggerMode = IKapEnumTriggerMode.Off;
                    }
                    if (this.IKapTriggerSelector == IKapEnumTriggerSelector.FrameStart)
                    {
                        _IKapFrameStartTriggerMode = IKapEnumTriggerMode.On;
                        _IKapLineStartTriggerMode = IKapEnumTriggerMode.Off;
                    }
                    SetCameraFeatures();
                }
                else
                {
                    ResetCameraFeatures();
                }
                return true;
            }
            return false;
        }
        /// <summary>
        /// Writes one camera feature by name. Width and Height also go to the board's image size,
        /// and because of &amp;&amp; short-circuiting the board is updated only if the camera
        /// accepted the value. OffsetX and OffsetY go to the camera alone. Any name not listed
        /// returns false.
        /// </summary>
        public bool SetCameraFeatureValue(string featureName, object featureValue)
        {
            if (featureName == "Width")
            {
                return CheckIKapC(IKapC.ItkDevSetInt64(info.g_hCamera, "Width", (long)Convert.ToInt32(featureValue))) && CheckIKapBoard(IKapBoard.IKapSetInfo(_pBoard, (uint)IKapBoard.IKP_IMAGE_WIDTH, Convert.ToInt32(featureValue)));
            }
            if (featureName == "Height")
            {
                return CheckIKapC(IKapC.ItkDevSetInt64(info.g_hCamera, "Height", (long)Convert.ToInt32(featureValue))) && CheckIKapBoard(IKapBoard.IKapSetInfo(_pBoard, (uint)IKapBoard.IKP_IMAGE_HEIGHT, Convert.ToInt32(featureValue)));
            }
            if (featureName == "OffsetX")
            {
                return CheckIKapC(IKapC.ItkDevSetInt64(info.g_hCamera, "OffsetX", (long)Convert.ToInt32(featureValue)));
            }
            if (featureName == "OffsetY")
            {
                return CheckIKapC(IKapC.ItkDevSetInt64(info.g_hCamera, "OffsetY", (long)Convert.ToInt32(featureValue)));
            }
            if (featureName == "TriggerMode")
            {
                return CheckIKapC(IKapC.ItkDevFromString(info.g_hCamera, "TriggerMode", Convert.ToString(featureValue)));
            }
            if (featureName == "TriggerSource")
            {
                return CheckIKapC(IKapC.ItkDevFromString(info.g_hCamera, "TriggerSource", Convert.ToString(featureValue)));
            }
            if (featureName == "TriggerDelay")
            {
                return CheckIKapC(IKapC.ItkDevSetInt64(info.g_hCamera, "TriggerDelay", (long)Convert.ToInt32(featureValue)));
            }
            if (featureName == "TriggerActivation")
            {
                return CheckIKapC(IKapC.ItkDevFromString(info.g_hCamera, "TriggerActivation", Convert.ToString(featureValue)));
            }
            return featureName == "TriggerDebouncingPeriod" && CheckIKapC(IKapC.ItkDevSetInt64(info.g_hCamera, "TriggerDebouncingPeriod", (long)Convert.ToInt32(featureValue)));
        }
        /// <summary>
        /// Stops any running board grab before starting again with count 0, the same count
        /// StartGrabbing passes, so that the new trigger setup takes effect on a fresh grab.
        /// </summary>
        public void StartHardTriggerGrab()
        {
            IKapBoard.IKapStopGrab(_pBoard);
            IKapBoard.IKapStartGrab(_pBoard, 0);
        }
        public void StopHardTriggerGrab()
        {
            IKapBoard.IKapStopGrab(_pBoard);
        }
        /// <summary>
        /// Programs board and camera for the selected trigger. LineStart drives CC1 from
        /// integration signal 1 with encoder 1 as source, sets camera SynchronizationMode to
        /// ExternalPulse, and sets the board trigger to inner. FrameStart disables CC1, sets the
        /// board trigger to outer with encoder 1, and sets the camera to InternalFreeRun. Return
        /// codes are not checked, and neither selector value leaves everything as it was.
        /// </summary>
        public void SetCameraFeatures()
        {
            if (IKapTriggerSelector == IKapEnumTriggerSelector.LineStart)
            {
                IKapBoard.IKapSetInfo(_pBoard, (uint)IKapBoard.IKP_CC1_SOURCE, IKapBoard.IKP_CC_SOURCE_VAL_INTEGRATION_SIGNAL1);
                IKapBoard.IKapSetInfo(_pBoard, (uint)IKapBoard.IKP_INTEGRATION_TRIGGER_SOURCE, IKapBoard.IKP_INTEGRATION_TRIGGER_SOURCE_VAL_SHAFT_ENCODER1);
                ITKFEATURE feature = new ITKFEATURE();
                IKapC.ItkDevAllocFeature(info.g_hCamera, "SynchronizationMode", ref feature);
                IKapC.ItkFeatureFromString(feature, "ExternalPulse");
                IKapBoard.IKapSetInfo(_pBoard, (uint)IKapBoard.IKP_BOARD_TRIGGER_MODE, IKapBoard.IKP_BOARD_TRIGGER_MODE_VAL_INNER);
            }
            if (IKapTriggerSelector == IKapEnumTriggerSelector.FrameStart)
            {
                IKapBoard.IKapSetInfo(_pBoard, (uint)IKapBoard.IKP_CC1_SOURCE, IKapBoard.IKP_CC_SOURCE_VAL_NOT_USE);
                IKapBoard.IKapSetInfo(_pBoard, (uint)IKapBoard.IKP_BOARD_TRIGGER_MODE, IKapBoard.IKP_BOARD_TRIGGER_MODE_VAL_OUTTER);
                IKapBoard.IKapSetInfo(_pBoard, (uint)IKapBoard.IKP_INTEGRATION_TRIGGER_SOURCE, IKapBoard.IKP_INTEGRATION_TRIGGER_SOURCE_VAL_SHAFT_ENCODER1);
                ITKFEATURE feature = new ITKFEATURE();
                IKapC.ItkDevAllocFeature(info.g_hCamera, "SynchronizationMode", ref feature);
                IKapC.ItkFeatureFromString(feature, "InternalFreeRun");
            }
        }
        /// <summary>
        /// Restores camera InternalFreeRun with the inner board trigger. LoadParamFromCamera treats
        /// this combination as trigger off.
        /// </summary>
        public void ResetCameraFeatures()
        {
            ITKFEATURE feature = new ITKFEATURE();
            IKapC.ItkDevAllocFeature(info.g_hCamera, "SynchronizationMode", ref feature);
            IKapC.ItkFeatureFromString(feature, "InternalFreeRun");
            IKapBoard.IKapSetInfo(_pBoard, (uint)IKapBoard.IKP_BOARD_TRIGGER_MODE, IKapBoard.IKP_BOARD_TRIGGER_MODE_VAL_INNER);
        }
        /// <summary>
        /// Order matters: the IKapC manager must be initialized before DetectDevice enumerates
        /// devices and before ConnectDevice opens them. IsOpen is set only when ConnectDevice
        /// succeeds; on failure it keeps its previous value.
        /// </summary>
        public void Open()
        {
            if (InstanceLogBase.IsDebugEnable)
                RunningLog.WriteDebug(VPModule.Algorithm, "IKap", $"Camera {info.SN} open start.");
            var sw = System.Diagnostics.Stopwatch.StartNew();
            IKapC.ItkManInitialize();
            RunningLog.WriteInfo(VPModule.Algorithm, "IKap", $"Open-ItkManInitialize done timeused={sw.ElapsedMilliseconds}.");
            sw.Restart();
            DetectDevice();
            RunningLog.WriteInfo(VPModule.Algorithm, "IKap", $"Open-DetectDevice done timeused={sw.ElapsedMilliseconds}.");
            sw.Restart();
            if (!ConnectDevice())
            {
                return;
            }
            IsOpen = true;
            RunningLog.WriteInfo(VPModule.Algorithm, "IKap", $"Open-ConnectDevice done timeused={sw.ElapsedMilliseconds}.");
        }
        /// <summary>
        /// Fills Features, the cached settings and the buffer geometry. With a board open it reads
        /// board info plus camera features and returns at the end of that block. Without a board it
        /// reads Width, Height, PixelFormat and PayloadSize from the camera alone. ConnectDevice
        /// calls it before CreateStream because CreateStream allocates _nBufferSize bytes.
        /// </summary>
        public void LoadParamFromCamera()
        {
            if (InstanceLogBase.IsDebugEnable)
                RunningLog.WriteDebug(VPModule.Algorithm, "IKap", $"Load all parameter from camera.");
            CameraFeatures buffer = this.Features;

            // Hardware trigger count is offered as a fixed range of 1 to 255, whatever the device.
            buffer.HardTriggerNum.IsSupported = true;
            buffer.HardTriggerNum.MinValue = 1;
            buffer.HardTriggerNum.MaxValue = 255;
            if (_pBoard != new IntPtr(-1))
            {
                int status = IKapBoard.IK_RTN_OK;
                int pValue = 0;
                uint value_size = 64;
                StringBuilder value = new StringBuilder((int)value_size);
                IKapBoard.IKapGetInfo(_pBoard, (uint)IKapBoard.IKP_IMAGE_HEIGHT, ref _height);
                // pValue receives the board image type, which the switch at the end of this block
                // turns into a channel count. Any failing board query returns early and leaves
                // Features only partly filled.
                if (!CheckIKapBoard(IKapBoard.IKapGetInfo(_pBoard, (uint)IKapBoard.IKP_IMAGE_TYPE, ref pValue)))
                {
                    return;
                }
                if (!CheckIKapBoard(IKapBoard.IKapGetInfo(_pBoard, (uint)IKapBoard.IKP_DATA_FORMAT, ref _nChannelDepth)))
                {
                    return;
                }
                if (!CheckIKapBoard(IKapBoard.IKapGetInfo(_pBoard, (uint)IKapBoard.IKP_BOARD_BIT, ref _nPixelDepth)))
                {
                    return;
                }
                if (!CheckIKapBoard(IKapBoard.IKapGetInfo(_pBoard, (uint)IKapBoard.IKP_BAYER_PATTERN, ref _nBayerPattern)))
                {
                    return;
                }
                // Frame size reported by the board. CreateStream later allocates _pUserBuffer with
                // exactly this many bytes.
                if (!CheckIKapBoard(IKapBoard.IKapGetInfo(_pBoard, (uint)IKapBoard.IKP_FRAME_SIZE, ref _nBufferSize)))
                {
                    return;
                }
                value_size = 64;
                value = new StringBuilder((int)value_size);
                buffer.PixelFormat.IsSupported = true;
                IKapC.ItkDevToString(info.g_hCamera, "PixelFormat", value, ref value_size);
                IKapC.ItkDevToString(info.g_hCamera, "SynchronizationMode", value, ref value_size);
                _pixelFormat = value.ToString();
                // The first time a format name is seen it is added to PixelFormat.Values, and a
                // 1-based number is appended to _formatIndex. The Format setter refuses all writes
                // while _formatIndex is empty.
                if (!buffer.PixelFormat.Values.Contains(_pixelFormat))
                {
                    buffer.PixelFormat.Values.Add(_pixelFormat);
                    int format_index = this._formatIndex.Count;
                    this._formatIndex.Add((uint)(format_index + 1));
                }
                double pSpeed = 0.0;
                // Only the exact text "AreaScan" marks an area camera; any other text, or an
                // exception while reading, is treated as line scan.
                try
                {
                    uint value_size2 = 128;
                    StringBuilder value2 = new StringBuilder((int)value_size2);
                    IKapC.ItkDevToString(info.g_hCamera, "DeviceScanType", value2, ref value_size2);
                    string type = value2.ToString();
                    this._bIsAreaType = (type == "AreaScan");
                }
                catch (Exception)
                {
                    this._bIsAreaType = false;
                }
                this._scanType = (this._bIsAreaType ? CameraScanTypeEnum.Area : CameraScanTypeEnum.Line);
                IKapC.ItkDevGetDouble(info.g_hCamera, "ExposureTime", ref _exposure);
                IKapC.ItkDevGetDouble(info.g_hCamera, "DigitalGain", ref _gain);
                
                // Area-scan setup. It enumerates PixelFormat entries and keeps only those
                // containing one of the listed substrings. Because Contains is used, "BayerRG8"
                // and "BayerRG10" both pass the "BayerRG" test. Values is cleared only when the
                // camera reports at least one entry.
                if (this._bIsAreaType)
                {
                    uint enumCount = 0;
                    IKapC.ItkDevGetEnumCount(info.g_hCamera, "PixelFormat", ref enumCount);
                    if (enumCount > 0u)
                    {
                        buffer.PixelFormat.Values.Clear();
                        for (uint i = 0; i < enumCount; i += 1U)
                        {
                            uint stringSize = 128;
                            StringBuilder pString = new StringBuilder();
                            IKapC.ItkDevGetEnumString(info.g_hCamera, "PixelFormat", i, pString, ref stringSize);
                            string fomat = pString.ToString();
                            if (fomat.Contains("Mono8") || fomat.Contains("RGB888") || fomat.Contains("BGR888") ||
                                fomat.Contains("BayerBG") || fomat.Contains("BayerRG") || fomat.Contains("BayerGB") || fomat.Contains("BayerGR"))
                            {
                                buffer.PixelFormat.Values.Add(fomat);
                            }
                        }
                    }
                    // If the current format is not among the kept entries, the camera is switched
                    // to the first kept one. _pixelFormat itself is not updated here.
                    if (buffer.PixelFormat.Values.Count > 0 && !buffer.PixelFormat.Values.Contains(_pixelFormat))
                    {
                        IKapC.ItkDevFromString(info.g_hCamera, "PixelFormat", buffer.PixelFormat.Values.First());
                    }

                    buffer.PixelFormat.IsSupported = true;
                    // Turns automatic gain and exposure off and enables gamma correction before
                    // the ranges are read, so the limits read below belong to manual mode.
                    IKapC.ItkDevFromString(info.g_hCamera, "GainAuto", "Off");
                    IKapC.ItkDevFromString(info.g_hCamera, "ExposureAuto", "Off");

                    this._exposureAuto = CameraExposureAutoEnum.Off;
                    IKapC.ItkDevFromString(info.g_hCamera, "VideoMode", "Corrected");
                    double tmpGainMin = 0.0;
                    double tmpGainMax = 0.0;
                    IKapC.ItkDevGetDoubleMin(info.g_hCamera, "DigitalGain", ref tmpGainMin);
                    IKapC.ItkDevGetDoubleMax(info.g_hCamera, "DigitalGain", ref tmpGainMax);
                    double tmpExposureMin = 0.0;
                    double tmpExposureMax = 0.0;
                    IKapC.ItkDevGetDoubleMin(info.g_hCamera, "ExposureTime", ref tmpExposureMin);
                    IKapC.ItkDevGetDoubleMax(info.g_hCamera, "ExposureTime", ref tmpExposureMax);
                    IKapC.ItkDevSetBool(info.g_hCamera, "GammaCorrectionEnable", true);
                    double tmpGammaMin = 0.0;
                    double tmpGammaMax = 0.0;
                    IKapC.ItkDevGetDoubleMin(info.g_hCamera, "GammaCorrectionValue", ref tmpGammaMin);
                    IKapC.ItkDevGetDoubleMax(info.g_hCamera, "GammaCorrectionValue", ref tmpGammaMax);
                    IKapC.ItkDevGetDouble(info.g_hCamera, "GammaCorrectionValue", ref _gamma);
                    // The steps are fixed here rather than read from the camera: gamma 0.1, gain
                    // 0.01, exposure 1.0.
                    buffer.Gamma.MinValue = tmpGammaMin;
                    buffer.Gamma.MaxValue = tmpGammaMax;
                    buffer.Gamma.Increment = 0.1;
                    buffer.Gamma.IsSupported = true;

                    buffer.Gain.MinValue = tmpGainMin;
                    buffer.Gain.MaxValue = tmpGainMax;
                    buffer.Gain.Increment = 0.01;
                    buffer.Gain.IsSupported = true;
                    buffer.Exposure.MinValue = tmpExposureMin;
                    buffer.Exposure.MaxValue = tmpExposureMax;
                    buffer.Exposure.Increment = 1.0;
                    buffer.Exposure.IsSupported = true;
                    long tmpValueMin = 0L;
                    long tmpValueMax = 0L;
                    long tmpValue = 0L;
                    // ROI limits come from the camera, but the steps are fixed: width 64, height
                    // 8, OffsetX 16, OffsetY 2. GetRoi uses the same steps. The tmpValue variables
                    // are reused, and each feature overwrites all three.
                    IKapC.ItkDevGetInt64Max(info.g_hCamera, "Width", ref tmpValueMax);
                    IKapC.ItkDevGetInt64Min(info.g_hCamera, "Width", ref tmpValueMin);
                    IKapC.ItkDevGetInt64(info.g_hCamera, "Width", ref tmpValue);
                    _width = (int)tmpValue;
                    buffer.CropWidth.MinValue = (double)tmpValueMin;
                    buffer.CropWidth.MaxValue = (double)tmpValueMax;
                    buffer.CropWidth.Increment = 64.0;
                    buffer.Crop.IsSupported = true;
                    buffer.CropWidth.IsSupported = true;
                    IKapC.ItkDevGetInt64Max(info.g_hCamera, "Height", ref tmpValueMax);
                    IKapC.ItkDevGetInt64Min(info.g_hCamera, "Height", ref tmpValueMin);
                    IKapC.ItkDevGetInt64(info.g_hCamera, "Height", ref tmpValue);
                    _height = (int)tmpValue;
                    buffer.CropHeight.MinValue = (double)tmpValueMin;
                    buffer.CropHeight.MaxValue = (double)tmpValueMax;
                    buffer.CropHeight.Increment = 8.0;
                    buffer.CropHeight.IsSupported = true;
                    IKapC.ItkDevGetInt64Max(info.g_hCamera, "OffsetX", ref tmpValueMax);
                    IKapC.ItkDevGetInt64Min(info.g_hCamera, "OffsetX", ref tmpValueMin);
                    IKapC.ItkDevGetInt64(info.g_hCamera, "OffsetX", ref tmpValue);
                    _x = (int)tmpValue;
                    buffer.CropX.MinValue = (double)tmpValueMin;
                    buffer.CropX.MaxValue = (double)tmpValueMax;
                    buffer.CropX.Increment = 16.0;
                    buffer.CropX.IsSupported = true;
                    IKapC.ItkDevGetInt64Max(info.g_hCamera, "OffsetY", ref tmpValueMax);
                    IKapC.ItkDevGetInt64Min(info.g_hCamera, "OffsetY", ref tmpValueMin);
                    IKapC.ItkDevGetInt64(info.g_hCamera, "OffsetY", ref tmpValue);
                    _y = (int)tmpValue;
                    buffer.CropY.MinValue = (double)tmpValueMin;
                    buffer.CropY.MaxValue = (double)tmpValueMax;
                    buffer.CropY.Increment = 2.0;
                    buffer.CropY.IsSupported = true;
                    IKapC.ItkDevGetInt64Max(info.g_hCamera, "TriggerDelay", ref tmpValueMax);
                    IKapC.ItkDevGetInt64Min(info.g_hCamera, "TriggerDelay", ref tmpValueMin);
                    IKapC.ItkDevGetInt64(info.g_hCamera, "TriggerDelay", ref tmpValue);
                    _triggerDelay = tmpValue;
                    buffer.HardTriggerDelay.MinValue = (double)tmpValueMin;
                    buffer.HardTriggerDelay.MaxValue = (double)tmpValueMax;
                    buffer.HardTriggerDelay.Increment = 1.0;
                    buffer.HardTriggerDelay.IsSupported = true;
                    // IKapParams.AreaScanTriggerSourceList is replaced with the camera's trigger
                    // source entries, but only when the camera reports at least one entry.
                    uint triggerSourceCount = 0;
                    IKapC.ItkDevGetEnumCount(info.g_hCamera, "TriggerSource", ref triggerSourceCount);
                    if (triggerSourceCount > 0u)
                    {
                        IKapParams.AreaScanTriggerSourceList.Clear();
                        for (uint i = 0; i < triggerSourceCount; i += 1U)
                        {
                            uint stringSize = 128;
                            StringBuilder pString = new StringBuilder();
                            IKapC.ItkDevGetEnumString(info.g_hCamera, "TriggerSource", i, pString, ref stringSize);
                            IKapParams.AreaScanTriggerSourceList.Add(pString.ToString());
                        }
                    }
                    uint TriggerModelength = 128;
                    StringBuilder TriggerModevalue = new StringBuilder(128);
                    IKapC.ItkDevToString(info.g_hCamera, "TriggerMode", TriggerModevalue, ref TriggerModelength);
                    string TriggerMode = TriggerModevalue.ToString();
                    // Only the exact text "On" maps to trigger on; anything else, including an
                    // empty read, maps to Off.
                    _triggerMode = (TriggerMode == "On" ? CameraTriggerModeEnum.On : CameraTriggerModeEnum.Off);
                    buffer.TriggerMode.IsSupported = true;
                    buffer.HardTrigger.IsSupported = true;
                    uint TriggerSourcelength = 128;
                    StringBuilder TriggerSourcevalue = new StringBuilder(128);
                    IKapC.ItkDevToString(info.g_hCamera, "TriggerSource", TriggerSourcevalue, ref TriggerSourcelength);
                    _IKapAreaScanTriggerSource = TriggerSourcevalue.ToString();
                    buffer.HardTriggerSource.IsSupported = true;
                    uint TriggerActivationlength = 128;
                    StringBuilder TriggerActivationvalue = new StringBuilder(128);
                    IKapC.ItkDevToString(info.g_hCamera, "TriggerActivation", TriggerActivationvalue, ref TriggerActivationlength);
                    // Parses the camera text by enum member name. Text that is not a
                    // CameraTriggerActivationEnum name falls back to RisingEdge.
                    if (Enum.TryParse<CameraTriggerActivationEnum>(TriggerActivationvalue.ToString(), out CameraTriggerActivationEnum triggerActivation))
                    {
                        _triggerActivation = triggerActivation;
                    }
                    else
                    {
                        _triggerActivation = CameraTriggerActivationEnum.RisingEdge;
                    }
                    buffer.HardTriggerActivation.IsSupported = true;
                    long TriggerDebouncingPeriodmin = 0L;
                    long TriggerDebouncingPeriodmax = 0L;
                    long TriggerDebouncingPeriod = 0L;
                    IKapC.ItkDevGetInt64Max(info.g_hCamera, "TriggerDebouncingPeriod", ref TriggerDebouncingPeriodmax);
                    IKapC.ItkDevGetInt64Min(info.g_hCamera, "TriggerDebouncingPeriod", ref TriggerDebouncingPeriodmin);
                    IKapC.ItkDevGetInt64(info.g_hCamera, "TriggerDebouncingPeriod", ref TriggerDebouncingPeriod);
                    // The debouncing period is cast to int before it is stored in the double
                    // cache, matching the whole-number handling in the LineDebouncerTime setter.
                    _lineDebouncerTime = (int)TriggerDebouncingPeriod;
                    buffer.LineDebouncerTime.MinValue = (double)TriggerDebouncingPeriodmin;
                    buffer.LineDebouncerTime.MaxValue = (double)TriggerDebouncingPeriodmax;
                    buffer.LineDebouncerTime.Increment = 1.0;
                    buffer.LineDebouncerTime.IsSupported = true;
                    buffer.TriggerSelector.IsSupported = false;
                }
                else
                {
                    // Line-scan setup. The exposure maximum is the line period minus 3, so a
                    // LinePeriodTime of 50 gives an exposure maximum of 47. Width and OffsetX
                    // ranges come from LoadIntFeature.
                    IKapC.ItkDevGetDouble(info.g_hCamera, "LinePeriodTime", ref pSpeed);
                    buffer.Exposure.IsSupported = true;
                    buffer.Exposure.MaxValue = (double)pSpeed - 3.0;
                    buffer.Gain.IsSupported = true;
                    buffer.PixelFormat.IsSupported = true;
                    buffer.Crop.IsSupported = true;
                    buffer.CropHeight.IsSupported = true;
                    buffer.CropWidth.IsSupported = true;
                    buffer.CropX.IsSupported = true;
                    buffer.rotaryEncoderSrcActivation.IsSupported = true;
                    this.LoadIntFeature("OffsetX", this.Features.CropX, out this._x);
                    this.LoadIntFeature("Width", this.Features.CropWidth, out this._width);

                    long tmpValueInc = 0L;
                    IKapC.ItkDevGetInt64Inc(info.g_hCamera, "Height", ref tmpValueInc);
                    // Crop height uses a fixed range of 75 to 10000, with only the increment taken
                    // from the camera.
                    buffer.CropHeight.MaxValue = 10000;
                    buffer.CropHeight.MinValue = 75;
                    buffer.CropHeight.Increment = tmpValueInc;

                    IKapC.ItkDevGetDouble(info.g_hCamera, "DigitalGain", ref _gain);
                    double gainmax = 0.0;
                    double gainmin = 0.0;
                    double gainInc = 0.1;
                    IKapC.ItkDevGetDoubleMax(info.g_hCamera, "DigitalGain", ref gainmax);
                    IKapC.ItkDevGetDoubleMin(info.g_hCamera, "DigitalGain", ref gainmin);
                    buffer.Gain.MaxValue = gainmax;
                    buffer.Gain.MinValue = gainmin;
                    buffer.Gain.Increment = gainInc;
                    // Derives the trigger state from the SynchronizationMode text and the board
                    // trigger mode. InternalFreeRun with outer gives FrameStart on, ExternalPulse
                    // with inner gives LineStart on, and InternalFreeRun with inner gives off.
                    // Assigning IKapTriggerSelector and IKapTriggerMode runs their setters, which
                    // reprogram the board through SetBoardFeatureValue.
                    int tmpLinePluseMode = 0;
                    IKapBoard.IKapGetInfo(_pBoard, (uint)IKapBoard.IKP_BOARD_TRIGGER_MODE_VAL_INNER, ref tmpLinePluseMode);
                    ITKFEATURE SynchronizationMode = new ITKFEATURE();
                    uint SynchronizationModelength = 128;
                    StringBuilder SynchronizationModevalue = new StringBuilder(128);
                    string SynchronizationMode_ = SynchronizationModevalue.ToString();
                    if (SynchronizationMode_ == "InternalFreeRun" && tmpLinePluseMode == IKapBoard.IKP_BOARD_TRIGGER_MODE_VAL_OUTTER)
                    {
                        IKapTriggerSelector = IKapEnumTriggerSelector.FrameStart;
                        IKapTriggerMode = IKapEnumTriggerMode.On;
                    }
                    else if (SynchronizationMode_ == "ExternalPulse" && tmpLinePluseMode == IKapBoard.IKP_BOARD_TRIGGER_MODE_VAL_INNER)
                    {
                        IKapTriggerSelector = IKapEnumTriggerSelector.LineStart;
                        IKapTriggerMode = IKapEnumTriggerMode.On;
                    }
                    else if (SynchronizationMode_ == "InternalFreeRun" && tmpLinePluseMode == IKapBoard.IKP_BOARD_TRIGGER_MODE_VAL_INNER)
                    {
                        IKapTriggerMode = IKapEnumTriggerMode.Off;
                    }
                }
                // Board image type to channel count: 0 gives 1, 1 or 3 gives 3, 2 or 4 gives 4, 5
                // gives 2. Any other value keeps the previous _nChannels.
                switch (pValue)
                {
                    case 0:
                        _nChannels = 1;
                        break;
                    case 1:
                    case 3:
                        _nChannels = 3;
                        break;
                    case 2:
                    case 4:
                        _nChannels = 4;
                        break;
                    case 5:
                        _nChannels = 2;
                        break;
                    default:
                        break;
                }
                return;
            }
            // Path without a board: the geometry comes from the camera's own features, and any
            // failed read returns early with the remaining fields unchanged.
            long value_ = 0;
            if (!CheckIKapC(IKapC.ItkDevGetInt64(info.g_hCamera, "Width", ref value_)))
                return;
            _nWidth = (int)value_;
            long value_2 = 0;
            if (!CheckIKapC(IKapC.ItkDevGetInt64(info.g_hCamera, "Height", ref value_2)))
                return;
            _nHeight = (int)value_2;

            uint pixelFormatSize = 128;
            StringBuilder pixelFormat = new StringBuilder((int)pixelFormatSize);

            if (!CheckIKapC(IKapC.ItkDevToString(info.g_hCamera, "PixelFormat", pixelFormat, ref pixelFormatSize)))
                return;

            // Starts at MONO8 so the lookup has a defined value. Channel bits, pixel bits and
            // channel count are then decoded from the returned format value by the IKapCLib
            // helpers.
            uint pix_fmt = IKapC.ITKBUFFER_VAL_FORMAT_MONO8;
            if (!CheckIKapC(IKapC.ItkDevGetPixelFormatVal(info.g_hCamera, pixelFormat.ToString(), ref pix_fmt)))
                return;

            _nChannelDepth = (int)IKapCLib.ITKBUFFER_FORMAT_CHANNEL_BITS(pix_fmt);
            _nPixelDepth = (int)IKapCLib.ITKBUFFER_FORMAT_PIXEL_BITS(pix_fmt);
            _nChannels = IKapCLib.ITKBUFFER_FORMAT_IMAGE_CHANNELS(pix_fmt);
            // Bayer pattern numbering used on this path: BG 1, RG 2, GB 3, GR 4. Any other Bayer
            // name is logged and the previous pattern is kept. The board path reads the pattern
            // from the board instead.
            if (pixelFormat.ToString().Contains("Bayer"))
            {
                if (pixelFormat.ToString().Contains("BayerBG"))
                {
                    _nBayerPattern = 1;
                }
                else if (pixelFormat.ToString().Contains("BayerRG"))
                {
                    _nBayerPattern = 2;
                }
                else if (pixelFormat.ToString().Contains("BayerGB"))
                {
                    _nBayerPattern = 3;
                }
                else if (pixelFormat.ToString().Contains("BayerGR"))
                {
                    _nBayerPattern = 4;
                }
                else
                {
                    RunningLog.WriteDebug(VPModule.Algorithm, "Camera", "IKap", $"The Bayer format is not supported! {pixelFormat}");

                }
            }

            long value_3 = 0;
            // PayloadSize becomes _nBufferSize, the size CreateStream allocates for _pUserBuffer.
            if (!CheckIKapC(IKapC.ItkDevGetInt64(info.g_hCamera, "PayloadSize", ref value_3)))
                return;
            _nBufferSize = (int)value_3;

        }

        /// <summary>
        /// Copies a camera Int64 feature's current value, maximum, minimum and increment into the
        /// given range feature. Statuses are not checked, so a failed read leaves 0 in the
        /// corresponding field.
        /// </summary>
        private void LoadIntFeature(string name, CameraRangeFeature feature, out int value)
        {
            value = 0;

            long v = 0;
            IKapC.ItkDevGetInt64(info.g_hCamera, name, ref v);
            value = (int)v;
            long max = 0, min = 0, inc = 0;
            IKapC.ItkDevGetInt64Max(info.g_hCamera, name, ref max);
            IKapC.ItkDevGetInt64Min(info.g_hCamera, name, ref min);
            IKapC.ItkDevGetInt64Inc(info.g_hCamera, name, ref inc);

            feature.MaxValue = max;
            feature.MinValue = min;
            feature.Increment = inc;
        }

        /// <summary>
        /// Writes one Int64 camera feature and logs an error, without throwing, when the status is
        /// not ITKSTATUS_OK.
        /// </summary>
        private void SetIntFeature(string name, int value)
        {
            uint status = IKapC.ItkDevSetInt64(info.g_hCamera, name, (long)value);
            if (status != IKapC.ITKSTATUS_OK)
            {
                RunningLog.WriteError(VPModule.Algorithm, "Camera", "IKap", $"Set feature {name} to {value} failed.");
            }
        }

        /// <summary>
        /// Enumerates IKapC devices and classifies each one by DeviceClass. A failed per-class
        /// query for GigE, U3V, GigE board or CoaXPress stops the whole enumeration; the CameraLink
        /// branch ignores its status. GigE and U3V entries get board index -1, so only
        /// board-attached devices are kept.
        /// </summary>
        public void DetectDevice()
        {
            uint DeviceCount = 0;
            uint status = IKapC.ItkManGetDeviceCount(ref DeviceCount);
            if (status != IKapC.ITKSTATUS_OK)
                return;

            ITKDEV_INFO DevInfo = new ITKDEV_INFO();
            ITK_CL_DEV_INFO CLInfo = new ITK_CL_DEV_INFO();
            ITK_CXP_DEV_INFO CXPInfo = new ITK_CXP_DEV_INFO();
            ITKGIGEDEV_INFO GigEInfo = new ITKGIGEDEV_INFO();
            ITK_GVB_DEV_INFO gvbInfo = new ITK_GVB_DEV_INFO();
            ITK_U3V_DEV_INFO U3VInfo = new ITK_U3V_DEV_INFO();

            for (uint i = 0; i < DeviceCount; ++i)
            {
                IkapCameraHelper.IKDeviceInfo itemInfo = default(IkapCameraHelper.IKDeviceInfo);
                IKapC.ItkManGetDeviceInfo(i, DevInfo);
                // Acquires static device information.
                if (DevInfo.DeviceClass.CompareTo("GigEVision") == 0)
                {
                    status = IKapC.ItkManGetGigEDeviceInfo(i, GigEInfo);
                    if (status != IKapC.ITKSTATUS_OK)
                        return;
                    itemInfo.nType = IKDeviceType.DEVICE_GIGEVISION;
                    itemInfo.nDevIndex = (int)i;
                    itemInfo.nBoardIndex = -1;
                    itemInfo.ip = GigEInfo.Ip;
                    itemInfo.sDevName = DevInfo.FullName;
                }
                else if (DevInfo.DeviceClass.CompareTo("USB3Vision") == 0)
                {
                    status = IKapC.ItkManGetU3VDeviceInfo(i, U3VInfo);
                    if (status != IKapC.ITKSTATUS_OK)
                        return;
                    itemInfo.nType = IKDeviceType.DEVICE_U3V;
                    itemInfo.nDevIndex = (int)i;
                    itemInfo.nBoardIndex = -1;
                    itemInfo.ip = "";
                    itemInfo.sDevName = DevInfo.FullName;
                }
                else if (DevInfo.DeviceClass.CompareTo("GigEVisionBoard") == 0)
                {
                    status = IKapC.ItkManGetGVBDeviceInfo(i, gvbInfo);
                    if (status != IKapC.ITKSTATUS_OK)
                        return;
                    itemInfo.nType = IKDeviceType.DEVICE_GIGEVISIONBOARD;
                    itemInfo.nDevIndex = (int)i;
                    itemInfo.nBoardIndex = (int)gvbInfo.BoardIndex;
                    itemInfo.ip = gvbInfo.Ip;
                    itemInfo.sDevName = DevInfo.FullName;
                }
                else if (DevInfo.DeviceClass.CompareTo("CoaXPress") == 0)
                {
                    status = IKapC.ItkManGetCXPDeviceInfo(i, CXPInfo);
                    if (status != IKapC.ITKSTATUS_OK)
                        return;
                    itemInfo.nType = IKDeviceType.DEVICE_CXP;
                    itemInfo.nDevIndex = (int)i;
                    itemInfo.nBoardIndex = (int)CXPInfo.BoardIndex;
                    itemInfo.ip = "";
                    itemInfo.sDevName = DevInfo.FullName;
                }
                else
                {
                    status = IKapC.ItkManGetCLDeviceInfo(i, CLInfo);
                    itemInfo.nType = IKDeviceType.DEVICE_CML;
                    itemInfo.nDevIndex = (int)i;
                    itemInfo.nBoardIndex = (int)CLInfo.BoardIndex;
                    itemInfo.ip = "";
                    itemInfo.sDevName = DevInfo.FullName;
                }

                // Only devices attached to a board are recorded; entries with index -1 are
                // skipped.
                if (itemInfo.nBoardIndex != -1)
                    _listDeviceInfo.Add(itemInfo);
                else continue;

            }
        }
        public void Connect()
        {
            ConnectDevice();
        }
        /// <summary>
        /// Opens the camera (and, with a board index, the board) for info.SN. It refuses if this
        /// instance is already open or if the SN is already in the static _connectedDevices list.
        /// Without a board index it opens device 4 directly and leaves _pBoard at -1, which selects
        /// memory mode. On success it registers the SN, loads the parameters and creates the
        /// stream.
        /// </summary>
        public bool ConnectDevice()
        {
            if (isOpen())
            {
                return false;
            }
            ITKDEV_INFO DevInfo = new ITKDEV_INFO();
            int nBoardIndex = GetBoardIndex(info.SN);
            if (_connectedDevices.Contains(info.SN))
            {
                return false; // Do not connect repeatedly
            }
            RunningLog.WriteInfo(VPModule.Algorithm, "IKap", $"ConnectDevice-Connect Start (SN={info.SN},Name={info.sDevName},DeviceIdx={info.nDevIndex},boradIdx={info.nBoardIndex},SerialNo={info.serialNo}), Ip={info.Ip}.");
            var sw = System.Diagnostics.Stopwatch.StartNew();
            if (nBoardIndex != -1)
            {
                if (DevInfo.DeviceClass == "CameraLink")
                {
                    if (!CheckIKapC(IKapC.ItkDevOpen((uint)IkapCameraHelper.m_listDeviceInfo[nBoardIndex].nDevIndex, IKapC.ITKDEV_VAL_ACCESS_MODE_EXCLUSIVE, ref info.g_hCamera)))
                    {
                        return false;
                    }
                    uint nPCIECount = 0;
                    IKapBoard.IKapGetBoardCount((uint)IKapBoard.IKBoardPCIE, ref nPCIECount);
                    _pBoard = IKapBoard.IKapOpen((uint)IKapBoard.IKBoardALL, (uint)nBoardIndex);
                    if (_pBoard == new IntPtr(-1))
                    {
                        return false;
                    }
                    if (DevInfo.DeviceClass == "CameraLink")
                    {
                        string configFilePath = "Temp file path";
                        if (configFilePath != null)
                        {
                            CheckIKapBoard(IKapBoard.IKapLoadConfigurationFromFile(_pBoard, configFilePath));
                        }
                    }
                }
                else
                {
                    int boardIdx = 0;
                    // An SN with four '_' parts carries the camera serial in the fourth part. For
                    // example "a_2_b_S" gives board index 2 from GetBoardIndex and looks up serial
                    // S. List.Find on this struct list returns a default entry when nothing
                    // matches, giving device index 0.
                    string[] tmp = info.SN.Split('_');
                    if (tmp.Length == 4)
                    {
                        boardIdx = IkapCameraHelper.m_listDeviceInfo.Find(x => x.serialNo == tmp[3]).nDevIndex;
                    }

                    ITKDEV_INFO tmpInfo = new ITKDEV_INFO();
                    ITK_CL_DEV_INFO CLInfo = new ITK_CL_DEV_INFO();
                    ITK_CXP_DEV_INFO CXPInfo = new ITK_CXP_DEV_INFO();
                    ITK_GVB_DEV_INFO gvbInfo = new ITK_GVB_DEV_INFO();
                    IntPtr devInfoPtr = IntPtr.Zero;

                    // Walks all devices and opens the camera whose board index and device index
                    // match. GigE board devices must also match on serial number. On a match the
                    // loop breaks, so devInfoPtr still describes the matched device when the board
                    // is opened below.
                    for (uint i = 0; i < IkapCameraHelper.DeviceCount; ++i)
                    {
                        IkapCameraHelper.IKDeviceInfo itemInfo = default(IkapCameraHelper.IKDeviceInfo);
                        IKapC.ItkManGetDeviceInfo(i, tmpInfo);
                        // Acquires static device information.
                        if (tmpInfo.DeviceClass.CompareTo("GigEVisionBoard") == 0)
                        {
                            uint status = IKapC.ItkManGetGVBDeviceInfo(i, gvbInfo);
                            if (status != IKapC.ITKSTATUS_OK)
                            {
                                continue;
                            }
                            itemInfo.nType = IKDeviceType.DEVICE_GIGEVISIONBOARD;
                            itemInfo.nDevIndex = (int)i;
                            itemInfo.nBoardIndex = (int)gvbInfo.BoardIndex;
                            itemInfo.ip = gvbInfo.Ip;
                            itemInfo.sDevName = tmpInfo.FullName;
                            devInfoPtr = IKapC.get_itk_gvb_dev_info_IntPtr(gvbInfo);
                            if (nBoardIndex == itemInfo.nBoardIndex && boardIdx == i && info.serialNo == tmpInfo.SerialNumber)
                            {
                                if (!CheckIKapC(IKapC.ItkDevOpen((uint)boardIdx, IKapC.ITKDEV_VAL_ACCESS_MODE_EXCLUSIVE, ref info.g_hCamera)))
                                {
                                    return false;
                                }
                                info.g_index = boardIdx;
                                RunningLog.WriteInfo(VPModule.Algorithm, "IKap", $"ConnectDevice-ItkDevOpen (SN={info.SN},DeviceIdx={boardIdx},boradIdx={nBoardIndex},SerialNo={info.serialNo})， find SerialNo={tmpInfo.SerialNumber} done timeused={sw.ElapsedMilliseconds}.");
                                sw.Restart();
                                break;
                            }
                        }
                        else if (tmpInfo.DeviceClass.CompareTo("CoaXPress") == 0)
                        {
                            uint status = IKapC.ItkManGetCXPDeviceInfo(i, CXPInfo);
                            if (status != IKapC.ITKSTATUS_OK)
                            {
                                continue;
                            }
                            itemInfo.nType = IKDeviceType.DEVICE_CXP;
                            itemInfo.nDevIndex = (int)i;
                            itemInfo.nBoardIndex = (int)CXPInfo.BoardIndex;
                            itemInfo.ip = "";
                            itemInfo.sDevName = tmpInfo.FullName;
                            devInfoPtr = IKapC.get_itk_cxp_dev_info_IntPtr(CXPInfo);
                            if (nBoardIndex == itemInfo.nBoardIndex && boardIdx == i)
                            {
                                if (!CheckIKapC(IKapC.ItkDevOpen((uint)boardIdx, IKapC.ITKDEV_VAL_ACCESS_MODE_EXCLUSIVE, ref info.g_hCamera)))
                                {
                                    return false;
                                }
                                info.g_index = boardIdx;
                                RunningLog.WriteInfo(VPModule.Algorithm, "IKap", $"ConnectDevice-ItkDevOpen (SN={info.SN},DeviceIdx={boardIdx},boradIdx={nBoardIndex},SerialNo={info.serialNo})， find SerialNo={tmpInfo.SerialNumber} done timeused={sw.ElapsedMilliseconds}.");
                                sw.Restart();
                                break;
                            }
                        }
                        else
                        {
                            uint status = IKapC.ItkManGetCLDeviceInfo(i, CLInfo);
                            if (status == IKapC.ITKSTATUS_OK)
                            {
                                itemInfo.nType = IKDeviceType.DEVICE_CML;
                                itemInfo.nDevIndex = (int)i;
                                itemInfo.nBoardIndex = (int)CLInfo.BoardIndex;
                                itemInfo.ip = "";
                                itemInfo.sDevName = tmpInfo.FullName;
                                devInfoPtr = IKapC.get_itk_cl_dev_info_IntPtr(CLInfo);
                                if (nBoardIndex == itemInfo.nBoardIndex && boardIdx == i)
                                {
                                    if (!CheckIKapC(IKapC.ItkDevOpen((uint)boardIdx, IKapC.ITKDEV_VAL_ACCESS_MODE_EXCLUSIVE, ref info.g_hCamera)))
                                    {
                                        return false;
                                    }
                                    info.g_index = boardIdx;
                                    RunningLog.WriteInfo(VPModule.Algorithm, "IKap", $"ConnectDevice-ItkDevOpen (SN={info.SN},DeviceIdx={boardIdx},boradIdx={nBoardIndex},SerialNo={info.serialNo})， find SerialNo={tmpInfo.SerialNumber} done timeused={sw.ElapsedMilliseconds}.");
                                    sw.Restart();
                                    break;
                                }
                            }
                        }
                    }
                    RunningLog.WriteInfo(VPModule.Algorithm, "IKap", $"ConnectDevice (SN={info.SN})-Update dev_info_IntPtr done timeused={sw.ElapsedMilliseconds}.");
                    sw.Restart();
                    // This open call signals failure with IntPtr.Zero, not the -1 sentinel used
                    // elsewhere. CheckIKapBoard is passed the open-failure code only to log the
                    // board's last error.
                    _pBoard = IKapBoard.IKapOpenWithSpecificInfo(devInfoPtr);
                    if (_pBoard == IntPtr.Zero)
                    {
                        CheckIKapBoard(IKapBoard.IKStatus_OpenBoardFail);
                        return false;
                    }
                    RunningLog.WriteInfo(VPModule.Algorithm, "IKap", $"ConnectDevice (SN={info.SN})-IKapOpenWithSpecificInfo done timeused={sw.ElapsedMilliseconds}.");
                    sw.Restart();
                }
                _nBoardIndex = nBoardIndex;
            }
            else if (!CheckIKapC(IKapC.ItkDevOpen(4U, IKapC.ITKDEV_VAL_ACCESS_MODE_EXCLUSIVE, ref info.g_hCamera)))
            {
                return false;
            }
            _nDevIndex = 4;
            _bIsOpened = true;
            IsConnected = true;
            // Reads _bIsAreaType as it stands before LoadParamFromCamera, called just below,
            // refreshes it.
            if (!this._bIsAreaType)
                IKapC.ItkDevSetBool(info.g_hCamera, "RegionEnable", true);

            // The SN is registered before parameters are loaded and the stream is created. The
            // CreateStream result does not change the return value, and the SN stays registered
            // until OnClose removes it.
            _connectedDevices.Add(info.SN);
            LoadParamFromCamera();
            RunningLog.WriteInfo(VPModule.Algorithm, "IKap", $"ConnectDevice (SN={info.SN})-LoadParamFromCamera done timeused={sw.ElapsedMilliseconds}.");
            sw.Restart();
            CreateStream();
            RunningLog.WriteInfo(VPModule.Algorithm, "IKap", $"ConnectDevice (SN={info.SN})-CreateStream done timeused={sw.ElapsedMilliseconds}.");
            return true;
        }
        /// <summary>
        /// Returns the number in the second '_' part when the name has two or four parts. "Cam_2"
        /// gives 2 and "A_3_B_C" gives 3. A name with any other part count, or a non-numeric second
        /// part such as "Cam_x", gives -1, which ConnectDevice treats as no board.
        /// </summary>
        public int GetBoardIndex(string name)
        {
            int nBoardIndex = 0;
            string[] tmp = name.Split('_');
            if (tmp.Length == 2 || tmp.Length == 4)
            {
                if (!int.TryParse(tmp[1], out nBoardIndex))
                {
                    nBoardIndex = -1;
                }
            }
            else
            {
                nBoardIndex = -1;
            }
            return nBoardIndex;
        }

        public IImageData GrabImage(int timeout) => OnGrabImage(timeout);

        /// <summary>
        /// 获取单张图像
        /// </summary>
        /// <returns></returns>
        private IImageData OnGrabImage(int timeout)
        {
            if (InstanceLogBase.IsDebugEnable)
                RunningLog.WriteDebug(VPModule.Algorithm, "IKap", $"Grab image.");

            // Produces one image. While continuous grabbing is on, it waits for the callback to
            // deliver a frame. Otherwise it runs a single-frame board grab, takes _snapBitmap and
            // sets it back to null, so a later snap cannot return the same frame.
            lock (_bufferlock)
            {
                IImageData image;
                if (IsGrabbing)
                {
                    image = RetrieveImage(timeout);
                }
                else
                {
                    // The caller's timeout is written to the board first so that WaitGrab below is
                    // bounded by it. The grab is stopped before starting, so the one-frame grab
                    // begins from an idle state.
                    IKapBoard.IKapSetInfo(_pBoard, (uint)IKapBoard.IKP_TIME_OUT, timeout);
                    StopGrab();

                    StartGrab(1);

                    // The WaitGrab result is not checked. If no frame arrived, _snapBitmap is
                    // still null and the failure image below is returned.
                    WaitGrab();
                    var bitmap = _snapBitmap;
                    _snapBitmap = null;
                    // Area cameras are stopped again after the snap, and AcquisitionStop is sent
                    // so the camera does not keep streaming into the board.
                    if (this._bIsAreaType)
                    {
                        StopGrab();
                        IKapC.ItkDevExecuteCommand(info.g_hCamera, "AcquisitionStop");
                    }

                    if (bitmap == null)
                    {
                        image = new ImageDataImpl("SnapImageFailed");
                    }
                    else
                    {
                        image = BitmapToImageData(bitmap);
                    }
                }
                return image;
            }
        }
        /// <summary>
        /// Polls _snapBitmap every 10 ms until a frame appears or the timeout passes; a timeout of
        /// 100 gives about ten checks. The field is not cleared here, so a frame already stored is
        /// returned at once.
        /// </summary>
        private IImageData RetrieveImage(int timeout)
        {
            lock (_bufferlock)
            {
                var sw = System.Diagnostics.Stopwatch.StartNew();
                while (sw.ElapsedMilliseconds <= timeout)
                {
                    if (_snapBitmap != null)
                        break;
                    Thread.Sleep(10);
                }
                return _snapBitmap != null ? BitmapToImageData(_snapBitmap)
                    : new ImageDataImpl("Get OPTCamera get image failed.");
            }
        }
        /// <summary>
        /// Starts continuous acquisition only on an open, connected device that is not already
        /// grabbing. IsGrabbing is set only when StartGrab reports success, so a failed start can
        /// be retried.
        /// </summary>
        public void StartGrabbing()
        {
            if (InstanceLogBase.IsDebugEnable)
                RunningLog.WriteDebug(VPModule.Algorithm, "IKap", $"Start grabbing image.");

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

                if (StartGrab(0))
                    IsGrabbing = true;
            }
            if (InstanceLogBase.IsDebugEnable)
                RunningLog.WriteDebug(VPModule.Algorithm, "IKap", $"Grabing image done.");
        }
        public bool IsOpen { get; set; }
        public bool IsConnected { get; set; }
        public bool IsGrabbing { get; private set; }
        public IReadOnlyDictionary<string, CameraIOInfo> IOInfos => _ioInfos;
        public CameraScanTypeEnum ScanType => _scanType;
        public void Close() => OnClose();
        public void Destroy() => OnClose();
        public void DisConnect() => OnClose();
        /// <summary>
        /// Runs only while connected. It unregisters the callbacks and frees the user buffer,
        /// closes the board if one was opened, closes the camera, terminates the IKapC manager, and
        /// removes the SN so ConnectDevice will accept it again.
        /// </summary>
        private void OnClose()
        {
            if (this.IsConnected)
            {
                this.ReleaseStream();
                if (_pBoard != new IntPtr(-1))
                    IKapBoard.IKapClose(_pBoard);
                IKapC.ItkDevClose(info.g_hCamera);
                IKapC.ItkManTerminate();
                if (IsConnected)
                {
                    _connectedDevices.Remove(info.SN);
                }
                IsConnected = false;
            }
        }
        /// <summary>
        /// Wraps the bitmap at its own width and height with ImageType.Color, whatever the pixel
        /// format of the bitmap.
        /// </summary>
        private IImageData BitmapToImageData(Bitmap bmp)
        {
            return new ImageDataImpl(bmp, bmp.Width, bmp.Height, ImageType.Color, true);
        }

        /// <summary>
        /// Returns a writable bitmap for a frame. In pool mode the GDI+ format is mapped to the
        /// pool's format: 8bpp indexed to Mono8, 24bpp to Bgr8, 32bpp ARGB to Bgra8, and any other
        /// format keeps the Mono8 default. Otherwise a new Bitmap is allocated.
        /// </summary>
        private Bitmap GetBitmap(int width, int height, System.Drawing.Imaging.PixelFormat pf = System.Drawing.Imaging.PixelFormat.Undefined)
        {
            Bitmap bitmap = null;
            if (_useMemoryPool)
            {
                DALMELIO.Core.PixelFormat memoryPixelFormat = DALMELIO.Core.PixelFormat.Mono8;
                switch (pf)
                {
                    case System.Drawing.Imaging.PixelFormat.Format8bppIndexed:
                        memoryPixelFormat = DALMELIO.Core.PixelFormat.Mono8;
                        break;
                    case System.Drawing.Imaging.PixelFormat.Format24bppRgb:
                        memoryPixelFormat = DALMELIO.Core.PixelFormat.Bgr8;
                        break;
                    case System.Drawing.Imaging.PixelFormat.Format32bppArgb:
                        memoryPixelFormat = DALMELIO.Core.PixelFormat.Bgra8;
                        break;
                }
                bitmap = BitmapPool.Rent(width, height, memoryPixelFormat).Control as Bitmap;
            }
            else
            {
                bitmap = new Bitmap(width, height, pf);
            }
            return bitmap;
        }

        /// <summary>
        /// In memory mode the stream is stopped, and a failure returns false with _bGrabingImage
        /// left as it was. In board mode IKapStopGrab's result is ignored and the call always
        /// returns true.
        /// </summary>
        public bool StopGrab()
        {
            if (_pBoard == new IntPtr(-1))
            { // use memory mode.
                if (!CheckIKapC(IKapC.ItkStreamStop(this._hStream)))
                {
                    return false;
                }
                this._bGrabingImage = false;
                return true;
            }
            IKapBoard.IKapStopGrab(this._pBoard);
            this._bGrabingImage = false;
            return true;
        }
        /// <summary>
        /// Stops acquisition the same way StopGrab does, logging instead of returning on a stream
        /// failure, and always clears IsGrabbing. Area cameras additionally get a second stop and
        /// AcquisitionStop.
        /// </summary>
        public void StopGrabbing()
        {
            if (_pBoard == new IntPtr(-1))
            { // use memory mode.
                if (!CheckIKapC(IKapC.ItkStreamStop(this._hStream)))
                {
                    RunningLog.WriteInfo(VPModule.Algorithm, "IKap", $"Stop grab error:Stop stream failed.");
                }
                this._bGrabingImage = false;
            }
            else
            {
                IKapBoard.IKapStopGrab(this._pBoard);
                this._bGrabingImage = false;
            }
            this.IsGrabbing = false;
            if (this._bIsAreaType)
            {
                StopGrab();
                IKapC.ItkDevExecuteCommand(info.g_hCamera, "AcquisitionStop");
            }
        }
        /// <summary>
        /// The 'as' cast sets info to null for any argument that is not an IKCamera.
        /// </summary>
        public void UpdateCameraInfo(IVPCameraInfo Info)
        {
            info = Info as IKCamera;
        }
        /// <summary>
        /// True only for ITKSTATUS_OK; other codes are returned to the caller as false without
        /// logging.
        /// </summary>
        public static bool CheckIKapC(uint err)
        {
            if (err != IKapC.ITKSTATUS_OK)
            {
                return false;
            }
            return true;
        }
        public virtual bool isOpen()
        {
            return this._bIsOpened;
        }
        /// <summary>
        /// On any code other than IK_RTN_OK, fetches the board's last error and logs the board
        /// type, board index and error code as four-digit hex, then returns false. The log text
        /// says "Open KapBoard Failed" for every failing call, not only open calls.
        /// </summary>
        public static bool CheckIKapBoard(int ret)
        {
            bool success = true;
            if (ret != IKapBoard.IK_RTN_OK)
            {
                IKAPERRORINFO ErrorInfo = new IKAPERRORINFO();          // ErrorInfo structure.
                string ErrorMessage = "";
                IKapBoard.IKapGetLastError(ErrorInfo, true);    //  Get error message from IKap API.
                ErrorMessage =
                    "Error" + ErrorMessage
                    + "Board Type\t = 0x" + ErrorInfo.uBoardType.ToString("X4") + "\n"
                    + "Board Index\t = 0x" + ErrorInfo.uBoardIndex.ToString("X4") + "\n"
                    + "Error Code\t = 0x" + ErrorInfo.uErrorCode.ToString("X4") + "\n";
                RunningLog.WriteDebug(VPModule.Algorithm, "IKapCamera", "Open KapBoard Failed. Error message:" + ErrorMessage);

                success = false;
            }
            return success;
        }
        /// <summary>
        /// Mirrors CreateStream. In memory mode it unregisters the five stream events and frees the
        /// stream; otherwise it unregisters the five board events. The user buffer is freed only if
        /// allocated, and the pointer is reset to -1 so a second call does not free it twice.
        /// </summary>
        public void ReleaseStream()
        {

            if (_pBoard == new IntPtr(-1))
            {
                IKapC.ItkStreamUnregisterCallback(this._hStream, IKapC.ITKSTREAM_VAL_EVENT_TYPE_START_OF_STREAM);
                IKapC.ItkStreamUnregisterCallback(this._hStream, IKapC.ITKSTREAM_VAL_EVENT_TYPE_END_OF_STREAM);
                IKapC.ItkStreamUnregisterCallback(this._hStream, IKapC.ITKSTREAM_VAL_EVENT_TYPE_FRAME_LOST);
                IKapC.ItkStreamUnregisterCallback(this._hStream, IKapC.ITKSTREAM_VAL_EVENT_TYPE_TIME_OUT);
                IKapC.ItkStreamUnregisterCallback(this._hStream, IKapC.ITKSTREAM_VAL_EVENT_TYPE_END_OF_FRAME);
                IKapC.ItkDevFreeStream(this._hStream);
            }
            else
            {
                IKapBoard.IKapUnRegisterCallback(_pBoard, (uint)IKapBoard.IKEvent_GrabStart);
                IKapBoard.IKapUnRegisterCallback(_pBoard, (uint)IKapBoard.IKEvent_FrameReady);
                IKapBoard.IKapUnRegisterCallback(_pBoard, (uint)IKapBoard.IKEvent_FrameLost);
                IKapBoard.IKapUnRegisterCallback(_pBoard, (uint)IKapBoard.IKEvent_TimeOut);
                IKapBoard.IKapUnRegisterCallback(_pBoard, (uint)IKapBoard.IKEvent_GrabStop);
            }
            if (_pUserBuffer != new System.IntPtr(-1))
            {
                System.Runtime.InteropServices.Marshal.FreeHGlobal(_pUserBuffer);
                _pUserBuffer = new IntPtr(-1);
            }
        }
        /// <summary>
        /// Prepares acquisition. In board mode it sets timeout, non-blocking grab mode, transfer
        /// mode and ring size, then registers five board callbacks. In memory mode it allocates a
        /// stream with _nFrameCount buffers and registers five stream callbacks. Any failure
        /// returns false before _pUserBuffer is allocated.
        /// </summary>
        public bool CreateStream()
        {
            if (_pBoard != new IntPtr(-1))
            {
                //板卡模式
                int pValue = -1;
                if (!CheckIKapBoard(IKapBoard.IKapSetInfo(_pBoard, (uint)IKapBoard.IKP_TIME_OUT, pValue)))
                {
                    return false;
                }
                int nValue = IKapBoard.IKP_GRAB_NON_BLOCK;
                if (!CheckIKapBoard(IKapBoard.IKapSetInfo(_pBoard, (uint)IKapBoard.IKP_GRAB_MODE, nValue)))
                {
                    return false;
                }
                int nTrans = IKapBoard.IKP_FRAME_TRANSFER_SYNCHRONOUS_NEXT_EMPTY_WITH_PROTECT;
                if (!CheckIKapBoard(IKapBoard.IKapSetInfo(_pBoard, (uint)IKapBoard.IKP_FRAME_TRANSFER_MODE, nTrans)))
                {
                    return false;
                }
                if (!CheckIKapBoard(IKapBoard.IKapSetInfo(_pBoard, (uint)IKapBoard.IKP_FRAME_COUNT, _nFrameCount)))
                {
                    return false;
                }

                // Each delegate is kept in a field because the native side holds only the function
                // pointer from GetFunctionPointerForDelegate. If the delegate were a local, the
                // garbage collector could reclaim it while callbacks are still registered.
                IKapB_OnGrabStartDelegate = new IKapBoardCallBackDelegate(IKapB_OnGrabStartFunc);
                if (!CheckIKapBoard(IKapBoard.IKapRegisterCallback(_pBoard, (uint)IKapBoard.IKEvent_GrabStart,
                    Marshal.GetFunctionPointerForDelegate(IKapB_OnGrabStartDelegate), IntPtr.Zero)))
                {
                    return false;
                }

                IKapB_OnFrameReadyDelegate = new IKapBoardCallBackDelegate(IKapB_OnFrameReadyFunc);
                if (!CheckIKapBoard(IKapBoard.IKapRegisterCallback(_pBoard, (uint)IKapBoard.IKEvent_FrameReady,
                Marshal.GetFunctionPointerForDelegate(IKapB_OnFrameReadyDelegate), IntPtr.Zero)))
                {
                    return false;
                }


                IKapB_OnFrameLostDelegate = new IKapBoardCallBackDelegate(IKapB_OnFrameLostFunc);
                if (!CheckIKapBoard(IKapBoard.IKapRegisterCallback(_pBoard, (uint)IKapBoard.IKEvent_FrameLost,
                 Marshal.GetFunctionPointerForDelegate(IKapB_OnFrameLostDelegate), IntPtr.Zero)))
                {
                    return false;
                }

                IKapB_OnTimeoutDelegate = new IKapBoardCallBackDelegate(IKapB_OnTimeoutFunc);
                if (!CheckIKapBoard(IKapBoard.IKapRegisterCallback(_pBoard, (uint)IKapBoard.IKEvent_TimeOut,
                   Marshal.GetFunctionPointerForDelegate(IKapB_OnTimeoutDelegate), IntPtr.Zero)))
                {
                    return false;
                }

                IKapB_OnGrabStopDelegate = new IKapBoardCallBackDelegate(IKapB_OnGrabStopFunc);
                if (!CheckIKapBoard(IKapBoard.IKapRegisterCallback(_pBoard, (uint)IKapBoard.IKEvent_GrabStop,
                  Marshal.GetFunctionPointerForDelegate(IKapB_OnGrabStopDelegate), IntPtr.Zero)))
                {
                    return false;
                }
            }
            else
            {
                //内存模式
                if (!CheckIKapC(IKapC.ItkDevAllocStreamEx(info.g_hCamera, 0U, (uint)this._nFrameCount, ref this._hStream)))
                {
                    return false;
                }
                IKapC_OnGrabStartDelegate = new IKapCCallBackDelegate(IKapC_OnStreamStartFunc);
                if (!CheckIKapC(IKapC.ItkStreamRegisterCallback(_hStream, IKapC.ITKSTREAM_VAL_EVENT_TYPE_START_OF_STREAM,
                    Marshal.GetFunctionPointerForDelegate(IKapC_OnGrabStartDelegate), IntPtr.Zero)))
                {
                    return false;
                }


                IKapC_OnTimeoutDelegate = new IKapCCallBackDelegate(IKapC_OnTimeOutFunc);
                if (!CheckIKapC(IKapC.ItkStreamRegisterCallback(_hStream, IKapC.ITKSTREAM_VAL_EVENT_TYPE_TIME_OUT,
                    Marshal.GetFunctionPointerForDelegate(IKapC_OnTimeoutDelegate), IntPtr.Zero)))
                {
                    return false;
                }

                IKapC_OnFrameLostDelegate = new IKapCCallBackDelegate(IKapC_OnFrameLostFunc);
                if (!CheckIKapC(IKapC.ItkStreamRegisterCallback(_hStream, IKapC.ITKSTREAM_VAL_EVENT_TYPE_FRAME_LOST,
                    Marshal.GetFunctionPointerForDelegate(IKapC_OnFrameLostDelegate), IntPtr.Zero)))
                {
                    return false;
                }

                IKapC_OnGrabStopDelegate = new IKapCCallBackDelegate(IKapC_OnStreamEndFunc);
                if (!CheckIKapC(IKapC.ItkStreamRegisterCallback(_hStream, IKapC.ITKSTREAM_VAL_EVENT_TYPE_END_OF_STREAM,
                     Marshal.GetFunctionPointerForDelegate(IKapC_OnGrabStopDelegate), IntPtr.Zero)))
                {
                    return false;
                }

                IKapC_OnFrameReadyDelegate = new IKapCCallBackDelegate(IKapC_OnFrameReadyFunc);
                if (!CheckIKapC(IKapC.ItkStreamRegisterCallback(_hStream, IKapC.ITKSTREAM_VAL_EVENT_TYPE_END_OF_FRAME,
                    Marshal.GetFunctionPointerForDelegate(IKapC_OnFrameReadyDelegate), IntPtr.Zero)))
                {
                    return false;
                }

            }
            // Allocated for both modes with the _nBufferSize value LoadParamFromCamera read. The
            // memory-mode frame callback copies exactly this many bytes into it.
            _pUserBuffer = System.Runtime.InteropServices.Marshal.AllocHGlobal(this._nBufferSize);
            return true;
        }
        protected virtual void OnImageArrived(IImageData image)
        {
            this.ImageArrived?.Invoke(this, new ImageArrivedEventArgs(image));
        }
        public delegate void DeviceRemoveCallBackDelegate(IntPtr pContext, IntPtr hEventInfo);
        private delegate void IKapBoardCallBackDelegate(IntPtr pParam);
        /// <summary>
        /// Board grab-start, frame-lost, timeout and grab-stop events only write to the console;
        /// they change no state.
        /// </summary>
        public void IKapB_OnGrabStartFunc(IntPtr pParam)
        {
            Console.WriteLine("Start grabbing image");
        }

        public void IKapB_OnFrameLostFunc(IntPtr pParam)
        {
            Console.WriteLine("Frame lost");
        }

        public void IKapB_OnTimeoutFunc(IntPtr pParam)
        {
            Console.WriteLine("Grab image timeout");
        }

        public void IKapB_OnGrabStopFunc(IntPtr pParam)
        {
            Console.WriteLine("Stop grabbing image");
        }

        /// <summary>
        /// Board frame callback. It reads which ring buffer is current and, if that buffer is full,
        /// copies it into a bitmap that it stores in _snapBitmap and raises as ImageArrived. Any
        /// failed board query logs a warning and returns without publishing a frame.
        /// </summary>
        public unsafe void IKapB_OnFrameReadyFunc(IntPtr pParam)
        {
            IntPtr pInAddr = new IntPtr(-1);
            IKAPBUFFERSTATUS status = new IKAPBUFFERSTATUS();
            // Overwrites _nCurFrameIndex with the board's own current index, so the increment at
            // the end of the method matters only until the next callback reads it again.
            int nRet = IKapBoard.IKapGetInfo(_pBoard, (uint)IKapBoard.IKP_CURRENT_BUFFER_INDEX, ref _nCurFrameIndex);
            if (!CheckIKapBoard(nRet))
            {
                RunningLog.WriteWarning(VPModule.Algorithm, "IKap", $"Get IKP_CURRENT_BUFFER_INDEX falied with {nRet}.");
                return;
            }
            nRet = IKapBoard.IKapGetBufferStatus(_pBoard, _nCurFrameIndex, status);
            if (!CheckIKapBoard(nRet))
            {
                RunningLog.WriteWarning(VPModule.Algorithm, "IKap", $"IKapGetBufferStatus falied with {nRet}.");
                return;
            }
            int size = 1;
            Bitmap bitmap = null;
            if (status.uFull == 1)
            {
                long nFrameSize = 0;
                if (_bIsAreaType)
                {
                    // Area cameras read the board's frame size for the size check below; for line
                    // scan nFrameSize stays 0 and the check is skipped.
                    nRet = IKapBoard.IKapGetInfo64(_pBoard, (uint)IKapBoard.IKP_FRAME_SIZE, ref nFrameSize);
                    if (!CheckIKapBoard(nRet))
                    {
                        RunningLog.WriteWarning(VPModule.Algorithm, "IKap", $"Get IKP_FRAME_SIZE falied with {nRet}.");
                        return;
                    }
                }

                nRet = IKapBoard.IKapGetBufferAddress(_pBoard, _nCurFrameIndex, ref pInAddr);
                if (!CheckIKapBoard(nRet))
                {
                    RunningLog.WriteWarning(VPModule.Algorithm, "IKap", $"IKapGetBufferAddress falied with {nRet}.");
                    return;
                }

                // A 90 or 270 degree transform swaps the bitmap's dimensions, so a 2048 x 1024
                // frame is placed in a 1024 x 2048 bitmap.
                bool isRotate = (_transform == CameraTransformEnum.Transform90 || _transform == CameraTransformEnum.Transform270);
                // Bytes per pixel follow the format: MONO8 1, RGB888 3, and RGB101010 also counts
                // 3 with a 32bpp bitmap. Width and Height here are the cached ROI properties, not
                // values read from the buffer.
                uint pixelFormat = this.GetPixelFormat();
                if (pixelFormat == IKapC.ITKBUFFER_VAL_FORMAT_MONO8)
                {
                    if (isRotate)
                        bitmap = GetBitmap(Height, Width, System.Drawing.Imaging.PixelFormat.Format8bppIndexed);
                    else
                        bitmap = GetBitmap(Width, Height, System.Drawing.Imaging.PixelFormat.Format8bppIndexed);
                }
                else if (pixelFormat == IKapC.ITKBUFFER_VAL_FORMAT_RGB888)
                {
                    size = 3;
                    if (isRotate)
                        bitmap = GetBitmap(Height, Width, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
                    else
                        bitmap = GetBitmap(Width, Height, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
                }
                else if (pixelFormat == IKapC.ITKBUFFER_VAL_FORMAT_RGB101010)
                {
                    size = 3;
                    if (isRotate)
                        bitmap = GetBitmap(Height, Width, System.Drawing.Imaging.PixelFormat.Format32bppRgb);
                    else
                        bitmap = GetBitmap(Width, Height, System.Drawing.Imaging.PixelFormat.Format32bppRgb);
                }

                // Expected byte count of the frame. For example, 2048 x 1024 mono gives 2,097,152.
                // A mismatch with the board's frame size is only logged; the copy goes ahead.
                var imageSize = Width * Height * size;
                if (this._bIsAreaType && imageSize != nFrameSize)
                {
                    RunningLog.WriteWarning(VPModule.Algorithm, "IKap", $"Frame size({nFrameSize}) is not match imageSize ({imageSize}).");
                }

                var bitmapData = bitmap.LockBits(
                    new System.Drawing.Rectangle(0, 0, bitmap.Width, bitmap.Height),
                    System.Drawing.Imaging.ImageLockMode.ReadWrite, bitmap.PixelFormat);
                var pDest = bitmapData.Scan0;
                int pitch = Width * size;

                // With a transform, the rotation helper writes directly into the bitmap using the
                // bitmap's stride, and the transform enum minus one selects the helper's rotation
                // type.
                if (_transform != CameraTransformEnum.None)
                {

                    WelmeFen.BasicFunctions.DalreNo_Enum_RotationType enumRotate = (WelmeFen.BasicFunctions.DalreNo_Enum_RotationType)(_transform - 1);
                    var start = DALMELIO.Core.Times.CpuClock.Current;
                    byte* pSrc = (byte*)pInAddr.ToPointer();
                    byte* pDst = (byte*)pDest.ToPointer();
                    DALRENOHelper.ImageRotationFunction(pSrc, Width, Height, pitch, size, enumRotate, bitmapData.Stride, pDst);

                    if (InstanceLogBase.IsDebugEnable)
                    {
                        RunningLog.WriteInfo(VPModule.Algorithm, "IKap", $"Sn={info.SN} DoTransform TimeUsed={(DALMELIO.Core.Times.CpuClock.Current - start) * 1000} ms.");
                    }
                }
                else if (bitmapData.Stride == pitch)
                {
                    CopyMemory(pDest, pInAddr, imageSize);
                }
                else
                {
                    // 使用stride拷贝
                    int CopyPitch = Math.Min(pitch, bitmapData.Stride);
                    for (int y = 0; y < bitmap.Height; ++y)
                    {
                        System.Buffer.MemoryCopy(
                            (void*)(pInAddr + y * pitch),
                            (void*)(pDest + y * bitmapData.Stride),
                            CopyPitch,
                            CopyPitch
                            );
                    }
                }
                bitmap.UnlockBits(bitmapData);

                // The bitmap is published to _snapBitmap for GrabImage and RetrieveImage before
                // the ImageArrived event is raised.
                _snapBitmap = bitmap;
                if (bitmap != null)
                {
                    IImageData image = BitmapToImageData(bitmap);
                    OnImageArrived(image);
                }
                else
                {
                    bitmap = null;
                    RunningLog.WriteError(VPModule.Algorithm, "Camera", "MindVision", "0x00700034", "Sn=" + CameraInfo.SN + " ImageCallbackFunc ImageToBitmap Is Null");
                }
            }
            // Advances the ring index modulo _nFrameCount; with 5 buffers, index 4 wraps to 0.
            _nCurFrameIndex++;
            _nCurFrameIndex %= _nFrameCount;
        }
        private delegate void IKapCCallBackDelegate(uint eventType, IntPtr pContext);
        /// <summary>
        /// Stream start, timeout, frame-lost and stream-end events in memory mode only write a log
        /// line.
        /// </summary>
        public void IKapC_OnStreamStartFunc(uint eventType, IntPtr pContext)
        {
            RunningLog.WriteInfo(VPModule.Algorithm, "IKap", $"Stream start.");
        }

        public void IKapC_OnTimeOutFunc(uint eventType, IntPtr pContext)
        {
            RunningLog.WriteInfo(VPModule.Algorithm, "IKap", $"Timeout.");
        }

        public void IKapC_OnFrameLostFunc(uint eventType, IntPtr pContext)
        {
            RunningLog.WriteInfo(VPModule.Algorithm, "IKap", $"Frame lost.");
        }

        public void IKapC_OnStreamEndFunc(uint eventType, IntPtr pContext)
        {
            RunningLog.WriteInfo(VPModule.Algorithm, "IKap", $"Stream end.");
        }
        /// <summary>
        /// Memory-mode frame callback. A full buffer is copied into _pUserBuffer only when no
        /// earlier copy is pending (_bUpdateImage false) and _mutexImage is free. Otherwise the
        /// frame is dropped silently, and a buffer that is not full is logged.
        /// </summary>
        public void IKapC_OnFrameReadyFunc(uint eventType, IntPtr pContext)
        {
            ITKBUFFER pBuffer = new ITKBUFFER();
            if (!CheckIKapC(IKapC.ItkStreamGetCurrentBuffer(_hStream, ref pBuffer)))
            {
                RunningLog.WriteInfo(VPModule.Algorithm, "IKap", $"Get buffer falied!");
                return;
            }
            ITK_BUFFER_INFO bufInfo = new ITK_BUFFER_INFO();
            if (!CheckIKapC(IKapC.ItkBufferGetInfo(pBuffer, bufInfo)))
            {
                RunningLog.WriteInfo(VPModule.Algorithm, "IKap", $"Get buffer info failed.");
                return;
            }
            if (bufInfo.State == IKapC.ITKBUFFER_VAL_STATE_FULL)
            {
                if (!this._bUpdateImage)
                {
                    if (Monitor.TryEnter(this._mutexImage))
                    {
                        RunningLog.WriteInfo(VPModule.Algorithm, "IKap", $"_mutexImage Monitor.TryEnter successed!");
                        CopyMemory(this._pUserBuffer, bufInfo.ImageAddress, this._nBufferSize);
                        RunningLog.WriteInfo(VPModule.Algorithm, "IKap", $"GV OnFrameReadyFunc: finish buffer data copy!");
                        this._bUpdateImage = true;
                        Monitor.Exit(this._mutexImage);
                        RunningLog.WriteInfo(VPModule.Algorithm, "IKap", $"_mutexImage Monitor.Exit!");
                        return;
                    }
                }
            }
            else
            {
                RunningLog.WriteInfo(VPModule.Algorithm, "IKap", $"Read data error:Buffer is not full.");
            }
        }

        /// <summary>
        /// Turns the camera's PixelFormat text into an IKapC buffer format value. It returns 0 when
        /// the text cannot be read or the name is not in the table. For _nType 0 or 4 the library
        /// does the lookup instead. Packed 12-bit Bayer names map to the same value as unpacked
        /// ones.
        /// </summary>
        public uint GetPixelFormat()
        {
            uint pixelFormat = 0;
            uint formatSize = 64;
            StringBuilder formatValue = new StringBuilder((int)formatSize);
            if (!CheckIKapC(IKapC.ItkDevToString(info.g_hCamera, "PixelFormat", formatValue, ref formatSize)))
            {
                return pixelFormat;
            }
            string formatName = formatValue.ToString();
            if (_nType == 0 || _nType == 4)
            {
                IKapC.ItkDevGetPixelFormatVal(info.g_hCamera, formatName, ref pixelFormat);
                return pixelFormat;
            }
            switch (formatName)
            {
                case "Mono8":
                    pixelFormat = IKapC.ITKBUFFER_VAL_FORMAT_MONO8;
                    break;
                case "Mono10":
                    pixelFormat = IKapC.ITKBUFFER_VAL_FORMAT_MONO10;
                    break;
                case "Mono12":
                    pixelFormat = IKapC.ITKBUFFER_VAL_FORMAT_MONO12;
                    break;
                case "BayerGR8":
                    pixelFormat = IKapC.ITKBUFFER_VAL_FORMAT_BAYER_GR8;
                    break;
                case "BayerRG8":
                    pixelFormat = IKapC.ITKBUFFER_VAL_FORMAT_BAYER_RG8;
                    break;
                case "BayerGB8":
                    pixelFormat = IKapC.ITKBUFFER_VAL_FORMAT_BAYER_GB8;
                    break;
                case "BayerBG8":
                    pixelFormat = IKapC.ITKBUFFER_VAL_FORMAT_BAYER_BG8;
                    break;
                case "BayerGR10":
                    pixelFormat = IKapC.ITKBUFFER_VAL_FORMAT_BAYER_GR10;
                    break;
                case "BayerRG10":
                    pixelFormat = IKapC.ITKBUFFER_VAL_FORMAT_BAYER_RG10;
                    break;
                case "BayerGB10":
                    pixelFormat = IKapC.ITKBUFFER_VAL_FORMAT_BAYER_GB10;
                    break;
                case "BayerBG10":
                    pixelFormat = IKapC.ITKBUFFER_VAL_FORMAT_BAYER_BG10;
                    break;
                case "BayerGR12":
                case "BayerGR12Packed":
                    pixelFormat = IKapC.ITKBUFFER_VAL_FORMAT_BAYER_GR12;
                    break;
                case "BayerRG12":
                case "BayerRG12Packed":
                    pixelFormat = IKapC.ITKBUFFER_VAL_FORMAT_BAYER_RG12;
                    break;
                case "BayerGB12":
                case "BayerGB12Packed":
                    pixelFormat = IKapC.ITKBUFFER_VAL_FORMAT_BAYER_GB12;
                    break;
                case "BayerBG12":
                case "BayerBG12Packed":
                    pixelFormat = IKapC.ITKBUFFER_VAL_FORMAT_BAYER_BG12;
                    break;
                case "RGB8":
                    pixelFormat = IKapC.ITKBUFFER_VAL_FORMAT_RGB888;
                    break;
                case "RGB10":
                    pixelFormat = IKapC.ITKBUFFER_VAL_FORMAT_RGB101010;
                    break;
                case "RGB12":
                    pixelFormat = IKapC.ITKBUFFER_VAL_FORMAT_RGB121212;
                    break;
                case "BGR8":
                    pixelFormat = IKapC.ITKBUFFER_VAL_FORMAT_BGR888;
                    break;
                case "BGR10":
                    pixelFormat = IKapC.ITKBUFFER_VAL_FORMAT_BGR101010;
                    break;
                case "BGR12":
                    pixelFormat = IKapC.ITKBUFFER_VAL_FORMAT_BGR121212;
                    break;
                case "YUV422_8":
                    pixelFormat = IKapC.ITKBUFFER_VAL_FORMAT_YUV422_8_UYUV;
                    break;
            }
            return pixelFormat;
        }

        /// <summary>
        /// In memory mode the stream always starts continuous, whatever ncount is. In board mode
        /// the camera gets AcquisitionStart (status not checked) before the board grab starts with
        /// ncount frames. Clearing _bUpdateImage lets the memory-mode callback accept the next
        /// frame.
        /// </summary>
        public bool StartGrab(int ncount)
        {
            uint startCount = IKapCLib.ITKSTREAM_CONTINUOUS;
            if (_pBoard == new IntPtr(-1))
            { // use memory mode.
                if (!CheckIKapC(IKapC.ItkStreamStart(_hStream, startCount)))
                {
                    return false;
                }
            }
            else
            {
                IKapC.ItkDevExecuteCommand(info.g_hCamera, "AcquisitionStart");
                if (!CheckIKapBoard(IKapBoard.IKapStartGrab(_pBoard, ncount)))
                {
                    return false;
                }
            }
            this._bUpdateImage = false;
            this._bGrabingImage = true;
            return true;
        }

        /// <summary>
        /// Blocks until the stream or board grab completes, bounded by the timeout configured on
        /// the board or stream.
        /// </summary>
        public bool WaitGrab()
        {
            if (_pBoard == new IntPtr(-1))
            { // use memory mode.
                if (!CheckIKapC(IKapC.ItkStreamWait(_hStream)))
                {
                    return false;
                }
            }
            else if (!CheckIKapBoard(IKapBoard.IKapWaitGrab(_pBoard)))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Refreshes the width range and keeps X inside the sensor: CropX maximum is the width
        /// maximum minus the current Width. For example, maximum 4096 with Width 1024 allows X up
        /// to 3072. X minimum is always 0.
        /// </summary>
        public void FixROIRange()
        {
            long value = 0;
            if (IKapC.ItkDevGetInt64Max(info.g_hCamera, "Width", ref value) == IKapC.ITKSTATUS_OK)
            {
                Features.CropWidth.MaxValue = value;
                Features.CropX.MaxValue = value - Width;
            }
            if (IKapC.ItkDevGetInt64Min(info.g_hCamera, "Width", ref value) == IKapC.ITKSTATUS_OK)
            {
                Features.CropWidth.MinValue = value;
            }
            Features.CropX.MinValue = 0;
        }

        /// <summary>
        /// ROI writes go to the camera only for area cameras; for line scan this does nothing.
        /// </summary>
        public void SetRoi(string type, object value)
        {
            if (this._bIsAreaType)
            {
                SetCameraFeatureValue(type, value);
            }
        }

        /// <summary>
        /// Re-reads all four ROI features from the camera for area cameras and overwrites the
        /// caches, so after a setter the cached ROI matches what the camera actually accepted.
        /// Line-scan cameras return at once.
        /// </summary>
        public void GetRoi(bool IsConnected)
        {
            if (!this._bIsAreaType)
            {
                return;
            }
            CameraFeatures buffer = this.Features;

            // Statuses are ignored, so a failed read leaves 0 in the range or the returned value.
            // The steps match those LoadParamFromCamera sets.
            int ReadRange(string name, CameraRangeFeature feature, double increment)
            {
                long min = 0L;
                long max = 0L;
                long current = 0L;
                IKapC.ItkDevGetInt64Max(info.g_hCamera, name, ref max);
                IKapC.ItkDevGetInt64Min(info.g_hCamera, name, ref min);
                IKapC.ItkDevGetInt64(info.g_hCamera, name, ref current);
                feature.MinValue = (double)min;
                feature.MaxValue = (double)max;
                feature.Increment = increment;
                return (int)current;
            }

            _width = ReadRange("Width", buffer.CropWidth, 64.0);
            _height = ReadRange("Height", buffer.CropHeight, 8.0);
            _x = ReadRange("OffsetX", buffer.CropX, 16.0);
            _y = ReadRange("OffsetY", buffer.CropY, 2.0);
        }

        public void OnConnectionLost()
        {
            this.ConnectionLost?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Reconnection loop. It closes, then retries manager init, board open by index, device 4
        /// open, CreateStream, AcquisitionStart and a count-0 grab until the grab starts. Any
        /// failed step restarts the loop at once with no delay, so the calling thread is held until
        /// a full reconnect succeeds. The trigger setup is applied afterward.
        /// </summary>
        public void CbOnReconnect(IntPtr pContext, IntPtr eventInfo)
        {
            IsOpen = false;
            IsConnected = false;
            OnClose();
            int nBoardIndex = GetBoardIndex(info.SN);
            while (true)
            {
                if (!CheckIKapC(IKapC.ItkManInitialize()))
                    continue;
                uint deviceCount = 0;
                IKapC.ItkManGetDeviceCount(ref deviceCount);
                _pBoard = IKapBoard.IKapOpen((uint)IKapBoard.IKBoardALL, (uint)nBoardIndex);
                if (_pBoard == IntPtr.Zero)
                    continue;
                if (!CheckIKapC(IKapC.ItkDevOpen(4U, IKapC.ITKDEV_VAL_ACCESS_MODE_EXCLUSIVE, ref info.g_hCamera)))
                    continue;
                if (!CreateStream())
                    continue;
                IKapC.ItkDevExecuteCommand(info.g_hCamera, "AcquisitionStart");
                if (CheckIKapBoard(IKapBoard.IKapStartGrab(_pBoard, 0)))
                    break;
            }
            SetCameraFeatures();
            IsOpen = true;
            IsConnected = true;
        }

        [System.Runtime.InteropServices.DllImport("kernel32.dll", EntryPoint = "OutputDebugString")]
        public static extern void OutputDebugString(string lpOutputString);
        /// <summary>
        /// RtlMoveMemory copies Length bytes from Source to Destination and handles overlapping
        /// ranges; frame copies above use it with byte counts.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("kernel32.dll", EntryPoint = "RtlMoveMemory")]
        public static extern void CopyMemory(nint Destination, nint Source, int Length);

        /// <summary>
        /// Device classes assigned by DetectDevice; DEVICE_NIL is not assigned in this class.
        /// </summary>
        public enum IKDeviceType
        {
            DEVICE_NIL,
            DEVICE_CML,
            DEVICE_CXP,
            DEVICE_U3V,
            DEVICE_GIGEVISION,
            DEVICE_GIGEVISIONBOARD,
        }

        private string _pixelFormat;
        /// <summary>
        /// Last stepped integer from the Increment-aligned SetFeatureValue; read by the RegionWidth
        /// board write and the line-scan Width setter.
        /// </summary>
        private int tmpWidth;

        public CameraTiggerSelectorEnum TriggerSelector { get; set; }
        public IKapEnumTriggerSelector IKapTriggerSelector
        {
            get => _IKapEnumTriggerSelector;
            set
            {
                // The holder from HoldTriggerMode keeps the trigger mode at Off while the selector
                // changes and is disposed when the setter returns. The value is stored before
                // SetBoardFeatureValue runs because that method reads it back through the getter.
                using var holder = VPCameraDeviceHelper.HoldTriggerMode(this, CameraTriggerModeEnum.Off);
                string featureName = "TriggerSelector";
                _IKapEnumTriggerSelector = value;
                this.SetBoardFeatureValue(featureName, value);
            }
        }
        public IKapEnumTriggerMode IKapTriggerMode
        {
            get => _IKapEnumTriggerMode;
            set
            {
                // The field is set before SetBoardFeatureValue because that method branches on
                // IKapTriggerMode, so the new mode must already be visible. The returned bool is
                // ignored.
                string featureName = "TriggerMode";
                _IKapEnumTriggerMode = value;
                this.SetBoardFeatureValue(featureName, value);
            }
        }
        public IKapEnumTriggerSource IKapTriggerSource
        {
            get => _IKapEnumTriggerSource;
            set
            {
                string featureName = "TriggerSource";
                _IKapEnumTriggerSource = value;
                this.SetBoardFeatureValue(featureName, value);
            }
        }
        public string IKapAreaScanTriggerSource
        {
            get => _IKapAreaScanTriggerSource;
            set
            {
                string featureName = "TriggerSource";
                // The cache changes only when the camera accepts the new source.
                if (SetCameraFeatureValue(featureName, value))
                    _IKapAreaScanTriggerSource = value;
            }
        }
        public CameraScanTypeEnum CameraScanType => _bIsAreaType ? CameraScanTypeEnum.Area : CameraScanTypeEnum.Line;

        public string Format
        {
            get => _pixelFormat;
            set
            {
                var FormatName = "PixelFormat";
                // Holds the trigger off during the change. The write is attempted only once
                // _formatIndex has entries and the name is in PixelFormat.Values. CropWidth is
                // passed only as the range argument; string-typed features are not stepped.
                // _pixelFormat is updated whatever the write returns.
                using var holder = VPCameraDeviceHelper.HoldTriggerMode(this, CameraTriggerModeEnum.Off);
                if (_formatIndex.Count > 0 && Features.PixelFormat.Values.IndexOf(value) != -1)
                {
                    this.SetFeatureValue(Features.CropWidth, FormatName, value);
                    _pixelFormat = value;
                }
            }
        }
        public int Width
        {
            get => _width;
            // Setting the current value does nothing.
            set
            {
                if (this._width != value)
                {
                    var name = "Width";
                    // Area scan: the camera and board width are written, GetRoi then replaces all
                    // ROI caches with the camera's values, and the board frame count is rewritten
                    // afterward.
                    if (this._bIsAreaType)
                    {
                        if (InstanceLogBase.IsDebugEnable)
                            RunningLog.WriteDebug(VPModule.Algorithm, "IKap", $"Set Width {value}.");
                        SetRoi(name, value);
                        _width = value;
                        GetRoi(false);
                        if (this._bIsAreaType)
                            IKapBoard.IKapSetInfo(this._pBoard, (uint)IKapBoard.IKP_FRAME_COUNT, this._nFrameCount);
                    }
                    else
                    {
                        // Line scan: the value is clamped to CropWidth.MaxValue and aligned to the
                        // increment. For example, 5000 with maximum 4096 and step 64 is clamped to
                        // 4096. The cache takes the aligned tmpWidth only if the camera write
                        // succeeds, the board region is set from tmpWidth, and the X range is
                        // recomputed.
                        var boardName = "RegionWidth";
                        if (InstanceLogBase.IsDebugEnable)
                            RunningLog.WriteDebug(VPModule.Algorithm, "IKap", $"Set Width {value}.");
                        if (value > Features.CropWidth.MaxValue)
                            value = (int)Features.CropWidth.MaxValue;

                        if (this.SetFeatureValue(this.Features.CropWidth, name, value))
                            this._width = tmpWidth;
                        SetBoardFeatureValue(boardName, value);
                        FixROIRange();
                    }
                }
            }
        }
        public int Height
        {
            get => _height;
            set
            {
                if (this._height != value)
                {
                    var name = "Height";
                    // Area scan follows the same write-then-reread sequence as Width.
                    if (this._bIsAreaType)
                    {
                        if (InstanceLogBase.IsDebugEnable)
                            RunningLog.WriteDebug(VPModule.Algorithm, "IKap", $"Set Height {value}.");
                        SetRoi(name, value);
                        _height = value;
                        GetRoi(false);
                        if (this._bIsAreaType)
                            IKapBoard.IKapSetInfo(this._pBoard, (uint)IKapBoard.IKP_FRAME_COUNT, this._nFrameCount);
                    }
                    else
                    {
                        // Line scan: the value is clamped to the fixed 10000 maximum set in
                        // LoadParamFromCamera. The camera gets the stepped value and the board
                        // region gets the clamped value, and the cache is set without checking
                        // either result.
                        var boardName = "RegionHeight";
                        if (InstanceLogBase.IsDebugEnable)
                            RunningLog.WriteDebug(VPModule.Algorithm, "IKap", $"Set Format {value}.");
                        if (value > Features.CropHeight.MaxValue)
                            value = (int)Features.CropHeight.MaxValue;

                        this.SetFeatureValue(this.Features.CropHeight, name, value);
                        SetBoardFeatureValue(boardName, value);
                        _height = value;
                    }
                }
            }
        }
        public double Exposure
        {
            get => _exposure;
            set
            {
                var name = "ExposureTime";
                if (InstanceLogBase.IsDebugEnable)
                    RunningLog.WriteDebug(VPModule.Algorithm, "IKap", $"Set Exposure {value}.");

                // The camera receives the value aligned to the exposure increment, while _exposure
                // stores the value as given, whatever the write returns.
                this.SetFeatureValue(this.Features.Exposure, name, value);
                _exposure = value;
            }
        }
        public double Gain
        {
            get => _gain;
            set
            {
                var name = "DigitalGain";
                if (InstanceLogBase.IsDebugEnable)
                    RunningLog.WriteDebug(VPModule.Algorithm, "IKap", $"Set Gain {value}.");

                // Written through the Increment-aligned overload with the gain increment; _gain
                // keeps the unaligned value regardless of the write result.
                this.SetFeatureValue(this.Features.Gain, name, value);
                _gain = value;
            }
        }
        public int X
        {
            get => _x;
            set
            {
                if (this._x != value)
                {
                    var name = "OffsetX";
                    // Area scan uses the same write-then-reread sequence as Width. Line scan
                    // writes OffsetX with CropWidth's increment as the step, caches the value and
                    // recomputes the X range.
                    if (this._bIsAreaType)
                    {
                        if (InstanceLogBase.IsDebugEnable)
                            RunningLog.WriteDebug(VPModule.Algorithm, "IKap", $"Set OffsetX {value}.");
                        SetRoi(name, value);
                        _x = value;
                        GetRoi(false);
                        if (this._bIsAreaType)
                            IKapBoard.IKapSetInfo(this._pBoard, (uint)IKapBoard.IKP_FRAME_COUNT, this._nFrameCount);
                    }
                    else
                    {
                        if (InstanceLogBase.IsDebugEnable)
                            RunningLog.WriteDebug(VPModule.Algorithm, "IKap", $"Set OffsetX {value}.");
                        this.SetFeatureValue(this.Features.CropWidth, name, value);
                        _x = value;
                        FixROIRange();
                    }
                }
            }
        }
        public int Y
        {
            get => _y;
            set
            {
                // Only area cameras accept a Y offset; for line scan the setter does nothing.
                if (this._y != value)
                {
                    var name = "OffsetY";
                    if (this._bIsAreaType)
                    {
                        if (InstanceLogBase.IsDebugEnable)
                            RunningLog.WriteDebug(VPModule.Algorithm, "IKap", $"Set OffsetY {value}.");
                        SetRoi(name, value);
                        _y = value;
                        GetRoi(false);
                        IKapBoard.IKapSetInfo(this._pBoard, (uint)IKapBoard.IKP_FRAME_COUNT, this._nFrameCount);
                    }
                }
            }
        }

        public CameraTriggerSourceEnum TriggerSource { get; set; }

        public CameraTriggerActivationEnum TriggerActivation
        {
            get => _triggerActivation;
            set
            {
                // Area cameras only, and only when the value changes. The enum member name is
                // written as the camera text, and the cache becomes RisingEdge only for that exact
                // name; any other accepted name is cached as FallingEdge.
                if (_triggerActivation != value && this._bIsAreaType)
                {
                    string featureName = value.ToString();
                    if (SetCameraFeatureValue("TriggerActivation", featureName))
                    {
                        _triggerActivation = featureName == "RisingEdge" ? CameraTriggerActivationEnum.RisingEdge : CameraTriggerActivationEnum.FallingEdge;
                    }
                }
            }
        }
        public CameraTriggerModeEnum TriggerMode
        {
            get => _triggerMode;
            set
            {
                // Area cameras only. When the camera accepts the change, turning the trigger on
                // starts a continuous grab, and turning it off stops the grab and sends
                // AcquisitionStop. IsGrabbing is not changed here.
                if (_triggerMode != value && this._bIsAreaType)
                {
                    string featureName = value.ToString();
                    if (SetCameraFeatureValue("TriggerMode", featureName))
                    {
                        _triggerMode = featureName == "On" ? CameraTriggerModeEnum.On : CameraTriggerModeEnum.Off;
                        if (_triggerMode == CameraTriggerModeEnum.On)
                        {
                            StartGrab(0);
                        }
                        else
                        {
                            StopGrab();
                            IKapC.ItkDevExecuteCommand(info.g_hCamera, "AcquisitionStop");
                        }
                    }
                }
            }
        }
        public double AcquisitionFrequency { get; set; }
        public CameraExposureAutoEnum AutoExposureType
        {
            get => _exposureAuto;
            set
            {
            }
        }
        public CameraAcquisitionModeEnum AcquisitionMode { get; set; }
        public string LineSelector { get; set; }
        public string LineMode { get; set; }
        public string LineSource { get; set; }
        public double Gamma
        {
            get => _gamma;
            set
            {
                // Area cameras only. A running grab is stopped with AcquisitionStop before the
                // gamma write and started again afterward, whether or not the write succeeded.
                if (this._bIsAreaType)
                {

                    if (InstanceLogBase.IsDebugEnable)
                        RunningLog.WriteDebug(VPModule.Algorithm, "IKap", $"Set GammaCorrectionValue {value}.");
                    var isGrab = false;
                    if (this._bGrabingImage)
                    {
                        StopGrab();
                        IKapC.ItkDevExecuteCommand(info.g_hCamera, "AcquisitionStop");
                        isGrab = true;
                    }

                    if (SetFeatureValue("GammaCorrectionValue", value))
                        this._gamma = value;
                    if (isGrab)
                        StartGrab(0);
                }
            }
        }

        public double TriggerDelay
        {
            get
            {
                // For area cameras every read fetches the current value from the camera and
                // refreshes the cache.
                if (_bIsAreaType)
                {
                    long triggerDelayValue = 0;
                    IKapC.ItkDevGetInt64(info.g_hCamera, "TriggerDelay", ref triggerDelayValue);
                    _triggerDelay = triggerDelayValue;
                }
                return _triggerDelay;
            }
            set
            {
                if (_bIsAreaType)
                {
                    // The value is floored and written only when it differs from the cache by at
                    // least 0.5. With the cache at 10, the value 10.7 floors to 10 and is skipped,
                    // while 11.2 floors to 11 and is written.
                    double newValue = Math.Floor(value);
                    if (Math.Abs(_triggerDelay - newValue) >= 0.5 && _bIsAreaType && SetCameraFeatureValue("TriggerDelay", newValue))
                    {
                        _triggerDelay = newValue;
                    }
                }
            }
        }

        public double LineDebouncerTime
        {
            get
            {
                // For area cameras each read refreshes the cache from TriggerDebouncingPeriod on
                // the camera.
                if (_bIsAreaType)
                {
                    long lineDebouncerTime = 0;
                    IKapC.ItkDevGetInt64(info.g_hCamera, "TriggerDebouncingPeriod", ref lineDebouncerTime);
                    _lineDebouncerTime = lineDebouncerTime;
                }
                return _lineDebouncerTime;
            }
            set
            {
                if (_bIsAreaType)
                {
                    // Floors the value and writes it only when it differs from the cache by at
                    // least 0.5, the same as TriggerDelay; the cache stores the floored integer.
                    double newValue = Math.Floor(value);
                    if (Math.Abs(_lineDebouncerTime - newValue) >= 0.5 && _bIsAreaType && SetCameraFeatureValue("TriggerDebouncingPeriod", (int)newValue))
                    {
                        _lineDebouncerTime = (int)newValue;
                    }
                }
            }
        }

        public double AutoTargetValue { get; set; }
        public bool AutoAOIUsageWhiteBalance { get; set; }
        public int AutoAOIOffsetX { get; set; }
        public int AutoAOIOffsetY { get; set; }
        public int AutoAOIWidth { get; set; }
        public int AutoAOIHeight { get; set; }
        /// <summary>
        /// Only stored here; IKapB_OnFrameReadyFunc applies it when it copies each board frame.
        /// </summary>
        public CameraTransformEnum Transform
        {
            get => _transform;
            set => _transform = value;
        }

        /// <summary>
        /// Returns the debouncer time recorded in IOInfos for the line, or 0 when the line is
        /// unknown.
        /// </summary>
        public double GetLineDebouncerTime(string line)
        {
            if (InstanceLogBase.IsDebugEnable)
                RunningLog.WriteDebug(VPModule.Algorithm, "IKap", $"Get line {line} debouncer time.");
            CameraIOInfo ioInfo;
            if (this.IOInfos.TryGetValue(line, out ioInfo))
            {
                return ioInfo.IOLineDebouncerTimeAbs;
            }
            return 0;
        }

        internal IKapSoftTriggerManager _softTriggerManager;
        private const int _temp_Max_Height = 10000;

        /// <summary>
        /// Kept alive for as long as the callbacks are registered, because the native library calls
        /// through pointers obtained from these delegates.
        /// </summary>
        private IKapCCallBackDelegate IKapC_OnGrabStartDelegate;
        private IKapCCallBackDelegate IKapC_OnFrameLostDelegate;
        private IKapCCallBackDelegate IKapC_OnTimeoutDelegate;
        private IKapCCallBackDelegate IKapC_OnFrameReadyDelegate;
        private IKapCCallBackDelegate IKapC_OnGrabStopDelegate;
        private IKapBoardCallBackDelegate IKapB_OnGrabStartDelegate;
        private IKapBoardCallBackDelegate IKapB_OnFrameLostDelegate;
        private IKapBoardCallBackDelegate IKapB_OnTimeoutDelegate;
        private IKapBoardCallBackDelegate IKapB_OnFrameReadyDelegate;
        private IKapBoardCallBackDelegate IKapB_OnGrabStopDelegate;

        /// <summary>
        /// Static and shared by all instances. ConnectDevice adds an SN and OnClose removes it, so
        /// a second instance cannot connect to a camera that is already connected.
        /// </summary>
        public static List<string> _connectedDevices = new List<string>();
    }
}
