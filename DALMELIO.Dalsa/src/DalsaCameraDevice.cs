/*
 * Drives one Sapera LT acquisition device behind the IVPCameraDevice interface. CreateNewObjects
 * finds the server whose serial number matches the part of CameraInfo.SN after '#'. It then builds
 * the device, a two-buffer set with trash, and a transfer object whose end-of-frame callback
 * m_Xfer_XferNotify turns each frame into a Bitmap, optionally rotated or stitched from a burst.
 * That callback stores the bitmap in _snapBitmap, raises ImageArrived and sets
 * _snapImageWaitEvent, which OnGrabImage waits on after firing the soft trigger manager. Property
 * setters write named features, clamp them to the device range and read them back into the cached
 * fields and Features ranges, so Open or Connect must create the device first; a heartbeat timer
 * started by Connect disconnects and raises ConnectionLost when the server stops answering.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using DALSA.SaperaLT.SapClassBasic;
using static WelmeFen.BasicFunctions;
using DALMELIO.Algorithm.Wrapper.Tool;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
using DALMELIO.Core.Times;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Services.Zalnovio.Device.Camera;
using PixelFormat = System.Drawing.Imaging.PixelFormat;

namespace DALMELIO.Dalsa
{
    public class DalsaCameraDevice: IVPCameraDevice
    {
        public event EventHandler<ImageArrivedEventArgs> ImageArrived;
        public event EventHandler ConnectionLost;


        #region private object
        /// <summary>
        /// Server index found by GetCameraInfo, stored minus one; stays -1 until CreateNewObjects
        /// finds a matching server, and CheckCameraLinkState adds one back before querying the
        /// server.
        /// </summary>
        private int _cameraIndex = -1;
        private static string m_ServerName = "";
        private static int m_ResourceIndex = 0;
        /// <summary>
        /// Sapera acquisition device; null before CreateNewObjects and after DisposeObjects or
        /// OnCloseCamera, so most feature reads and writes check IsOpen before touching it.
        /// </summary>
        internal SapAcqDevice _device;
        private CameraScanTypeEnum _scanType; 
        /// <summary>
        /// Heartbeat timer, created stopped; Connect starts it with
        /// DalsaCameraHelper.DALSAHeartBeatInterval as both due time and period, and DisConnect or
        /// a missed heartbeat stops it.
        /// </summary>
        private Timer _timer;
        /// <summary>
        /// Last time the server answered IsServerAccessible. Starting at MinValue, any tick before
        /// a successful check sees a huge elapsed time, which is why Connect calls
        /// CheckCameraLinkState right after starting the timer.
        /// </summary>
        private DateTime _lastHealthTime = DateTime.MinValue;
        private string _pixelFormat;
        private double _exposure;
        private double _gain;
        private double _triggerDelay;
        private int _x;
        private int _width;
        private int _height;
        private double _lineDebouncerTime; 
        /// <summary>
        /// 相机开始采集时的超时时间
        /// </summary>
        public double _dalsaImageTimeout = 60;
        /// <summary>
        /// FrameBurstStart组帧时的触发模式及其属性
        /// </summary>
        public DalsaEnum.DalsaEnumTriggerSelector _dalsaEnumTriggerSelector;
        public DalsaEnum.DalsaEnumTriggerMode _dalsaEnumTriggerMode;
        public DalsaEnum.DalsaEnumTriggerSource _dalsaEnumTriggerSource;
        public DalsaEnum.DalsaEnumEncoderInputA _dalsaEnumEncoderInputA;
        public DalsaEnum.DalsaEnumEncoderInputB _dalsaEnumEncoderInputB;
        public DalsaEnum.DalsaEnumEncoderSourceActivation _dalsaEnumEncoderSourceActivation;
        /// <summary>
        /// Frames per burst, read from triggerFrameCount. With FrameBurstStart selected, trigger
        /// mode On and a count above 1, the callback stitches this many frames into one image, and
        /// several members size _finalImagePtr from it.
        /// </summary>
        public Int32 _dalsaFrameCount;

        /// <summary>
        /// 行选择
        /// </summary>
        public DalsaEnum.DalsaEnumLineSelector _dalsaLineSelector;

        //LineStart其本身触发
        public DalsaEnum.DalsaEnumTriggerMode _dalsaLineStartTriggerMode;
        //FrameStart其本身触发
        public DalsaEnum.DalsaEnumTriggerMode _dalsaFrameStartTriggerMode;
        //FrameBurstStart其本身触发
        public DalsaEnum.DalsaEnumTriggerMode _dalsaFrameBurstStartTriggerMode;
        /// <summary>
        /// Cached lineDebouncingPeriod, filled by LoadIntFeature from the device and by the
        /// DalsaLineDebouncingPeriod setter.
        /// </summary>
        public int _dalsaLineDebouncingPeriod;
        private bool _isDeviceCreated;
        public IReadOnlyDictionary<string, CameraIOInfo> IOInfos { get; set; } = new Dictionary<string, CameraIOInfo>();


        private readonly Dictionary<string, CameraIOInfo> _ioInfos = new Dictionary<string, CameraIOInfo>();
        /// <summary>
        /// _bufferlock serializes OnGrabImage and OnGrabingImage, so only one grab at a time resets
        /// the wait event and takes _snapBitmap; _snaplock is taken by StartGrabbing.
        /// </summary>
        private readonly object _snaplock = new object();
        private readonly object _bufferlock = new object();
        private readonly object _dalsasnaplock = new object();
        /// <summary>
        /// Manual-reset event: grabs Reset it before the soft trigger, and the transfer callback
        /// Sets it in its finally block once a single frame or a finished burst has been handled.
        /// </summary>
        protected ManualResetEvent _snapImageWaitEvent = new ManualResetEvent(false);
        private IZalnovioService _zalnovioService;
        private CameraExposureAutoEnum _exposureAuto = CameraExposureAutoEnum.Off;
        /// <summary>
        /// Position of the next frame within the current burst, 0 to _dalsaFrameCount - 1; reset to
        /// 0 whenever the stitch block is reallocated, on DisConnect and after the last frame of a
        /// burst.
        /// </summary>
        private int _frameIndex = 0;
        private string _ccfPath = string.Empty;
        /// <summary>
        /// When true, GetBitmap rents bitmaps from BitmapPool instead of allocating new ones.
        /// </summary>
        private bool _useMemoryPool = true;
        private CameraTransformEnum _transform = CameraTransformEnum.None;
        /// <summary>
        /// Hand-off slot from the transfer callback to a waiting grab: the callback stores the
        /// newest bitmap here and the grab takes it and sets the field back to null.
        /// </summary>
        private Bitmap _snapBitmap;
        /// <summary>
        /// Acquisition buffers and the transfer that fills them; both are rebuilt together by
        /// CreateNewObjects and RefreshBuffers and torn down transfer first by DestroyBuffers and
        /// DisposeBuffers.
        /// </summary>
        private SapBuffer m_Buffers = null;
        private SapAcqDeviceToBuf m_Xfer = null;
        /// <summary>
        /// Location of the matched server with resource index 0; used for the device, the buffer
        /// support checks and every SapFeature created by the range helpers.
        /// </summary>
        private SapLocation _ServerLocation;
        internal DalsaSoftTriggerManager _softTriggerManager;
        /// <summary>
        /// Unmanaged block holding every frame of one burst back to back; allocated with
        /// Marshal.AllocHGlobal and released with FreeHGlobal before each reallocation and on
        /// DisConnect.
        /// </summary>
        IntPtr _finalImagePtr = IntPtr.Zero;
        #endregion
        #region Constructor
        /// <summary>
        /// Takes the shared feature model and camera info, creates the soft trigger manager and a
        /// stopped heartbeat timer, and subscribes to the service status so acquisition follows its
        /// running state.
        /// </summary>
        internal DalsaCameraDevice(CameraFeatures features, DalsaCameraInfo info)
        {
            Features = features;
            CameraInfo = info;
            _softTriggerManager = new DalsaSoftTriggerManager();
            _timer = new Timer(OnTimerCallBack, null, Timeout.Infinite, Timeout.Infinite);
            _zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();
            // Removing the handler before adding it keeps this instance subscribed once, even if
            // the same delegate was attached earlier.
            _zalnovioService.StatusChanged -= ZalnovioStatusChanged;
            _zalnovioService.StatusChanged += ZalnovioStatusChanged;
            // Only the text "1" from this setting turns the bitmap pool on; any other value
            // allocates a new Bitmap per frame.
            _useMemoryPool =
                ResourceManager.AppSettings("FactoryDebug", "IsSnapCacheImage", "1") == "1";
        }

        /// <summary>
        /// Leaves Features, the timer, the service and the soft trigger manager unset, so members
        /// that use them need the other constructor.
        /// </summary>
        public DalsaCameraDevice()
        {
        }
        #endregion
        #region Heartbeat
        /// <summary>
        /// Heartbeat tick on a thread-pool thread: if the last successful server check is older
        /// than DALSAHeartBeatTimeout milliseconds, the device is torn down and ConnectionLost is
        /// raised; otherwise the server is checked again. Example: with a timeout of 3000 and the
        /// last success 3500 ms ago, this tick disconnects.
        /// </summary>
        private void OnTimerCallBack(object state)
        {
            if ((DateTime.Now - _lastHealthTime).TotalMilliseconds > DalsaCameraHelper.DALSAHeartBeatTimeout)
            {
                // The timer is stopped before DisConnect so no further tick runs against objects
                // being destroyed, and the return skips the check for a device that is gone.
                _timer.Change(Timeout.Infinite, Timeout.Infinite);
                DisConnect();
                OnConnectionLost();
                return;
            }

            CheckCameraLinkState();
        }

        private void CheckCameraLinkState()
        {
            // GetCameraInfo stored the server index minus one, so adding one queries the same
            // server: a match at server 3 gives _cameraIndex 2 and this checks server 3. When the
            // server is not accessible the time is left unchanged and later ticks move toward the
            // timeout.
            if (SapManagerBase.IsServerAccessible(_cameraIndex + 1))
            {
                _lastHealthTime = DateTime.Now;
            }
        }

        public SapLocation ServerLocation => new SapLocation(m_ServerName, m_ResourceIndex);
        #endregion
        #region Enum
        //设置相机行选择器为行开始，然后读取该行选择器下触发模式设置值
        private void GetTiggerModeForTriggerSelector()
        {
            // Records the trigger mode configured under each of the three trigger selectors, one
            // selector at a time, into the per-selector fields. It leaves the device's
            // TriggerSelector at FrameBurstStart, which SetParameterToDevice then overwrites with
            // the cached selector.
            if (DALMELIO.Core.Log.InstanceLogBase.IsDebugEnable)
                RunningLog.WriteDebug(VPModule.Camera, "Dalsa", $"Check trigger mode of all trgger selector.");

            if (!IsOpen)
                return;

            SapAcqDevice device = _device;

            CameraFeatures features = Features;

            //设置Line Start选择器
            string s = string.Empty;
            // TriggerMode is read per selector, so the selector must be written before each read;
            // swapping the two calls would record the previous selector's mode.
            TrySetEnumValue("TriggerSelector", DalsaEnum.DalsaEnumTriggerSelector.LineStart.ToString());
            LoadDalsaEnumFeature(device, "TriggerMode", features.TriggerMode, out s);
            // Enum.Parse throws ArgumentException when the device returns a name that is not a
            // member of DalsaEnumTriggerMode, and nothing in this method catches it.
            _dalsaLineStartTriggerMode = (DalsaEnum.DalsaEnumTriggerMode)Enum.Parse(typeof(DalsaEnum.DalsaEnumTriggerMode), s);


            //设置Frame Start选择器
            s = string.Empty;
            TrySetEnumValue("TriggerSelector", DalsaEnum.DalsaEnumTriggerSelector.FrameStart.ToString());
            LoadDalsaEnumFeature(device, "TriggerMode", features.TriggerMode, out s);
            _dalsaFrameStartTriggerMode = (DalsaEnum.DalsaEnumTriggerMode)Enum.Parse(typeof(DalsaEnum.DalsaEnumTriggerMode), s);

            //设置Frame burst Start选择器
            s = string.Empty;
            TrySetEnumValue("TriggerSelector", DalsaEnum.DalsaEnumTriggerSelector.FrameBurstStart.ToString());
            LoadDalsaEnumFeature(device, "TriggerMode", features.TriggerMode, out s);
            _dalsaFrameBurstStartTriggerMode = (DalsaEnum.DalsaEnumTriggerMode)Enum.Parse(typeof(DalsaEnum.DalsaEnumTriggerMode), s);
        }
        #endregion
        #region Loader

        /// <summary>
        /// Refreshes the cached exposure, gain and crop values from the device; does nothing until
        /// the device has been created.
        /// </summary>
        public void LoadAllParamFromCamera()
        {
            if (IsOpen)
            {
                LoadParamFromCamera(_device);
            }
        }

        /// <summary>
        /// 读取相机当前参数及触发相关设置
        /// </summary>
        public void LoadParamFromCameraWhenFormatChanged()
        {
            // Re-reads exposure, gain, crop, pixel format, debounce period and the active trigger
            // settings from the device. Trigger source and burst count are read only when the
            // active selector's mode is On, and encoder inputs only for LineStart with
            // rotaryEncoder1. Setters call it after a change so the cached fields hold what the
            // device reports.
            if (DALMELIO.Core.Log.InstanceLogBase.IsDebugEnable)
                RunningLog.WriteDebug(VPModule.Camera, "Dalsa", $"Load parameter from camera when format changed.");

            if (!IsOpen)
                return;

            SapAcqDevice device = _device;
            CameraFeatures features = Features;
            LoadFloatFeature(device, "ExposureTime", features.Exposure, out _exposure);
            LoadFloatFeature(device, "Gain", features.Gain, out _gain);
            LoadIntFeature(device, "Width", features.CropWidth, out _width);
            LoadIntFeature(device, "Height", features.CropHeight, out _height);
            LoadIntFeature(device, "OffsetX", features.CropX, out _x);
            LoadDalsaEnumFeature(device, "PixelFormat", features.PixelFormat, out _pixelFormat);
            LoadIntFeature(device, "lineDebouncingPeriod", features.lineDebouncingPeriod, out _dalsaLineDebouncingPeriod);

            string selector;
            // Selector and mode go through Enum.Parse, which throws for a name outside the enum;
            // the later fields use TryParse and keep their previous value instead.
            LoadDalsaEnumFeature(device, "TriggerSelector", features.TriggerSelector, out selector);
            string mode;
            LoadDalsaEnumFeature(device, "TriggerMode", features.TriggerMode, out mode);
            _dalsaEnumTriggerSelector = (DalsaEnum.DalsaEnumTriggerSelector)Enum.Parse(typeof(DalsaEnum.DalsaEnumTriggerSelector), selector);
            _dalsaEnumTriggerMode = (DalsaEnum.DalsaEnumTriggerMode)Enum.Parse(typeof(DalsaEnum.DalsaEnumTriggerMode), mode);

            // The current mode is also stored under the active selector, keeping the per-selector
            // fields filled by GetTiggerModeForTriggerSelector in step. Example: selector
            // FrameStart with mode On sets _dalsaFrameStartTriggerMode to On.
            switch (_dalsaEnumTriggerSelector)
            {
                case DalsaEnum.DalsaEnumTriggerSelector.LineStart:
                    _dalsaLineStartTriggerMode = _dalsaEnumTriggerMode;
                    break;
                case DalsaEnum.DalsaEnumTriggerSelector.FrameStart:
                    _dalsaFrameStartTriggerMode = _dalsaEnumTriggerMode;
                    break;
                case DalsaEnum.DalsaEnumTriggerSelector.FrameBurstStart:
                    _dalsaFrameBurstStartTriggerMode = _dalsaEnumTriggerMode;
                    break;
            }

            // Without trigger mode On, the source, burst count and encoder settings keep their
            // cached values.
            if (_dalsaEnumTriggerMode != DalsaEnum.DalsaEnumTriggerMode.On)
                return;

            string source;
            LoadDalsaEnumFeature(device, "TriggerSource", features.TriggerSource, out source);
            DalsaEnum.DalsaEnumTriggerSource triggerSource;
            // TryParse leaves _dalsaEnumTriggerSource unchanged when the device string is not a
            // member name.
            if (Enum.TryParse(source, out triggerSource))
            {
                _dalsaEnumTriggerSource = triggerSource;
            }

            if (_dalsaEnumTriggerSelector == DalsaEnum.DalsaEnumTriggerSelector.FrameBurstStart && _dalsaEnumTriggerMode == DalsaEnum.DalsaEnumTriggerMode.On)
            {
                LoadIntFeature(device, "triggerFrameCount", features.triggerFrameCount, out _dalsaFrameCount);
            }

            //编码器触发时读取编码器设置
            if (_dalsaEnumTriggerSelector == DalsaEnum.DalsaEnumTriggerSelector.LineStart && _dalsaEnumTriggerSource == DalsaEnum.DalsaEnumTriggerSource.rotaryEncoder1)
            {
                // Encoder inputs and activation are read only when lines are triggered by
                // rotaryEncoder1; each field is replaced only when the device string parses as a
                // member of its enum.
                string inputA;
                LoadDalsaEnumFeature(device, "rotaryEncoderInputASource", features.rotaryEncoderInputASource, out inputA);
                string inputB;
                LoadDalsaEnumFeature(device, "rotaryEncoderInputBSource", features.rotaryEncoderInputBSource, out inputB);
                string activation;
                LoadDalsaEnumFeature(device, "rotaryEncoderSrcActivation", features.rotaryEncoderSrcActivation, out activation);

                DalsaEnum.DalsaEnumEncoderInputA encoderInputA;
                if (Enum.TryParse(inputA, out encoderInputA))
                {
                    _dalsaEnumEncoderInputA = encoderInputA;
                }
                DalsaEnum.DalsaEnumEncoderInputB encoderInputB;
                if (Enum.TryParse(inputB, out encoderInputB))
                {
                    _dalsaEnumEncoderInputB = encoderInputB;
                }
                DalsaEnum.DalsaEnumEncoderSourceActivation encoderActivation;
                if (Enum.TryParse(activation, out encoderActivation))
                {
                    _dalsaEnumEncoderSourceActivation = encoderActivation;
                }
            }
        }

        /// <summary>
        /// 读取相机相关变量值，供CameraPage初始化使用
        /// 在init中调用
        /// </summary>
        /// <param name="device"></param>
        private void LoadParamFromCamera(SapAcqDevice device)
        {
            // Init-time read of exposure, gain and crop. HardTriggerNum is marked supported with a
            // fixed range of 1 to 255 rather than a device query, Crop is marked supported, and
            // the auto-exposure cache is set to Off without reading the device.
            if (DALMELIO.Core.Log.InstanceLogBase.IsDebugEnable)
                RunningLog.WriteDebug(VPModule.Camera, "Dalsa", $"Load parameter from camera.");
            var features = Features;
            //强制提取反馈值
            features.HardTriggerNum.IsSupported = true;
            features.HardTriggerNum.MinValue = 1;
            features.HardTriggerNum.MaxValue = 255;
            LoadFloatFeature(device, "ExposureTime", features.Exposure, out _exposure);
            LoadFloatFeature(device, "Gain", features.Gain, out _gain);
            LoadIntFeature(device, "Width", features.CropWidth, out _width);
            LoadIntFeature(device, "Height", features.CropHeight, out _height);
            LoadIntFeature(device, "OffsetX", features.CropX, out _x);
            features.Crop.IsSupported = true;

            _exposureAuto = CameraExposureAutoEnum.Off;
        }

        /// <summary>
        /// Replaces the enum feature's value list with the device's current value only, so Values
        /// ends up with a single entry. IsSupported is false while the list is rebuilt and true
        /// afterwards.
        /// </summary>
        private void LoadDalsaEnumFeature(SapAcqDevice device, string name, CameraEnumFeature feature, out string value)
        {
            feature.Clear(); //Load之前必须Clear
            feature.IsSupported = false; //Load之前先禁用无效跳出，Load后再启用
            value = string.Empty;
            device.GetFeatureValue(name, out value); //先获得枚举值括号里的值
            feature.Values.Add(value);
            feature.IsSupported = true;
        }

        /// <summary>
        /// Reads a float feature and its range into a CameraRangeFeature. On a failed read the
        /// value is 0 and the feature stays unsupported; otherwise min, max and increment come from
        /// the helpers, each of which gives -1 if its own query fails.
        /// </summary>
        private void LoadFloatFeature(SapAcqDevice device, string name, CameraRangeFeature feature, out double  value)
        {
            feature.IsSupported = false;
            value = 0;
            if (!IsOK(device.GetFeatureValue(name, out value)))
            {
                LogErrorMessage($"LoadFloatFeature Param='{name}' Feature");
                return;
            }
            feature.MinValue = TryGetFlotMinValue(name);
            feature.MaxValue = TryGetFlotMaxValue(name);
            feature.Increment = TryGetFlotInc(name);
            feature.IsSupported = true;
        }
        /// <summary>
        /// Integer version of LoadFloatFeature: min and max come from the long helpers and are
        /// widened to double; a failed read leaves value 0 and IsSupported false.
        /// </summary>
        private void LoadIntFeature(SapAcqDevice device, string name, CameraRangeFeature feature, out int value)
        {
            feature.IsSupported = false;
            value = 0;
            if (!IsOK(device.GetFeatureValue(name, out value)))
            {
                LogErrorMessage($"LoadFloatFeature Param='{name}' Feature");
                return;
            }
            feature.MinValue = Convert.ToDouble(TryGetlongMinValue(name));
            feature.MaxValue =Convert.ToDouble(TryGetlongMaxValue(name));
            feature.Increment =TryGetlongInc(name);
            feature.IsSupported = true;
        }
        /// <summary>
        /// 获取DALSA float最大值
        /// </summary>
        /// <param name="featureName"></param>
        /// <returns></returns>
        private double TryGetFlotMaxValue(string featureName)
        {
            // Each range helper creates a SapFeature at _ServerLocation, fills it with the named
            // feature's info from _device and reads one attribute, returning -1 when creation,
            // lookup or the read fails. They need CreateNewObjects to have set both
            // _ServerLocation and _device.
            SapFeature feature = new SapFeature(this._ServerLocation);
            if (feature.Create() == false)
            {
                return -1;
            }
            if (_device.GetFeatureInfo(featureName, feature) == false)
            {
                return -1;
            }
            double maxValue = 0;
            if (feature.GetValueMax(out maxValue) == false)
            {
                return -1;
            }
            return maxValue;
        }

        /// <summary>
        /// 获取DALSA float最小值
        /// </summary>
        /// <param name="featureName"></param>
        /// <returns></returns>
        private double TryGetFlotMinValue(string featureName)
        {
            // Minimum of a float feature, read the same way as the maximum; -1 on any failure.
            SapFeature feature = new SapFeature(this._ServerLocation);
            if (feature.Create() == false)
            {
                return -1;
            }
            if (_device.GetFeatureInfo(featureName, feature) == false)
            {
                return -1;
            }
            double maxValue = 0;
            if (feature.GetValueMin(out maxValue) == false)
            {
                return -1;
            }
            return maxValue;
        }
        /// <summary>
        /// 获取DALSA float值
        /// </summary>
        /// <param name="featureName"></param>
        /// <returns></returns>
        private double TryGetFlotInc(string featureName)
        {
            // Increment of a float feature, read through a ref parameter; -1 on any failure.
            SapFeature feature = new SapFeature(this._ServerLocation);
            if (feature.Create() == false)
            {
                return -1;
            }
            if (_device.GetFeatureInfo(featureName, feature) == false)
            {
                return -1;
            }
            double inc = 0;
            if (feature.GetValueIncrement(ref inc) == false)
            {
                return -1;
            }
            return inc;
        }
        /// <summary>
        /// 获取DALSA long最大值
        /// </summary>
        /// <param name="featureName"></param>
        /// <returns></returns>
        private long TryGetlongMaxValue(string featureName)
        {
            // Long maximum for integer features, used by LoadIntFeature to set the feature range;
            // -1 on any failure.
            SapFeature feature = new SapFeature(this._ServerLocation);
            if (feature.Create() == false)
            {
                return -1;
            }
            if (_device.GetFeatureInfo(featureName, feature) == false)
            {
                return -1;
            }
            long maxValue = 0;
            if (feature.GetValueMax(ref maxValue) == false)
            {
                return -1;
            }
            return maxValue;
        }

        /// <summary>
        /// 获取DALSA long最小值
        /// </summary>
        /// <param name="featureName"></param>
        /// <returns></returns>
        private long TryGetlongMinValue(string featureName)
        {
            // Long minimum for integer features; -1 on any failure.
            SapFeature feature = new SapFeature(this._ServerLocation);
            if (feature.Create() == false)
            {
                return -1;
            }
            if (_device.GetFeatureInfo(featureName, feature) == false)
            {
                return -1;
            }
            long maxValue = 0;
            if (feature.GetValueMin(ref maxValue) == false)
            {
                return -1;
            }
            return maxValue;
        }
        /// <summary>
        /// 获取DALSA xLong值
        /// </summary>
        /// <param name="featureName"></param>
        /// <returns></returns>
        private long TryGetlongInc(string featureName)
        {
            // Long increment for integer features, stored as the feature's Increment; -1 on any
            // failure.
            SapFeature feature = new SapFeature(this._ServerLocation);
            if (feature.Create() == false)
            {
                return -1;
            }
            if (_device.GetFeatureInfo(featureName, feature) == false)
            {
                return -1;
            }
            long inc = 0;
            if (feature.GetValueIncrement(ref inc) == false)
            {
                return -1;
            }
            return inc;
        }
        #endregion
        #region Setter
        /// <summary>
        /// Writes a float feature after clamping it to the device range. Returns false with a
        /// warning when the device is not open; an out-of-range value is logged and pulled to the
        /// nearest bound before writing. Example: min 10, max 1000 and value 5000 writes 1000.
        /// </summary>
        private bool TrySetFloatValue(string name, double value)
        {
            if (!IsOpen)
            {
                if (InstanceLogBase.IsWarningEnable)
                {
                    RunningLog.WriteWarning(VPModule.Camera, "DalsaCamera",
                        $"Sn={this.CameraInfo.SN} TrySetFloatValue name='{name}' value='{value}' Failed. Since device is not opened");
                }

                return false;
            }

            // A failed range query yields -1 for that bound, and that -1 takes part in the
            // comparison and clamp below.
            var min = TryGetFlotMinValue(name);
            var max = TryGetFlotMaxValue(name);
            if (value < min || value > max)
            {
                if (InstanceLogBase.IsWarningEnable)
                {
                    RunningLog.WriteWarning(VPModule.Camera, "DalsaCamera",
                        $"Sn={this.CameraInfo.SN} TrySetFloatValue  name='{name}' value='{value}' min={min} max={max} Failed. Since value is OutofRange");
                }
                // Min then Max keeps value inside [min, max]: 5 with bounds 10 and 1000 becomes
                // 10.
                value = Math.Min(value, max);
                value = Math.Max(value, min);
            }
            // True from this method means the device was open and the write was issued.
            _device.SetFeatureValue(name, value);
            return true;
        }

        /// <summary>
        /// Writes a float feature and updates the cached field: on success the field takes the
        /// value passed in. A refusal happens only on a closed device; TryGetFloatValue then runs
        /// and its out value, 0 on a closed device, replaces the field.
        /// </summary>
        private bool TrySetFloatValue(ref double oldValue, string name, double value)
        {
            if (TrySetFloatValue(name, value))
            {
                oldValue = value;
                return true;
            }

            //获取旧值
            TryGetFloatValue(name, out oldValue);

            return false;
        }

        /// <summary>
        /// 设置int值并读回
        /// </summary>
        /// <param name="oldValue">现有值</param>
        /// <param name="name">属性名</param>
        /// <param name="value">最终值</param>
        /// <returns></returns>
        protected bool TrySetIntValue(ref int oldValue, string name, int value)
        {
            // Succeeds only if the write is issued, the read-back works and the device holds
            // exactly the requested value; the field gets the read-back value whenever the read
            // works. Example: max 1000 and a request of 1200 writes 1000, so the field becomes
            // 1000 and the result is false.
            return TrySetIntValue(name, value) && TryGetIntValue(name, out oldValue) && value == oldValue;
        }

        /// <summary>
        /// 获取相机当前FloatFeature值
        /// </summary>
        /// <param name="name">属性名</param>
        /// <param name="value">属性值</param>
        /// <returns></returns>
        private bool TryGetFloatValue(string name, out double value)
        {

            // Reads a float feature by name; value is 0 and the result false when the device is
            // not open or the read fails.
            value=0;
            if (!IsOpen)
            {
                if (InstanceLogBase.IsWarningEnable)
                {
                    RunningLog.WriteWarning(VPModule.Camera, "DalsaCamera",
                        $"Sn={this.CameraInfo?.SN} TryGetFloatValue name='{name}' Failed. Since device is not opened");
                }

                return false;
            }

            if (!IsOK(_device.GetFeatureValue(name, out value)))
            {
                LogErrorMessage($"TryGetFloatValue Param='{name}'.");
                return false;
            }
            return true;
        }

        /// <summary>
        /// 获取相机当前IntFeature值
        /// </summary>
        /// <param name="name">属性名</param>
        /// <param name="value">属性值</param>
        /// <returns></returns>
        private bool TryGetIntValue(string name, out int value)
        {

            // Integer counterpart of TryGetFloatValue, with the same 0 and false on a closed
            // device or a failed read.
            value = 0;
            if (!IsOpen)
            {
                if (InstanceLogBase.IsWarningEnable)
                {
                    RunningLog.WriteWarning(VPModule.Camera, "DalsaCamera",
                        $"Sn={this.CameraInfo?.SN} TryGetIntValue name='{name}' Failed. Since device is not opened");
                }

                return false;
            }

            if (!IsOK(_device.GetFeatureValue(name, out value)))
            {
                LogErrorMessage($"[Camera][DorderixRobot] TryGetIntValue Param='{name}'.");
                return false;
            }
            return true;
        }


        /// <summary>
        /// Writes an integer feature clamped to the int range from TryGetIntMinValue and
        /// TryGetIntMaxValue, with the same rules as the float writer: false only when the device
        /// is not open, out-of-range values pulled to the nearer bound.
        /// </summary>
        private bool TrySetIntValue(string name, int value)
        {
            if (!IsOpen)
            {
                if (InstanceLogBase.IsWarningEnable)
                {
                    RunningLog.WriteWarning(VPModule.Camera, "DalsaCamera",
                        $"Sn={this.CameraInfo.SN} TrySetFloatValue name='{name}' value='{value}' Failed. Since device is not opened");
                }

                return false;
            }

            var min = TryGetIntMinValue(name);
            var max = TryGetIntMaxValue(name); 
            if (value < min || value > max)
            {
                if (InstanceLogBase.IsWarningEnable)
                {
                    RunningLog.WriteWarning(VPModule.Camera, "DalsaCamera",
                        $"Sn={this.CameraInfo.SN} TrySetFloatValue  name='{name}' value='{value}' min={min} max={max} Failed. Since value is OutofRange");
                }
                value = Math.Min(value, max);
                value = Math.Max(value, min);
            }
            _device.SetFeatureValue(name, value);
            return true;
        }
        /// <summary>
        /// Int minimum through the out overload of GetValueMin, used for clamping by
        /// TrySetIntValue; -1 on any failure.
        /// </summary>
        private int TryGetIntMinValue(string featureName)
        {
            SapFeature feature = new SapFeature(this._ServerLocation);
            if (feature.Create() == false)
            {
                return -1;
            }
            if (_device.GetFeatureInfo(featureName, feature) == false)
            {
                return -1;
            }
            int minValue = 0;
            if (feature.GetValueMin(out minValue) == false)
            {
                return -1;
            }
            return minValue;
        }

        /// <summary>
        /// Int maximum for clamping by TrySetIntValue; -1 on any failure.
        /// </summary>
        private int TryGetIntMaxValue(string featureName)
        {
            SapFeature feature = new SapFeature(this._ServerLocation);
            if (feature.Create() == false)
            {
                return -1;
            }
            if (_device.GetFeatureInfo(featureName, feature) == false)
            {
                return -1;
            }
            int maxValue = 0;
            if (feature.GetValueMax(out maxValue) == false)
            {
                return -1;
            }
            return maxValue;
        }

        /// <summary>
        /// 设置相机变换参数
        /// </summary>
        public CameraTransformEnum Transform
        {
            // Only the cached value changes here; the transfer callback reads it for each frame,
            // so a new transform applies from the next frame on.
            get => _transform;
            set => _transform = value;
        }
        public int BatchPoint { get; set; }
        #endregion
        #region Property

        /// <summary>
        /// The getter returns the string cached by LoadParamFromCameraWhenFormatChanged; the setter
        /// re-reads that string and the other parameters from the device inside the scope
        /// HoldTriggerMode returns for Software.
        /// </summary>
        public string Format
        {
            get => _pixelFormat;
            set
            {
                if (DALMELIO.Core.Log.InstanceLogBase.IsDebugEnable)
                    RunningLog.WriteDebug(VPModule.Camera, "Dalsa", $"Set Format {value}.");

                using (VPCameraDeviceHelper.HoldTriggerMode(this,CameraTriggerModeEnum.Software))
                {
                    LoadParamFromCameraWhenFormatChanged();
                }
            }
        }

        public double Exposure
        {
            get => _exposure;
            set
            {
                if (DALMELIO.Core.Log.InstanceLogBase.IsDebugEnable)
                    RunningLog.WriteDebug(VPModule.Camera, "Dalsa", $"Set Exposure {value}.");

                TrySetFloatValue(ref _exposure, "ExposureTime", value);
            }
        }

        public double Gain
        {
            get => _gain;
            set
            {
                if (DALMELIO.Core.Log.InstanceLogBase.IsDebugEnable)
                    RunningLog.WriteDebug(VPModule.Camera, "Dalsa", $"Set Gain {value}.");

                TrySetFloatValue(ref _gain, "Gain", value);
            }
        }
        public double Gamma { get; set; }
        public double AutoTargetValue { get; set; }
        public bool AutoAOIUsageWhiteBalance { get; set; }

        /// <summary>
        /// Writes the device's LineDebouncerTime float feature; this cached field is filled only by
        /// this setter, not by the loaders.
        /// </summary>
        public double LineDebouncerTime
        {
            get => _lineDebouncerTime;
            set
            {
                if (DALMELIO.Core.Log.InstanceLogBase.IsDebugEnable)
                    RunningLog.WriteDebug(VPModule.Camera, "Dalsa", $"Set LineDebouncerTime {value}.");

                TrySetFloatValue(ref _lineDebouncerTime, "LineDebouncerTime", value);
            }
        }

        public int X
        {
            get => _x;
            set
            {
                // The write is attempted first; on a closed device it fails and the setter stops
                // at the IsOpen check.
                TrySetIntValue(ref _x, "OffsetX", value);
                if (!IsOpen)
                    return;
                // Offset and width are both read back so the cached values and the CropX and
                // CropWidth ranges match what the device now reports.
                LoadIntFeature(_device, "OffsetX", Features.CropX, out _x);
                LoadIntFeature(_device, "Width", Features.CropWidth, out _width);
            }
        }
        public int Y { get; set; }
        /// <summary>
        /// Writes Width, reads offset and width back, rebuilds the buffers for the new frame size
        /// and, in burst stitching mode, reallocates the stitch block.
        /// </summary>
        public int Width
        {
            get => _width;
            set
            {
                if (DALMELIO.Core.Log.InstanceLogBase.IsDebugEnable)
                    RunningLog.WriteDebug(VPModule.Camera, "Dalsa", $"Set Width {value}.");

                TrySetIntValue(ref _width, "Width", value);
                if (!IsOpen)
                    return;
                LoadIntFeature(_device, "OffsetX", Features.CropX, out _x);
                LoadIntFeature(_device, "Width", Features.CropWidth, out _width);
                // The buffers take their size from the device when created, so a new width needs
                // new buffers and a new transfer.
                RefreshBuffers();

                if (_dalsaEnumTriggerSelector == DalsaEnum.DalsaEnumTriggerSelector.FrameBurstStart && _dalsaEnumTriggerMode == DalsaEnum.DalsaEnumTriggerMode.On && _dalsaFrameCount > 1)//组帧
                {
                    if (_finalImagePtr != IntPtr.Zero)
                    {
                        Marshal.FreeHGlobal(_finalImagePtr);
                        _finalImagePtr = IntPtr.Zero;
                    }
                    _frameIndex = 0;
                    // Example: 3 frames of 2048 by 1000 allocate 3 * 2048 * 1000 = 6,144,000
                    // bytes.
                    _finalImagePtr = Marshal.AllocHGlobal(_dalsaFrameCount * _width * _height);
                }
            }
        }
        /// <summary>
        /// Same sequence as Width for the vertical size: write, read back Height, rebuild the
        /// buffers, and reallocate the burst block when stitching.
        /// </summary>
        public int Height
        {
            get => _height;
            set
            {
                if (DALMELIO.Core.Log.InstanceLogBase.IsDebugEnable)
                    RunningLog.WriteDebug(VPModule.Camera, "Dalsa", $"Set Height {value}.");

                TrySetIntValue(ref _height, "Height", value);
                if (!IsOpen)
                    return;
                LoadIntFeature(_device, "Height", Features.CropHeight, out _height);
                RefreshBuffers();

                if (_dalsaEnumTriggerSelector == DalsaEnum.DalsaEnumTriggerSelector.FrameBurstStart && _dalsaEnumTriggerMode == DalsaEnum.DalsaEnumTriggerMode.On && _dalsaFrameCount > 1)//组帧
                {
                    // 释放内存，如果之前有分配的话
                    if (_finalImagePtr != IntPtr.Zero)
                    {
                        Marshal.FreeHGlobal(_finalImagePtr);
                        _finalImagePtr = IntPtr.Zero;
                    }
                    _frameIndex = 0;
                    _finalImagePtr = Marshal.AllocHGlobal(_dalsaFrameCount * _width * _height);
                }
            }
        }

        public int AutoAOIOffsetX { get; set; }
        public int AutoAOIOffsetY { get; set; }
        public int AutoAOIWidth { get; set; }
        public int AutoAOIHeight { get; set; }

        public CameraExposureAutoEnum AutoExposureType
        {
            get => _exposureAuto;

            set
            {
                // Maps the enum to the device string with CameraHelper, writes ExposureAuto and,
                // once the write is issued, stores the enum parsed back from that string.
                this.TrySetEnumValue(ref _exposureAuto, "ExposureAuto", value, CameraHelper.ConvertExposureAutoToString,
                    CameraHelper.ConvertExposureAutoFromString);
            }
        }

        public CameraTriggerSourceEnum TriggerSource { get; set; }
        public CameraTriggerActivationEnum TriggerActivation { get; set; }
        public CameraTiggerSelectorEnum TriggerSelector { get; set; }
        public CameraTriggerModeEnum TriggerMode { get; set; }
        public int HardImageNum { get; set; }
        /// <summary>
        /// TriggerDelay goes through the float writer, so it is clamped to the device range before
        /// writing.
        /// </summary>
        public double TriggerDelay
        {
            get => _triggerDelay;
            set => TrySetFloatValue(ref _triggerDelay, "TriggerDelay", value);
        }

        /// <summary>
        /// 是否频闪拍图
        /// </summary>
        public bool IsStroboscopicPhoto { get; set; }

        /// <summary>
        /// 设置输出引脚
        /// </summary>
        public string StroboscopicOutput { get; set; }

        /// <summary>
        /// 连续拍照时的拍照频率
        /// </summary>
        public double AcquisitionFrequency { get; set; }

        /// <summary>
        /// 连续拍照
        /// </summary>
        public CameraAcquisitionModeEnum AcquisitionMode { get; set; }

        public CameraScanTypeEnum ScanType
        {
            get => _scanType;
        }

        /// <summary>
        /// Means the device objects were created; set by Open or Connect after CreateNewObjects
        /// succeeds and cleared by DisConnect and OnCloseCamera.
        /// </summary>
        public bool IsOpen => _isDeviceCreated;

        /// <summary>
        /// No separate link state is kept; a lost link is handled by the heartbeat, which
        /// disconnects and so clears this as well.
        /// </summary>
        public bool IsConnected => IsOpen;

        public bool IsGrabbing { get; private set; }

        public CameraFeatures Features { get; }

        public IVPCameraInfo CameraInfo { get; set; }

        public bool IsColor
        {
            get
            {
                // Decided from the pixel format name alone: the lower-cased string is searched for
                // color, yuv, rg or bayer. Example: BayerRG8 gives true, Mono8 false, and a null
                // format gives false.
                var format = _pixelFormat?.ToLower();
                return format?.Contains("color") == true ||
                       format?.Contains("yuv") == true ||
                       format?.Contains("rg") == true ||
                       format?.Contains("bayer") == true;
            }
        }

        public string LineSelector { get; set; }
        public string LineMode { get; set; }
        public string LineSource { get; set; }

        public IVpCameraSoftTriggerManager SoftTriggerManager => _softTriggerManager;
        #endregion
        #region Action
        /// <summary>
        /// The as cast yields null when info is not a DalsaCameraInfo, and CameraInfo then becomes
        /// null.
        /// </summary>
        public void UpdateCameraInfo(IVPCameraInfo info)
        {
            CameraInfo = info as DalsaCameraInfo;
        }

        /// <summary>
        /// Ties acquisition to the service state: any status other than Running freezes the
        /// transfer and clears IsGrabbing, while Running starts continuous grab and sets it. Before
        /// CreateNewObjects m_Xfer is null and only the flag changes.
        /// </summary>
        private void ZalnovioStatusChanged(object sender, EventArgs e)
        {
            if (_zalnovioService.Status != RunningStatus.Running)
            {
                //非Running状态停止抓取
                m_Xfer?.Freeze();
                IsGrabbing = false;
            }
            else
            {
                //当Vps为running状态允许开始抓取
                m_Xfer?.Grab();
                IsGrabbing = true;
            }
        }

        /// <summary>
        /// Raised by the heartbeat after DisConnect, so handlers run on the timer's thread-pool
        /// thread.
        /// </summary>
        protected virtual void OnConnectionLost()
        {
            ConnectionLost?.Invoke(this, EventArgs.Empty);
        }
        /**
         * @brief 	断开连接设备（先关闭设备再销毁句柄）
         */
        public void Close()
        {
            // Close and Destroy both tear down through OnCloseCamera.
            OnCloseCamera(_device);
        }

        public void Connect()
        {
            // On the first connect, parameters are written and read back only if the objects were
            // created. _isDeviceCreated is set only when creation worked.
            bool loadParam = true;
            if (!_isDeviceCreated)
            {
                loadParam = CreateNewObjects();
                _isDeviceCreated = loadParam;
            }
            if (loadParam)
            {
                // 1. 配置参数
                SetParameterToDevice();

                // 2. 参数回读
                LoadParamFromCamera(_device);

                // This second read picks up trigger source, burst count and encoder settings,
                // which LoadParamFromCamera does not read.
                LoadParamFromCameraWhenFormatChanged();

                // The heartbeat starts only on a successful connect; the immediate check sets
                // _lastHealthTime so the first tick does not measure from the MinValue start time.
                _timer.Change(DalsaCameraHelper.DALSAHeartBeatInterval, DalsaCameraHelper.DALSAHeartBeatInterval);
                CheckCameraLinkState();
                // Burst stitching needs the block in place before the first frame arrives; it is
                // sized here from the values just read back.
                if (_dalsaEnumTriggerSelector == DalsaEnum.DalsaEnumTriggerSelector.FrameBurstStart && _dalsaEnumTriggerMode == DalsaEnum.DalsaEnumTriggerMode.On && _dalsaFrameCount > 1)//组帧
                {
                    // 释放内存，如果之前有分配的话
                    if (_finalImagePtr != IntPtr.Zero)
                    {
                        Marshal.FreeHGlobal(_finalImagePtr);
                        _finalImagePtr = IntPtr.Zero;
                    }
                    _frameIndex = 0;
                    _finalImagePtr = Marshal.AllocHGlobal(_dalsaFrameCount * _width * _height);
                }
            }
        }

        public void Destroy()
        {
            OnCloseCamera(_device);
        }

        public void DisableStroboscopic()
        {
        }

        /// <summary>
        /// Full teardown: stop the heartbeat, destroy then dispose the SDK objects, mark the device
        /// closed, reset the burst position and free the stitch block. It can run again after a
        /// teardown because each step checks for null or zero first.
        /// </summary>
        public void DisConnect()
        {
            // Stopping the timer first keeps a heartbeat tick from running during the teardown.
            _timer?.Change(Timeout.Infinite, Timeout.Infinite);
            DestroyObjects();
            DisposeObjects();
            _isDeviceCreated = false;
            _frameIndex = 0;
            if (_finalImagePtr != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(_finalImagePtr);
                _finalImagePtr = IntPtr.Zero;
            }
        }

        /// <summary>
        /// 设置需要写给设备的相机变量值
        /// </summary>
        private void SetParameterToDevice()
        {

            //先读取当下行选择器下触发模式
            GetTiggerModeForTriggerSelector();
            // The cached selector and mode are written after the per-selector scan because that
            // scan leaves the device selector at FrameBurstStart.
            TrySetEnumValue("TriggerSelector", _dalsaEnumTriggerSelector.ToString());
            TrySetEnumValue("TriggerMode", _dalsaEnumTriggerMode.ToString());

            // Reading back right after the writes replaces the cached selector and mode with what
            // the device reports.
            LoadParamFromCameraWhenFormatChanged();

            // ImageTimeout goes through the float writer, so _dalsaImageTimeout, 60 unless
            // changed, is clamped to the device range; LineSelector is written last from its
            // cached value.
            TrySetFloatValue("ImageTimeout", _dalsaImageTimeout);
            TrySetEnumValue("LineSelector", _dalsaLineSelector.ToString());
        }
        /// <summary>
        /// 启用频闪输出（不支持）
        /// </summary>
        /// <param name="lineSelector"></param>
        public bool EnableStroboscopic(string lineSelector)
        {
            return false;
        }

        public void ExecuteSoftwareTrigger()
        {
        }

        public double GetLineDebouncerTime(string lineSelector)
        {
            return 0;
        }


        /// <summary>
        /// 抓图(由软触发控制，此方法没有作用)
        /// </summary>
        /// <returns>运行状态</returns>
        private IImageData RetrieveImage(int timeout)
        {
            return null;
        }

        /// <summary>
        /// Public entry for one image; blocks for up to timeout milliseconds, the value passed to
        /// WaitOne.
        /// </summary>
        public IImageData GrabImage(int timeout)
        {
            return OnGrabImage(timeout);
        }

        /// <summary>
        /// Starts the transfer, fires the soft trigger and waits for the transfer callback to
        /// signal. Returns an ImageDataImpl built from an error text when no signal arrives in time
        /// or when the callback left no bitmap.
        /// </summary>
        private IImageData OnGrabImage(int timeout)
        {
            lock (_bufferlock)
            {
                // With trigger mode On the transfer runs continuously and frames follow the
                // trigger; otherwise a running grab is frozen and a single Snap is armed.
                if (_dalsaEnumTriggerMode == DalsaEnum.DalsaEnumTriggerMode.On)//将下缓冲区中msg传入上缓冲区中
                {
                    IsGrabbing = m_Xfer.Grab();
                }
                else
                {
                     // 先停止采集
                    if (IsGrabbing)
                    {
                        // Freezing first ends continuous grab so Snap can arm a single frame.
                        m_Xfer.Freeze();
                        IsGrabbing = false;
                    }
                    // 单帧采集
                    m_Xfer.Snap();
                }

                // The soft trigger manager is enabled and triggered with this device in both
                // trigger modes.
                _softTriggerManager.Enable();
                // The event is reset right before the trigger so a signal left by an earlier frame
                // cannot end this wait.
                _snapImageWaitEvent.Reset();
                _softTriggerManager.SoftTrigger(this);
                if (!_snapImageWaitEvent.WaitOne(timeout))
                {
                    return new ImageDataImpl("SnapImageTimeOut");
                }
                // The bitmap is taken and the slot cleared so the next grab cannot return the same
                // image.
                var resultBmp = _snapBitmap;
                _snapBitmap = null;
                if (resultBmp == null)
                {
                    return new ImageDataImpl("SnapImageFailed");
                }
                return BitmapToImageData(resultBmp);
            }
        }

        /// <summary>
        /// Starts continuous grab when not already grabbing, then fires the soft trigger and waits
        /// for the first frame the same way as OnGrabImage.
        /// </summary>
        private IImageData OnGrabingImage(int timeout)
        {
            lock (_bufferlock)
            {
               // 如果已经处于采集状态，直接等待当前的采集回调
                if (IsGrabbing)
                {
                    return RetrieveImage(timeout);
                }

                else
                {
                    // 开始连续采集，并等待第一帧
                    m_Xfer.Grab();
                }
                // 设置软件触发（如果使用软触发模式）
                _softTriggerManager.Enable();
                _snapImageWaitEvent.Reset();
                _softTriggerManager.SoftTrigger(this);
                // 等待第一帧图像采集完成
                if (!_snapImageWaitEvent.WaitOne(timeout))
                {
                    return new ImageDataImpl("SnapImageTimeOut");
                }
                var resultBmp = _snapBitmap;
                _snapBitmap = null;

                if (resultBmp == null)
                {
                    return new ImageDataImpl("SnapImageFailed");
                }
                 return BitmapToImageData(resultBmp);
            }
        }


        /// <summary>
        /// Wraps the bitmap with its own width and height as an ImageType.Bitmap image;
        /// ImageArrived handlers and grab callers both receive images built here.
        /// </summary>
        private IImageData BitmapToImageData(Bitmap dalsabmp)
        {
            ImageDataImpl result = new ImageDataImpl(dalsabmp, dalsabmp.Width, dalsabmp.Height, ImageType.Bitmap);
            return result;
        }
      

        /**
         * @brief 查找相机，创建句柄等一系列操作
         */
        public void Open()
        {
            // Creates the SDK objects, writes the cached trigger settings, reads parameters back
            // and prepares the burst block. Unlike Connect it does not start the heartbeat timer,
            // and a failed creation leaves IsOpen false while the burst check below still runs on
            // the cached values.
            if (DALMELIO.Core.Log.InstanceLogBase.IsDebugEnable)
                RunningLog.WriteDebug(VPModule.Camera, "Dalsa", $"Camera open start SN={CameraInfo.SN}, Index={CameraInfo.Index}");

            // SapManagerBase.DisplayStatusMode is static, so this setting applies to the whole
            // process, not just this camera.
            SapManagerBase.DisplayStatusMode = SapManagerBase.StatusMode.Log;//设置Dalsa错误信息输出方式


            if (CreateNewObjects())
            {
                _isDeviceCreated = true;
                SetParameterToDevice();
                LoadParamFromCamera(_device);
            }

            // The stitch block is prepared here as well, since Open does not go through Connect.
            if (_dalsaEnumTriggerSelector == DalsaEnum.DalsaEnumTriggerSelector.FrameBurstStart && _dalsaEnumTriggerMode == DalsaEnum.DalsaEnumTriggerMode.On && _dalsaFrameCount > 1)//组帧
            {
                _frameIndex = 0;
                // 释放内存，如果之前有分配的话
                if (_finalImagePtr != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(_finalImagePtr);
                    _finalImagePtr = IntPtr.Zero;
                }
                _finalImagePtr = Marshal.AllocHGlobal(_dalsaFrameCount * _width * _height);
            }

            if (DALMELIO.Core.Log.InstanceLogBase.IsDebugEnable)
                RunningLog.WriteDebug(VPModule.Camera, "Dalsa", $"Camera open done SN={CameraInfo.SN}, Index={CameraInfo.Index}");
        }

        public void StartGrabbing()
        {
            if (DALMELIO.Core.Log.InstanceLogBase.IsDebugEnable)
                RunningLog.WriteDebug(VPModule.Camera, "Dalsa", $"Start grabbing image.");

            IsGrabbing = true;
            lock (_snaplock)
            {
                if (IsGrabbing) return;
                if (!IsOpen) return;
                if (!IsConnected) return;
                while (IsGrabbing)
                {
                    // 持续采集图像，直到抓取停止
                    OnGrabImage(5000);
                }
            }
        }

        /// <summary>
        /// Freezes the transfer and clears IsGrabbing; m_Xfer must exist, so this follows a
        /// successful Open or Connect.
        /// </summary>
        public void StopGrabbing()
        {
            if (DALMELIO.Core.Log.InstanceLogBase.IsDebugEnable)
                RunningLog.WriteDebug(VPModule.Camera, "Dalsa", $"Stop grabbing image.");

            m_Xfer.Freeze();
            IsGrabbing = false;
        }
        #endregion
        #region Dalsa Enums
        /// <summary>
        /// Writes the selector inside the HoldTriggerMode scope and then reloads, so the cached
        /// selector, the mode under it and the matching per-selector field all end up as the device
        /// reports them.
        /// </summary>
        public DalsaEnum.DalsaEnumTriggerSelector DalsaTriggerSelector
        {
            get => _dalsaEnumTriggerSelector;
            set
            {
                using (VPCameraDeviceHelper.HoldTriggerMode(this, CameraTriggerModeEnum.Software))
                {
                    _dalsaEnumTriggerSelector = value;
                    TrySetEnumValue("TriggerSelector", _dalsaEnumTriggerSelector.ToString());
                    LoadParamFromCameraWhenFormatChanged();
                }
            }
        }

        /// <summary>
        /// Same pattern for TriggerMode under the current selector; switching to On also makes the
        /// reload read source, burst count and encoder settings.
        /// </summary>
        public DalsaEnum.DalsaEnumTriggerMode DalsaTriggerMode
        {
            get => _dalsaEnumTriggerMode;
            set
            {
                using (VPCameraDeviceHelper.HoldTriggerMode(this, CameraTriggerModeEnum.Software))
                {
                    _dalsaEnumTriggerMode = value;
                    TrySetEnumValue("TriggerMode", _dalsaEnumTriggerMode.ToString());
                    LoadParamFromCameraWhenFormatChanged();
                }
            }
        }

        /// <summary>
        /// Writes TriggerSource under the current selector and reloads; the reload reads the source
        /// back only while the mode is On.
        /// </summary>
        public DalsaEnum.DalsaEnumTriggerSource DalsaTriggerSource
        {
            get => _dalsaEnumTriggerSource;
            set
            {
                using (VPCameraDeviceHelper.HoldTriggerMode(this, CameraTriggerModeEnum.Software))
                {
                    _dalsaEnumTriggerSource = value;
                    TrySetEnumValue("TriggerSource", _dalsaEnumTriggerSource.ToString());
                    LoadParamFromCameraWhenFormatChanged();
                }
            }
        }

        /// <summary>
        /// Encoder settings are written without a reload, so each cached field keeps the assigned
        /// value.
        /// </summary>
        public DalsaEnum.DalsaEnumEncoderInputA DalsaEncoderInputA
        {
            get => _dalsaEnumEncoderInputA;
            set
            {
                using (VPCameraDeviceHelper.HoldTriggerMode(this, CameraTriggerModeEnum.Software))
                {
                    _dalsaEnumEncoderInputA = value;
                    TrySetEnumValue("rotaryEncoderInputASource", _dalsaEnumEncoderInputA.ToString());
                }
            }
        }

        public DalsaEnum.DalsaEnumEncoderInputB DalsaEncoderInputB
        {
            get => _dalsaEnumEncoderInputB;
            set
            {
                using (VPCameraDeviceHelper.HoldTriggerMode(this, CameraTriggerModeEnum.Software))
                {
                    _dalsaEnumEncoderInputB = value;
                    TrySetEnumValue("rotaryEncoderInputBSource", _dalsaEnumEncoderInputB.ToString());
                }
            }
        }
        public DalsaEnum.DalsaEnumEncoderSourceActivation DalsaEncoderSourceActivation
        {
            get => _dalsaEnumEncoderSourceActivation;
            set
            {
                using (VPCameraDeviceHelper.HoldTriggerMode(this, CameraTriggerModeEnum.Software))
                {
                    _dalsaEnumEncoderSourceActivation = value;
                    TrySetEnumValue("rotaryEncoderSrcActivation", _dalsaEnumEncoderSourceActivation.ToString());
                }
            }
        }

        /// <summary>
        /// Writes triggerFrameCount, reads it back into both the field and the feature range, and
        /// reallocates the stitch block, which also restarts any burst in progress at frame 0.
        /// </summary>
        public Int32 DalsaFrameCount
        {
            get => _dalsaFrameCount;
            set
            {
                using (VPCameraDeviceHelper.HoldTriggerMode(this, CameraTriggerModeEnum.Software))
                {

                    TrySetIntValue(ref _dalsaFrameCount, "triggerFrameCount", value);
                    LoadIntFeature(_device, "triggerFrameCount", Features.triggerFrameCount, out _dalsaFrameCount);

                    if (_dalsaEnumTriggerSelector == DalsaEnum.DalsaEnumTriggerSelector.FrameBurstStart && _dalsaEnumTriggerMode == DalsaEnum.DalsaEnumTriggerMode.On && _dalsaFrameCount > 1)//组帧
                    {
                        // 释放内存，如果之前有分配的话
                        if (_finalImagePtr != IntPtr.Zero)
                        {
                            Marshal.FreeHGlobal(_finalImagePtr);
                            _finalImagePtr = IntPtr.Zero;
                        }
                        _frameIndex = 0;
                        _finalImagePtr = Marshal.AllocHGlobal(_dalsaFrameCount * _width * _height);
                    }
                }
            }
        }

        /// <summary>
        /// Writes the cached line selector; SetParameterToDevice also rewrites LineSelector from
        /// this field on every Open and Connect.
        /// </summary>
        public DalsaEnum.DalsaEnumLineSelector DalsaLineSelector
        {
            get => _dalsaLineSelector;
            set
            {
                using (VPCameraDeviceHelper.HoldTriggerMode(this,CameraTriggerModeEnum.Software))
                {
                    _dalsaLineSelector = value;
                    TrySetEnumValue("LineSelector", _dalsaLineSelector.ToString());
                }
            }

        }

        /// <summary>
        /// Write then read back the debounce period so the field and its range follow the device.
        /// </summary>
        public Int32 DalsaLineDebouncingPeriod
        {
            get => _dalsaLineDebouncingPeriod;
            set
            {
                using (VPCameraDeviceHelper.HoldTriggerMode(this, CameraTriggerModeEnum.Software))
                {
                    TrySetIntValue(ref _dalsaLineDebouncingPeriod, "lineDebouncingPeriod", value);
                    LoadIntFeature(_device, "lineDebouncingPeriod", Features.lineDebouncingPeriod, out _dalsaLineDebouncingPeriod);
                }
            }
        }

        /// <summary>
        /// ImageTimeout is written through the float writer, with the same clamp and refusal
        /// handling as the other float settings.
        /// </summary>
        public double DalsaImageTimeout
        {
            get => _dalsaImageTimeout;
            set
            {
                using (VPCameraDeviceHelper.HoldTriggerMode(this, CameraTriggerModeEnum.Software))
                {
                    TrySetFloatValue(ref _dalsaImageTimeout, "ImageTimeout", value);
                }
            }
        }
        #endregion
        #region DALSA dispose resource
        /// <summary>
        /// 销毁类DisposeObjects
        /// Nodes句柄销毁DestroyObjects
        /// 句柄销毁后resource资源释放
        /// </summary>
        private void DisposeObjects()
        {
            // Free SapBuffer and SapAcqDeviceToBuf 
            DisposeBuffers();
            // Runs after DestroyObjects: buffers and transfer go first, then the device they were
            // built on.
            if (_device != null)
            {
                _device.Dispose();
                _device = null;
            }
        }

        /// <summary>
        /// The transfer is disposed before the buffers it moves frames into; each reference is
        /// cleared so later checks see null.
        /// </summary>
        private void DisposeBuffers()
        {
            if (m_Xfer != null)
            {
                m_Xfer.Dispose();
                m_Xfer = null;
            }
            if (m_Buffers != null)
            {
                m_Buffers.Dispose();
                m_Buffers = null;
            }
        }

        /// <summary>
        /// Releases the SDK-side resources in dependency order, transfer and buffers before the
        /// device, and only for objects whose Initialized is true, so it can run on partly created
        /// sets.
        /// </summary>
        private void DestroyObjects()
        {
            // Destroy all the SapManagerBase object
            DestroyBuffers();

            if (_device != null && _device.Initialized)
            {
                _device.Destroy();
            }
        }

        private void DestroyBuffers()
        {
            if (m_Xfer != null && m_Xfer.Initialized)
            {
                m_Xfer.Destroy();
            }
            if (m_Buffers != null && m_Buffers.Initialized)
            {
                m_Buffers.Destroy();
            }
        }
        #endregion
        /// <summary>
        /// Builds the device, buffers and transfer for the server matching CameraInfo.SN. Existing
        /// objects are torn down only once a match is found; every later failure tears down
        /// whatever was made and returns false, leaving _device null.
        /// </summary>
        public bool CreateNewObjects()
        {
            string serverName;
            int nIndex;
            if (GetCameraInfo(out serverName, out nIndex))
            {
                // Destroy and Dispose the old objects, if there are any
                DestroyObjects();
                DisposeObjects();
            }
            else
                return false;

            // Stored for the heartbeat before creation, so it already names the new server even if
            // creation then fails.
            _cameraIndex = nIndex;

            // Create new location
            _ServerLocation = new SapLocation(serverName, 0);
            DALMELIO.Models.Base.Specific.Log.RunningLog.WriteInfo(VPModule.Camera, "Dalsa", $"Dalsa camera Sn={serverName}.");

            // Create acquisition object
            _device = new SapAcqDevice(_ServerLocation, false);//将server和acq绑定。
            if (_device == null)
                return false;

            // Create opens the device; on failure the half-made object is destroyed and disposed.
            if (!_device.Create())
            {
                DestroyObjects();
                DisposeObjects();
                return false;
            }

            // Create buffer object
            if (SapBuffer.IsBufferTypeSupported(_ServerLocation, SapBuffer.MemoryType.ScatterGather))
            {
                // Scatter-gather memory is used when the server supports it, physical
                // scatter-gather otherwise.
                m_Buffers = new SapBufferWithTrash(2, _device, SapBuffer.MemoryType.ScatterGather);
            }
            else
            {
                m_Buffers = new SapBufferWithTrash(2, _device, SapBuffer.MemoryType.ScatterGatherPhysical);
            }

            // A buffer creation failure tears down the device too, not just the buffers.
            if (!m_Buffers.Create())
            {
                DestroyObjects();
                DisposeObjects();
                return false;
            }
            
            // Create acquisition object
            m_Xfer = new SapAcqDeviceToBuf(_device, m_Buffers);
            // The handler is attached before Create, and the context points back at this device.
            m_Xfer.XferNotify += new SapXferNotifyHandler(this.m_Xfer_XferNotify);
            m_Xfer.XferNotifyContext = this;
            // End-of-frame events drive the callback; the cycle mode is read back after being set,
            // and creation fails if the SDK kept another mode.
            m_Xfer.Pairs[0].EventType = SapXferPair.XferEventType.EndOfFrame;
            m_Xfer.Pairs[0].Cycle = SapXferPair.CycleMode.SynchronousWithTrash;//先进先出（同步模式）
            if (m_Xfer.Pairs[0].Cycle != SapXferPair.CycleMode.SynchronousWithTrash)
            {
                DestroyObjects();
                DisposeObjects();
                return false;
            }
            if (!m_Xfer.Create())
            {
                DestroyObjects();
                DisposeObjects();
                return false;
            }
            return true;
        }
        /// <summary>
        /// Recreates only the buffers and transfer on the existing device, with the same settings
        /// as CreateNewObjects; a failure here tears down the device as well and returns false.
        /// </summary>
        public bool RefreshBuffers()
        {
            if (DALMELIO.Core.Log.InstanceLogBase.IsDebugEnable)
                RunningLog.WriteDebug(VPModule.Camera, "Dalsa", $"Refresh buffers.");

            if (_device != null)//当图像宽高变化时需要重新更新Sapbuffer
            {
                // Destroy and Dispose the old objects, if there are any
                DestroyBuffers();
                DisposeBuffers();
            }
            // Create buffer object
            if (SapBuffer.IsBufferTypeSupported(_ServerLocation, SapBuffer.MemoryType.ScatterGather))
            {
                m_Buffers = new SapBufferWithTrash(2, _device, SapBuffer.MemoryType.ScatterGather);
            }
            else
            {
                m_Buffers = new SapBufferWithTrash(2, _device, SapBuffer.MemoryType.ScatterGatherPhysical);
            }

            if (!m_Buffers.Create())
            {
                DestroyObjects();
                DisposeObjects();
                return false;
            }

            // Create acquisition object
            m_Xfer = new SapAcqDeviceToBuf(_device, m_Buffers);
            m_Xfer.XferNotify += new SapXferNotifyHandler(this.m_Xfer_XferNotify);
            m_Xfer.XferNotifyContext = this;
            m_Xfer.Pairs[0].EventType = SapXferPair.XferEventType.EndOfFrame;
            m_Xfer.Pairs[0].Cycle = SapXferPair.CycleMode.SynchronousWithTrash;//先进先出（同步模式）
            if (m_Xfer.Pairs[0].Cycle != SapXferPair.CycleMode.SynchronousWithTrash)
            {
                DestroyObjects();
                DisposeObjects();
                return false;
            }

            if (!m_Xfer.Create())
            {
                DestroyObjects();
                DisposeObjects();
                return false;
            }
            return true;
        }

        //获取相机按照SN号获取名字和index
        public bool GetCameraInfo(out string sCameraName, out int nIndex)
        {
            // Finds the server whose serial equals the part of CameraInfo.SN after '#'. Only
            // servers with at least one acquisition device resource that are accessible are
            // compared, every server is visited, and the last match wins. Example: SN TypeName#S1
            // compares each server's serial with S1.
            sCameraName = "";
            nIndex = 0;
            int cameraCount = SapManager.GetServerCount();//初始化返回相机数目
            string sn = CameraInfo.SN;

            //相机名字形为:"Nano-M2590#SNxxxxxxxx-xxxxx"
            string[] camNames = CameraInfo.SN.Split('#');
            string camSN = "";
            if (camNames.Count() == 2)
            {
                var camTypeName = camNames[0];
                camSN = camNames[1];
            }

            bool bFound = false;
            // point to all installed cameras
            // if "SN00010-xxxx" found, set nIndex to the camera number
            string strServerName = "";
            string strSrialNumberName = "";
            for (int n = 0; n < cameraCount; n++)
            {
                // excludeXtium PCI_0 and analog acquisition devices
                // a Genie camera
                if (SapManager.GetResourceCount(n, SapManager.ResourceType.AcqDevice) != 0 &&
                    SapManager.IsServerAccessible(n))
                {
                    strServerName = SapManager.GetServerName(n);//相机名字
                    strSrialNumberName = SapManager.GetSerialNumber(n);//相机序列号 
                    RunningLog.WriteInfo(VPModule.Camera, "Dalsa", $"Sn={strServerName},SerialNumber={strSrialNumberName}, Index={nIndex}， CamearaSN={this.CameraInfo.SN}");

                    if (camSN == strSrialNumberName)
                    {
                        sCameraName = strServerName;
                        // The index is stored minus one; CheckCameraLinkState adds one back.
                        // Before a match nIndex is 0, which is what the log line above prints.
                        nIndex = n - 1;
                        bFound = true;
                        RunningLog.WriteInfo(VPModule.Camera, "Dalsa", $"Selected Sn={sCameraName},SerialNumber={strSrialNumberName}, Index={nIndex}， CamearaSN={this.CameraInfo.SN}");
                    }
                }
            }
            if (InstanceLogBase.IsInfoEnable)
            {
                RunningLog.WriteInfo(VPModule.Camera, "Dalsa", $"Sn={sCameraName}, Index={nIndex}");
            }
            // False leaves the name empty and the index 0, and CreateNewObjects then keeps any
            // existing objects.
            return bFound;
        }

        /// <summary>
        /// Windows RtlMoveMemory: copies count bytes from src to dest and tolerates overlap; used
        /// for the single-block copy of a stitched burst.
        /// </summary>
        [DllImport("Kernel32.dll", EntryPoint = "RtlMoveMemory", SetLastError = false, ExactSpelling = false)]
        public static extern void CopyMemory(IntPtr dest, IntPtr src, uint count);
        /// <summary>
        /// 相机事件处理中心
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="argsNotify"></param>
        private unsafe void m_Xfer_XferNotify(object sender, SapXferNotifyEventArgs argsNotify)
        {
            // Runs on the SDK callback thread for each end-of-frame event. Burst mode appends the
            // frame to _finalImagePtr and builds one tall image after the last frame; otherwise
            // the frame goes straight into a bitmap. Either way the bitmap is stored in
            // _snapBitmap and passed to ImageArrived.
            DateTime tt0 = DateTime.Now;
            bool burstPartial = false;

            // Any exception is swallowed so the SDK callback thread never sees it. The finally
            // block releases the waiter, even after a failure, but not after the earlier frames
            // of a burst.
            try
            {
                // Trash frames build no image, but this return still runs the finally block, so
                // the event is set and a waiting grab takes whatever _snapBitmap holds, with null
                // giving SnapImageFailed.
                if (argsNotify.Trash)
                {
                    return;
                }
                if (DALMELIO.Core.Log.InstanceLogBase.IsDebugEnable)
                    RunningLog.WriteDebug(VPModule.Camera, "Dalsa", $"m_Xfer_XferNotify image callback start.");

                IntPtr pAddress;
                // Address and size of the buffer that received this frame; the size is the device
                // frame size, not the rotated one.
                m_Buffers.GetAddress(out pAddress);//获取当前地址(寄存块)
                SapFormat f = m_Buffers.Format;// 获取数据格式
                int lHeight = m_Buffers.Height;
                int lWidth = m_Buffers.Width;
                // Bitmaps here are created as 8-bit indexed, and a channel count of 1 is passed to
                // the rotation for them.
                PixelFormat pxFormat = PixelFormat.Format8bppIndexed;
                bool isWHswith = false;

                // 90 and 270 degree rotations swap the output size: a 2048 by 1000 frame yields a
                // 1000 by 2048 bitmap.
                bool isSwitchWH = (_transform == CameraTransformEnum.Rotate90 ||
                                   _transform == CameraTransformEnum.Rotate270);

                //加载FrameBurstStart触发模式
                if (_dalsaEnumTriggerSelector == DalsaEnum.DalsaEnumTriggerSelector.FrameBurstStart && _dalsaEnumTriggerMode == DalsaEnum.DalsaEnumTriggerMode.On && _dalsaFrameCount > 1)//组帧
                {
                    // Marks the burst path so the single-frame block below is skipped for every
                    // burst frame, not only the last.
                    isWHswith = true;
                    // One frame's bytes including row padding: pitch 2048 and height 1000 give
                    // 2,048,000 bytes, and frame k is copied to offset k times that.
                    int imgSize = m_Buffers.Pitch * m_Buffers.Height;
                    // 1. 拷贝数据
                    if (_finalImagePtr == IntPtr.Zero || _frameIndex == 0)
                    {
                        // At the start of each burst the block is sized again from the buffer
                        // pitch, since the setters and Open size it as frame count * width *
                        // height, which is too small when pitch exceeds width.
                        if (_finalImagePtr != IntPtr.Zero)
                        {
                            Marshal.FreeHGlobal(_finalImagePtr);
                        }
                        _finalImagePtr = Marshal.AllocHGlobal(imgSize * _dalsaFrameCount);
                    }
                    Buffer.MemoryCopy(((IntPtr)pAddress).ToPointer(), (byte*)_finalImagePtr.ToPointer() + imgSize * _frameIndex,
                    imgSize, imgSize);

                    _frameIndex++;
                    // Frames before the last leave burstPartial true, so the finally block does
                    // not set the wait event.
                    burstPartial = _frameIndex < _dalsaFrameCount;
                    // The image is emitted only when the last frame of the burst arrives. Earlier
                    // frames just fill the block and leave the wait event unset.
                    if (_frameIndex == _dalsaFrameCount)
                    {

                        // The stitched image is frame height times count rows tall: 3 frames of
                        // 1000 rows give 3000 rows, read with the buffer pitch as row stride.
                        Bitmap bitmap = null;
                        //高度*组帧数目,高度变化
                        lHeight *= _dalsaFrameCount;
                        // Resetting before the bitmap is built means the next frame starts a new
                        // burst and reallocates the block.
                        _frameIndex = 0;

                        if (_transform != CameraTransformEnum.None &&
                            (pxFormat == PixelFormat.Format8bppIndexed ||
                             pxFormat == PixelFormat.Format24bppRgb)
                            )
                        {
                            // Rotation reads the whole stitched block as one image of lWidth by
                            // lHeight and writes it into the locked bitmap using the bitmap
                            // stride.
                            bitmap = GetBitmap(lWidth, lHeight, pxFormat, isSwitchWH);
                            var bmpBits = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height),
                                ImageLockMode.ReadWrite, bitmap.PixelFormat);
                            var channel = bitmap.PixelFormat == PixelFormat.Format8bppIndexed ? 1 : 3;
                            var dt = CpuClock.Current;

                            // The transform value minus one is cast to the rotation type, so
                            // CameraTransformEnum.None must stay at ordinal 0 and the rotations
                            // must follow in the same order as DalreNo_Enum_RotationType.
                            DALRENOHelper.ImageRotationFunction((byte*)_finalImagePtr.ToPointer(), lWidth, lHeight, m_Buffers.Pitch, channel,
                                (DalreNo_Enum_RotationType)((int)_transform - 1), bmpBits.Stride, (byte*)bmpBits.Scan0.ToPointer());

                            if (InstanceLogBase.IsDebugEnable)
                                RunningLog.WriteInfo(VPModule.Camera, "Dalsa",
                                    $"Sn={this.CameraInfo.SN} DoTransform TimeUsed={(CpuClock.Current - dt) * 1000} ms.");
                            bitmap.UnlockBits(bmpBits);
                        }
                        else
                        {
                            //获取bitmap指针4 byte対齐
                            bitmap = bitmap = GetBitmap(lWidth, lHeight, pxFormat, false);
                            //获取bitmap锁定Bits;
                            var bmpBits = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height),
                                ImageLockMode.ReadWrite, bitmap.PixelFormat);
                            // Equal stride and pitch allow one copy of the whole block: stride
                            // 2048 and 3000 rows copy 6,144,000 bytes.
                            int copyLength = bmpBits.Stride * bmpBits.Height;
                            if (bmpBits.Stride == m_Buffers.Pitch)
                            {
                                CopyMemory(bmpBits.Scan0, _finalImagePtr, (uint)copyLength);
                            }
                            else
                            {
                                // Otherwise each row copies the shorter of pitch and stride, so
                                // neither the source row nor the padded bitmap row is overrun.
                                var dataLength = Math.Min(m_Buffers.Pitch, bmpBits.Stride);
                                for (int i = 0; i < bmpBits.Height; i++)
                                {
                                    Buffer.MemoryCopy(
                                        (void*)(_finalImagePtr + i * m_Buffers.Pitch),//源地址
                                        (void*)(bmpBits.Scan0 + i * bmpBits.Stride),//目标地址
                                        dataLength, dataLength);
                                }
                            }
                            bitmap.UnlockBits(bmpBits);
                        }

                        if (bitmap != null)
                        {
                            // The same bitmap object goes to _snapBitmap and, wrapped, to
                            // ImageArrived handlers.
                            _snapBitmap = bitmap;//赋值相机全局格式指针
                            IImageData img = BitmapToImageData(bitmap);
                            OnImageArrived(img);
                        }
                        else
                        {
                            _snapBitmap = null;
                        }
                    }
                }

                if (!isWHswith)
                {
                    Bitmap bitmap = null;
                    if (_transform != CameraTransformEnum.None &&
                        (pxFormat == PixelFormat.Format8bppIndexed ||
                         pxFormat == PixelFormat.Format24bppRgb))
                    {
                        // Single frame with a transform: rotate straight from the SDK buffer into
                        // the bitmap, with the size swapped for 90 and 270.
                        bitmap = GetBitmap(lWidth, lHeight, pxFormat, isSwitchWH);
                        var bmpBits = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height),
                            ImageLockMode.ReadWrite, bitmap.PixelFormat);
                        var channel = bitmap.PixelFormat == PixelFormat.Format8bppIndexed ? 1 : 3;
                        var dt = CpuClock.Current;
                        DALRENOHelper.ImageRotationFunction((byte*)pAddress.ToPointer(), lWidth, lHeight, m_Buffers.Pitch, channel,
                            (DalreNo_Enum_RotationType)((int)_transform - 1), bmpBits.Stride, (byte*)bmpBits.Scan0.ToPointer());//单帧直接单Buffer缓存
                        if (InstanceLogBase.IsDebugEnable)
                            RunningLog.WriteInfo(VPModule.Camera, "Dalsa",
                                $"Sn={this.CameraInfo.SN} DoTransform TimeUsed={(CpuClock.Current - dt) * 1000} ms.");
                        bitmap.UnlockBits(bmpBits);
                    }
                    else
                    {
                        bitmap = bitmap = GetBitmap(lWidth, lHeight, pxFormat, false);
                        var bmpBits = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height),
                            ImageLockMode.ReadWrite, bitmap.PixelFormat);
                        // The frame buffer is copied into the bitmap row by row, taking the
                        // shorter of the two row lengths.
                        var rowLength = Math.Min(m_Buffers.Pitch, bmpBits.Stride);
                        // Example: a 1001-pixel-wide 8-bit bitmap made with new Bitmap has its
                        // stride padded by GDI+ to 1004, so with a pitch of 1001 each row copies
                        // 1001 bytes.
                        for (int i = 0; i < bmpBits.Height; i++)
                        {
                            Buffer.MemoryCopy(
                                (void*)(pAddress + i * m_Buffers.Pitch),
                                (void*)(bmpBits.Scan0 + i * bmpBits.Stride),
                                rowLength, rowLength);
                        }
                        bitmap.UnlockBits(bmpBits);
                    }

                    if (bitmap != null)
                    {
                        _snapBitmap = bitmap;
                        IImageData img = BitmapToImageData(bitmap);
                        OnImageArrived(img);
                    }
                    else
                    {
                        _snapBitmap = null;
                    }
                }
            }
            catch
            {
                // Any exception ends the callback quietly; finally still runs, so a failure
                // outside a partial burst still sets the wait event.
                return;
            }
            finally
            {
                if (DALMELIO.Core.Log.InstanceLogBase.IsDebugEnable)
                {
                    DateTime tt3 = DateTime.Now;
                    RunningLog.WriteDebug(VPModule.Camera, "Dalsa", $"m_Xfer_XferNotify image callback done, timeused={(tt3 - tt0).TotalMilliseconds}..");
                }

                // This releases OnGrabImage and OnGrabingImage, which wait on this event after a
                // soft trigger. It is left unset for the earlier frames of a burst, so a grab
                // waits for the stitched image.
                if (!burstPartial)
                    _snapImageWaitEvent.Set();
            }
        }

        public void UnRegisterImageCallBack()
        {
        }

        /// <summary>
        /// 更新Dalsa相机帧数
        /// </summary>
        private void UpdateFrameRate()
        {
            // Picks the buffer frame rate when available, otherwise the live rate unless it is
            // stalled, otherwise 0, and stores it on the buffer set; statistics are read only when
            // UpdateFrameRateStatistics reports success.
            if (m_Xfer.UpdateFrameRateStatistics())
            {
                float frameRate = 0.0f;
                SapXferFrameRateInfo frameRates = m_Xfer.FrameRateStatistics;//帧率更新数据类型

                //如果有图像采集缓冲区
                if (frameRates.IsBufferFrameRateAvailable)
                {
                    frameRate = frameRates.BufferFrameRate;
                }
                else if (frameRates.IsLiveFrameRateAvailable && !frameRates.IsLiveFrameRateStalled)
                {
                    frameRate = frameRates.LiveFrameRate;
                }

                // Update buffer frame rate
                m_Buffers.FrameRate = frameRate;//抓取帧率写给buffer
            }
        }
        /// <summary>
        /// 判断Dalsa调用返回值
        /// </summary>
        /// <returns></returns>
        private static bool IsOK(bool dalsaRet)
        {
            // Passes the SDK's boolean result through unchanged.
            return dalsaRet;
        }
        /// <summary>
        /// 模板:ImageArrived事件
        /// </summary>
        /// <param name="image"></param>
        protected virtual void OnImageArrived(IImageData image)
        {
            // Called from the transfer callback thread, so handlers run there and any exception
            // they throw is swallowed by the callback's catch.
            ImageArrived?.Invoke(this, new ImageArrivedEventArgs(image));
        }

        /// <summary>
        /// 日志:错误执行操作
        /// </summary>
        /// <param name="operateMsg"></param>
        /// <param name="errorCode"></param>
        private void LogErrorMessage(string operateMsg, int errorCode = 1)
        {
            if (IsOK(true))
                return;
            if (InstanceLogBase.IsWarningEnable)
            {
                DALMELIO.Models.Base.Specific.Log.RunningLog.WriteWarning(VPModule.Camera, "DalsaCamera",
                    $"Sn={this.CameraInfo.SN} {operateMsg}.Error={GetErrorMessage(errorCode)}");
            }
        }
        /// <summary>
        /// Maps an error code to text through DalsaCameraHelper.
        /// </summary>
        private string GetErrorMessage(int errorCode)
        {
            return DalsaCameraHelper.GetErrorMessage(errorCode);
        }

        /// <summary>
        /// 关闭相机
        /// </summary>
        /// <param name="camera"></param>
        /// <returns></returns>
        private void OnCloseCamera(SapAcqDevice camera)
        {
            if (InstanceLogBase.IsDebugEnable)
            {
                DALMELIO.Models.Base.Specific.Log.RunningLog.WriteDebug(VPModule.Camera, "Dalsa", $"Close camera Sn={this.CameraInfo.SN}.");
            }

            // The field is cleared only after teardown, so DestroyObjects and DisposeObjects
            // release the device as well as the buffers.
            SapAcqDevice device = _device;
            // No device means nothing to close; otherwise the open flag is cleared first, so
            // IsOpen-guarded members stop touching the device while it is torn down.
            if (device == null)
            {
                return;
            }

            _isDeviceCreated = false;
            DestroyObjects();
            DisposeObjects();
            _device = null;
        }

        /// <summary>
        /// 设置个体变量值
        /// </summary>
        /// <param name="name">变量名</param>
        /// <param name="value">相机需求参数值</param>
        /// <returns></returns>
        private bool TrySetEnumValue(string name, string value)
        {
            // Writes an enum or string feature by name; warns and returns false when the device is
            // not open.
            if (!IsOpen)
            {
                if (InstanceLogBase.IsWarningEnable)
                {
                    DALMELIO.Models.Base.Specific.Log.RunningLog.WriteWarning(VPModule.Camera, "DalsaCamera",
                        $"Sn={this.CameraInfo.SN} TrySetEnumValue name='{name}' value='{value}' Failed. Since device is not opened");
                }
                return false;
            }
            _device.SetFeatureValue(name, value);
            if (!IsOK(true))
            {
                LogErrorMessage($"SetEnumValueByString Param='{name}' value='{value}'.");
                return false;
            }
            return true;
        }

        /// <summary>
        /// 设置枚举值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="oldValue">DalsaCameraDevice变量存储值（需要改写的值）</param>
        /// <param name="name"></param>
        /// <param name="newValue">需要修改的值</param>
        /// <param name="toStrFunc"></param>
        /// <param name="fromStrFunc"></param>
        /// <returns></returns>
        private bool TrySetEnumValue<T>(ref T oldValue, string name, T newValue, Func<T, string> toStrFunc, Func<string, T> fromStrFunc)
        {
            // Both the cached and the requested value are converted with toStrFunc; on success the
            // cached value is rebuilt with fromStrFunc from the string that was written.
            var oldStrValue = toStrFunc(oldValue); //改写值解析并转换为相机可读string类型
            var newStrValue = toStrFunc(newValue);//需求值解析并转换为相机可读string类型
            //向相机发送变量名+相机可读String，读回newvalue的解析并转换大驼峰string值
            if (TrySetEnumValue(ref oldStrValue, name, newStrValue))
            {
                oldValue = fromStrFunc(oldStrValue);//将相机可读string值解析为大驼峰值赋值给需要改写的值
                return true;
            }

            return false;
        }

        /// <summary>
        /// 设置枚举值【重载】
        /// </summary>
        /// <param name="oldValue">DalsaCameraDevice变量存储值（需要改写的值）</param>
        /// <param name="name"></param>
        /// <param name="value">相机可读的Dalsa Value String </param>
        /// <returns></returns>
        private bool TrySetEnumValue(ref string oldValue, string name, string value)
        {
            //向相机发送变量名+相机可读String
            if (TrySetEnumValue(name, value))
            {
                oldValue = value;//改写相机对应变量值
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns a bitmap of the given size and format, with width and height swapped when
        /// isWHswith is set. With the pool, 24-bit RGB maps to RGB and any other format to Gray;
        /// without it, a new Bitmap with pf is created.
        /// </summary>
        private Bitmap GetBitmap(int weight, int height, PixelFormat pf, bool isWHswith)
        {
            Bitmap bitmap = null;
            if (_useMemoryPool)
            {
                DALMELIO.Core.PixelFormat p = DALMELIO.Core.PixelFormat.Gray;
                if (pf == PixelFormat.Format24bppRgb)
                    p = DALMELIO.Core.PixelFormat.RGB;
                else if (pf == PixelFormat.Format8bppIndexed)
                    p = DALMELIO.Core.PixelFormat.Gray;

                // The rented item's Control is cast with as, so a Control of another type yields a
                // null bitmap.
                var ret = isWHswith ? BitmapPool.Rent(height, weight, p).Control as Bitmap : BitmapPool.Rent(weight, height, p).Control as Bitmap;
                bitmap = ret;
            }
            else
            {
                //获取bitmap
                bitmap = isWHswith ? new Bitmap(height, weight, pf) : new Bitmap(weight, height, pf);
            }
            return bitmap;
        }

    }
}
