/*
 * Keeps cached copies of the camera's features and exposes them as properties whose setters write
 * the matching device feature through the Try* helpers, updating the backing field from the
 * result. Crop setters reread both offset and size afterwards, because the device snaps and bounds
 * them. LoadIOInfos builds a per-line capability table by selecting each IO line in turn.
 * EnableStroboscopic and DisableStroboscopic then use that table to switch lines between the
 * exposure signal and a user output. The line selector and the balance-ratio selector are shared
 * device state: every read or write of a dependent feature selects its line or colour channel
 * first. Changing TriggerMode also detaches and reattaches the frame callback and restarts the
 * stream grabber.
 */
using ThridLibray;
using IDevice = ThridLibray.IDevice;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Infrastructure;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Presentation.ViewModels;
using DALMELIO.Services.Zalnovio.Device.Camera;
using MVSDK_Net;

namespace DALMELIO.TalvoDor
{
    /// <summary>
    /// Rayple信相机实现
    /// </summary>
    public partial class TalvoDorCameraDevice : IVPCameraDevice
    {
        #region Fields
        /// <summary>
        /// Cached feature values. The getters return these without querying the device.
        /// LoadParamFromCamera fills them, and the setters change them only as the Try* helpers
        /// allow (float setters reread the device when a write fails).
        /// </summary>
        private CameraScanTypeEnum _scanType;
        private CameraAcquisitionModeEnum _acquisitionMode;
        /// <summary>
        /// Starts Off, and the TriggerMode setter does nothing when the new value equals this
        /// field.
        /// </summary>
        private CameraTriggerModeEnum _triggerMode = CameraTriggerModeEnum.Off;
        private string _pixelFormat;
        private double _exposure;
        private double _gain;
        private double _gamma;
        private double _triggerDelay;
        private int _x;
        private int _y;
        private int _width;
        private int _height;
        private double _lineDebouncerTime;
        private double _acquisitionFrequency;
        private CameraExposureAutoEnum _exposureAuto;
        private CameraTriggerActivationEnum _triggerActivation;
        private CameraTriggerSourceEnum _triggerSource;
        private CameraTiggerSelectorEnum _triggerSelector;
        /// <summary>
        /// Keyed by the line names the selector feature reports. It is refilled by LoadIOInfos on
        /// Open and handed out read-only through IOInfos.
        /// </summary>
        private readonly Dictionary<string, CameraIOInfo> _ioInfos = new Dictionary<string, CameraIOInfo>();
        private string _lineSelector;
        private string _lineSource;
        private string _lineMode;
        /// <summary>
        /// None makes ImageCallbackFunc and RetrieveImage skip DoTransform entirely.
        /// </summary>
        private CameraTransformEnum _transform = CameraTransformEnum.None;
        private TalvoDorEnum.AutoWhiteBalanceEnum _autoWhiteBalance = TalvoDorEnum.AutoWhiteBalanceEnum.Off;


        /// <summary>
        /// Null until Open succeeds and again after OnClose. IsOpen and IsConnected are derived
        /// from it.
        /// </summary>
        internal IDevice _device;
        // 抓图器
        private Bitmap _snapBitmap;
        /// <summary>
        /// A single conversion parameter block that ConvertWithDemosaic refills for every frame and
        /// passes by ref to IMV_PixelConvert.
        /// </summary>
        MVSDK_Net.IMVDefine.IMV_PixelConvertParam _stPixelConvertParam;
        /// <summary>
        /// Byte size of the unmanaged buffer behind _colorImgTransferDst. Zero means nothing has
        /// been allocated yet.
        /// </summary>
        int _colorImgTransferDstSize = 0;
        /// <summary>
        /// Created in the constructor and reset, enabled or disabled by StartGrabbing, StopGrabber
        /// and OnGrabImage.
        /// </summary>
        internal SoftTriggerManager _softTriggerManager;
        #endregion

