/*
 * Wraps a VisionPro acquisition FIFO for one camera behind IVPCameraDevice. Open lists the
 * grabber's video formats. Connect then builds the FIFO for the chosen Format, records the
 * camera's GigE feature flags in _features and loads parameters, ranges and IO lines. Property
 * setters write through Try* helpers that check the connection and those flags, and they keep
 * cached fields that the getters return. Frames come either from GrabImage, which flushes and
 * acquires one image under a lock, or in hardware-trigger mode from the FIFO Complete event, which
 * raises ImageArrived; both paths can rotate the frame and copy it into a pooled image. A
 * heartbeat timer started by Connect probes the link and disconnects, raising ConnectionLost, once
 * no probe has succeeded within the heartbeat timeout.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using Cognex.VisionPro;
using DALMELIO.Algorithm.Wrapper.Tool;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Times;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Services.Zalnovio.Device.Camera;
using Timer = System.Threading.Timer;

namespace DALMELIO.CognexExt.Models.Devices.Camera
{
    /// <summary>
    /// 相机包装类
    /// </summary>
    public class CognexCameraDevice : IVPCameraDevice
    {
        #region 变量定义
        /// <summary>
        /// Lock taken around the FIFO flush in StartGrabbing and around the flush plus the
        /// AcquisitionMode change in StopGrabber. It is a separate object from _snaplock, whose
        /// name differs only in letter case, so the two must not be swapped when editing.
        /// </summary>
        private readonly object _snapLock = new object();
        /// <summary>
        /// The acquisition FIFO that Connect builds from the grabber and the chosen Format. It
        /// stays null until the first successful Connect. The exposure, contrast, brightness and
        /// ROI setters and every Try* helper reach the camera through it.
        /// </summary>
        internal ICogAcqFifo _device;
        /// <summary>
        /// Created unsignalled. It is set in the finally block of each Complete handler run, after
        /// any ImageArrived subscribers have returned, whether or not an image was produced.
        /// </summary>
        protected ManualResetEvent _snapImageWaitEvent = new ManualResetEvent(false);
        /// <summary>
        /// Feature table keyed by GigE feature name, holding the readable, writable and reserved
        /// flags that the camera reports. GetAvailableFeatures rebuilds it on each Connect. Every
        /// Load* and Try* helper looks a name up here first and treats an absent name as
        /// unsupported without touching the device.
        /// </summary>
        private Dictionary<string, FeatureItem> _features = new Dictionary<string, FeatureItem>();
        /// <summary>
        /// Owned by this device. StartGrabbing resets and disables it, and the SoftTriggerManager
        /// property exposes it.
        /// </summary>
        internal SoftTriggerManager _softTriggerManager;
        /// <summary>
        /// Serialises StartGrabbing, so the IsGrabbing check and the later IsGrabbing = true cannot
        /// interleave between two callers.
        /// </summary>
        private readonly object _snaplock = new object();
        /// <summary>
        /// Set by Open once the grabber's video formats are listed and cleared by Close.
        /// StartGrabbing and LoadAllParamFromCamera do nothing without it.
        /// </summary>
        private bool _isOpen;
        /// <summary>
        /// Set by Connect before features are read and cleared as the first step of DisConnect. The
        /// Try* helpers, the crop and AOI setters and the link check all give up when it is false.
        /// </summary>
        private bool _isConnected;
        /// <summary>
        /// Held for the whole of OnGrabImage, so only one flush, wait and acquire sequence runs on
        /// the FIFO at a time.
        /// </summary>
        private readonly object _bufferlock = new object();
        /// <summary>
        /// Holds the frame most recently delivered by the Complete handler, or null after
        /// CompleteAcquire returned nothing.
        /// </summary>
        private ICogImage _snapCogImage;
        /// <summary>
        /// Heartbeat timer. It is started by Connect with CognexHeartBeatInterval as both the due
        /// time and the period. It is stopped by DisConnect, or by a tick that finds the heartbeat
        /// has expired.
        /// </summary>
        private Timer _timer;
        private DALMELIO.Models.Base.Specific.Device.CameraScanTypeEnum _scanType;
        private CameraAcquisitionModeEnum _acquisitionMode;
        /// <summary>
        /// Video format name passed to CreateAcqFifo. It is set only through Format, and Connect
        /// returns at once while it is null or empty.
        /// </summary>
        private string _pixelFormat;

        /// <summary>
        /// Cached exposure in the public unit, which is the FIFO exposure multiplied by 1000. It is
        /// refreshed on load and after each write.
        /// </summary>
        private double _exposure;
        private double _gain;
        private double _gamma;
        private double _triggerDelay;
        private bool _isWhiteBalance;
        /// <summary>
        /// ROI cache filled by LoadCropFeature from the FIFO's ROI parameters. SetCropValue clamps
        /// each edit against these values, so they must be reloaded after any ROI write.
        /// </summary>
        private int _x;
        private int _y;
        private int _width;
        private int _height;

        /// <summary>
        /// Auto-function AOI cache filled by LoadAOIRegionFeature. SetAOIValue clamps against it
        /// the same way the crop setters clamp against the ROI cache.
        /// </summary>
        private int _autoAOIWidth;
        private int _autoAOIHeight;
        private int _autoAOIOffsetX;
        private int _autoAOIOffsetY;

        /// <summary>
        /// Stored only through the LineDebouncerTime property; nothing writes it to the camera.
        /// This matches LineDebouncerTime being marked unsupported on load.
        /// </summary>
        private double _lineDebouncerTime;
        private double _acquisitionFrequency;
        private double _autoTargetValue;

        private CameraTriggerActivationEnum _triggerActivation;

        private CameraTriggerSourceEnum _triggerSource;
        private CameraTiggerSelectorEnum _triggerSelector;

        private string _lineSelector;
        private string _lineSource;
        private string _lineMode;
        /// <summary>
        /// Per-line IO description keyed by line name. LoadIOInfos rebuilds it on every Connect,
        /// and the stroboscopic and debouncer methods read it.
        /// </summary>
        private readonly Dictionary<string, CameraIOInfo> _ioInfos = new Dictionary<string, CameraIOInfo>();
        /// <summary>
        /// Rotation applied to every acquired frame unless it is NoTransform. DoTransform also maps
        /// its integer value onto the rotation library's enum.
        /// </summary>
        private CameraTransformEnum _transform;

        #endregion
        #region 函数定义

        /// <summary>
        /// Chooses between copying each frame into a pooled image and handing out the FIFO's own
        /// image. The constructor overwrites this default from the application settings.
        /// </summary>
        private bool _useMemoryPool = true;
        /// <summary>
        /// Time of the last successful link check. Because it starts at DateTime.MinValue, the
        /// elapsed time in OnTimerCallBack is enormous at first, so the first tick disconnects
        /// unless the check run inside Connect has already succeeded.
        /// </summary>
        private DateTime _lastHealthTime = DateTime.MinValue;
        /// <summary>
        /// Static, so it is shared by every instance in the process. Connect adds the serial number
        /// only after the whole connection sequence has succeeded, and DisConnect removes it.
        /// </summary>
        private static List<string> _connectedSNList = new List<string>();

        /// <summary>
        /// Only stores the feature set and camera info and prepares the soft-trigger manager and a
        /// stopped timer. No device is opened here, so Open, Format and Connect must follow before
        /// any camera parameter can be read or written.
        /// </summary>
        internal CognexCameraDevice(CameraFeatures features, CognexCameraInfo info)
        {
            Features = features;
            Info = info;
            _softTriggerManager = new SoftTriggerManager();
            // Pooled frame copies are on unless the FactoryDebug/IsSnapCacheImage setting is
            // something other than "1".
            _useMemoryPool = ResourceManager.AppSettings("FactoryDebug", "IsSnapCacheImage", "1") == "1";
            // 创建计时器但不立即启动
            _timer = new Timer(OnTimerCallBack, null, Timeout.Infinite, Timeout.Infinite);
        }

        #region 仅影响外部
        /// <summary>
        /// 快门速度计算公式：快门的计算方式进行转换计算，因为快门速度（us）单位与Exposure单位（ms）不同，需要进行转换。
        /// </summary>
        public double Exposure 
        {
            // Returns the value cached at the last load or write. It does not query the FIFO, so
            // exposure changes made on the camera, for example by auto exposure, are not seen here
            // until the parameters are reloaded.
            get { return _exposure; }
            set
            {
                //快门速度
                if(_device?.OwnedExposureParams is not null)
                {
                    // The exposure is converted from µs to ms for the FIFO. The value is then read
                    // back, so _exposure reflects what the device accepted. Without an exposure
                    // parameter block the write is ignored.
                    _device.OwnedExposureParams.Exposure = value / 1000;
                    // Worked example: setting 5000 writes 5 to the FIFO. If the FIFO keeps 5, the
                    // cache becomes 5000. If the FIFO limits the value, the cache shows the
                    // limited value times 1000 instead of the request.
                    _exposure = _device.OwnedExposureParams.Exposure*1000;
                }
            }
        }
        /// <summary>
        /// 增益值，对应Contrast（0~1）
        /// </summary>
        public double Gain 
        {
            get { return _gain; }
            set
            {   //增益
                // Gain maps to the FIFO contrast on a 0–1 scale. The cached value is the one read
                // back after the write.
                if(_device?.OwnedContrastParams is not null)
                {
                    _device.OwnedContrastParams.Contrast = value;
                    // With no contrast parameter block, the assignment is dropped silently and
                    // _gain keeps its old value. A caller can only detect this by reading Gain
                    // back.
                    _gain = _device.OwnedContrastParams.Contrast;
                }
            } 
        }
        public double Gamma
        {
            get { return _gamma; }
            set
            {
                //伽玛
                if (_device?.OwnedBrightnessParams is not null)
                {
                    // Gamma maps to the FIFO brightness on a 0–1 scale.
                    _device.OwnedBrightnessParams.Brightness = value;
                    // As with Gain, the cache holds the read-back value, and a FIFO without a
                    // brightness block leaves _gamma untouched.
                    _gamma = _device.OwnedBrightnessParams.Brightness;
                }
            }
        }
        public double AutoTargetValue 
        {
            get { return _autoTargetValue; }
            set 
            { 
                // The target value is written as an int. The cache keeps the read-back value, or
                // the previous one if the write failed.
                var oldValue = (int)_autoTargetValue;
                // The int cast truncates the request, so 127.9 is sent as 127. TrySetIntValue
                // stores the read-back in the local copy, so the cache follows the device even
                // when the device adjusts the value. If the write is refused, the local copy, and
                // so the cache, keeps the old target.
                TrySetIntValue(ref oldValue, "AutoTargetValue", (int)value);
                _autoTargetValue = oldValue;
            }
        }
        public bool AutoAOIUsageWhiteBalance 
        {
            get { return _isWhiteBalance; }
            set 
            {
                // White-balance usage is stored on the device as the string "1" or "0".
                var oldValue = _isWhiteBalance ? "1" : "0";
                // The ref overload updates the local string only when the write is accepted, so a
                // refused write leaves the flag as it was.
                TrySetStringValue(ref oldValue, "AutoFunctionAOIUsageWhiteBalance", value?"1" : "0");
                _isWhiteBalance = oldValue == "1";
            }
        }
        public double LineDebouncerTime 
        {
            get { return _lineDebouncerTime; }
            // Only the field changes; no feature is written.
            set { _lineDebouncerTime = value; }
        }
        public int X 
        {
            get { return _x; }
            set
            {
                // The edit is ignored while disconnected. Otherwise the whole ROI is rewritten and
                // the cache reloaded from the FIFO, so X afterwards shows the clamped value the
                // camera holds, which may differ from the one assigned.
                SetCropValue(DeviceParameterEnum.CropX,value);
            }
        }
        public int Y 
        {
            get { return _y; }
            set
            {
                SetCropValue(DeviceParameterEnum.CropY,value);
            }
        }
        public int Width 
        {
            get { return _width; }
            set
            {
                // Width is held between 1 and WidthMax minus the current X. For example, with
                // WidthMax 2448 and X 400, assigning 3000 stores 2048 and assigning 0 stores 1.
                SetCropValue(DeviceParameterEnum.CropWidth,value);
            }
        }
        public int Height 
        {
            get { return _height; }
            set
            {
                SetCropValue(DeviceParameterEnum.CropHeight,value);
            }
        }
        public int AutoAOIOffsetX
        {
            get { return _autoAOIOffsetX; }
            set
            {
                // Only the matching auto-function feature is written. The four cached AOI values
                // and their ranges are then read back from the device.
                SetAOIValue(DeviceParameterEnum.AutoAOIOffsetX,value);
            }
        }
        public int AutoAOIOffsetY
        {
            get { return _autoAOIOffsetY; }
            set
            {
                SetAOIValue(DeviceParameterEnum.AutoAOIOffsetY,value);
            }
        }
        public int AutoAOIWidth
        {
            get { return _autoAOIWidth; }
            set
            {
                SetAOIValue(DeviceParameterEnum.AutoAOIWidth,value);
            }
        }
        public int AutoAOIHeight
        {
            get { return _autoAOIHeight; }
            set
            {
                SetAOIValue(DeviceParameterEnum.AutoAOIHeight,value);
            }
        }
        #endregion 仅影响外部
        private CameraExposureAutoEnum _exposureAuto = CameraExposureAutoEnum.Continuous;
        public CameraExposureAutoEnum AutoExposureType
        {
            get => _exposureAuto;
            // The cache starts as Continuous and is replaced by the camera's value when
            // LoadAOIFeature reads ExposureAuto. Writes go through the generic enum helper, which
            // leaves the cache unchanged when the write is refused.
            set => TrySetEnumValue(ref _exposureAuto, "ExposureAuto", value, CameraHelper.ConvertExposureAutoToString, CameraHelper.ConvertExposureAutoFromString);
        }
        public CameraTriggerSourceEnum TriggerSource
        {
            get => _triggerSource;
            set
            {
                // LoadParamFromCamera copies Features.TriggerSource from HardTriggerSource at its
                // end, so this gate reflects whether TriggerSource was writable on the connected
                // camera.
                if (Features.TriggerSource.IsSupported)
                {
                    TrySetEnumValue(ref _triggerSource, "TriggerSource", value, CameraHelper.ConvertTriggerSourceToString, CameraHelper.ConvertTriggerSourceFromString);
                }
            }
        }
        public CameraTriggerActivationEnum TriggerActivation
        {
            get => _triggerActivation;
            set
            {
                if (Features.HardTriggerActivation.IsSupported)
                {
                    TrySetEnumValue(ref _triggerActivation, "TriggerActivation", value, CameraHelper.ConvertTriggerActivationToString, CameraHelper.ConvertTriggerActivationFromString);
                }
            }
        }
        public CameraTiggerSelectorEnum TriggerSelector
        {
            get => _triggerSelector;
            set
            {
                if (Features.TriggerSelector.IsSupported)
                {
                    // The FIFO is flushed before TriggerSelector changes, so frames queued under
                    // the old selector are dropped.
                    _device.Flush();
                    // The flush happens even when the selector write that follows is refused.
                    TrySetEnumValue(ref _triggerSelector, "TriggerSelector", value, CameraHelper.ConvertTriggerSelectorToString, CameraHelper.ConvertTriggerSelectorFromString);
                }
            }
        }
        private CameraTriggerModeEnum _triggerMode = CameraTriggerModeEnum.Off;
        public CameraTriggerModeEnum TriggerMode
        {
            get => _triggerMode; set
            {
                // The branch below tests the cached _triggerMode, not the requested value. If the
                // write is refused, for example while disconnected, the cache keeps the old mode
                // and the branch for that old mode runs again.
                TrySetEnumValue(ref _triggerMode, "TriggerMode", value, CameraHelper.ConvertTriggerModeToString, CameraHelper.ConvertTriggerModeFromString);
                if (_triggerMode == CameraTriggerModeEnum.On)
                {
                    // Line1 is preferred over Line0 when both are listed as hardware trigger
                    // sources. If neither is listed, the current source is kept.
                    if (Features.HardTriggerSource.Contains(CameraFeatureNames.TriggerSource.Line1))
                    {
                        TriggerSource = CameraTriggerSourceEnum.Line1;
                    }
                    else if (Features.HardTriggerSource.Contains(CameraFeatureNames.TriggerSource.Line0))
                    {
                        TriggerSource = CameraTriggerSourceEnum.Line0;
                    }
                    // Queued frames are dropped, acquisition is switched to continuous and the
                    // Complete handler is attached, so hardware-triggered frames reach
                    // ImageArrived.
                    _device?.Flush();
                    AcquisitionMode = CameraAcquisitionModeEnum.Continuous;
                    RegisterImageCallback();
                    if (_device?.OwnedTriggerParams is not null)
                    {
                        // Triggering is disabled while the trigger model changes. StopGrabber
                        // flushes and writes AcquisitionMode Off, after which the Auto model is
                        // set and triggering is turned back on.
                        _device.OwnedTriggerParams.TriggerEnabled = false;
                        StopGrabber(_device);
                        _device.OwnedTriggerParams.TriggerModel = CogAcqTriggerModelConstants.Auto;
                        _device.OwnedTriggerParams.TriggerEnabled = true;
                    }
                }
                else
                {
                    if (_device?.OwnedTriggerParams is not null)
                    {
                        _device.OwnedTriggerParams.TriggerEnabled = false;
                        StopGrabber(_device);
                        // The Manual model lets the Acquire call in GetImageData start a single
                        // frame on request.
                        _device.OwnedTriggerParams.TriggerModel = CogAcqTriggerModelConstants.Manual;
                        _device.OwnedTriggerParams.TriggerEnabled = true;
                    }
                    _device?.Flush();
                    AcquisitionMode = CameraAcquisitionModeEnum.Off;
                    // Detaching the handler stops frames from this FIFO from being raised through
                    // ImageArrived.
                    UnregisterImageCallback();
                }
            }
        }
        /// <summary>
        /// Plain stored value with no device write.
        /// </summary>
        public int HardImageNum { get; set; }
        public double TriggerDelay
        {
            get => _triggerDelay;
            set
            {
                // TriggerDelay is first tried as a float. If the device reports "feature not
                // found" for the float access, it is retried as an integer, which truncates the
                // value. Devices without a writable TriggerDelay use TriggerDelayAbs.
                if (_features.TryGetValue("TriggerDelay", out var item) && item.IsWritable)
                {
                    try
                    {
                        // TrySetFloatValue does not catch, so an exception from the camera's float
                        // write surfaces here. An exception whose message lacks the
                        // feature-not-found text is swallowed without a log entry.
                        TrySetFloatValue(ref _triggerDelay, "TriggerDelay", value);
                    }
                    catch (Exception ex)
                    {
                        if (ex.Message.Contains("FeatureError: feature not found"))
                        {
                            int oldValue = (int)value;
                            // Example: a request of 12.7 is written as 12. The read-back lands in
                            // the local copy only, and the final assignment of this setter then
                            // sets the cache to 12.7.
                            TrySetIntValue(ref oldValue, "TriggerDelay", oldValue);
                        }
                    }
                }
                else
                {
                    // TriggerDelayAbs is used only when TriggerDelay is absent from the feature
                    // table or not writable.
                    if (_features.TryGetValue("TriggerDelayAbs", out var delayAbsFeature) && delayAbsFeature.IsWritable)
                    {
                        TrySetFloatValue(ref _triggerDelay, "TriggerDelayAbs", value);
                    }
                }
                // The stored delay always becomes the requested value, even when no write
                // succeeded.
                _triggerDelay = value;
            }
        }
        public bool IsStroboscopicPhoto { get; set; }
        public string StroboscopicOutput { get; set; }
        public double AcquisitionFrequency
        {
            get => _acquisitionFrequency; set
            {
                // Only stored; no acquisition-rate feature is written.
                _acquisitionFrequency = value;
            }
        }
        public CameraAcquisitionModeEnum AcquisitionMode
        {
            get => _acquisitionMode; set
            {
                // The cache is replaced only when the camera accepts the write. StartGrabbing,
                // StopGrabber, TriggerMode and OnGrabImage all drive acquisition through this
                // setter.
                TrySetEnumValue(ref _acquisitionMode, "AcquisitionMode", value, CameraHelper.ConvertAcquisitionModeToString, CameraHelper.ConvertAcquisitionModeFromString);
            }
        }
        public DALMELIO.Models.Base.Specific.Device.CameraScanTypeEnum ScanType { get => _scanType; }
        public bool IsOpen { get => _isOpen; }
        public bool IsConnected { get => _isConnected; }
        public bool IsGrabbing { get; private set; }
        public CameraFeatures Features { get; }
        internal CognexCameraInfo Info { get; set; }

        //IO相关
        public string LineSelector
        {
            get => _lineSelector;
            set
            {
                if (Features.LineSelector.IsSupported)
                {
                    // Selecting a line changes which line later LineMode and LineSource writes
                    // address on the camera.
                    TrySetEnumValue(ref _lineSelector, "LineSelector", value);
                }
            }
        }
        /// <summary>
        /// Unlike LineSelector and LineSource, this setter has no Features gate, but the write
        /// helper's own writability check still applies.
        /// </summary>
        public string LineMode { get => _lineMode; set => TrySetEnumValue(ref _lineMode, "LineMode", value); }
        public string LineSource
        {
            get => _lineSource;
            set
            {
                if (Features.LineSource.IsSupported)
                {
                    TrySetEnumValue(ref _lineSource, "LineSource", value);
                }
            }
        }
        /// <summary>
        /// Exposes the live dictionary as read-only. Callers see changes made by LoadIOInfos and
        /// the stroboscopic methods without fetching the property again.
        /// </summary>
        public IReadOnlyDictionary<string, CameraIOInfo> IOInfos { get => _ioInfos; }

        /// <summary>
        /// 加载IO线的信息
        /// </summary>
        private void LoadIOInfos()
        {
            _ioInfos.Clear();

            // newIOInfos is the same dictionary as _ioInfos, so entries appear in the live map as
            // they are added.
            var newIOInfos = _ioInfos;
            var lineselector = new CameraEnumFeature("LineSelector");
            var linemode = new CameraEnumFeature("LineMode");
            var linesource = new CameraEnumFeature("LineSource");
            string lineseletorCurrent = string.Empty;
            // Each line is selected on the camera in turn to read its mode and sources. After the
            // loop, the camera is left with the last accepted line selected, not the one held in
            // lineseletorCurrent.
            LoadEnumFeature(_device, "LineSelector", lineselector, ref lineseletorCurrent);
            if (lineselector.IsSupported)
            {
                foreach (var item in lineselector.Values)
                {
                    // A line that the camera refuses to select gets no entry at all.
                    if (TrySetStringValue("LineSelector", item))
                    {
                        linemode.Clear();
                        string linemodeCurrent = string.Empty;
                        LoadEnumFeature(_device, "LineMode", linemode, ref linemodeCurrent);
                        if (linemode.IsSupported)
                        {
                            var info = new CameraIOInfo();
                            // The entry is added before the current mode is parsed. A line whose
                            // mode string cannot be parsed therefore still appears with its
                            // supported modes, CanOutput and CanRead, but without stroboscopic or
                            // write information.
                            newIOInfos.Add(item, info);
                            info.SupportLineModes.AddRange(linemode.Values);
                            info.Line = item;
                            info.CanOutput = linemode.Contains(CameraFeatureNames.LineMode.Output);
                            info.CanRead = linemode.Contains(CameraFeatureNames.LineMode.Input);
                            // This TryParse call is case-sensitive, so the mode string must match
                            // a CameraLineModeEnum name exactly.
                            if (!Enum.TryParse<CameraLineModeEnum>(linemodeCurrent, out var lineMode))
                            {
                                if (DALMELIO.Core.Log.InstanceLogBase.IsWarningEnable)
                                {
                                    RunningLog.WriteError(VPModule.None, "Camera", "Congnex", "0x00700037", "LoadIOInfos Cannot parse line mode of " + linemodeCurrent);
                                }
                            }
                            else
                            {
                                info.LineMode = lineMode;
                                string linesourceCurrent = string.Empty;
                                linesource.Values.Clear();
                                LoadEnumFeature(_device, "LineSource", linesource, ref linesourceCurrent);
                                if (linesource.IsSupported)
                                {
                                    foreach (var itemSource in linesource.Values)
                                    {
                                        // A line can be used as a strobe if ExposureActive is
                                        // among its sources. A line is writable only when it can
                                        // output and offers a UserOutput source, which
                                        // DisableStroboscopic uses to restore it.
                                        if (itemSource.StartsWith(CameraFeatureNames.LineSource.ExposureActive))
                                        {
                                            // Sources are matched by prefix, so any source name
                                            // that starts with ExposureActive counts.
                                            info.CanStroboscopic = true;
                                        }
                                        else if (itemSource.StartsWith(CameraFeatureNames.LineSource.UserOutput) && info.CanOutput)
                                        {
                                            // If several UserOutput sources are listed, the last
                                            // one seen is kept.
                                            info.CanWrite = true;
                                            info.UserOutput = itemSource;
                                        }
                                    }
                                    // Strobe is considered enabled only if the line is currently
                                    // an output driven by ExposureActive.
                                    info.IsStroboscopicEnabled = lineMode == CameraLineModeEnum.Output && (linesourceCurrent?.Equals("ExposureActive") ?? false);
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 开启当前IO线的频闪灯功能，开启后，这条IO线路会被限制，不能进行其它写入操作
        /// </summary>
        /// <param name="line"></param>
        /// <returns></returns>
        public bool EnableStroboscopic(string line)
        {
            //每个时刻，只有一条线路处于频闪模式
            DisableStroboscopic();
            // Any line already set to strobe is released first, even when the requested line is
            // unknown and false is returned.
            if (_ioInfos.TryGetValue(line, out var ioInfo))
            {
                //检查是否支持频闪灯输出
                if (ioInfo.CanStroboscopic &&
                    TrySetStringValue("LineSelector", line) &&
                    TrySetStringValue("LineMode", CameraFeatureNames.LineMode.Output) &&
                    TrySetStringValue("LineSource", CameraFeatureNames.LineSource.ExposureActive))
                {
                    //标记为已经设置过头灯；
                    ioInfo.LineMode = CameraLineModeEnum.Output;
                    // The three writes are chained, so the first refusal stops the rest and the
                    // earlier writes stay applied. The cached state changes only when all three
                    // succeed.
                    ioInfo.IsStroboscopicEnabled = true;
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// 禁用开启到频闪灯输出的IO线路，这样相机的Line可以恢复可写入操作
        /// </summary>
        public void DisableStroboscopic()
        {
            // A strobe line is released by switching its source back to its UserOutput. The flag
            // is cleared even when that write fails.
            foreach (var item in _ioInfos.Values)
            {
                if (item.CanStroboscopic && item.IsStroboscopicEnabled)
                {
                    // The selector must be written before the source, because LineSource applies
                    // to the line currently selected on the camera.
                    bool temp = TrySetStringValue("LineSelector", item.Line)
                       &&     TrySetStringValue("LineSource", item.UserOutput);
                  
                    item.IsStroboscopicEnabled = false;
                }
            }
        }
        /// <summary>
        /// 设置当前线路的写入延迟时间，当前未支持，始终返回false
        /// </summary>
        /// <param name="line"></param>
        /// <param name="debouncerTime"></param>
        /// <returns></returns>
        public bool SetLineDebouncerTime(string line, double debouncerTime)
        {
            return false;
        }
        public double GetLineDebouncerTime(string line)
        {
            // An unknown line yields 0.
            if(_ioInfos.TryGetValue(line, out var ioInfo))
            {
                return ioInfo.IOLineDebouncerTimeAbs;
            }
            return 0;
        }
        #region 公共函数
        public void UpdateCameraInfo(DALMELIO.Models.Base.Specific.Device.IVPCameraInfo info)
        {
            // The as cast gives null for any info that is not a CognexCameraInfo, and Info is then
            // set to null.
            this.Info = info as CognexCameraInfo;
        }
        public void Close()
        {
            // Connect does not check IsOpen, but StartGrabbing and LoadAllParamFromCamera do, so
            // after Close they do nothing until Open runs again.
            DisConnect();
            _isOpen = false;
        }
        /// <summary>
        /// 相机连接
        /// </summary>
        /// <returns></returns>
        public void Connect()
        {
            // Connect needs a pixel format set through Format first; with an empty format it
            // returns silently. The serial number list is static and shared by all instances, so
            // one camera is connected by at most one device object in the process.
            var pixelFormat = _pixelFormat;
            if (string.IsNullOrEmpty(pixelFormat))
            {
                return;
            }
            if (_connectedSNList.Contains(Info.SN))
            {
                RunningLog.WriteError(VPModule.None, "Camera", "Congnex", "0x00700018", $"Camera SN={Info.SN} is connected by other.");
                return;
            }
            // Info.Grabber is used as given; the serial-number check above has already read
            // Info.SN from the same object.
            var newGrabber = Info.Grabber;
            //检测相机支持的图片格式
            CogAcqFifoPixelFormatConstants cogAcqFifoPixelFormat;
            // Any format name containing "Color" is acquired as 3-plane colour; every other format
            // is acquired as 8-bit grey.
            if (pixelFormat.Contains("Color"))
            {
                // Format3Plane gives a planar colour image, which CopyCogImage and DoTransform
                // handle as CogImage24PlanarColor.
                cogAcqFifoPixelFormat = CogAcqFifoPixelFormatConstants.Format3Plane;
            }
            else
            {
                cogAcqFifoPixelFormat = CogAcqFifoPixelFormatConstants.Format8Grey;
            }
            ICogAcqFifo newAcqFifo = null;
            try
            {
                // The FIFO is created on camera port 0 of the grabber taken from Info.
                newAcqFifo = newGrabber.CreateAcqFifo(pixelFormat, cogAcqFifoPixelFormat, 0, true);
            }
            catch (Exception ex)
            {
                RunningLog.WriteError(VPModule.None, "Camera", "Congnex", "0x00700018", $"Camera SN={Info.SN} connect Failed.Ex:{ex}");
                // On failure, _device, _isConnected and the serial-number list are left as they
                // were.
                return;
            }
            try
            {
                // _device and _isConnected are set before features are loaded, because the Try*
                // helpers refuse to act while not connected. Feature discovery must come before
                // the IO and parameter loads, which look features up in _features.
                _device = newAcqFifo;
                _isConnected = true;
                GetAvailableFeatures();
                LoadIOInfos();
                LoadParamFromCamera(newAcqFifo);
                RegisterImageCallback();
                //重新设置触发模式
                if (_triggerMode == CameraTriggerModeEnum.On)
                {
                    // LoadParamFromCamera has just replaced _triggerMode with the value read from
                    // the camera. The On branch of TriggerMode is therefore replayed only when the
                    // camera itself reports trigger mode On.
                    TriggerMode = _triggerMode;
                }
                // Reaching this point means every load step succeeded; an exception above skips
                // the registration.
                _connectedSNList.Add(Info.SN);

                // 启动计时器，定时检查连接状态
                _timer.Change(CognexCameraHelper.CognexHeartBeatInterval, CognexCameraHelper.CognexHeartBeatInterval);
                CheckCameraLinkState();
            }
            catch (Exception ex)
            {
                // _isConnected is true here and the serial number is not yet registered, so
                // DisConnect runs its full teardown and also clears _device.
                DisConnect();
                RunningLog.WriteError(VPModule.None, "Camera", "Congnex", "0x00700018", $"Camera SN={Info.SN} connect Failed Load features exception.Ex:{ex}");
            }
        }

        public void Destroy()
        {
            // Same as Close.
            Close();
        }

        public void DisConnect()
        {
            if (_isConnected)
            {
                // The flag is cleared first, so a repeat call or a concurrent heartbeat sees the
                // device as disconnected.
                _isConnected = false;
                // 停止计时器
                _timer?.Change(Timeout.Infinite, Timeout.Infinite);
                // The handler is detached before acquisition stops, so no Complete event is
                // processed during teardown.
                UnregisterImageCallback();
                try
                {
                    // Errors while stopping acquisition are ignored, so a lost link cannot block
                    // the disconnect.
                    AcquisitionMode = CameraAcquisitionModeEnum.Off;
                }
                catch (Exception) { }
                var info = Info;
                try
                {
                    // Grabber errors are logged and do not stop the rest of the teardown.
                    info.Grabber?.Disconnect(true);
                }
                catch (Exception ex)
                {
                    RunningLog.WriteError(VPModule.None, "Camera", "Congnex", "0x0070002B", $"Camera SN={Info.SN} Disconnect Failed.Ex:{ex}");
                }
                // When the serial number is registered, it is removed and _device is kept. When it
                // is not registered, as after a failed Connect, _device is cleared.
                if (_connectedSNList.Contains(Info.SN))
                {
                    _connectedSNList.Remove(Info.SN);
                }
                else
                {
                    _device = null;
                }
            }
        }

        private bool LoadPixelFormats(ICogFrameGrabber grabber)
        {
            try
            {
                // Features.PixelFormat is filled in place, so callers can pick a value for Format
                // from its Values after Open.
                var pixelItem = Features.PixelFormat;
                var pixelFormats = grabber.AvailableVideoFormats;
                pixelItem.Clear();
                foreach (string item in pixelFormats)
                {
                    // The previous list was cleared above, so the values reflect only the current
                    // grabber.
                    pixelItem.Values.Add(item);
                }
                // Pixel formats are reported as supported only if the grabber lists at least one
                // video format. A failure while listing them leaves the device unopened.
                pixelItem.IsSupported = pixelItem.Values.Count > 0;
                // True is returned even for an empty list, so Open still marks the device open in
                // that case.
                return true;
            }
            catch (Exception ex)
            {
                RunningLog.WriteError(VPModule.None, "Camera", "Congnex", "0x00700018", $"Camera SN={Info.SN} connect Failed LoadPixelFormats exception.Ex:{ex}");
                return false;
            }
        }
        public IImageData GrabImage(int timeout)
        {
            return OnGrabImage(timeout);
        }

        /// <summary>
        /// 连接相机，并且加载相机的参数
        /// </summary>
        /// <returns></returns>
        public void Open()
        {
            // Open only lists the grabber's video formats and sets _isOpen. It creates no FIFO, so
            // Connect must still be called after Format is set.
            var grabber = Info.Grabber;
            //检测相机支持的图片格式
            if (LoadPixelFormats(grabber))
            {
                //加载相机的变量
                _isOpen = true;
            }
        }
        /// <summary>
        /// 读取相机所有参数信息
        /// </summary>
        private void GetAvailableFeatures()
        {
            // The table is cleared first. With no FIFO or no GigE access it stays empty, and every
            // later Load* and Try* call then treats all features as unsupported.
            _features.Clear();
            var access = _device?.FrameGrabber.OwnedGigEAccess;
            var features = access?.GetAvailableFeatures(String.Empty);
            if ((access is not null) && (features is not null))
            {
                foreach (string item in features)
                {
                    var isReadable = access.IsReadable(item);
                    var isReserved = access.IsReserved(item);
                    var isWriteable = access.IsWriteable(item);
                    // A duplicate feature name replaces the earlier entry, so the last flags
                    // reported win.
                    if (!_features.ContainsKey(item))
                    {
                        _features.Add(item, new FeatureItem(item, isReadable, isWriteable, isReserved));
                    }
                    else
                    {
                        _features[item] = new FeatureItem(item, isReadable, isWriteable, isReserved);
                    }
                }
            }
        }
        /// <summary>
        /// 根据针对不同相机的读取逻辑读取参数，
        /// 当开启触发模式，不同的相机支持的参数也不同。
        /// 通过判断属性写入的结果决定该功能当前是否支持
        /// </summary>
        public void LoadAllParamFromCamera()
        {
            if (IsOpen)
            {
                // Everything is reloaded through the current FIFO.
                LoadParamFromCamera(_device);
            }
        }
        private void LoadParamFromCameraWhenFormatChanged()
        {
            if (IsConnected)
            {
                var device = _device;
                // Only the crop ranges and the ROI cache are refreshed.
                LoadCropFeature(device);
            }
        }
        private void LoadParamFromCamera(ICogAcqFifo device)
        {
            var features = Features;
            string feature = string.Empty;
            if (features.DeviceScanType.IsSupported)
            {
                LoadEnumFeature(device, "DeviceScanType", features.DeviceScanType, ref feature);
                // Any value other than the Linescan name maps to Areascan, including the empty
                // string left by a failed read.
                _scanType = feature == CameraFeatureNames.DeviceScanType.Linescan ? CameraScanTypeEnum.Linescan : CameraScanTypeEnum.Areascan;
            }
            // These trigger and selector features are forced to supported before their enum values
            // are loaded. LoadEnumFeature then recomputes IsSupported from the device's own
            // feature list.
            features.HardTriggerNum.IsSupported = true;
            // The hardware trigger count range of 1 to 255 is fixed here, not read from the
            // camera.
            features.HardTriggerNum.MinValue = 1;
            features.HardTriggerNum.MaxValue = 255;
            features.HardTriggerSource.IsSupported = true;
            features.HardTriggerActivation.IsSupported = true;
            features.TriggerSelector.IsSupported = true;
            // Support for exposure, gain and gamma follows the presence of the FIFO parameter
            // blocks, not the GigE feature table.
            features.Exposure.IsSupported = device.OwnedExposureParams is not null;
            if (device.OwnedExposureParams is not null)
            {
                // The FIFO exposure is in ms and the public value is in µs, hence the ×1000. For
                // example, 0.5 ms is shown as 500. Only a minimum comes from the device; the
                // maximum is left open.
                features.Exposure.MinValue = device.OwnedExposureParams.MinExposure * 1000;
                features.Exposure.MaxValue = float.MaxValue;
                _exposure = device.OwnedExposureParams.Exposure*1000;

            }
            features.Gain.IsSupported = device.OwnedContrastParams is not null;
            if (device.OwnedContrastParams is not null)
            {
                features.Gain.MinValue = 0;
                features.Gain.MaxValue = 1;
                // A 0 to 1 range with a 0.01 step gives 101 selectable gain values.
                features.Gain.Increment = 0.01;
                _gain = device.OwnedContrastParams.Contrast;
            }
            features.Gamma.IsSupported = device.OwnedBrightnessParams is not null;
            if (device.OwnedBrightnessParams is not null)
            {
                _gamma = device.OwnedBrightnessParams.Brightness;
                features.Gamma.MinValue = 0;
                features.Gamma.MaxValue = 1;
                features.Gamma.Increment = 0.01;
            }
            LoadCropFeature(device);
            LoadAOIFeature(device);
            // Debouncer and stroboscopic photo are always reported as unsupported for this device.
            features.LineDebouncerTime.IsSupported = false;
            features.StroboscopicPhoto.IsSupported = false;
           
            if (features.AcquisitionMode.IsSupported)
            {
                var feature2 = string.Empty;
                LoadEnumFeature(device, "AcquisitionMode", features.AcquisitionMode, ref feature2);
                _acquisitionMode = CameraHelper.ConvertAcquisitionModeFromString(feature2);
            }
            string triggerMode = string.Empty;
            string triggerSource = string.Empty;
            string triggerActivation = string.Empty;
            string triggerSelector = string.Empty;
            
            // These gates mostly see the flags that were just forced to true. Each LoadEnumFeature
            // call then resets its flag to the feature's writability.
            if (features.HardTriggerSource.IsSupported)
            {
                LoadEnumFeature(device, "TriggerSource", features.HardTriggerSource, ref triggerSource);
            }
            if (features.TriggerSelector.IsSupported)
            {
                LoadEnumFeature(device, "TriggerSelector", features.TriggerSelector, ref triggerSelector);
            }
            if (features.TriggerMode.IsSupported)
            {
                LoadEnumFeature(device, "TriggerMode", features.TriggerMode, ref triggerMode);
            }
            if (features.HardTriggerActivation.IsSupported)
            {
                LoadEnumFeature(device, "TriggerActivation", features.HardTriggerActivation, ref triggerActivation);
            }
            if (features.LineSelector.IsSupported)
            {
                // The line features load straight into the cached fields; a failed read leaves the
                // previous cached string.
                LoadEnumFeature(device, "LineSelector", features.LineSelector, ref _lineSelector);
            }
            if (features.LineSource.IsSupported)
            {
                LoadEnumFeature(device, "LineSource", features.LineSource, ref _lineSource);
            }
            if (features.LineMode.IsSupported)
            {
                LoadEnumFeature(device, "LineMode", features.LineMode, ref _lineMode);
            }
            //延时
            if (_features.TryGetValue("TriggerDelay", out var item) && item.IsWritable)
            {
                try
                {
                    // Same float-then-integer fallback as the TriggerDelay setter. Other
                    // exceptions are dropped without a log entry and keep the old delay. An
                    // exception from the integer read reaches the catch in Connect, which
                    // disconnects.
                    LoadFloatFeature(device, "TriggerDelay", features.HardTriggerDelay, ref _triggerDelay);
                }
                catch(Exception ex)
                {
                    if (ex.Message.Contains("FeatureError: feature not found"))
                    {
                        if (DALMELIO.Core.Log.InstanceLogBase.IsWarningEnable)
                        {
                            RunningLog.WriteWarning(VPModule.None, "CognexCamera", "SN=" + Info.SN + " LoadFloatFeature name='TriggerDelay' exception with ex=" + ex.Message + ", maybe dothink try int access.");
                        }
                        // The integer read starts from 0, and its result replaces the cached
                        // delay.
                        int oldValue = 0;
                        LoadIntFeature(device, "TriggerDelay", features.HardTriggerDelay, ref oldValue);
                        _triggerDelay = oldValue;
                    }
                }
            }
            else
            {
                if (_features.TryGetValue("TriggerDelayAbs", out var delayAbsFeature) && delayAbsFeature.IsWritable)
                    LoadFloatFeature(device, "TriggerDelayAbs", features.HardTriggerDelay, ref _triggerDelay);
                else
                    features.HardTriggerDelay.IsSupported = false;
            }
            // Trigger strings are converted only after all loads. A feature that was skipped
            // leaves its string empty, and whatever the converter returns for that string becomes
            // the cached value.
            this._triggerActivation = CameraHelper.ConvertTriggerActivationFromString(triggerActivation);
            this._triggerSource = CameraHelper.ConvertTriggerSourceFromString(triggerSource);
            this._triggerMode = CameraHelper.ConvertTriggerModeFromString(triggerMode);
            this._triggerSelector = CameraHelper.ConvertTriggerSelectorFromString(triggerSelector);
            // HardTrigger needs both a writable TriggerSource and a FrameStart or FrameBurstStart
            // selector. LineStart needs both a trigger source and a LineStart selector.
            features.TriggerSource.IsSupported = features.HardTriggerSource.IsSupported;
            features.HardTrigger.IsSupported = features.HardTriggerSource.IsSupported
                && (features.TriggerSelector.Contains(CameraFeatureNames.TriggerSelector.FrameStart) || features.TriggerSelector.Contains(CameraFeatureNames.TriggerSelector.FrameBurstStart));
            features.LineStart.IsSupported = features.HardTriggerSource.IsSupported && features.TriggerSelector.Contains(CameraFeatureNames.TriggerSelector.LineStart);
        }
        /// <summary>
        /// The auto-AOI region and white-balance usage are loaded only when ExposureAuto is
        /// writable. Otherwise all auto-AOI features are marked unsupported.
        /// </summary>
        private void LoadAOIFeature(ICogAcqFifo cogAcqFifo)
        {
            var features = Features;
            string exposureAuto = string.Empty;
            // These three loads run even when ExposureAuto turns out to be unsupported. Their
            // flags are recomputed from the feature table before the else branch clears them.
            LoadEnumFeature(cogAcqFifo, "ExposureAuto", features.ExposureAuto, ref exposureAuto);
            string autoFunctionAOISelector = string.Empty;
            LoadEnumFeature(cogAcqFifo, "AutoFunctionAOISelector", features.AutoAOISelector, ref autoFunctionAOISelector);
            int autoTargetValue = 0;
            LoadIntFeature(cogAcqFifo, "AutoTargetValue", features.AutoTargetValue, ref autoTargetValue);
            // If the target is unreadable, the local stays at 0, so the cache becomes 0.
            _autoTargetValue = autoTargetValue;
            features.AutoTargetValue.MinValue = 0;
            // This overrides the int.MaxValue maximum that LoadIntFeature has just set.
            features.AutoTargetValue.MaxValue = float.MaxValue;
            if (features.ExposureAuto.IsSupported)
            {
                _exposureAuto = CameraHelper.ConvertExposureAutoFromString(exposureAuto);
                // If the white-balance feature is absent from the table, its IsSupported flag is
                // not reset here and keeps its previous value.
                if (_features.TryGetValue("AutoFunctionAOIUsageWhiteBalance", out var item))
                    features.AutoAOIUsageWhiteBalance.IsSupported = item.IsWritable;
                if (features.AutoAOIUsageWhiteBalance.IsSupported)
                {
                    string value = string.Empty;
                    TryGetStringValue("AutoFunctionAOIUsageWhiteBalance", ref value);
                    _isWhiteBalance = value == "1";
                }
                else
                {
                    _isWhiteBalance = false;
                }
                LoadAOIRegionFeature(cogAcqFifo);
            }
            else
            {
                features.AutoAOIHeight.IsSupported = false;
                features.AutoAOIOffsetX.IsSupported = false;
                features.AutoAOIOffsetY.IsSupported = false;
                features.AutoAOIWidth.IsSupported = false;
                features.AutoAOIUsageWhiteBalance.IsSupported = false;
                features.AutoTargetValue.IsSupported = false;
            }
        }

        /// <summary>
        /// The auto-AOI bounds mirror the crop bounds: an offset may be at most the maximum minus
        /// the size, and a size at most the maximum minus the offset.
        /// </summary>
        private void LoadAOIRegionFeature(ICogAcqFifo cogAcqFifo)
        {
            var features = Features;
            int widthMax = 0;
            int heightMax = 0;

            TryGetIntValue("WidthMax", ref widthMax);
            TryGetIntValue("HeightMax", ref heightMax);
            TryGetIntValue("AutoFunctionAOIOffsetX", ref _autoAOIOffsetX);
            TryGetIntValue("AutoFunctionAOIOffsetY", ref _autoAOIOffsetY);
            TryGetIntValue("AutoFunctionAOIWidth", ref _autoAOIWidth);
            TryGetIntValue("AutoFunctionAOIHeight", ref _autoAOIHeight);
            features.AutoAOIOffsetX.IsSupported = true;
            features.AutoAOIOffsetY.IsSupported = true;
            features.AutoAOIWidth.IsSupported = true;
            features.AutoAOIHeight.IsSupported = true;
            features.AutoAOIOffsetX.MinValue = 0;
            // Example: WidthMax 2448 and an AOI width of 600 give an X-offset maximum of 1848.
            features.AutoAOIOffsetX.MaxValue = widthMax - _autoAOIWidth;
            features.AutoAOIOffsetY.MinValue = 0;
            features.AutoAOIOffsetY.MaxValue = heightMax - _autoAOIHeight;
            // Sizes start at 1 and offsets at 0, matching the clamps in SetAOIValue.
            features.AutoAOIWidth.MinValue = 1;
            features.AutoAOIWidth.MaxValue = widthMax - _autoAOIOffsetX;
            features.AutoAOIHeight.MinValue = 1;
            features.AutoAOIHeight.MaxValue = heightMax - _autoAOIOffsetY;
        }
        /// <summary>
        /// The crop ranges are rebuilt from the current ROI, so each bound depends on the others.
        /// For example, with WidthMax 2448 and X 400, CropWidth can be at most 2048. If WidthMax
        /// cannot be read it stays 0 and the maxima go negative or to zero.
        /// </summary>
        private void LoadCropFeature(ICogAcqFifo cogAcqFifo)
        {
            var features = Features;
            int widthMax = 0;
            int heightMax = 0;

            TryGetIntValue("WidthMax", ref widthMax);
            TryGetIntValue("HeightMax", ref heightMax);
            // The ROI is written straight into the four cache fields through out parameters.
            cogAcqFifo.OwnedROIParams.GetROIXYWidthHeight(out _x, out _y, out _width, out _height);

            features.Crop.IsSupported = true;
            features.CropX.IsSupported = true;
            features.CropY.IsSupported = true;
            features.CropWidth.IsSupported = true;
            features.CropHeight.IsSupported = true;
            //重新设置MinValue,MaxValue
            features.CropX.MinValue = 0;
            // Example: WidthMax 2448 and a width of 2048 allow X from 0 to 400.
            features.CropX.MaxValue = widthMax - _width;
            features.CropY.MinValue = 0;
            features.CropY.MaxValue = heightMax - _height;
            features.CropWidth.MinValue = 1;
            features.CropWidth.MaxValue = widthMax - _x;
            features.CropHeight.MinValue = 1;
            features.CropHeight.MaxValue = heightMax - _y;
        }
        /// <summary>
        /// The supported flag follows writability, not readability. A readable but read-only
        /// feature is reported as unsupported, yet its values still load. Read errors are logged
        /// and leave Values empty.
        /// </summary>
        private void LoadEnumFeature(ICogAcqFifo device, string name, CameraEnumFeature feature, ref string value)
        {
            feature.Values.Clear();
            feature.IsSupported = false;
            if (_features.TryGetValue(name, out var item))
            {
                // A writable but unreadable feature ends up supported with no values, and value is
                // left as it was.
                feature.IsSupported = item.IsWritable;
                if (!item.IsReadable)
                {
                    return;
                }
                try
                {
                    // The current value is stored before the valid values are listed. If the
                    // listing throws, value is updated but Values may be partial.
                    value = device.FrameGrabber.OwnedGigEAccess.GetFeature(name);
                    foreach (string enumValue in device.FrameGrabber.OwnedGigEAccess.GetValidEnumValues(name))
                    {
                        feature.Values.Add(enumValue);
                    }
                }
                catch (Exception ex)
                {
                    RunningLog.WriteError(VPModule.None, "Camera", "Congnex", "0x00700042", "LoadEnumFeature exception ex=" + ex.Message);
                }
            }
        }
        /// <summary>
        /// The float and int loaders do not catch errors. LoadParamFromCamera relies on the float
        /// loader throwing to detect the integer-only TriggerDelay.
        /// </summary>
        private void LoadFloatFeature(ICogAcqFifo device, string name, CameraRangeFeature feature, ref double value)
        {
            feature.IsSupported = false;
            if (_features.TryGetValue(name, out var item))
            {
                feature.IsSupported = item.IsWritable;
                if (!item.IsReadable)
                {
                    return;
                }
                // A read failure propagates to the caller. IsSupported has then already been set
                // from writability, while the range keeps its earlier values.
                value = device.FrameGrabber.OwnedGigEAccess.GetDoubleFeature(name);
                feature.MinValue = 0;
                feature.MaxValue = float.MaxValue;
            }
        }
        private void LoadIntFeature(ICogAcqFifo device, string name, CameraRangeFeature feature, ref Int32 value)
        {
            feature.IsSupported = false;
            if (_features.TryGetValue(name, out var item))
            {
                feature.IsSupported = item.IsWritable;
                if (!item.IsReadable)
                {
                    return;
                }
                // The camera's integer is cast to int.
                value = (int)device.FrameGrabber.OwnedGigEAccess.GetIntegerFeature(name);
                feature.MinValue = 0;
                feature.MaxValue = int.MaxValue;
            }
        }
        private bool TryGetStringValue(string name, ref string value)
        {
            // The checks run in the order connected, known feature, readable. Each failure logs
            // only when warnings are enabled and returns false with value untouched. Exceptions
            // from GetFeature are not caught.
            if (!IsConnected)
            {
                if (DALMELIO.Core.Log.InstanceLogBase.IsWarningEnable)
                {
                    RunningLog.WriteWarning(VPModule.None, "CognexCamera", "SN=" + Info.SN + " TryGetStringValue name='" + name + "' Failed. Since device is not IsConnected");
                }
                return false;
            }
            if (!_features.TryGetValue(name, out var item))
            {
                if (DALMELIO.Core.Log.InstanceLogBase.IsWarningEnable)
                {
                    RunningLog.WriteWarning(VPModule.None, "CognexCamera", "SN=" + Info.SN + " TryGetStringValue name='" + name + "' Failed. Since is not Support Feature");
                }
                return false;
            }
            if (!item.IsReadable)
            {
                if (DALMELIO.Core.Log.InstanceLogBase.IsWarningEnable)
                {
                    RunningLog.WriteWarning(VPModule.None, "CognexCamera", "SN= " + Info.SN + "  TryGetStringValue name='" + name + "' Failed. Since is not Readable");
                }
                return false;
            }
            // Reads through the FIFO's frame-grabber GigE access. The flags cached in _features
            // are relied on and not queried again.
            value = _device.FrameGrabber.OwnedGigEAccess.GetFeature(name);
            return true;
        }
        /// <summary>
        /// The enum is converted to its device string. The local copy is updated only when the
        /// write was accepted, and the result is converted back through fromStrFunc.
        /// </summary>
        private bool TrySetEnumValue<T>(ref T oldValue, string name, T newValue, Func<T, string> toStrFunc, Func<string, T> fromStrFunc)
        {
            var current = toStrFunc.Invoke(oldValue);
            var value = toStrFunc.Invoke(newValue);
            // The generic enum path ends in this string overload, which writes through
            // TrySetStringValue.
            if (TrySetEnumValue(ref current, name, value))
            {
                oldValue = fromStrFunc.Invoke(current);
                return true;
            }
            return false;
        }
        private bool TrySetStringValue(ref string oldValue, string name, string value)
        {
            if (TrySetStringValue(name, value))
            {
                oldValue = value;
                return true;
            }
            return false;
        }
        private bool TrySetEnumValue(ref string oldValue, string name, string value)
        {
            // Behaves the same as the ref string overload of TrySetStringValue; the string-valued
            // line properties call it.
            if (TrySetStringValue(name, value))
            {
                oldValue = value;
                return true;
            }
            return false;
        }
        /// <summary>
        /// On a failed write, the value is re-read from the device, so the cached value matches the
        /// camera where possible.
        /// </summary>
        private bool TrySetFloatValue(ref double oldValue, string name, double value)
        {
            if (TrySetFloatValue(name, value))
            {
                oldValue = value;
                return true;
            }
            TryGetFloatValue(name, ref oldValue);
            return false;
        }
        /// <summary>
        /// This succeeds only if the write was accepted and reading the value back gives exactly
        /// what was requested. A device that rounds to an increment reports false, but oldValue
        /// still receives the value the device applied.
        /// </summary>
        private bool TrySetIntValue(ref int oldValue, string name, int value)
        {
            if (TrySetIntValue(name, value))
            {
                // Example: if the camera stores 1000 for a request of 1001, oldValue becomes 1000
                // and false is returned. If the read-back itself fails, oldValue keeps the value
                // it had.
                if (TryGetIntValue(name, ref oldValue))
                    return value == oldValue;
            }
            return false;
        }
        private bool TryGetFloatValue(string name, ref double value)
        {
            if (!IsConnected)
            {
                if (DALMELIO.Core.Log.InstanceLogBase.IsWarningEnable)
                {
                    RunningLog.WriteWarning(VPModule.None, "CognexCamera", "SN=" + Info.SN + " TryGetFloatValue name='" + name + "' Failed. Since device is not IsConnected");
                }
                return false;
            }
            if (!_features.TryGetValue(name, out var item))
            {
                if (DALMELIO.Core.Log.InstanceLogBase.IsWarningEnable)
                {
                    RunningLog.WriteWarning(VPModule.None, "CognexCamera", "SN=" + Info.SN + " TryGetFloatValue name='" + name + "' Failed. Since is not Support Feature");
                }
                return false;
            }
            if (!item.IsReadable)
            {
                if (DALMELIO.Core.Log.InstanceLogBase.IsWarningEnable)
                {
                    RunningLog.WriteWarning(VPModule.None, "CognexCamera", "SN= " + Info.SN + "  TryGetFloatValue name='" + name + "' Failed. Since is not Readable");
                }
                return false;
            }
            value = _device.FrameGrabber.OwnedGigEAccess.GetDoubleFeature(name);
            return true;
        }
        private bool TrySetStringValue(string name, string value)
        {
            // Writes check connected, known feature and writable, in that order; readability is
            // not required. An exception from SetFeature propagates to the caller.
            if (!IsConnected)
            {
                if (DALMELIO.Core.Log.InstanceLogBase.IsWarningEnable)
                {
                    RunningLog.WriteWarning(VPModule.None, "CognexCamera", "SN=" + Info.SN + " TrySetStringValue name='" + name + "' "
                        + "value='" + value + "' "
                        + "Failed. Since device is not IsConnected");
                }
                return false;
            }
            if (!_features.TryGetValue(name, out var item))
            {
                if (DALMELIO.Core.Log.InstanceLogBase.IsWarningEnable)
                {
                    RunningLog.WriteWarning(VPModule.None, "CognexCamera", "SN=" + Info.SN + " TrySetStringValue name='" + name + "' "
                        + "value='" + value + "' "
                        + "Failed. Since is not Support Feature");
                }
                return false;
            }
            if (!item.IsWritable)
            {
                if (DALMELIO.Core.Log.InstanceLogBase.IsWarningEnable)
                {
                    RunningLog.WriteWarning(VPModule.None, "CognexCamera", "SN= " + Info.SN + "  TrySetStringValue name='" + name + "' "
                        + "value='" + value + "' "
                        + "Failed. Since is not Writable");
                }
                return false;
            }
            _device.FrameGrabber.OwnedGigEAccess.SetFeature(name, value);
            return true;
        }
        private bool TrySetFloatValue(string name, double value)
        {
            if (!IsConnected)
            {
                if (DALMELIO.Core.Log.InstanceLogBase.IsWarningEnable)
                {
                    RunningLog.WriteWarning(VPModule.None, "CognexCamera", $"SN={Info.SN} TrySetFloatValue name='{name}' value='" + value + "' "
                        + "Failed. Since device is not IsConnected");
                }
                return false;
            }
            if (!_features.TryGetValue(name, out var item))
            {
                if (DALMELIO.Core.Log.InstanceLogBase.IsWarningEnable)
                {
                    RunningLog.WriteWarning(VPModule.None, "CognexCamera", $"SN={Info.SN} TrySetFloatValue name='{name}' value='" + value + "' "
                        + "Failed. Since is not Support Feature");
                }
                return false;
            }
            if (!item.IsWritable)
            {
                if (DALMELIO.Core.Log.InstanceLogBase.IsWarningEnable)
                {
                    RunningLog.WriteWarning(VPModule.None, "CognexCamera", $"SN= {Info.SN}  TrySetFloatValue name='{name}' value='" + value + "' "
                        + "Failed. Since is not Writable");
                }
                return false;
            }
            // Exceptions from SetDoubleFeature propagate. The TriggerDelay setter relies on this
            // for its integer fallback.
            _device.FrameGrabber.OwnedGigEAccess.SetDoubleFeature(name, value);
            return true;
        }
        private bool TryGetIntValue(string name, ref int value)
        {
            if (!IsConnected)
            {
                if (DALMELIO.Core.Log.InstanceLogBase.IsWarningEnable)
                {
                    RunningLog.WriteWarning(VPModule.None, "CognexCamera", "SN=" + Info.SN + " TryGetIntValue name='" + name + "' Failed. Since device is not IsConnected");
                }
                return false;
            }
            if (!_features.TryGetValue(name, out var item))
            {
                if (DALMELIO.Core.Log.InstanceLogBase.IsWarningEnable)
                {
                    RunningLog.WriteWarning(VPModule.None, "CognexCamera", "SN=" + Info.SN + " TryGetIntValue name='" + name + "' Failed. Since is not Support Feature");
                }
                return false;
            }
            if (!item.IsReadable)
            {
                if (DALMELIO.Core.Log.InstanceLogBase.IsWarningEnable)
                {
                    RunningLog.WriteWarning(VPModule.None, "CognexCamera", "SN=" + Info.SN + " TryGetIntValue name='" + name + "' Failed. Since is not Readable");
                }
                return false;
            }
            value = (int)_device.FrameGrabber.OwnedGigEAccess.GetIntegerFeature(name);
            return true;
        }
        private bool TrySetIntValue(string name, int value)
        {
            if (!IsConnected)
            {
                if (DALMELIO.Core.Log.InstanceLogBase.IsWarningEnable)
                {
                    RunningLog.WriteWarning(VPModule.None, "CognexCamera", $"SN={Info.SN} TrySetIntValue name='{name}' value='" + value + "' "
                        + "Failed. Since device is not IsConnected");
                }
                return false;
            }
            if (!_features.TryGetValue(name, out var item))
            {
                if (DALMELIO.Core.Log.InstanceLogBase.IsWarningEnable)
                {
                    RunningLog.WriteWarning(VPModule.None, "CognexCamera", $"SN={Info.SN} TrySetIntValue name='{name}' value='" + value + "' "
                        + "Failed.Since is not Support Feature");
                }
                return false;
            }
            if (!item.IsWritable)
            {
                if (DALMELIO.Core.Log.InstanceLogBase.IsWarningEnable)
                {
                    RunningLog.WriteWarning(VPModule.None, "CognexCamera", $"SN={Info.SN} TrySetIntValue name='{name}' value='" + value + "' "
                        + "Failed.Since is not Writable");
                }
                return false;
            }
            // The value is passed as uint, so a negative int becomes a large unsigned number.
            _device.FrameGrabber.OwnedGigEAccess.SetIntegerFeature(name, ((uint)value));
            return true;
        }
        /// <summary>
        /// 开始采集
        /// </summary>
        public void StartGrabbing()
        {
            // StartGrabbing switches to free-running continuous acquisition. It flushes, resets
            // and disables soft triggering, detaches the hardware-trigger callback and prefers the
            // FrameStart selector. Nested locks are taken as _snaplock and then _snapLock.
            lock (_snaplock)
            {
                // Each guard returns silently, so the caller cannot tell a skipped start from one
                // that ran.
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
                lock (_snapLock)
                {
                    _device.Flush();
                }
                // The soft-trigger manager is reset and disabled so that it does not drive
                // acquisition alongside free-run.
                _softTriggerManager.Reset(this);
                _softTriggerManager.Disable();
                UnregisterImageCallback();
                // FrameStart is preferred. If neither selector is listed, the current selector
                // stays.
                if (Features.TriggerSelector.Contains(CameraFeatureNames.TriggerSelector.FrameStart))
                {
                    this.TriggerSelector= CameraTiggerSelectorEnum.FrameStart;
                }//  帧触发的信号源选择器，该相机只支持前两个[FrameStart, FrameBurstStart]
                else if (Features.TriggerSelector.Contains(CameraFeatureNames.TriggerSelector.FrameBurstStart))
                {
                    this.TriggerSelector = CameraTiggerSelectorEnum.FrameBurstStart;
                }
                // The Off branch of TriggerMode sets the Manual trigger model, flushes, writes
                // AcquisitionMode Off and detaches the handler; the next line then turns
                // continuous acquisition back on.
                TriggerMode = CameraTriggerModeEnum.Off;
                AcquisitionMode = CameraAcquisitionModeEnum.Continuous;
                _device.Flush();
                // IsGrabbing is set even if the mode writes were refused, because the Try* helpers
                // report failure without throwing.
                IsGrabbing = true;
            }
        }

        public void StopGrabbing()
        {
            // This does not take _snaplock, and IsGrabbing is cleared even when there is no FIFO.
            StopGrabber(_device);
            IsGrabbing = false;
        }

        private void StopGrabber(ICogAcqFifo camera)
        {
            if (camera == null)
            {
                return;
            }
            // The flush and the acquisition-mode change are done under _snapLock, so they do not
            // interleave with the flush in StartGrabbing.
            lock (_snapLock)
            {
                _device.Flush();
                AcquisitionMode = CameraAcquisitionModeEnum.Off;
            }
        }
        #endregion 公共函数

        #region 基础事件
        /// <summary>
        /// The handler is detached before it is attached, so repeated registration never adds it
        /// twice.
        /// </summary>
        private void RegisterImageCallback()
        {
            // Removing with a fresh delegate works because delegates compare equal by target and
            // method.
            UnregisterImageCallback();
            if (_device != null)
            {
                _device.Complete += new CogCompleteEventHandler(_cogAcqFifo_Complete);
            }
        }
        private void UnregisterImageCallback()
        {
            if (_device != null)
            {
                _device.Complete -= new CogCompleteEventHandler(_cogAcqFifo_Complete);
            }
        }


        /// <summary>
        /// The Kernel32 CopyMemory entry takes the destination first, then the source, then a byte
        /// count.
        /// </summary>
        [DllImport("Kernel32.dll", EntryPoint = "CopyMemory")]
        public static extern void CopyMemory(IntPtr dest, IntPtr src, uint count);
        private void _cogAcqFifo_Complete(object sender, CogCompleteEventArgs e)
        {
            DateTime dtn = DateTime.Now;
            // Completion events are only handled in hardware-trigger mode. If a stray event
            // arrives in any other mode, the handler detaches itself so later events stop
            // arriving.
            if (TriggerMode != CameraTriggerModeEnum.On)
            {
                // This runs on the event's thread, so it only removes the handler for later
                // events.
                UnregisterImageCallback();
                return;
            }
            if (DALMELIO.Core.Log.InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.None, "CognexCamera", $"SN={Info.SN} HardTrigger _cogAcqFifo_Complete TriggerNumber={e.TriggerNumber} Ticket={e.Ticket}");
            }
            try
            {
                _device.GetFifoState(out int numPendingVal, out int numReadyVal, out bool busyVal);
                if (DALMELIO.Core.Log.InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.None, "CognexCamera", $"SN={Info.SN} cogAcqFifo_Complete GetFifoState.numReadyVal={numReadyVal}, numPendingVal={numPendingVal},busyVal={busyVal}");
                }
                // Complete can fire with nothing ready, for example after a Flush. CompleteAcquire
                // is only called when at least one image is ready.
                if (numReadyVal <= 0)
                {
                    // An empty FIFO still reaches the finally block, so the wait event is set.
                    return;
                }

                // A timeout of -1 is passed to CompleteAcquire; the ticket and trigger-number
                // outputs are discarded.
                var cogImage = _device.CompleteAcquire(-1, out int _, out int _);

                if (cogImage is not null)
                {
                    var converted = false;
                    ICogImage newCogImage = null;
                    if (_transform != CameraTransformEnum.NoTransform)
                    {
                        // The transform runs first. Only when it produces nothing, as for an
                        // unsupported image type, is the frame copied or passed on unchanged.
                        newCogImage = DoTransform(cogImage);
                        if (newCogImage is not null)
                            converted = true;
                    }
                    if (!converted)
                    {
                        if (_useMemoryPool)
                            CopyCogImage(ref cogImage, ref newCogImage);
                        else
                            newCogImage = cogImage;
                    }
                    // _snapCogImage is replaced on every delivered frame and cleared when
                    // CompleteAcquire yields null.
                    _snapCogImage = newCogImage;
                    var imageData = ICogImageToImageData(newCogImage);

                    // Subscribers run synchronously on the event's thread before the finally block
                    // sets the wait event.
                    OnImageArrived(imageData);
                }
                else
                {
                    _snapCogImage = null;
                    RunningLog.WriteError(VPModule.None, "Camera", "Congnex", "0x00700034", $"SN={Info.SN} cogAcqFifo_Complete CompleteAcquireEx Failed .numReadyVal={numReadyVal}, numPendingVal={numPendingVal},busyVal={busyVal}");
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and not rethrown, so the FIFO's event source never
                // receives them.
                RunningLog.WriteError(VPModule.None, "Camera", "Congnex", "0x00700034", $"SN={Info.SN} cogAcqFifo_Complete Failed.Ex:{ex}");
            }
            finally
            {
                if (DALMELIO.Core.Log.InstanceLogBase.IsDebugEnable)
                {
                    DateTime dt2 = DateTime.Now;
                    RunningLog.WriteDebug(VPModule.None, "CognexCamera", $"SN={Info.SN} cogAcqFifo_Complete done, timeused={(dt2 - dtn).TotalMilliseconds}");
                }
                // The event is set in finally, so a waiter is released on success, on failure and
                // on an empty FIFO alike.
                _snapImageWaitEvent.Set();
            }
        }

        #endregion 基础事件

        #region 采集函数
        /// <summary>
        /// This is serialised on _bufferlock so that concurrent grabs do not interleave Flush, mode
        /// changes and Acquire on one FIFO. When not streaming, triggers are turned off so that
        /// Acquire takes a single manual frame.
        /// </summary>
        private IImageData OnGrabImage(int timeout)
        {
            lock (_bufferlock)
            {
                // While grabbing, the modes are left alone, so free-running continuous acquisition
                // keeps feeding the FIFO.
                if (!IsGrabbing)
                {
                    TriggerMode = CameraTriggerModeEnum.Off;
                    AcquisitionMode = CameraAcquisitionModeEnum.Off;
                }
                return GetImageData(timeout);
            }
        }

        private IImageData GetImageData(int timeout)
        {
            var cogAcqFifo = _device;
            if (cogAcqFifo == null)
            {
                // Failures come back as an ImageDataImpl carrying a message, not as exceptions.
                return new ImageDataImpl("GrabImage Failed Since CogAcqFifo is null");
            }
            // A negative camera port is treated as unusable.
            if (cogAcqFifo.CameraPort < 0)
            {
                return new ImageDataImpl("GrabImage Failed sine CameraPor < 0");
            }
            // The FIFO is flushed first, so a frame queued earlier is never returned. The loop
            // then polls every 10 ms until the FIFO is no longer busy or the timeout passes. A
            // timeout of 0 or less returns "GrabImage Timeout" at once.
            cogAcqFifo.Flush();
            bool isTimeout = true;
            Stopwatch stopwatch = Stopwatch.StartNew();
            // Example: a timeout of 1000 allows about 100 polls, 10 ms apart, before giving up.
            while (stopwatch.ElapsedMilliseconds < timeout)
            {
                cogAcqFifo.GetFifoState(out int _, out _, out bool busy);
                if (busy == false)
                {
                    isTimeout = false;
                    break;
                }
                Thread.Sleep(10);
            }
            if (isTimeout)
            {
                return new ImageDataImpl("GrabImage Timeout");
            }
            // The FIFO timeout is only written when it differs, to avoid redundant device calls on
            // every grab.
            if (cogAcqFifo.Timeout != timeout)
            {
                // The same timeout then bounds the Acquire call.
                cogAcqFifo.Timeout = timeout;
            }
            int errorCount = 0;
            ICogImage image = null;
            string errMsg = string.Empty;
            try
            {
                // Acquire exceptions are logged and turned into a failed ImageDataImpl, so callers
                // never see the exception.
                image = cogAcqFifo.Acquire(out var hadTrigger);
            }
            catch (Exception ex)
            {
                errorCount++;
                errMsg = ex.Message;
                RunningLog.WriteError(VPModule.None, "Camera", "Congnex", "0x00700012", $"SN={Info.SN} GetImageData Acquire Error.Ex:{ex}");
            }

            if (errorCount > 0)
            {
                return new ImageDataImpl("GrabImage Failed Since " + errMsg);
            }
            if (image != null)
            {
                bool converted = false;
                ICogImage newCogImage = null;
                if (_transform != CameraTransformEnum.NoTransform)
                {
                    newCogImage = DoTransform(image);
                    if (newCogImage is not null)
                        converted = true;
                }
                if (!converted)
                {
                    // With the pool, the frame is copied into a rented image; without it, the
                    // FIFO's own image is returned.
                    if (_useMemoryPool)
                        CopyCogImage(ref image, ref newCogImage);
                    else
                        newCogImage = image;
                }

                return ICogImageToImageData(newCogImage);
            }
            else
            {
                // A null image from Acquire without an exception reports the time elapsed since
                // polling began.
                return new ImageDataImpl($"GrabImage Failed. TimeUsed:{stopwatch.ElapsedMilliseconds} ms");
            }
        }

        #endregion


        #region 图像处理函数
        protected virtual void OnImageArrived(IImageData image)
        {
            // Handlers run synchronously on the caller's thread, which for hardware-triggered
            // frames is the Complete handler's thread.
            ImageArrived?.Invoke(this, new ImageArrivedEventArgs(image));
        }

        private IImageData ICogImageToImageData(ICogImage bmp)
        {
            return new ImageDataImpl(bmp, bmp.Width, bmp.Height, ImageType.ICogImage, true);
        }
        #endregion

        #region 更新函数

        /// <summary>
        /// 设置AOI自动功能区域参数
        /// </summary>
        /// <param name="paramName"></param>
        /// <param name="paramValue"></param>
        private void SetAOIValue(DeviceParameterEnum paramName, int paramValue)
        {
            if (!IsConnected)
            {
                return;
            }
            int widthMax = 0;
            int heightMax = 0;
            // Unreadable maxima stay 0, and clamping against them then gives offsets of 0 and
            // sizes of 1.
            TryGetIntValue("WidthMax", ref widthMax);
            TryGetIntValue("HeightMax", ref heightMax);
            // This uses the same clamping as the crop, but against the cached auto-AOI values.
            // Only the one feature is written.
            int valueX = _autoAOIOffsetX, valueY = _autoAOIOffsetY, valueW = _autoAOIWidth, valueH = _autoAOIHeight;
            var feature = string.Empty;
            int value = 0;
            switch (paramName)
            {
                case DeviceParameterEnum.AutoAOIOffsetX:
                    // Example: WidthMax 2448, an AOI width of 600 and a request of 2000 give
                    // min(2000, 1848) = 1848.
                    value = Math.Max(0, Math.Min(paramValue, widthMax - valueW));
                    feature = "AutoFunctionAOIOffsetX";
                    break;
                case DeviceParameterEnum.AutoAOIOffsetY:
                    value = Math.Max(0, Math.Min(paramValue, heightMax - valueH));
                    feature = "AutoFunctionAOIOffsetY";
                    break;
                case DeviceParameterEnum.AutoAOIWidth:
                    value = Math.Max(1, Math.Min(paramValue, widthMax - valueX));
                    feature = "AutoFunctionAOIWidth";
                    break;
                case DeviceParameterEnum.AutoAOIHeight:
                    value = Math.Max(1, Math.Min(paramValue, heightMax - valueY));
                    feature = "AutoFunctionAOIHeight";
                    break;
            }
            // A refused write is not reported; the reload that follows shows what the camera kept.
            TrySetIntValue(feature, value);
            //重新加载范围
            LoadAOIRegionFeature(_device);
        }

        /// <summary>
        /// 设置相机裁切参数，帧率将会增加
        /// </summary>
        /// <param name="paramName"></param>
        /// <param name="paramValue"></param>
        private void SetCropValue(DeviceParameterEnum paramName, int paramValue)
        {
            if (!IsConnected)
            {
                return;
            }
            //相机的最大值
            int widthMax = 0;
            int heightMax = 0;
            TryGetIntValue("WidthMax", ref widthMax);
            // As in SetAOIValue, unreadable maxima stay 0, which clamps offsets to 0 and sizes to
            // 1.
            TryGetIntValue("HeightMax", ref heightMax);
            // Only the edited field is clamped, against the sensor maximum minus the other field
            // on the same axis. X and Y are kept at 0 or more, and width and height at 1 or more.
            // For example, setting X to 3000 with width 2048 on a 2448-wide sensor gives X = 400.
            int valueX = _x, valueY = _y, valueW = _width, valueH = _height;
            //当前FIFO的值，并没有载入
            switch (paramName)
            {
                case DeviceParameterEnum.CropX:
                    valueX = Math.Max(0, Math.Min(paramValue, widthMax - valueW));
                    break;
                case DeviceParameterEnum.CropY:
                    valueY = Math.Max(0, Math.Min(paramValue, heightMax - valueH));
                    break;
                case DeviceParameterEnum.CropWidth:
                    valueW = Math.Max(1, Math.Min(paramValue, widthMax - valueX));
                    break;
                case DeviceParameterEnum.CropHeight:
                    valueH = Math.Max(1, Math.Min(paramValue, heightMax - valueY));
                    break;
            }
            // The ROI is written to the FIFO in one call, and then the ranges are reloaded so the
            // next edit clamps against new values.
            _device.OwnedROIParams.SetROIXYWidthHeight(valueX, valueY, valueW, valueH);
            //重新加载范围
            LoadCropFeature(_device);
        }

        /// <summary>
        /// 将CogImage 转换成DCCK的grayImage,这里进行旋转操作，最后再转回来.
        /// </summary> 
        private unsafe ICogImage DoTransform(ICogImage source)
        {
            var startTimespan = CpuClock.Current;
            // A 90° rotation swaps width and height, so the destination is allocated as Height ×
            // Width. For example, a 2448×2048 source gives a 2048×2448 result. Any other transform
            // keeps the source size.
            var transformType = (_transform == CameraTransformEnum.Rotate90Left || _transform == CameraTransformEnum.Rotate90Right) ? true : false;
            ICogImage cogImageRotate = null;
            // Only 8-bit grey and 24-bit planar colour frames are rotated.
            if (source is CogImage8Grey imgGrey)
            {

                if (_useMemoryPool)
                {
                    // The rented image has the swapped size for 90° rotations and the source size
                    // otherwise.
                    cogImageRotate = transformType ? ICogImagePool.Rent(source.Height, source.Width, Core.PixelFormat.Mono8).Control as CogImage8Grey
                        : ICogImagePool.Rent(source.Width, source.Height, Core.PixelFormat.Mono8).Control as CogImage8Grey;
                }
                else
                {
                    // Without the pool, the non-swapped case clones the source. The rotation then
                    // overwrites the clone's pixels.
                    cogImageRotate = transformType ? new CogImage8Grey(source.Height, source.Width) : new CogImage8Grey(source as CogImage8Grey);
                }
                // Both images are locked over their full size in read-write mode before the
                // rotation.
                var sourcePixelMemory = (source as CogImage8Grey).Get8GreyPixelMemory(CogImageDataModeConstants.ReadWrite, 0, 0, source.Width, source.Height);
                var destPixelMemory = (cogImageRotate as CogImage8Grey).Get8GreyPixelMemory(CogImageDataModeConstants.ReadWrite, 0, 0, cogImageRotate.Width, cogImageRotate.Height);
                // The rotation type is the transform enum value minus one. The order of
                // CameraTransformEnum after NoTransform must stay aligned with the rotation enum
                // of the rotation library.
                var orientation = (WelmeFen.BasicFunctions.DalreNo_Enum_RotationType)((int)_transform - 1);

                var sourceImgPtr = (byte*)sourcePixelMemory.Scan0.ToPointer();
                var dataImgPtr = (byte*)destPixelMemory.Scan0.ToPointer();
                // The rotation reads with the source stride and writes with the destination
                // stride, so row padding may differ between the two images.
                DALRENOHelper.ImageRotationFunction(sourceImgPtr, sourcePixelMemory.Width, sourcePixelMemory.Height, sourcePixelMemory.Stride, 1, orientation,
                    destPixelMemory.Stride, dataImgPtr);
                if (DALMELIO.Core.Log.InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteInfo(VPModule.None, "CogCamera", $"Sn={CameraInfo.SN} DoTransform TimeUsed={(CpuClock.Current - startTimespan) * 1000} ms.");
                }
                // Only the source pixel memory is disposed here. Setting source to null affects
                // only the local parameter.
                sourcePixelMemory.Dispose();
                source = null;
            }
            else if (source is CogImage24PlanarColor imgColor)
            {
                ICogImage8PixelMemory[] sourcePixelMemory = new ICogImage8PixelMemory[3];
                ICogImage8PixelMemory[] destPixelMemory = new ICogImage8PixelMemory[3];
                (source as CogImage24PlanarColor).Get24PlanarColorPixelMemory(CogImageDataModeConstants.ReadWrite, 0, 0, source.Width, source.Height, out sourcePixelMemory[0],
                    out sourcePixelMemory[1], out sourcePixelMemory[2]);
                // Planar colour uses the Mono24 pool format for the rented image.
                if (_useMemoryPool)
                {
                    cogImageRotate = transformType ? ICogImagePool.Rent(source.Height, source.Width, Core.PixelFormat.Mono24).Control as CogImage24PlanarColor
                        : ICogImagePool.Rent(source.Width, source.Height, Core.PixelFormat.Mono24).Control as CogImage24PlanarColor;
                }
                else
                {
                    cogImageRotate = transformType ? new CogImage24PlanarColor(source.Height, source.Width) : new CogImage24PlanarColor(source as CogImage24PlanarColor);
                }

                (cogImageRotate as CogImage24PlanarColor).Get24PlanarColorPixelMemory(CogImageDataModeConstants.ReadWrite, 0, 0,
                    cogImageRotate.Width, cogImageRotate.Height, out destPixelMemory[0], out destPixelMemory[1], out destPixelMemory[2]);
                var transformType1 = (WelmeFen.BasicFunctions.DalreNo_Enum_RotationType)((int)_transform - 1);
                // Each planar colour channel is rotated independently and in parallel. Each
                // channel's source memory is disposed once that channel is done.
                Parallel.For(0, 3, (i) =>
                {
                    var sourceImgPtr1 = (byte*)sourcePixelMemory[i].Scan0.ToPointer();
                    var dataImgPtr1 = (byte*)destPixelMemory[i].Scan0.ToPointer();
                    DALRENOHelper.ImageRotationFunction(sourceImgPtr1, sourcePixelMemory[i].Width, sourcePixelMemory[i].Height, sourcePixelMemory[i].Stride, 1, transformType1,
                    destPixelMemory[i].Stride, dataImgPtr1);
                    // Each parallel iteration disposes only its own plane's source memory.
                    sourcePixelMemory[i].Dispose();
                });
                if (DALMELIO.Core.Log.InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteInfo(VPModule.None, "CogCamera", $"Sn={CameraInfo.SN} DoTransform TimeUsed={(CpuClock.Current - startTimespan) * 1000} ms.");
                }
                source = null;
            }
            // This returns null when the source is neither CogImage8Grey nor
            // CogImage24PlanarColor. Callers then fall back to a plain copy or to the raw image.
            return cogImageRotate;
        }
        /// <summary>
        /// For each handled type, the caller's source variable is set to null and destination
        /// receives the rented copy. For any other image type, neither variable is changed.
        /// </summary>
        private unsafe void CopyCogImage(ref ICogImage source, ref ICogImage destination)
        {
            var startTimespan = CpuClock.Current;
            // Mono8 frames are copied into an image rented from ICogImagePool, so the device
            // buffer can be reused by the next acquisition. PixelFromRootTransform is carried over
            // so coordinates keep mapping to the root space.
            if (source is CogImage8Grey greySrc)
            {
                destination = ICogImagePool.Rent(source.Width, source.Height, Core.PixelFormat.Mono8).Control as ICogImage;
                destination.PixelFromRootTransform = source.PixelFromRootTransform;
                var greyDst = destination as CogImage8Grey;
                var sourcePixelMemory = greyDst.Get8GreyPixelMemory(CogImageDataModeConstants.ReadWrite, 0, 0, greyDst.Width, greyDst.Height);
                // The two memory variables are named the other way round from their images.
                // sourcePixelMemory belongs to the rented copy and destPixelMemory to the acquired
                // frame, so the copies below move frame pixels into the copy.
                var destPixelMemory = greySrc.Get8GreyPixelMemory(CogImageDataModeConstants.ReadWrite, 0, 0, greySrc.Width, greySrc.Height);
                // Same stride means the rows are packed alike, so one block copy of |stride| ×
                // height bytes moves the whole image. For example, stride 2048 × 1536 rows =
                // 3,145,728 bytes. Otherwise the rows are copied one by one, using the smaller
                // stride as the row length.
                try
                {
                    int testCount3 = Math.Abs(destPixelMemory.Stride) * source.Height;
                    if (destPixelMemory.Stride == sourcePixelMemory.Stride)
                    {
                        CopyMemory(sourcePixelMemory.Scan0, destPixelMemory.Scan0, (uint)testCount3);
                    }
                    else
                    {
                        int testByte = Math.Min(destPixelMemory.Stride, sourcePixelMemory.Stride);
                        for (int hh = 0; hh < sourcePixelMemory.Height; hh++)
                        {
                            // Rows are copied using the smaller stride; for example, with strides
                            // of 2048 and 2560, 2048 bytes are copied per row.
                            Buffer.MemoryCopy((byte*)(destPixelMemory.Scan0 + hh * destPixelMemory.Stride), (byte*)(sourcePixelMemory.Scan0 + hh * sourcePixelMemory.Stride), testByte, testByte);
                        }
                    }
                }
                finally
                {
                    // Only the acquired frame's pixel memory is disposed here.
                    destPixelMemory.Dispose();
                    source = null;
                }
            }
            else if (source is CogImage16Grey || source is CogImage16Range)
            {
                // CogImage16Range is copied through its underlying CogImage16Grey pixel data, so
                // one 16-bit copy path serves both types. The pool is asked for Range16 so the
                // rented image has the same type as the source.
                CogImage16Grey grey16Src = null, greyDst = null;
                if (source is CogImage16Grey)
                {
                    grey16Src = source as CogImage16Grey;
                    destination = ICogImagePool.Rent(source.Width, source.Height, Core.PixelFormat.Mono16).Control as ICogImage;
                    greyDst = destination as CogImage16Grey;
                }
                else
                {
                    var sr16 = source as CogImage16Range;
                    if (sr16 is not null)
                    {
                        // The range image's pixel data is copied as a CogImage16Grey.
                        grey16Src = sr16.GetPixelData() as CogImage16Grey;
                        destination = ICogImagePool.Rent(source.Width, source.Height, Core.PixelFormat.Range16).Control as ICogImage;
                        greyDst = (destination as CogImage16Range).GetPixelData() as CogImage16Grey;
                    }
                }
                // The root transform is copied before the pixels, as in the 8-bit path.
                destination.PixelFromRootTransform = source.PixelFromRootTransform;
                ICogImage16PixelMemory sourcePixelMemory = grey16Src.Get16GreyPixelMemory(CogImageDataModeConstants.ReadWrite, 0, 0, grey16Src.Width, grey16Src.Height);
                ICogImage16PixelMemory destPixelMemory = greyDst.Get16GreyPixelMemory(CogImageDataModeConstants.ReadWrite, 0, 0, greyDst.Width, greyDst.Height);
                try
                {
                    int testCount3 = Math.Abs(sourcePixelMemory.Stride) * source.Height;
                    if (sourcePixelMemory.Stride == destPixelMemory.Stride)
                    {
                        CopyMemory(destPixelMemory.Scan0, sourcePixelMemory.Scan0, (uint)testCount3);
                    }
                    else
                    {
                        int testByte = Math.Min(sourcePixelMemory.Stride, destPixelMemory.Stride);
                        for (int hh = 0; hh < destPixelMemory.Height; hh++)
                        {
                            Buffer.MemoryCopy((byte*)(sourcePixelMemory.Scan0 + hh * sourcePixelMemory.Stride), (byte*)(destPixelMemory.Scan0 + hh * destPixelMemory.Stride), testByte, testByte);
                        }
                    }
                }
                finally
                {
                    sourcePixelMemory.Dispose();
                    source = null;
                }
            }
            else if (source is CogImage24PlanarColor colorSrc)
            {
                // The three planes of the rented colour image are locked together with the source
                // planes below.
                destination = ICogImagePool.Rent(source.Width, source.Height, Core.PixelFormat.Mono24).Control as ICogImage;
                destination.PixelFromRootTransform = source.PixelFromRootTransform;
                ICogImage8PixelMemory[] sourcePixelMemory = new ICogImage8PixelMemory[3];
                ICogImage8PixelMemory[] destPixelMemory = new ICogImage8PixelMemory[3];
                colorSrc.Get24PlanarColorPixelMemory(CogImageDataModeConstants.ReadWrite, 0, 0, colorSrc.Width, colorSrc.Height,
                    out sourcePixelMemory[0], out sourcePixelMemory[1], out sourcePixelMemory[2]);
                (destination as CogImage24PlanarColor).Get24PlanarColorPixelMemory(CogImageDataModeConstants.ReadWrite, 0, 0, destination.Width, destination.Height,
                     out destPixelMemory[0], out destPixelMemory[1], out destPixelMemory[2]);
                try
                {
                    // The three colour planes are independent, so they are copied in parallel.
                    // Each plane checks its own stride.
                    Parallel.For(0, 3, (i) =>
                    {
                        //整个memory总长度
                        int testCount3 = Math.Abs(sourcePixelMemory[i].Stride) * sourcePixelMemory[i].Height;
                        if (sourcePixelMemory[i].Stride == destPixelMemory[i].Stride)
                        {
                            CopyMemory(destPixelMemory[i].Scan0, sourcePixelMemory[i].Scan0, (uint)testCount3);
                        }
                        else
                        {
                            //每行的长度
                            int testByte = Math.Min(sourcePixelMemory[i].Stride, destPixelMemory[i].Stride);
                            for (int hh = 0; hh < destPixelMemory[i].Height; hh++)
                            {
                                Buffer.MemoryCopy((byte*)(sourcePixelMemory[i].Scan0 + hh * sourcePixelMemory[i].Stride), (byte*)(destPixelMemory[i].Scan0 + hh * destPixelMemory[i].Stride), testByte, testByte);
                            }
                        }
                    });
                }
                finally
                {
                    // Only the source plane memories are disposed here.
                    Parallel.For(0, 3, (i) =>
                    {
                        sourcePixelMemory[i].Dispose();
                    });
                    source = null;
                }
            }
            if (DALMELIO.Core.Log.InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteInfo(VPModule.None, "CogCamera", $"Sn={CameraInfo.SN} CopyCogImage TimeUsed={(CpuClock.Current - startTimespan) * 1000} ms.");
            }
        }
        #endregion
        #region 事件
        /// <summary>
        /// Raised only from the Complete handler, and so only while TriggerMode is On.
        /// </summary>
        public event EventHandler<ImageArrivedEventArgs> ImageArrived;
        #endregion

        /// <summary>
        /// 定时器启动，进行相机连接状态监测
        /// </summary>
        /// <param name="state"></param>
        private void OnTimerCallBack(object state)
        {
            // If no successful health check has happened within CognexHeartBeatTimeout, the timer
            // is stopped, the device is disconnected and ConnectionLost is raised once. Otherwise
            // the link is probed and a success renews the timestamp.
            if ((DateTime.Now - _lastHealthTime).TotalMilliseconds > CognexCameraHelper.CognexHeartBeatTimeout)
            {
                // The timer is stopped before DisConnect so that no further tick repeats the
                // teardown. ConnectionLost is then raised on the timer's thread.
                _timer.Change(Timeout.Infinite, Timeout.Infinite);
                DisConnect();
                OnConnectionLost();
                return;
            }
            // 检查相机连接状态
            CheckCameraLinkState();
        }

        /// <summary>
        /// 检查健康状态，增加最近的健康时间戳
        /// </summary>
        private void CheckCameraLinkState()
        {
            // A failed check leaves the timestamp alone, so failures add up until
            // CognexHeartBeatTimeout is exceeded. For instance, if the timeout equalled three
            // intervals, about three failed ticks in a row would end in a disconnect.
            if(CheckCognexCameraConnection())
            {
                 _lastHealthTime = DateTime.Now;
            }
        }
        /// <summary>
        /// 主动请求检查Cognex相机连接状态
        /// <para>如果还未连接，或者与底层通信异常都返回False，</para>
        /// 需要重试重连
        /// </summary>
        /// <returns>True表示连接正常，False表示连接异常</returns>
        private bool CheckCognexCameraConnection()
        {
            // Cognex相机的健康状态依赖于底层GigE Access接口
            try
            {
                // After DisConnect this returns false, so _lastHealthTime is not renewed.
                if (_device == null || !_isConnected)
                {
                    if (DALMELIO.Core.Log.InstanceLogBase.IsDebugEnable)
                    {
                        RunningLog.WriteDebug(VPModule.None, "CognexCamera", 
                            $"SN={Info.SN} CheckCognexCameraConnection: Device is null or not connected");
                    }
                    return false;
                }

                // 检查FrameGrabber是否可用
                if (_device.FrameGrabber == null)
                {
                    if (DALMELIO.Core.Log.InstanceLogBase.IsDebugEnable)
                    {
                        RunningLog.WriteDebug(VPModule.None, "CognexCamera", 
                            $"SN={Info.SN} CheckCognexCameraConnection: FrameGrabber is null");
                    }
                    return false;
                }

                // 检查GigE Access是否可用
                if (_device.FrameGrabber.OwnedGigEAccess != null)
                {
                    // A FIFO with GigE access is probed through its features; otherwise the
                    // grabber's serial number is checked.
                    return CheckGigEConnection();
                }

                // 如果不是GigE相机，通过检查基本功能来判断
                return CheckBasicCameraConnection();
            }
            catch (Exception ex)
            {
                if (DALMELIO.Core.Log.InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.None, "CognexCamera", 
                        $"SN={Info.SN} CheckCognexCameraConnection exception: {ex.Message}");
                }
                return false;
            }
        }

        /// <summary>
        /// 检查GigE连接
        /// </summary>
        /// <returns></returns>
        private bool CheckGigEConnection()
        {
            try
            {
                var gigeAccess = _device.FrameGrabber.OwnedGigEAccess;
                
                // 尝试读取一个简单的特征来验证连接
                if (_features.ContainsKey("DeviceVendorName"))
                {
                    var vendor = gigeAccess.GetFeature("DeviceVendorName");
                    return !string.IsNullOrEmpty(vendor);
                }

                // 如果没有DeviceVendorName，尝试其他常见特征
                if (_features.ContainsKey("DeviceModelName"))
                {
                    var model = gigeAccess.GetFeature("DeviceModelName");
                    return !string.IsNullOrEmpty(model);
                }

                if (_features.ContainsKey("DeviceSerialNumber"))
                {
                    var serial = gigeAccess.GetFeature("DeviceSerialNumber");
                    return !string.IsNullOrEmpty(serial);
                }

                // 最后尝试读取像素格式
                if (_features.ContainsKey("PixelFormat"))
                {
                    var pixelFormat = gigeAccess.GetFeature("PixelFormat");
                    return !string.IsNullOrEmpty(pixelFormat);
                }

                return true; // 如果没有特征可读，但没有异常，认为基本连接正常
            }
            catch (Exception ex)
            {
                if (DALMELIO.Core.Log.InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.None, "CognexCamera", 
                        $"SN={Info.SN} CheckGigEConnection exception: {ex.Message}");
                }
                return false;
            }
        }

        /// <summary>
        /// 检查基本相机连接（非GigE）
        /// </summary>
        /// <returns></returns>
        private bool CheckBasicCameraConnection()
        {
            try
            {
                // 对于非GigE相机，通过检查基本属性来判断连接状态
                if (!string.IsNullOrEmpty(_device.FrameGrabber.SerialNumber))
                {
                    return true;
                }

                return false;
            }
            catch (Exception ex)
            {
                if (DALMELIO.Core.Log.InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.None, "CognexCamera", 
                        $"SN={Info.SN} CheckBasicCameraConnection exception: {ex.Message}");
                }
                return false;
            }
        }
        /// <inheritdoc/>
        public event EventHandler ConnectionLost;
        /// <inheritdoc/>
        public string Format { get=>_pixelFormat; set
            {
                // The format can be changed unless the device is connected with an empty format.
                if(!(IsConnected&&_pixelFormat==string.Empty))
                {
                    _pixelFormat = value;
                }
            }
        }

        /// <summary>
        /// 软件触发管理器
        /// </summary>
        public IVpCameraSoftTriggerManager SoftTriggerManager { get=>_softTriggerManager; }
        /// <summary>
        /// 相机配置信息
        /// </summary>
        public IVPCameraInfo CameraInfo { get => Info; }
        /// <summary>
        /// 采集图像旋转方向
        /// </summary>
        public CameraTransformEnum Transform { get => _transform; set => _transform = value; }
        /// <summary>
        /// 执行相机软件触发
        /// </summary>
        public void ExecuteSoftwareTrigger()
        {
           
        }
        /// <summary>
        /// 触发相机连接丢失事件
        /// </summary>
        protected virtual void OnConnectionLost()
        {
            // Handlers are invoked on the calling thread, which after a heartbeat timeout is the
            // timer's thread.
            ConnectionLost?.Invoke(this, EventArgs.Empty);
        }

        #endregion 函数定义
    }
}