        #region Methods
        /// <summary>
        /// LineMode, LineDebouncerTimeAbs and LineSource report values for whichever line is
        /// currently selected, so each line is selected before its features are read. The selector
        /// is left on the last line that was selected.
        /// </summary>
        private void LoadIOInfos()
        {
            if (RunningLog.IsDebugEnable)
                RunningLog.WriteDebug(VPModule.VC, nameof(TalvoDor), "Load IO infos.");
            // Cleared first so that a reopen does not add the same line key twice.
            _ioInfos.Clear();
            var ioInfos = _ioInfos;
            var lineSeclectEnumParam = _device.ParameterCollection[ParametrizeNameSet.IOLineSelector];
            if (lineSeclectEnumParam == null)
                return;

            var lines = lineSeclectEnumParam?.GetAllValues();
            if (lines == null)
                return;

            foreach (var line in lines)
            {
                // A line the device refuses to select gets no entry at all.
                if (TrySetEnumValue(ParametrizeNameSet.IOLineSelector, line))
                {
                    var lineModeEnumParam = _device.ParameterCollection[ParametrizeNameSet.IOLineMode];
                    if (lineModeEnumParam == null)
                        continue;

                    var lineModes = lineModeEnumParam?.GetAllValues();
                    if (lineModes == null)
                        continue;

                    var modesEnumerable = lineModes;

                    var ioInfo = new CameraIOInfo();
                    // The entry is added before the mode is parsed. A line whose mode fails to
                    // parse therefore stays in the table with only Line, CanOutput and CanRead
                    // filled.
                    ioInfos.Add(line, ioInfo);
                    ioInfo.Line = line;
                    ioInfo.CanOutput = modesEnumerable.Contains(CameraFeatureNames.LineMode.Output);
                    ioInfo.CanRead = modesEnumerable.Contains(CameraFeatureNames.LineMode.Input);

                    var mode = lineModeEnumParam.GetValue();
                    // Enum.TryParse is case-sensitive here and also accepts numeric strings.
                    if (Enum.TryParse<CameraLineModeEnum>(mode, out var lineMode) == false)
                    {
                        if (RunningLog.IsWarningEnable)
                            RunningLog.WriteWarning(VPModule.VC, "TalvoDorCamera", $"LoadIOInfos Cannot parse line mode of {mode}");
                        continue;
                    }

                    ioInfo.LineMode = lineMode;
                    if (TryGetFloatValue(ParametrizeNameSet.IOLineDebouncerTimeAbs, out var lineDebouncerTimeAbs))
                    {
                        ioInfo.IOLineDebouncerTimeAbs = lineDebouncerTimeAbs;
                    }

                    var lineSourceEnumParam = _device.ParameterCollection[ParametrizeNameSet.IOLineSource];

                    if (lineSourceEnumParam == null)
                        continue;

                    var sources = lineSourceEnumParam?.GetAllValues() ?? new List<string>();
                    foreach (var source in sources)
                    {
                        // This is a prefix match, so any source whose name begins with these
                        // feature names counts.
                        if (source.StartsWith(CameraFeatureNames.LineSource.ExposureActive))
                        {
                            ioInfo.CanStroboscopic = true;
                        }
                        else if (source.StartsWith(CameraFeatureNames.LineSource.UserOutput))
                        {
                            // The user-output source is recorded only for output-capable lines.
                            // When several sources match, the last one in the list is kept.
                            if (ioInfo.CanOutput)
                            {
                                ioInfo.CanWrite = true;
                                ioInfo.UserOutput = source;
                            }
                        }
                    }

                    // Unlike the prefix test above, this needs an exact "ExposureActive" match and
                    // the line already in Output mode.
                    ioInfo.IsStroboscopicEnabled = (lineMode == CameraLineModeEnum.Output
                        && lineSourceEnumParam.GetValue() is string s
                        && s.Equals("ExposureActive"));
                }
            }
        }

        /// <summary>
        /// Every line that is currently strobing is reverted before any check runs, so they are
        /// switched off even when this call then returns false. The three writes go selector, then
        /// mode, then source, because mode and source apply to the selected line. If a later write
        /// fails, the earlier writes stay on the device and the table entry is left unchanged.
        /// </summary>
        public bool EnableStroboscopic(string line)
        {
            if (RunningLog.IsDebugEnable)
                RunningLog.WriteDebug(VPModule.VC, nameof(TalvoDor), $"Enable stroboscopic line={line}.");
            DisableStroboscopic();

            if (IOInfos.TryGetValue(line, out var info) == false)
            {
                return false;
            }

            if (info.CanStroboscopic == false)
            {
                return false;
            }

            if (TrySetEnumValue(ParametrizeNameSet.IOLineSelector, line) == false)
            {
                return false;
            }

            if (TrySetEnumValue(ParametrizeNameSet.IOLineMode, CameraFeatureNames.LineMode.Output) == false)
            {
                return false;
            }

            if (TrySetEnumValue(ParametrizeNameSet.IOLineSource, "ExposureActive") == false)
            {
                return false;
            }

            info.LineMode = CameraLineModeEnum.Output;
            info.IsStroboscopicEnabled = true;

            return true;
        }

        /// <summary>
        /// Only lines the table marks as enabled are touched. Their source is put back to the
        /// recorded UserOutput, which is null for a line that had no user-output source. The flag
        /// is cleared whether or not the writes succeed.
        /// </summary>
        public void DisableStroboscopic()
        {
            if (RunningLog.IsDebugEnable)
                RunningLog.WriteDebug(VPModule.VC, nameof(TalvoDor), $"Disable stroboscopic of all line.");
            foreach (var info in IOInfos.Values)
            {
                if (info.CanStroboscopic == false)
                    continue;
                if (info.IsStroboscopicEnabled == false)
                    continue;

                if (TrySetEnumValue(ParametrizeNameSet.IOLineSelector, info.Line))
                {
                    TrySetEnumValue(ParametrizeNameSet.IOLineSource, info.UserOutput);
                }

                info.IsStroboscopicEnabled = false;
            }
        }

        /// <summary>
        /// The line is forced into Input mode before the debouncer is written. The table stores the
        /// requested value even when TrySetFloatValue clamped it. For example, with a range of 0 to
        /// 5000, a request of 8000 writes 5000 to the device but records 8000.
        /// </summary>
        public bool SetLineDebouncerTime(string line, double debouncerTime)
        {
            if (IOInfos.TryGetValue(line, out var info) == false
                || TrySetEnumValue(ParametrizeNameSet.IOLineSelector, line) == false)
                return false;

            if (TrySetEnumValue(ParametrizeNameSet.IOLineMode, CameraFeatureNames.LineMode.Input) == false)
                return false;

            if (TrySetFloatValue(ParametrizeNameSet.IOLineDebouncerTimeAbs, debouncerTime))
            {
                info.IOLineDebouncerTimeAbs = debouncerTime;
                return true;
            }

            return false;
        }

        /// <summary>
        /// An unknown line returns 0, which reads the same as a disabled debouncer.
        /// </summary>
        public double GetLineDebouncerTime(string line)
        {
            if (IOInfos.TryGetValue(line, out var info))
            {
                return info.IOLineDebouncerTimeAbs;
            }

            return 0;
        }
        #endregion

        #region Events
        public event EventHandler<ImageArrivedEventArgs> ImageArrived;
        public event EventHandler ConnectionLost;
        #endregion

        #region Properties

        #region Camera Parameter

        /// <summary>
        /// The write and the reload run inside the scope returned by HoldTriggerMode(this, Off).
        /// The scope is disposed after the dependent exposure, gain, gamma and crop values are
        /// reread.
        /// </summary>
        public string Format
        {
            get { return _pixelFormat; }
            set
            {
                if (RunningLog.IsDebugEnable)
                    RunningLog.WriteDebug(VPModule.VC, nameof(TalvoDor), $"Set Format {value}.");
                using (VPCameraDeviceHelper.HoldTriggerMode(this, CameraTriggerModeEnum.Off))
                {
                    TrySetEnumValue(ref _pixelFormat, ParametrizeNameSet.ImagePixelFormat, value);
                    LoadParamFromCameraWhenFormatChanged();
                }
            }
        }

        public double Exposure
        {
            get { return _exposure; }
            set
            {
                if (RunningLog.IsDebugEnable)
                    RunningLog.WriteDebug(VPModule.VC, nameof(TalvoDor), $"Set Exposure {value}.");
                // TrySetFloatValue clamps out-of-range values and still reports success. On
                // failure this field takes the device's current value, or 0 if it cannot be read.
                TrySetFloatValue(ref _exposure, ParametrizeNameSet.ExposureTime, value);
            }
        }

        public double Gain
        {
            get { return _gain; }
            set 
            {
                if (RunningLog.IsDebugEnable)
                    RunningLog.WriteDebug(VPModule.VC, nameof(TalvoDor), $"Set Gain {value}.");
                TrySetFloatValue(ref _gain, ParametrizeNameSet.GainRaw, value);
            }
        }

        public double Gamma
        {
            get { return _gamma; }
            set
            {
                if (RunningLog.IsDebugEnable)
                    RunningLog.WriteDebug(VPModule.VC, nameof(TalvoDor), $"Set Gamma {value}.");
                TrySetFloatValue(ref _gamma, ParametrizeNameSet.Gamma, value); 
            }
        }

        /// <summary>
        /// Plain stored values. Neither setter writes anything to the device.
        /// </summary>
        public double AutoTargetValue { get; set; }
        public bool AutoAOIUsageWhiteBalance { get; set; }

        /// <summary>
        /// 去抖时间，0表示禁用，其他表示去抖的时间(Unit:us)
        /// </summary>
        public double LineDebouncerTime
        {
            get { return _lineDebouncerTime; }
            set 
            {
                if (RunningLog.IsDebugEnable)
                    RunningLog.WriteDebug(VPModule.VC, nameof(TalvoDor), $"Set LineDebouncerTime {value}.");
                // This writes the debouncer of whichever line the device selector currently points
                // at, and bypasses IOInfos, so the per-line table keeps its old value.
                TrySetFloatValue(ref _lineDebouncerTime, ParametrizeNameSet.IOLineDebouncerTimeAbs, value); 
            }
        }
        public int X
        {
            get { return _x; }
            set
            {
                if (RunningLog.IsDebugEnable)
                    RunningLog.WriteDebug(VPModule.VC, nameof(TalvoDor), $"Set X {value}.");
                // The success flag is ignored, and the reread below sets _x to what the device
                // actually holds. For example, with min 0 and increment 4, a request of 101
                // becomes 0 + 101/4*4 = 100.
                TrySetIntValue(ref _x, ParametrizeNameSet.ImageOffsetX, value);

                LoadIntFeature(_device, ParametrizeNameSet.ImageOffsetX, this.Features.CropX, out _x);
                //active width might also change due to bounding !!!
                LoadIntFeature(_device, ParametrizeNameSet.ImageWidth, this.Features.CropWidth, out _width);
            }
        }
        public int Y
        {
            get { return _y; }
            set
            {
                if (RunningLog.IsDebugEnable)
                    RunningLog.WriteDebug(VPModule.VC, nameof(TalvoDor), $"Set Y {value}.");
                // As with X, the reread below replaces the requested value with the device's
                // bounded, snapped offset.
                TrySetIntValue(ref _y, ParametrizeNameSet.ImageOffsetY, value);

                LoadIntFeature(_device, ParametrizeNameSet.ImageOffsetY, this.Features.CropY, out _y);
                //active height might also change due to bounding !!!
                LoadIntFeature(_device, ParametrizeNameSet.ImageHeight, this.Features.CropHeight, out _height);
            }
        }
        public int Width
        {
            get { return _width; }
            set
            {
                if (RunningLog.IsDebugEnable)
                    RunningLog.WriteDebug(VPModule.VC, nameof(TalvoDor), $"Set Width {value}.");
                // The offset is reread as well, so CropX's range tracks the new width.
                TrySetIntValue(ref _width, ParametrizeNameSet.ImageWidth, value);

                LoadIntFeature(_device, ParametrizeNameSet.ImageOffsetX, this.Features.CropX, out _x);
                //active width might also change due to bounding !!!
                LoadIntFeature(_device, ParametrizeNameSet.ImageWidth, this.Features.CropWidth, out _width);
            }
        }
        public int Height
        {
            get { return _height; }
            set
            {
                if (RunningLog.IsDebugEnable)
                    RunningLog.WriteDebug(VPModule.VC, nameof(TalvoDor), $"Set Height {value}.");
                // The Y offset is reread too, so CropY's range reflects the new height.
                TrySetIntValue(ref _height, ParametrizeNameSet.ImageHeight, value);

                LoadIntFeature(_device, ParametrizeNameSet.ImageOffsetY, this.Features.CropY, out _y);
                //active height might also change due to bounding !!!
                LoadIntFeature(_device, ParametrizeNameSet.ImageHeight, this.Features.CropHeight, out _height);
            }
        }
        public int AutoAOIOffsetX { get; set; }
        public int AutoAOIOffsetY { get; set; }
        public int AutoAOIWidth { get; set; }
        public int AutoAOIHeight { get; set; }

        /// <summary>
        /// 自动曝光属性
        /// </summary>
        public CameraExposureAutoEnum AutoExposureType
        {
            get { return _exposureAuto; }
            set
            {
                if (RunningLog.IsDebugEnable)
                    RunningLog.WriteDebug(VPModule.VC, nameof(TalvoDor), $"Set AutoExposureType {value}.");
                // The enum is written as the string from ConvertExposureAutoToString. On success
                // the field holds that string converted back, so it round-trips through both
                // helpers.
                TrySetEnumValue(
                        ref _exposureAuto, 
                        ParametrizeNameSet.ExposureAuto,
                        value,
                        CameraHelper.ConvertExposureAutoToString,
                        CameraHelper.ConvertExposureAutoFromString
                        );
            }
        }
        /// <summary>
        /// 硬件触发源
        /// </summary>
        public CameraTriggerSourceEnum TriggerSource
        {
            get { return _triggerSource; }
            set
            {
                if (RunningLog.IsDebugEnable)
                    RunningLog.WriteDebug(VPModule.VC, nameof(TalvoDor), $"Set TriggerSource {value}.");
                // Trigger source, activation and selector all go through the same enum-to-string
                // round trip as AutoExposureType.
                TrySetEnumValue(
                        ref _triggerSource, 
                        ParametrizeNameSet.TriggerSource,
                        value, 
                        CameraHelper.ConvertTriggerSourceToString,
                        CameraHelper.ConvertTriggerSourceFromString
                        );
            }
        }
        /// <summary>
        /// 触发边沿模式
        /// </summary>
        public CameraTriggerActivationEnum TriggerActivation
        {
            get { return _triggerActivation; }
            set
            {
                if (RunningLog.IsDebugEnable)
                    RunningLog.WriteDebug(VPModule.VC, nameof(TalvoDor), $"Set TriggerActivation {value}.");
                TrySetEnumValue(
                        ref _triggerActivation,
                        ParametrizeNameSet.TriggerActivation,
                        value,
                        CameraHelper.ConvertTriggerActivationToString,
                        CameraHelper.ConvertTriggerActivationFromString
                        );
            }
        }
        /// <summary>
        /// 触发对象
        /// </summary>
        public CameraTiggerSelectorEnum TriggerSelector
        {
            get { return _triggerSelector; }
            set
            {
                if (RunningLog.IsDebugEnable)
                    RunningLog.WriteDebug(VPModule.VC, nameof(TalvoDor), $"Set TriggerSelector {value}.");
                TrySetEnumValue(
                        ref _triggerSelector,
                        ParametrizeNameSet.TriggerSelector,
                        value,
                        CameraHelper.ConvertTriggerSelectorToString,
                        CameraHelper.ConvertTriggerSelectorFromString
                        );
            }
        }
        /// <summary>
        /// 触发模式
        /// </summary>
        public CameraTriggerModeEnum TriggerMode
        {
            get { return _triggerMode; }
            set
            {
                // The steps after the write run even if the write fails. In that case the branch
                // below follows the old _triggerMode, so a failed switch away from On still
                // restarts triggering.
                if (value != _triggerMode)
                {
                    if (RunningLog.IsDebugEnable)
                        RunningLog.WriteDebug(VPModule.VC, nameof(TalvoDor), $"Set TriggerMode {value}.");
                    TrySetEnumValue(ref _triggerMode,
                            ParametrizeNameSet.TriggerMode,
                            value,
                            CameraHelper.ConvertTriggerModeToString,
                            CameraHelper.ConvertTriggerModeFromString
                            );
                    // The callback is detached, and grabbing and triggering are stopped, before
                    // anything is reconfigured. For On, the code then sets continuous acquisition,
                    // reattaches the callback, opens the trigger on TriggerSource, and starts a
                    // grabber-driven loop so frames arrive through ImageCallbackFunc. For Off,
                    // acquisition becomes SingleFrame and the callback stays detached.
                    UnregisterImageCallback();
                    if (_device?.IsGrabbing ?? false)
                    {
                        _device?.ShutdownGrab();
                    }
                    if (_device?.IsTriggerOn ?? false)
                    {
                        _device?.TriggerSet.Close();
                    }
                    if (_triggerMode == CameraTriggerModeEnum.On)
                    {
                        AcquisitionMode = CameraAcquisitionModeEnum.Continous;
                        RegisterImageCallback();
                        _device.TriggerSet.Open(CameraHelper.ConvertTriggerSourceToString(TriggerSource));
                        _device.StreamGrabber.Start(GrabStrategyEnum.grabStrartegySequential, GrabLoop.ProvidedByStreamGrabber);
                    }
                    else
                    {
                        AcquisitionMode = CameraAcquisitionModeEnum.SingleFrame;
                    }
                }
            }
        }


        /// <summary>
        /// 硬件触发需要的图像张数
        /// </summary>
        public int HardImageNum { get; set; }
        /// <summary>
        /// 硬触发延时
        /// </summary>
        public double TriggerDelay
        {
            get { return _triggerDelay; }
            set 
            {
                if (RunningLog.IsDebugEnable)
                    RunningLog.WriteDebug(VPModule.VC, nameof(TalvoDor), $"Set TriggerDelay {value}.");
                TrySetFloatValue(ref _triggerDelay, ParametrizeNameSet.TriggerDelay, value); 
            }
        }
        public bool IsStroboscopicPhoto { get; set; }
        public string StroboscopicOutput { get; set; }


        /// <summary>
        /// Stored against the AcquisitionLineRate feature.
        /// </summary>
        public double AcquisitionFrequency
        {
            get { return _acquisitionFrequency; }
            set
            {
                if (RunningLog.IsDebugEnable)
                    RunningLog.WriteDebug(VPModule.VC, nameof(TalvoDor), $"Set AcquisitionFrequency {value}.");
                TrySetFloatValue(ref _acquisitionFrequency, ParametrizeNameSet.AcquisitionLineRate, value);
            }
        }
        public CameraAcquisitionModeEnum AcquisitionMode
        {
            get { return _acquisitionMode; }
            set
            {
                if (RunningLog.IsDebugEnable)
                    RunningLog.WriteDebug(VPModule.VC, nameof(TalvoDor), $"Set AcquisitionMode {value}.");
                TrySetEnumValue(
                        ref _acquisitionMode,
                        ParametrizeNameSet.AcquisitionMode,
                        value,
                        CameraHelper.ConvertAcquisitionModeToString,
                         CameraHelper.ConvertAcquisitionModeFromString);
            }
        }
        public CameraScanTypeEnum ScanType => _scanType;
        public bool IsOpen => _device?.IsOpen ?? false;
        public bool IsConnected => IsOpen;

        /// <summary>
        /// Set only by StartGrabbing and StopGrabbing. The TriggerMode setter starts the grabber
        /// without changing it.
        /// </summary>
        public bool IsGrabbing { get; private set; } 
        public CameraFeatures Features { get; }
        internal TalvoDorCameraInfo Info { get; set; }
        /// <summary>
        /// Lower-case substring test, so any format name containing one of these fragments counts
        /// as colour, and a null format gives false. The result selects the ToBitmap mode, the
        /// demosaic target format and the bitmap pixel format.
        /// </summary>
        public bool IsColor
        {
            get
            {
                string lowerPixelFormat = _pixelFormat?.ToLower();
                return lowerPixelFormat?.Contains("color") == true ||
                       lowerPixelFormat?.Contains("yuv") == true ||
                       lowerPixelFormat?.Contains("rg") == true ||
                       lowerPixelFormat?.Contains("bayer") == true;
            }
        }

        /// <summary>
        /// Writing this moves the device selector, which changes the line that LineMode, LineSource
        /// and LineDebouncerTime address. LoadIOInfos and the stroboscopic methods move it as well.
        /// </summary>
        public string LineSelector
        {
            get { return _lineSelector; }
            set
            {
                TrySetEnumValue(ref _lineSelector, ParametrizeNameSet.IOLineSelector, value);
            }
        }

        public string LineMode
        {
            get { return _lineMode; }
            set
            {
                TrySetEnumValue(ref _lineMode, ParametrizeNameSet.IOLineMode, value);
            }
        }

        public string LineSource
        {
            get { return _lineSource; }
            set
            {
                TrySetEnumValue(ref _lineSource, ParametrizeNameSet.IOLineSource, value);
            }
        }

        public IReadOnlyDictionary<string, CameraIOInfo> IOInfos => _ioInfos;

        public IVPCameraInfo CameraInfo => Info;

        public IVpCameraSoftTriggerManager SoftTriggerManager => _softTriggerManager;

        /// <summary>
        /// Stored only. It is applied per frame in the image path.
        /// </summary>
        public CameraTransformEnum Transform { get { return _transform; } set { _transform = value; } }
        #endregion

        #region Rayple Specific Camera Parameter
        /// <summary>
        /// The getter queries the device on every call. Any value other than "Once", including an
        /// empty one, maps to Off.
        /// </summary>
        public TalvoDorEnum.AutoWhiteBalanceEnum AutoWhiteBalance
        {
            get
            {
                LoadEnumFeature(_device, ParametrizeNameSet.BalanceWhiteAuto, Features.AutoWhiteBalance, out var balanceWhiteAuto);
                if (balanceWhiteAuto == "Once")
                    this._autoWhiteBalance = TalvoDorEnum.AutoWhiteBalanceEnum.Once;
                else
                    this._autoWhiteBalance = TalvoDorEnum.AutoWhiteBalanceEnum.Off;
                return this._autoWhiteBalance;
            }
            set
            {
                // After writing the mode, the setter pauses 100 ms and reads the mode back into a
                // discarded local. It sets the field to Off whatever value was requested, then
                // rereads the blue, green and red ratios, leaving the ratio selector on Red.
                string stringValue = this._autoWhiteBalance.ToString();
                TrySetEnumValue(ref stringValue, ParametrizeNameSet.BalanceWhiteAuto, value.ToString());
                this._autoWhiteBalance = value;

                Thread.Sleep(100);
                LoadEnumFeature(_device, ParametrizeNameSet.BalanceWhiteAuto, Features.AutoWhiteBalance, out stringValue);
                this._autoWhiteBalance = TalvoDorEnum.AutoWhiteBalanceEnum.Off;

                TrySetEnumValue(ref this._whiteBalanceRationSelect, ParametrizeNameSet.BalanceRatioSelector, "Blue");
                LoadFloatFeature(_device, ParametrizeNameSet.BalanceRatio, Features.WhiteBalanceRatioB, out var tmpWhiteBalanceRatioB);
                this._whiteBalanceRatioB = (float)Math.Round(tmpWhiteBalanceRatioB, 2);

                TrySetEnumValue(ref this._whiteBalanceRationSelect, ParametrizeNameSet.BalanceRatioSelector, "Green");
                LoadFloatFeature(_device, ParametrizeNameSet.BalanceRatio, Features.WhiteBalanceRatioG, out var tmpWhiteBalanceRatioG);
                this._whiteBalanceRatioG = (float)Math.Round(tmpWhiteBalanceRatioG, 2);

                TrySetEnumValue(ref this._whiteBalanceRationSelect, ParametrizeNameSet.BalanceRatioSelector, "Red");
                LoadFloatFeature(_device, ParametrizeNameSet.BalanceRatio, Features.WhiteBalanceRatioR, out var tmpWhiteBalanceRatioR);
                this._whiteBalanceRatioR = (float)Math.Round(tmpWhiteBalanceRatioR, 2);
            }
        }
        /// <summary>
        /// Each ratio getter selects its channel, reads BalanceRatio and rounds to two decimals, so
        /// 1.23456 is returned as 1.23.
        /// </summary>
        public float WhiteBalanceRatioR
        {
            get
            {
                TrySetEnumValue(ref this._whiteBalanceRationSelect, ParametrizeNameSet.BalanceRatioSelector, "Red");
                LoadFloatFeature(_device, ParametrizeNameSet.BalanceRatio, Features.WhiteBalanceRatioR, out var tmpWhiteBalanceRatio);
                this._whiteBalanceRatioR = (float)Math.Round(tmpWhiteBalanceRatio, 2);
                return this._whiteBalanceRatioR;
            }
            set
            {
                // oldValue is a throwaway local. The field takes the requested value even if the
                // device clamped it to its range.
                double oldValue = Math.Round(this._whiteBalanceRatioR, 2);
                TrySetEnumValue(ref this._whiteBalanceRationSelect, ParametrizeNameSet.BalanceRatioSelector, "Red");
                TrySetFloatValue(ref oldValue, ParametrizeNameSet.BalanceRatio, value);
                this._whiteBalanceRatioR = (float)value;
            }
        }
        public float WhiteBalanceRatioG
        {
            get
            {
                TrySetEnumValue(ref this._whiteBalanceRationSelect, ParametrizeNameSet.BalanceRatioSelector, "Green");
                LoadFloatFeature(_device, ParametrizeNameSet.BalanceRatio, Features.WhiteBalanceRatioG, out var tmpWhiteBalanceRatio);
                this._whiteBalanceRatioG = (float)Math.Round(tmpWhiteBalanceRatio, 2);
                return this._whiteBalanceRatioG;
            }
            set
            {
                // Same sequence as the red ratio, with Green selected.
                TrySetEnumValue(ref this._whiteBalanceRationSelect, ParametrizeNameSet.BalanceRatioSelector, "Green");
                double oldValue = Math.Round(this._whiteBalanceRatioG, 2);
                TrySetFloatValue(ref oldValue, ParametrizeNameSet.BalanceRatio, value);
                this._whiteBalanceRatioG = (float)value;
            }
        }
        public float WhiteBalanceRatioB
        {
            get
            {
                TrySetEnumValue(ref this._whiteBalanceRationSelect, ParametrizeNameSet.BalanceRatioSelector, "Blue");
                LoadFloatFeature(_device, ParametrizeNameSet.BalanceRatio, Features.WhiteBalanceRatioB, out var tmpWhiteBalanceRatio);
                this._whiteBalanceRatioB = (float)Math.Round(tmpWhiteBalanceRatio, 2);
                return this._whiteBalanceRatioB;
            }
            set
            {
                // Same sequence as the red ratio, with Blue selected.
                TrySetEnumValue(ref this._whiteBalanceRationSelect, ParametrizeNameSet.BalanceRatioSelector, "Blue");
                double oldValue = Math.Round(this._whiteBalanceRatioB, 2);
                TrySetFloatValue(ref oldValue, ParametrizeNameSet.BalanceRatio, value);
                this._whiteBalanceRatioB = (float)value;
            }
        }
        /// <summary>
        /// Cast directly to IMV_EBayerDemosaic in ConvertWithDemosaic. NotSupport turns off the
        /// conversion path.
        /// </summary>
        public TalvoDorEnum.DemosaicEnum Demosaic
        {
            get { return _demosaic; }
            set
            {
                if (this._demosaic != value)
                {
                    this._demosaic = value;
                }
            }
        }
        #endregion
        #endregion

        #region SoftwareTrigger
        public void ExecuteSoftwareTrigger()
        {
            // Does nothing when no device is open.
            _device?.ExecuteSoftwareTrigger();
        }
        #endregion

        #region Event Raiser
        /// <summary>
        /// Raised from the device's ConnectionLost through Camera_ConnectionLost.
        /// </summary>
        protected virtual void OnConnectionLost()
        {
            this.ConnectionLost?.Invoke(this, EventArgs.Empty);
        }
        #endregion

    }
}
