/*
 * Wraps one camera, reached through the ThridLibray device API, behind the IVPCameraDevice
 * interface. Open finds the device by key and opens it, reads each IO line's capabilities and
 * every supported parameter into cached fields and Features ranges, and hooks the image callback.
 * Property setters write through Try-get/set helpers that refuse when the device is closed or the
 * parameter is missing, clamp numbers into range, and update a cached field only on success.
 * Frames either arrive in the grabber callback, which hands them to a waiting snap and raises
 * ImageArrived, or are polled by RetrieveImage during continuous grabbing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Threading;
using static WelmeFen.BasicFunctions;
using System.Runtime.InteropServices;
using DALMELIO.Algorithm.Wrapper.Tool;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Times;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Services.Zalnovio.Device.Camera;
using PixelFormat = System.Drawing.Imaging.PixelFormat;
using ThridLibray;
using IDevice = ThridLibray.IDevice;
using Log = DALMELIO.Core.Log;

namespace DALMELIO.TalvoDorCamera
{
    /// <summary>
    /// One instance owns at most one opened device in _device. All getters return cached fields,
    /// not live device reads, so the cache only follows the camera through Open,
    /// LoadAllParamFromCamera and the setters.
    /// </summary>
    public class TalvoDorCameraDevice : IVPCameraDevice
    {
        /// <summary>
        /// Kernel32 CopyMemory imported for CopyBitmap, which uses it to copy a whole pixel buffer
        /// in one call when source and destination strides match.
        /// </summary>
        [DllImport("Kernel32.dll", EntryPoint = "CopyMemory")]
        public static extern void CopyMemory(IntPtr dest, IntPtr src, uint count);

        #region Private Methods

        /// <summary>
        /// Rebuilds _ioInfos by selecting each line on the device in turn, because mode, source and
        /// debouncer parameters describe only the currently selected line. When it finishes, the
        /// device's line selector is left on the last line that could be selected, and later reads
        /// of LineMode or LineSource refer to that line.
        /// </summary>
        private void LoadIOInfos()
        {
            if (Log.InstanceLogBase.IsDebugEnable)
                RunningLog.WriteDebug(VPModule.APPLICATION, "TalvoDor", "Load IO infos.");
            // Cleared first because Dictionary.Add throws on a duplicate key, and Open calls this
            // on every open.
            _ioInfos.Clear();

            // 获取所有 line selector
            IEnumParameter lineSelector = _device.ParameterCollection[ParametrizeNameSet.IOLineSelector];
            var lines = lineSelector?.GetAllValues();
            // A device without a line selector leaves the dictionary empty, so EnableStroboscopic,
            // SetLineDebouncerTime and GetLineDebouncerTime then find no line.
            if (lines == null)
                return;
            foreach (var item in lines)
            {
                // Lines the device refuses to select are skipped and get no entry.
                if (!TrySetEnumValue(ParametrizeNameSet.IOLineSelector, item))
                    continue;
                // 可用的 line mode
                IEnumParameter lineMode = _device.ParameterCollection[ParametrizeNameSet.IOLineMode];
                var modes = lineMode?.GetAllValues();
                if (modes == null)
                    continue;
                var modes2 = modes;
                CameraIOInfo info = new CameraIOInfo();
                // The entry is added before the mode is parsed, so a line whose mode can't be
                // parsed still appears, with CanOutput and CanRead filled in but no LineMode,
                // debouncer or stroboscopic data.
                _ioInfos.Add(item, info);
                info.Line = item;
                // Capabilities come from the list of modes the line allows, not from its current
                // mode: a line listing both Input and Output gets both flags.
                info.CanOutput = modes2.Contains(CameraFeatureNames.LineMode.Output);
                info.CanRead = modes2.Contains(CameraFeatureNames.LineMode.Input);
                var currentModeValue = lineMode.GetValue();
                if (!Enum.TryParse(currentModeValue, out CameraLineModeEnum mode))
                {
                    if (Log.InstanceLogBase.IsWarningEnable)
                        RunningLog.WriteWarning(VPModule.APPLICATION, "TalvoDorCamera", "LoadIOInfos Cannot parse line mode of " + currentModeValue);
                    continue;
                }
                info.LineMode = mode;
                // The debouncer value is stored only when the device exposes it; otherwise the
                // property is left as CameraIOInfo set it.
                if (TryGetFloatValue(ParametrizeNameSet.IOLineDebouncerTimeAbs, out double debouncerTime))
                    info.IOLineDebouncerTimeAbs = debouncerTime;
                IEnumParameter lineSource = _device.ParameterCollection[ParametrizeNameSet.IOLineSource];
                // Without a line source parameter the line gets neither stroboscopic nor write
                // capability from the loop below.
                if (lineSource == null)
                    continue;
                var sources = lineSource?.GetAllValues();
                if (sources == null)
                    sources = new List<string>();
                foreach (var source in sources)
                {
                    // Prefix matching lets source names that start with ExposureActive or
                    // UserOutput but carry a suffix count as well.
                    if (source.StartsWith(CameraFeatureNames.LineSource.ExposureActive))
                    {
                        info.CanStroboscopic = true;
                    }
                    else if (source.StartsWith(CameraFeatureNames.LineSource.UserOutput) && info.CanOutput)
                    {
                        // Write capability needs both a UserOutput source and the Output mode. If
                        // several UserOutput sources are listed, the last one in the list is the
                        // one kept in UserOutput.
                        info.CanWrite = true;
                        info.UserOutput = source;
                    }
                }
                // Unlike the prefix match above, this compares the current source against
                // "ExposureActive" exactly, and only while the line is in Output mode.
                info.IsStroboscopicEnabled = mode == CameraLineModeEnum.Output && lineSource.GetValue() == "ExposureActive";
            }
        }
        /// <summary>
        /// Held by StartGrabbing so concurrent starts see a consistent IsGrabbing.
        /// </summary>
        private readonly object _snaplock = new object();
        /// <summary>
        /// Held by OnGrabImage and StopGrabber, so a snap and a grabber shutdown never run at the
        /// same time.
        /// </summary>
        private readonly object _bufferlock = new object();
        /// <summary>
        /// Reset by OnGrabImage before each soft trigger and set by ImageCallbackFunc in its
        /// finally block, so a waiting snap wakes on success, failure or exception.
        /// </summary>
        protected ManualResetEvent _snapImageWaitEvent = new ManualResetEvent(false);
        /// <summary>
        /// Hand-off slot from the callback thread to OnGrabImage; OnGrabImage takes it and sets it
        /// back to null after every wait.
        /// </summary>
        private Bitmap _snapBitmap;

        /// <summary>
        /// Keyed by the line names the device lists for its line selector. Filled only by
        /// LoadIOInfos, and exposed read-only through IOInfos.
        /// </summary>
        private readonly Dictionary<string, CameraIOInfo> _ioInfos = new Dictionary<string, CameraIOInfo>();
        /// <summary>
        /// 啟用頻閃，目前設計為：若為輸出，則將line源設置為頻閃。
        /// 使用條件為：Line1可以輸出頻閃，Line2可以輸入
        /// </summary>
        /// <param name="line"></param>
        /// <returns></returns>
        public bool EnableStroboscopic(string line)
        {
            // Turning off every enabled line first means these methods leave at most one line
            // marked as stroboscopic.
            if (Log.InstanceLogBase.IsDebugEnable)
                RunningLog.WriteDebug(VPModule.APPLICATION, "TalvoDor", "Enable stroboscopic line=" + line + ".");
            DisableStroboscopic();
            if (!IOInfos.TryGetValue(line, out CameraIOInfo info))
                return false;
            if (!info.CanStroboscopic)
                return false;
            // The selector must be written first because the mode and source writes below apply to
            // whichever line is selected.
            if (!TrySetEnumValue(ParametrizeNameSet.IOLineSelector, line))
                return false;
            if (!TrySetEnumValue(ParametrizeNameSet.IOLineMode, CameraFeatureNames.LineMode.Output))
                return false;
            if (!TrySetEnumValue(ParametrizeNameSet.IOLineSource, "ExposureActive"))
                return false;
            // The cached entry changes only after all three writes succeed. If a later write
            // fails, the device keeps whatever the earlier writes set, and the entry is left
            // unchanged.
            info.LineMode = CameraLineModeEnum.Output;
            info.IsStroboscopicEnabled = true;
            return true;
        }
        /// <summary>
        /// 關閉頻閃
        /// </summary>
        public void DisableStroboscopic()
        {
            // Switches each flagged line's source back to the UserOutput name LoadIOInfos recorded
            // for it. The flag is cleared whether or not the selector and source writes succeed.
            if (Log.InstanceLogBase.IsDebugEnable)
                RunningLog.WriteDebug(VPModule.APPLICATION, "TalvoDor", "Disable stroboscopic of all line.");
            foreach (var item in IOInfos.Values)
            {
                // 可用頻閃的開啟狀態
                if (item.CanStroboscopic && item.IsStroboscopicEnabled)
                {
                    if (TrySetEnumValue(ParametrizeNameSet.IOLineSelector, item.Line))
                    {
                        bool result = TrySetEnumValue(ParametrizeNameSet.IOLineSource, item.UserOutput);
                    }
                    item.IsStroboscopicEnabled = false;
                }
            }
        }
        /// <summary>
        /// 設置輸入line的防抖時間
        /// </summary>
        /// <param name="line"></param>
        /// <param name="debouncerTime"></param>
        /// <returns></returns>
        public bool SetLineDebouncerTime(string line, double debouncerTime)
        {
            // As a side effect this puts the line into Input mode and leaves the device's line
            // selector on it. A line the device never listed returns false with nothing written.
            if (!IOInfos.TryGetValue(line, out CameraIOInfo info))
                return false;
            if (!TrySetEnumValue(ParametrizeNameSet.IOLineSelector, line))
                return false;
            if (!TrySetEnumValue(ParametrizeNameSet.IOLineMode, CameraFeatureNames.LineMode.Input))
                return false;
            if (!TrySetFloatValue(ParametrizeNameSet.IOLineDebouncerTimeAbs, debouncerTime))
                return false;
            info.IOLineDebouncerTimeAbs = debouncerTime;
            return true;
        }
        /// <summary>
        /// 獲取輸入line的防抖時間
        /// </summary>
        /// <param name="line"></param>
        /// <returns></returns>
        public double GetLineDebouncerTime(string line)
        {
            // An unknown line returns 0, which a caller can't tell apart from a debouncer time of
            // 0.
            if (!IOInfos.TryGetValue(line, out CameraIOInfo info))
                return 0;
            return info.IOLineDebouncerTimeAbs;
        }
        #endregion
        #region 构造方法

        /// <summary>
        /// Builds the wrapper without touching hardware; Open must run before any parameter or grab
        /// call does anything. Memory pooling is on unless the FactoryDebug/IsSnapCacheImage
        /// setting is something other than "1", which is also its default.
        /// </summary>
        internal TalvoDorCameraDevice(CameraFeatures features, TalvoDorCameraInfo info)
        {
            Features = features;
            Info = info;
            _softTriggerManager = new SoftTriggerManager();
            _useMemoryPool =
                ResourceManager.AppSettings("FactoryDebug", "IsSnapCacheImage", "1") == "1";
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// 更新相机信息
        /// </summary>
        /// <param name="info"></param>
        public void UpdateCameraInfo(IVPCameraInfo info)
        {
            // The 'as' cast gives null for any other IVPCameraInfo implementation, and Info is
            // then null.
            Info = info as TalvoDorCameraInfo;
        }

        /// <summary>
        /// 关闭相机
        /// 实现IVPDevice接口
        /// </summary>
        public void Close()
        {
            // Close, Destroy and DisConnect all run the same teardown in OnClose.
            OnClose();
        }

        /// <summary>
        /// 连接相机
        /// 实现IVPDevice接口
        /// </summary>
        public void Connect()
        {

        }

        /// <summary>
        /// 销毁相机
        /// 实现IVPDevice接口
        /// </summary>
        public void Destroy()
        {
            OnClose();
        }

        /// <summary>
        /// IVPDevice接口
        /// </summary>
        public void DisConnect()
        {
            OnClose();
        }

        /// <summary>
        /// Detaches ConnectionLost before closing so the close itself is not reported as a lost
        /// connection. Then it stops the grabber and drops _device, which makes IsOpen false, so
        /// every Try helper refuses from then on. A second call finds _device null and only logs,
        /// though the log line reads Info.DeviceInfo.
        /// </summary>
        private void OnClose()
        {
            if (Log.InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.APPLICATION, "TalvoDor", "Disconnect camera " + Info.DeviceInfo.Key + ".");
            }
            if (_device != null)
            {
                _device.ConnectionLost -= Camera_ConnectionLost;
            }
            StopGrabber(_device);

            _device?.Close();
            _device = null;
        }

        /// <summary>
        /// 从相机直接采图
        /// 多次调用，会生成多张图，可以用于检验巡检等应用场景
        /// 以阻塞的方式返回采图结果，返回的图像为灰度图
        /// </summary>
        /// <param name="timeout">超时时间，单位ms</param>
        /// <returns></returns>
        public IImageData GrabImage(int timeout)
        {
            // Blocks for up to timeout milliseconds; OnGrabImage picks between polling and
            // soft-trigger snapping.
            return OnGrabImage(timeout);
        }

        /// <summary>
        /// 打开相机
        /// 实例化时需要打开相机，并进行各项参数的初始化
        /// </summary>
        public void Open()
        {
            if (Log.InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.APPLICATION, "TalvoDor", "Open camera " + Info.DeviceInfo.Key + " start.");
            }

            // A lookup miss triggers one re-enumeration through TalvoDorCameraHelper before giving
            // up.
            var camera = Enumerator.GetDeviceByKey(Info.DeviceInfo.Key);
            if (camera == null)
            {
                TalvoDorCameraHelper.GetCameraInfos();
                camera = Enumerator.GetDeviceByKey(Info.DeviceInfo.Key);
            }
            if (camera == null)
            {
                // Open reports failure only through the log; the caller must check IsOpen
                // afterwards.
                RunningLog.WriteError(VPModule.APPLICATION, "Camera", "TalvoDor", "0x00700010", "Open camera " + Info.DeviceInfo.Key + " failed with device created null.");

                return;
            }
            // Removes the handler from any device held before, so replacing _device never leaves a
            // handler hooked on an old device.
            if (_device != null)
            {
                _device.ConnectionLost -= Camera_ConnectionLost;
            }
            if (!camera.Open())
            {
                RunningLog.WriteError(VPModule.APPLICATION, "Camera", "TalvoDor", "0x00700010", "Open camera " + Info.DeviceInfo.Key + " failed.");

                return;
            }
            _device = camera;
            _device.ConnectionLost += Camera_ConnectionLost;
            // Sixteen driver buffers are requested, but only when the device offers a stream
            // grabber.
            _device.StreamGrabber?.SetBufferCount(16);
            // 在参数读取前，相机设为暂停状态
            IsGrabbing = false;
            // 读取与IO相关的相机参数
            LoadIOInfos();
            // 注册相机抓图回调
            RegisterImageCallback();
            //// 读取全部参数
            LoadParamFromCamera(_device);

            // At this point _triggerMode holds what LoadParamFromCamera just read from the device.
            // Assigning it back through the setter runs the full re-arm sequence: continuous
            // acquisition, the callback, the trigger opened on the cached source, and a started
            // stream.
            if (_triggerMode == CameraTriggerModeEnum.On)
            {
                TriggerMode = _triggerMode;
            }
            if (Log.InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.APPLICATION, "TalvoDor", "Open camera " + Info.DeviceInfo.Key + " done.");
            }
        }

        /// <summary>
        /// 加载所有相机参数来同步物理相机的当前参数配置
        /// </summary>
        public void LoadAllParamFromCamera()
        {
            // Does nothing while the device is closed, so the cached fields keep their last
            // values.
            if (IsOpen)
                LoadParamFromCamera(_device);
        }
        /// <summary>
        /// 加载相机参数。
        /// 当设定pixelformat时需要重新读取相机相关的参数。
        /// 比如color和mono相机的曝光参数的取值范围是不一样的。
        /// </summary>
        private void LoadParamFromCameraWhenFormatChanged()
        {
            // Re-reads only exposure, gain, gamma and the crop values, whose ranges the Format
            // setter expects to depend on the pixel format. Trigger, IO and acquisition settings
            // are left as cached.
            if (IsOpen)
            {
                if (Log.InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.APPLICATION, "TalvoDor", "Load parameters from camera " + Info.DeviceInfo.Key + " when format changed.");
                }
                var device = _device;
                var feature = Features;
                LoadFloatFeature(device, ParametrizeNameSet.ExposureTime, feature.Exposure, out _exposure);


                LoadFloatFeature(device, ParametrizeNameSet.GainRaw, feature.Gain, out _gain);
                LoadFloatFeature(device, ParametrizeNameSet.Gamma, feature.Gamma, out _gamma);

                LoadIntFeature(device, ParametrizeNameSet.ImageWidth, feature.CropWidth, out _width);
                LoadIntFeature(device, ParametrizeNameSet.ImageHeight, feature.CropHeight, out _height);
                LoadIntFeature(device, ParametrizeNameSet.ImageOffsetX, feature.CropX, out _x);
                LoadIntFeature(device, ParametrizeNameSet.ImageOffsetY, feature.CropY, out _y);
            }
        }

        /// <summary>
        /// Fills every cached field and the matching Features entry in one pass. Each Load helper
        /// also marks its feature supported or not, so an unsupported parameter leaves a 0 or empty
        /// cached value and IsSupported false. The IO line values read here belong to whichever
        /// line the device has selected, which after Open is the last line LoadIOInfos visited.
        /// </summary>
        private void LoadParamFromCamera(IDevice device)
        {
            if (Log.InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.APPLICATION, "TalvoDor", "Load parameters from camera " + Info.DeviceInfo.Key + ".");
            }
            var feature = Features;
            string mode;

            // Any value other than Linescan, including the empty string from a device without this
            // parameter, is treated as Areascan.
            LoadEnumFeature(device, "DeviceScanType", feature.DeviceScanType, out mode);
            _scanType = (mode == CameraFeatureNames.DeviceScanType.Linescan) ?
                CameraScanTypeEnum.Linescan :
                CameraScanTypeEnum.Areascan;
            // The hard trigger count is declared supported with range 1 to 255 whatever the device
            // reports.
            feature.HardTriggerNum.IsSupported = true;
            feature.HardTriggerNum.MinValue = 1;
            feature.HardTriggerNum.MaxValue = 255;

            LoadEnumFeature(device, ParametrizeNameSet.ImagePixelFormat, feature.PixelFormat, out _pixelFormat);

            LoadFloatFeature(device, ParametrizeNameSet.ExposureTime, feature.Exposure, out _exposure);


            LoadFloatFeature(device, ParametrizeNameSet.GainRaw, feature.Gain, out _gain);
            LoadFloatFeature(device, ParametrizeNameSet.Gamma, feature.Gamma, out _gamma);
            // Crop is marked supported without asking the device; support for each crop dimension
            // still comes from the loads below.
            feature.Crop.IsSupported = true;
            LoadIntFeature(device, ParametrizeNameSet.ImageWidth, feature.CropWidth, out _width);
            LoadIntFeature(device, ParametrizeNameSet.ImageHeight, feature.CropHeight, out _height);
            LoadIntFeature(device, ParametrizeNameSet.ImageOffsetX, feature.CropX, out _x);
            LoadIntFeature(device, ParametrizeNameSet.ImageOffsetY, feature.CropY, out _y);

            LoadFloatFeature(device, ParametrizeNameSet.IOLineDebouncerTimeAbs, feature.LineDebouncerTime, out _lineDebouncerTime);
            LoadFloatFeature(device, ParametrizeNameSet.AcquisitionLineRate, feature.AcquisitionFrequency, out _acquisitionFrequency);


            string autoMode;
            LoadEnumFeature(device, ParametrizeNameSet.ExposureAuto, feature.ExposureAuto, out autoMode);
            _exposureAuto = CameraHelper.ConvertExposureAutoFromString(autoMode);

            string acqMode;
            LoadEnumFeature(device, ParametrizeNameSet.AcquisitionMode, feature.AcquisitionMode, out acqMode);
            _acquisitionMode = CameraHelper.ConvertAcquisitionModeFromString(acqMode);

            string source, selector, triggerMode, activation;
            LoadEnumFeature(device, ParametrizeNameSet.TriggerSource, feature.HardTriggerSource, out source);
            LoadEnumFeature(device, ParametrizeNameSet.TriggerSelector, feature.TriggerSelector, out selector);
            LoadEnumFeature(device, ParametrizeNameSet.TriggerMode, feature.TriggerMode, out triggerMode);
            LoadEnumFeature(device, ParametrizeNameSet.TriggerActivation, feature.HardTriggerActivation, out activation);
            LoadEnumFeature(device, ParametrizeNameSet.IOLineSelector, feature.LineSelector, out _lineSelector);
            LoadFloatFeature(device, ParametrizeNameSet.TriggerDelay, feature.HardTriggerDelay, out _triggerDelay);
            LoadEnumFeature(device, ParametrizeNameSet.IOLineSource, feature.LineSource, out _lineSource);
            LoadEnumFeature(device, ParametrizeNameSet.IOLineMode, feature.LineMode, out _lineMode);
            // Each string is converted only after all reads are done; what the converters return
            // for an empty string from an unsupported parameter is left to CameraHelper.
            _triggerActivation = CameraHelper.ConvertTriggerActivationFromString(activation);
            _triggerSource = CameraHelper.ConvertTriggerSourceFromString(source);
            _triggerMode = CameraHelper.ConvertTriggerModeFromString(triggerMode);
            _triggerSelector = CameraHelper.ConvertTriggerSelectorFromString(selector);

            // Each trigger kind is reported only when a trigger source exists and the selector
            // list contains that kind's name. For example, a device listing only FrameStart gets
            // HardTrigger but not AcquisitionStart or LineStart.
            feature.HardTrigger.IsSupported = feature.HardTriggerSource.IsSupported
                && feature.TriggerSelector.Contains(CameraFeatureNames.TriggerSelector.FrameStart);
            feature.AcquisitionStart.IsSupported = feature.HardTriggerSource.IsSupported
                && feature.TriggerSelector.Contains(CameraFeatureNames.TriggerSelector.AcquisitionStart);

            feature.LineStart.IsSupported = feature.HardTriggerSource.IsSupported
                && feature.TriggerSelector.Contains(CameraFeatureNames.TriggerSelector.LineStart);

        }
        /// <summary>
        /// The three string overloads only wrap the name in the typed name object the parameter
        /// collection indexer expects.
        /// </summary>
        private void LoadEnumFeature(IDevice device, string name, CameraEnumFeature feature, out string value)
        {
            LoadEnumFeature(device, new EnumName(name), feature, out value);
        }
        private void LoadFloatFeature(IDevice device, string name, CameraRangeFeature feature, out double value)
        {
            LoadFloatFeature(device, new FloatName(name), feature, out value);
        }
        private void LoadIntFeature(IDevice device, string name, CameraRangeFeature feature, out int value)
        {
            LoadIntFeature(device, new IntegerName(name), feature, out value);
        }
        /// <summary>
        /// The value list is cleared even when the parameter is missing, so no stale choices
        /// survive a reload; in that case the output value is the empty string.
        /// </summary>
        private void LoadEnumFeature(IDevice device, IEnumName name, CameraEnumFeature feature, out string value)
        {
            value = string.Empty;
            var param = device.ParameterCollection[name];
            feature.Values.Clear();
            if (param != null)
            {
                var valueList = param.GetAllValues();
                feature.Values.AddRange(valueList);
                value = param.GetValue();
            }
            feature.IsSupported = param != null;
        }
        /// <summary>
        /// When the parameter is missing, MinValue and MaxValue keep their earlier values, and only
        /// IsSupported and the output value of 0 change.
        /// </summary>
        private void LoadFloatFeature(IDevice device, IFloatName name, CameraRangeFeature feature, out double value)
        {
            value = 0;
            IFloatParameter parameter = device.ParameterCollection[name];
            if (parameter != null)
            {
                feature.MinValue = parameter.GetMinimum();
                feature.MaxValue = parameter.GetMaximum();
                value = parameter.GetValue();
            }
            feature.IsSupported = parameter != null;
        }
        /// <summary>
        /// Also records the increment, which TrySetIntValue and the UI range rely on for valid crop
        /// values.
        /// </summary>
        private void LoadIntFeature(IDevice device, IIntegerName name, CameraRangeFeature feature, out int value)
        {
            value = 0;
            var param = device.ParameterCollection[name];
            if (param != null)
            {
                feature.MinValue = param.GetMinimum();
                feature.MaxValue = param.GetMaximum();
                feature.Increment = param.GetIncrement();
                value = (int)param.GetValue();
            }
            feature.IsSupported = param != null;
        }

        /// <summary>
        /// Refuses when the device is closed or the parameter is missing, logging a warning only
        /// when warning logging is enabled; the other Try helpers follow the same pattern.
        /// </summary>
        private bool TryGetEnumValue(IEnumName name, out string value)
        {
            value = null;
            if (!IsOpen)
            {
                if (Log.InstanceLogBase.IsWarningEnable)
                {
                    RunningLog.WriteWarning(VPModule.APPLICATION, "TalvoDorCamera", "SN=" + Info.SN + " TryGetEnumValue name='" + name.Name + "' Failed. Since device is not opened");
                }
                return false;
            }
            var param = _device.ParameterCollection[name];
            if (param == null)
            {
                if (Log.InstanceLogBase.IsWarningEnable)
                {
                    RunningLog.WriteWarning(VPModule.APPLICATION, "TalvoDorCamera", "SN=" + Info.SN + " TryGetEnumValue name='" + name.Name + "' Failed. since parameter is not found");
                }
                return false;
            }
            value = param.GetValue();
            return true;
        }
        /// <summary>
        /// Converts the typed value to the device's string name and back. On success the cached
        /// value is rebuilt from the written string, so it is whatever the FromString converter
        /// makes of it; on failure the cached value is untouched.
        /// </summary>
        private bool TrySetEnumValue<T>(ref T oldValue, IEnumName name, T newValue, Func<T, string> toStrFunc, Func<string, T> fromStrFunc)
        {
            string oldStr = toStrFunc(oldValue);
            string newStr = toStrFunc(newValue);
            if (TrySetEnumValue(ref oldStr, name, newStr))
            {
                oldValue = fromStrFunc(oldStr);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Updates the caller's cached string only after the device accepted the write.
        /// </summary>
        private bool TrySetEnumValue(ref string oldValue, IEnumName name, string value)
        {
            if (TrySetEnumValue(name, value))
            {
                oldValue = value;
                return true;
            }
            return false;
        }
        /// <summary>
        /// On failure the cache is re-read from the device, so it follows the camera rather than
        /// the refused value. If the device is closed, the re-read also fails and the cached value
        /// becomes 0.
        /// </summary>
        private bool TrySetFloatValue(ref double oldValue, IFloatName name, double value)
        {
            if (TrySetFloatValue(name, value))
            {
                oldValue = value;
                return true;
            }
            TryGetFloatValue(name, out oldValue);
            return false;
        }

        /// <summary>
        /// Reads the value back after writing and returns true only if it matches the request.
        /// Example: min 0, increment 4, request 10; TrySetIntValue writes 8, the read-back stores 8
        /// in oldValue, and the method returns false even though the device changed.
        /// </summary>
        protected bool TrySetIntValue(ref int oldValue, IIntegerName name, int value)
        {
            if (TrySetIntValue(name, value))
                if (TryGetIntValue(name, out oldValue))
                    return value == oldValue;
            return false;
        }

        /// <summary>
        /// Asking CanSetValue first means a name the enum doesn't list is refused with a warning
        /// instead of being sent.
        /// </summary>
        private bool TrySetEnumValue(IEnumName name, string value)
        {
            if (!IsOpen)
            {
                if (Log.InstanceLogBase.IsWarningEnable)
                {
                    RunningLog.WriteWarning(VPModule.APPLICATION, "TalvoDorCamera", "SN=" + Info.SN + " TrySetEnumValue name='" + name.Name + "' value='" + value + "' Failed. Since device is not opened");
                }
                return false;
            }
            var param = _device.ParameterCollection[name];
            if (param == null)
            {
                if (Log.InstanceLogBase.IsWarningEnable)
                {
                    RunningLog.WriteWarning(VPModule.APPLICATION, "TalvoDorCamera", "SN=" + Info.SN + " TrySetEnumValue name='" + name.Name + "' value='" + value + "' Failed. since parameter is not found");
                }
                return false;
            }
            if (!param.CanSetValue(value))
            {
                if (Log.InstanceLogBase.IsWarningEnable)
                {
                    RunningLog.WriteWarning(VPModule.APPLICATION, "TalvoDorCamera", "SN=" + Info.SN + " TrySetEnumValue name='" + name.Name + "' value='" + value + "' Failed. since value is not valid");
                }
                return false;
            }
            param.SetValue(value);
            return true;
        }
        /// <summary>
        /// Returns 0 with false when the device is closed or the parameter is missing.
        /// </summary>
        private bool TryGetFloatValue(IFloatName name, out double value)
        {
            value = 0;
            if (!IsOpen)
            {
                if (Log.InstanceLogBase.IsWarningEnable)
                {
                    RunningLog.WriteWarning(VPModule.APPLICATION, "TalvoDorCamera", "SN=" + Info.SN + " TryGetFloatValue name='" + name.Name + "' Failed. Since device is not opened");
                }
                return false;
            }
            var param = _device.ParameterCollection[name];
            if (param == null)
            {
                if (Log.InstanceLogBase.IsWarningEnable)
                {
                    RunningLog.WriteWarning(VPModule.APPLICATION, "TalvoDorCamera", "SN=" + Info.SN + " TryGetFloatValue name='" + name.Name + "' Failed. Since parameter is not found");
                }
                return false;
            }
            value = param.GetValue();
            return true;
        }
        /// <summary>
        /// A value outside the range is clamped rather than refused: only a warning is logged and
        /// the method still returns true. Example: min 10, max 100000, request 250000 writes
        /// 100000.
        /// </summary>
        private bool TrySetFloatValue(IFloatName name, double value)
        {
            if (!IsOpen)
            {
                if (Log.InstanceLogBase.IsWarningEnable)
                {
                    RunningLog.WriteWarning(VPModule.APPLICATION, "TalvoDorCamera", $"SN={Info.SN} TrySetFloatValue name='{name.Name}' value='{value}' Failed. Since device is not opened");
                }
                return false;
            }
            var param = _device.ParameterCollection[name];
            if (param == null)
            {
                if (Log.InstanceLogBase.IsWarningEnable)
                {
                    RunningLog.WriteWarning(VPModule.APPLICATION, "TalvoDorCamera", $"SN={Info.SN} TrySetFloatValue name='{name.Name}' value='{value}' Failed. since parameter is not found");
                }
                return false;
            }
            var min = param.GetMinimum();
            var max = param.GetMaximum();
            if (value < min || value > max)
            {
                if (Log.InstanceLogBase.IsWarningEnable)
                    RunningLog
                        .WriteWarning(VPModule.APPLICATION, "TalvoDorCamera", $"SN={Info.SN} TrySetFloatValue name='{name.Name}' value='{value}' min={min} max={max} Failed. since parameter is out of range");
                value = Math.Min(value, max);
                value = Math.Max(value, min);
            }
            param.SetValue(value);
            return true;
        }
        /// <summary>
        /// Truncates the device value to int, the type all cached crop fields use.
        /// </summary>
        private bool TryGetIntValue(IIntegerName name, out int value)
        {
            value = 0;
            if (!IsOpen)
            {
                if (Log.InstanceLogBase.IsWarningEnable)
                {
                    RunningLog.WriteWarning(VPModule.APPLICATION, "TalvoDorCamera", "SN=" + Info.SN + " TryGetIntValue name='" + name.Name + "' Failed. Since device is not opened");
                }
                return false;
            }
            var param = _device.ParameterCollection[name];
            if (param == null)
            {
                if (Log.InstanceLogBase.IsWarningEnable)
                {
                    RunningLog.WriteWarning(VPModule.APPLICATION, "TalvoDorCamera", "SN=" + Info.SN + " TryGetIntValue name='" + name.Name + "' Failed. Since parameter is not found");
                }
                return false;
            }
            value = (int)param.GetValue();
            return true;
        }
        /// <summary>
        /// Clamps to the range, then snaps down onto the increment grid that starts at min.
        /// Example: min 16, increment 8, request 45; (45 - 16) / 8 is 3 by integer division, 3 * 8
        /// + 16 gives 40, and 40 is written.
        /// </summary>
        private bool TrySetIntValue(IIntegerName name, int value)
        {
            if (!IsOpen)
            {
                if (Log.InstanceLogBase.IsWarningEnable)
                {
                    RunningLog.WriteWarning(VPModule.APPLICATION, "TalvoDorCamera", $"SN={Info.SN} TrySetIntValue name='{name.Name}' value='{value}' Failed. Since device is not opened");
                }
                return false;
            }
            var param = _device.ParameterCollection[name];
            if (param == null)
            {
                if (Log.InstanceLogBase.IsWarningEnable)
                {
                    RunningLog.WriteWarning(VPModule.APPLICATION, "TalvoDorCamera", $"SN={Info.SN} TrySetIntValue name='{name.Name}' value='{value}' Failed. since parameter is not found");
                }
                return false;
            }
            var min = param.GetMinimum();
            var max = param.GetMaximum();
            var increment = (int)param.GetIncrement();
            if (value < min || value > max)
            {
                if (Log.InstanceLogBase.IsWarningEnable)
                    RunningLog.WriteWarning(VPModule.APPLICATION, "TalvoDorCamera",
                        $"SN={Info.SN} TrySetFloatValue name='{name.Name}' value='{value}' min={min} max={max} increment={increment} Failed. since parameter is out of range");
                // Clamping happens before snapping, and snapping only rounds down, so the written
                // value never exceeds max.
                value = (int)Math.Min(value, max);
                value = (int)Math.Max(value, min);
            }
            // An increment of 0 or 1 skips snapping, which also avoids dividing by zero.
            if (increment > 1)
            {
                value = (int)(min + (value - min) / increment * increment);
            }
            param.SetValue(value);
            return true;
        }
        /// <summary>
        /// Same refusal rules as the other getters; returns false together with false as the value
        /// when refused.
        /// </summary>
        protected bool TryGetBoolValue(IBooleanName name, out bool value)
        {
            value = false;
            if (!IsOpen)
            {
                if (Log.InstanceLogBase.IsWarningEnable)
                {
                    RunningLog.WriteWarning(VPModule.APPLICATION, "TalvoDorCamera", "SN=" + Info.SN + " TryGetBoolValue name='" + name.Name + "' Failed. Since device is not opened");
                }
                return false;
            }
            var param = _device.ParameterCollection[name];
            if (param == null)
            {
                if (Log.InstanceLogBase.IsWarningEnable)
                {
                    RunningLog.WriteWarning(VPModule.APPLICATION, "TalvoDorCamera", "SN=" + Info.SN + " TryGetBoolValue name='" + name.Name + "' Failed. Since parameter is not found");
                }
                return false;
            }
            value = param.GetValue();
            return true;
        }
        /// <summary>
        /// Writes directly with no range or CanSetValue check, since a boolean has none.
        /// </summary>
        protected bool TrySetBoolValue(IBooleanName name, bool value)
        {
            if (!IsOpen)
            {
                if (Log.InstanceLogBase.IsWarningEnable)
                {
                    RunningLog.WriteWarning(VPModule.APPLICATION, "TalvoDorCamera", $"SN={Info.SN} TrySetBoolValue name='{name.Name}' value='{value}' Failed. Since device is not opened");
                }
                return false;
            }
            var param = _device.ParameterCollection[name];
            if (param == null)
            {
                if (Log.InstanceLogBase.IsWarningEnable)
                {
                    RunningLog.WriteWarning(VPModule.APPLICATION, "TalvoDorCamera", $"SN={Info.SN} TrySetBoolValue name='{name.Name}' value='{value}' Failed. since parameter is not found");
                }
                return false;
            }
            param.SetValue(value);
            return true;
        }

        #endregion

        #region Event Methods

        /// <summary>
        /// Hooked in Open and removed in OnClose and before a device is replaced, so each opened
        /// device reports through one handler.
        /// </summary>
        private void Camera_ConnectionLost(object sender, EventArgs e)
        {
            OnConnectionLost();
        }

        #endregion

        #region 实现接口

        /// <summary>
        /// Raised from ImageCallbackFunc on the grabber's thread, not from RetrieveImage.
        /// </summary>
        public event System.EventHandler<ImageArrivedEventArgs> ImageArrived;

        /// <summary>
        /// The device's own pixel format name, also what IsColor inspects.
        /// </summary>
        public string Format
        {
            get { return _pixelFormat; }
            set
            {
                if (Log.InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.APPLICATION, "TalvoDor", "Set Format " + value + ".");
                }
                // The write and the range reload run inside the scope HoldTriggerMode returns for
                // Software mode. The reload runs even when the device refused the format, so
                // ranges are re-read either way.
                using (VPCameraDeviceHelper.HoldTriggerMode(this, CameraTriggerModeEnum.Software))
                {
                    TrySetEnumValue(ref _pixelFormat, ParametrizeNameSet.ImagePixelFormat, value);
                    LoadParamFromCameraWhenFormatChanged();
                }
            }
        }

        /// <summary>
        /// 曝光时间，单位us
        /// </summary>
        public double Exposure
        {
            // Returns the cached value; call LoadAllParamFromCamera to pick up changes made to the
            // camera elsewhere.
            get { return _exposure; }
            set
            {
                if (Log.InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.APPLICATION, "TalvoDor", $"Set Exposure {value}.");
                }
                // Exposure, Gain, Gamma, LineDebouncerTime, TriggerDelay and AcquisitionFrequency
                // share TrySetFloatValue, so out-of-range values are clamped on the device.
                TrySetFloatValue(ref _exposure, ParametrizeNameSet.ExposureTime, value);
            }
        }

        public double Gain
        {
            get { return _gain; }
            set
            {
                if (Log.InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.APPLICATION, "TalvoDor", $"Set Gain {value}.");
                }
                TrySetFloatValue(ref _gain, ParametrizeNameSet.GainRaw, value);
            }
        }

        public double Gamma
        {
            get { return _gamma; }
            set
            {
                if (Log.InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.APPLICATION, "TalvoDor", $"Set Gamma {value}.");
                }
                TrySetFloatValue(ref _gamma, ParametrizeNameSet.Gamma, value);
            }
        }

        /// <summary>
        /// This value and AutoAOIUsageWhiteBalance are only stored; nothing in this class sends
        /// them to the device.
        /// </summary>
        public double AutoTargetValue { get; set; }

        public bool AutoAOIUsageWhiteBalance { get; set; }

        public double LineDebouncerTime
        {
            get { return _lineDebouncerTime; }
            set
            {
                if (Log.InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.APPLICATION, "TalvoDor", $"Set LineDebouncerTime {value}.");
                }
                TrySetFloatValue(ref _lineDebouncerTime, ParametrizeNameSet.IOLineDebouncerTimeAbs, value);
            }
        }


        /// <summary>
        /// ROI X
        /// </summary>
        public int X
        {
            // After the write, both the offset and the width are re-read together with their
            // Features ranges, so the cache matches what the device accepted even when clamping or
            // snapping changed the value.
            get { return _x; }
            set
            {
                if (Log.InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.APPLICATION, "TalvoDor", $"Set X {value}.");
                }
                TrySetIntValue(ref _x, ParametrizeNameSet.ImageOffsetX, value);
                LoadIntFeature(_device, ParametrizeNameSet.ImageOffsetX, Features.CropX, out _x);
                LoadIntFeature(_device, ParametrizeNameSet.ImageWidth, Features.CropWidth, out _width);
            }
        }

        /// <summary>
        /// ROI Y
        /// </summary>
        public int Y
        {
            get { return _y; }
            set
            {
                if (Log.InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.APPLICATION, "TalvoDor", $"Set Y {value}.");
                }
                // Y mirrors X: it re-reads the vertical offset and the height with their ranges.
                TrySetIntValue(ref _y, ParametrizeNameSet.ImageOffsetY, value);
                LoadIntFeature(_device, ParametrizeNameSet.ImageOffsetY, Features.CropY, out _y);
                LoadIntFeature(_device, ParametrizeNameSet.ImageHeight, Features.CropHeight, out _height);
            }
        }

        /// <summary>
        /// ROI Width
        /// </summary>
        public int Width
        {
            get { return _width; }
            set
            {
                if (Log.InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.APPLICATION, "TalvoDor", $"Set Width {value}.");
                }
                // Re-reads the horizontal offset as well as the width, so both cached values and
                // their ranges follow the device after the write.
                TrySetIntValue(ref _width, ParametrizeNameSet.ImageWidth, value);
                LoadIntFeature(_device, ParametrizeNameSet.ImageOffsetX, Features.CropX, out _x);
                LoadIntFeature(_device, ParametrizeNameSet.ImageWidth, Features.CropWidth, out _width);
            }
        }

        /// <summary>
        /// ROI Height
        /// </summary>
        public int Height
        {
            get { return _height; }
            set
            {
                if (Log.InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.APPLICATION, "TalvoDor", $"Set Height {value}.");
                }
                // Re-reads the vertical offset as well as the height, like the Width setter does
                // horizontally.
                TrySetIntValue(ref _height, ParametrizeNameSet.ImageHeight, value);
                LoadIntFeature(_device, ParametrizeNameSet.ImageOffsetY, Features.CropY, out _y);
                LoadIntFeature(_device, ParametrizeNameSet.ImageHeight, Features.CropHeight, out _height);
            }
        }

        /// <summary>
        /// The four AutoAOI values are stored only; this class never writes them to the device.
        /// </summary>
        public int AutoAOIOffsetX
        {
            get;
            set;
        }

        public int AutoAOIOffsetY
        {
            get;
            set;
        }

        public int AutoAOIWidth
        {
            get;
            set;
        }

        public int AutoAOIHeight
        {
            get;
            set;
        }

        public CameraExposureAutoEnum AutoExposureType
        {
            get
            {
                return _exposureAuto;
            }
            set
            {
                if (Log.InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.APPLICATION, "TalvoDor", $"Set AutoExposureType {value}.");
                }
                // Stored as the ExposureAuto enum string; a refused value leaves the cached
                // setting as it was.
                TrySetEnumValue(ref _exposureAuto, ParametrizeNameSet.ExposureAuto, value,
                    CameraHelper.ConvertExposureAutoToString, CameraHelper.ConvertExposureAutoFromString);
            }
        }

        public CameraTriggerSourceEnum TriggerSource
        {
            get
            {
                return _triggerSource;
            }
            set
            {
                if (Log.InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.APPLICATION, "TalvoDor", $"Set TriggerSource {value}.");
                }
                // Changing the source here does not reopen the trigger; only the TriggerMode
                // setter opens it, using the cached source.
                TrySetEnumValue(ref _triggerSource, ParametrizeNameSet.TriggerSource, value,
                    CameraHelper.ConvertTriggerSourceToString, CameraHelper.ConvertTriggerSourceFromString);
            }
        }

        public CameraTriggerActivationEnum TriggerActivation
        {
            get
            {
                return _triggerActivation;
            }
            set
            {
                if (Log.InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.APPLICATION, "TalvoDor", $"Set TriggerActivation {value}.");
                }
                TrySetEnumValue(ref _triggerActivation, ParametrizeNameSet.TriggerActivation, value,
                    CameraHelper.ConvertTriggerActivationToString, CameraHelper.ConvertTriggerActivationFromString);
            }
        }

        /// <summary>
        /// The cache type keeps its existing spelling CameraTiggerSelectorEnum.
        /// </summary>
        public CameraTiggerSelectorEnum TriggerSelector
        {
            get
            {
                return _triggerSelector;
            }
            set
            {
                if (Log.InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.APPLICATION, "TalvoDor", $"Set TriggerSelector {value}.");
                }
                TrySetEnumValue(ref _triggerSelector, ParametrizeNameSet.TriggerSelector, value,
                    CameraHelper.ConvertTriggerSelectorToString, CameraHelper.ConvertTriggerSelectorFromString);
            }
        }

        public CameraTriggerModeEnum TriggerMode
        {
            get
            {
                return _triggerMode;
            }
            set
            {
                if (Log.InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.APPLICATION, "TalvoDor", $"Set TriggerMode {value}.");
                }
                // The rest of this setter runs whether or not the write succeeded, and it acts on
                // the cached _triggerMode, which still holds the old mode after a refused write.
                TrySetEnumValue(ref _triggerMode, ParametrizeNameSet.TriggerMode, value,
                    CameraHelper.ConvertTriggerModeToString, CameraHelper.ConvertTriggerModeFromString);
                // The callback is removed, grabbing is shut down and the trigger is closed before
                // re-arming, so nothing keeps running from the previous mode.
                UnregisterImageCallback();
                if (_device?.IsGrabbing==true)
                {
                    _device?.ShutdownGrab();
                }
                if (_device?.IsTriggerOn == true)
                {
                    _device?.TriggerSet.Close();
                }
                // Trigger mode On needs continuous acquisition, the callback, the trigger open on
                // the current TriggerSource and a stream running its own loop. Any other mode
                // falls back to single-frame acquisition.
                if (_triggerMode == CameraTriggerModeEnum.On)
                {
                    AcquisitionMode = CameraAcquisitionModeEnum.Continuous;
                    RegisterImageCallback();
                    _device.TriggerSet.Open(CameraHelper.ConvertTriggerSourceToString(TriggerSource));
                    // The grabber runs its own loop here, so frames come only through ImageGrabbed
                    // into ImageCallbackFunc.
                    _device.StreamGrabber.Start(GrabStrategyEnum.grabStrartegySequential, GrabLoop.ProvidedByStreamGrabber);
                }
                else
                {
                    // In any other mode the callback stays removed and the stream stays stopped
                    // until StopGrabbing or another TriggerMode change registers it again.
                    AcquisitionMode = CameraAcquisitionModeEnum.SingleFrame;
                }
            }
        }
        /// <summary>
        /// Stored only; the HardTriggerNum feature range set in LoadParamFromCamera is not applied
        /// to it here.
        /// </summary>
        public int HardImageNum { get; set; }

        /// <summary>
        /// 下降沿触发后，对应通道开始延迟输出指定时间后再输出图像数据
        /// 单位us
        /// </summary>
        public double TriggerDelay
        {
            get { return _triggerDelay; }
            set
            {
                if (Log.InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.APPLICATION, "TalvoDor", $"Set TriggerDelay {value}.");
                }
                TrySetFloatValue(ref _triggerDelay, ParametrizeNameSet.TriggerDelay, value);
            }
        }

        /// <summary>
        /// This flag and StroboscopicOutput are only stored; actual strobe control goes through
        /// EnableStroboscopic and DisableStroboscopic.
        /// </summary>
        public bool IsStroboscopicPhoto
        {
            get;
            set;
        }

        public string StroboscopicOutput
        {
            get;
            set;
        }

        public double AcquisitionFrequency
        {
            get { return _acquisitionFrequency; }
            set
            {
                if (Log.InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.APPLICATION, "TalvoDor", $"Set AcquisitionFrequency {value}.");
                }
                // Written to the AcquisitionLineRate parameter, which LoadParamFromCamera reads
                // into the AcquisitionFrequency feature.
                TrySetFloatValue(ref _acquisitionFrequency, ParametrizeNameSet.AcquisitionLineRate, value);
            }
        }

        public CameraAcquisitionModeEnum AcquisitionMode
        {
            get { return _acquisitionMode; }
            set
            {
                if (Log.InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.APPLICATION, "TalvoDor", $"Set AcquisitionMode {value}.");
                }
                TrySetEnumValue(ref _acquisitionMode, ParametrizeNameSet.AcquisitionMode, value,
                    CameraHelper.ConvertAcquisitionModeToString, CameraHelper.ConvertAcquisitionModeFromString);
            }
        }

        /// <summary>
        /// Read-only; set once per parameter load from DeviceScanType.
        /// </summary>
        public CameraScanTypeEnum ScanType
        {
            get { return _scanType; }
        }
        public bool IsOpen
        {
            // False when no device is held, so all Try helpers fail while closed.
            get { return _device?.IsOpen == true; }
        }
        public bool IsConnected
        {
            get { return IsOpen; }
        }
        /// <summary>
        /// A flag kept by this class, not a live device query. Open clears it, and StartGrabbing
        /// and StopGrabbing set and clear it.
        /// </summary>
        public bool IsGrabbing
        {
            get; private set;
        }

        public CameraFeatures Features { get; }
        internal TalvoDorCameraInfo Info { get; set; }
        /// <summary>
        /// Case-insensitive substring test on the format name. For example, "BayerRG8" counts as
        /// color and "Mono8" does not, and a null format is not color. The result also tells
        /// ToBitmap how to convert each frame.
        /// </summary>
        public bool IsColor
        {
            get
            {
                string fmt = _pixelFormat?.ToLower();
                return (fmt?.Contains("color") == true)
                    || (fmt?.Contains("yuv") == true)
                    || (fmt?.Contains("rg") == true)
                    || (fmt?.Contains("bayer") == true);
            }
        }

        /// <summary>
        /// 当前要操作的 IO line.
        /// </summary>
        public string LineSelector
        {
            // LineSelector, LineMode and LineSource act on the device's currently selected line.
            // Setting LineSelector does not reload the cached mode and source for the new line.
            get
            {
                return _lineSelector;
            }
            set
            {
                TrySetEnumValue(ref _lineSelector, ParametrizeNameSet.IOLineSelector, value);
            }
        }

        /// <summary>
        /// 当前 IO line 模式，可以设置为 Input, Output 模式
        /// </summary>
        public string LineMode
        {
            get
            {
                return _lineMode;
            }
            set
            {
                TrySetEnumValue(ref _lineMode, ParametrizeNameSet.IOLineMode, value);
            }
        }

        /// <summary>
        /// 当前 line 源
        /// </summary>
        public string LineSource
        {
            get
            {
                return _lineSource;
            }
            set
            {
                TrySetEnumValue(ref _lineSource, ParametrizeNameSet.IOLineSource, value);
            }
        }

        /// <summary>
        /// 相机可用的 IO.
        /// </summary>
        public IReadOnlyDictionary<string, CameraIOInfo> IOInfos
        {
            // Returns the live dictionary through a read-only interface; the CameraIOInfo entries
            // themselves still change through the stroboscopic and debouncer methods.
            get
            {
                return _ioInfos;
            }
        }

        public IVPCameraInfo CameraInfo
        {
            get { return Info; }
        }

        /// <summary>
        /// Used only in software: the callback and RetrieveImage read it for every frame, and
        /// Normal skips rotation.
        /// </summary>
        public CameraTransformEnum Transform
        {
            get { return _transform; }
            set { _transform = value; }
        }
        #endregion
        #region Event & Methods

        public event System.EventHandler ConnectionLost;
        #endregion
        #region Protected 采图相关 & 回调相关
        /// <summary>
        /// Raised on the driver's connection-lost event; this class neither reconnects nor closes
        /// in response.
        /// </summary>
        protected virtual void OnConnectionLost()
        {
            ConnectionLost?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// 开始抓图
        /// </summary>
        public void StartGrabbing()
        {
            // Has two paths chosen by a helper setting. In soft-trigger video mode it fires one
            // soft trigger and the frame arrives through the callback. Otherwise it switches to
            // free-running continuous acquisition, where RetrieveImage pulls frames.
            if (Log.InstanceLogBase.IsDebugEnable)
                RunningLog.WriteDebug(VPModule.APPLICATION, "TalvoDor", "StartGrabbing camera " + Info.DeviceInfo.Key + ".");

            lock (_snaplock)
            {
                // Calling this twice, or while closed, returns without changes.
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

                // The manager is reset on both paths before it is enabled or disabled.
                _softTriggerManager.Reset(this);
                if (TalvoDorCameraHelper.IsTalvoDorGrabVideoUseSoftTrigger)
                {
                    _softTriggerManager.Enable();
                    _softTriggerManager.SoftTrigger(this);
                    // In this path IsGrabbing is set by hand, since the device stream is not
                    // started here.
                    IsGrabbing = true;
                    return;
                }
                // Connect模式下采集图像。
                // 关闭触发模式
                _softTriggerManager.Disable();
                // The stream is stopped and the trigger closed first, so continuous acquisition
                // starts free-running rather than waiting on a trigger.
                _device.StreamGrabber.Stop();
                _device.TriggerSet.Close();
                AcquisitionMode = CameraAcquisitionModeEnum.Continuous;
                // ProvidedByUser means the grabber doesn't push frames; WaitForFrameTriggerReady
                // in RetrieveImage pulls them.
                _device.StreamGrabber.Start(GrabStrategyEnum.grabStrartegySequential, GrabLoop.ProvidedByUser);
                // Removing the callback keeps the callback from competing with RetrieveImage for
                // frames while continuous grabbing runs.
                UnregisterImageCallback();
                IsGrabbing = _device.IsGrabbing;
            }
        }

        /// <summary>
        /// 停止抓图
        /// </summary>
        public void StopGrabbing()
        {
            if (Log.InstanceLogBase.IsDebugEnable)
                RunningLog.WriteDebug(VPModule.APPLICATION, "TalvoDor", "StopGrabbing camera " + Info.DeviceInfo.Key + ".");
            // Trigger mode is not restored here; the callback is registered again so later
            // soft-trigger snaps reach ImageCallbackFunc.
            StopGrabber(_device);
            IsGrabbing = false;
            RegisterImageCallback();
        }
        /// <summary>
        /// Holds _bufferlock so a snap in OnGrabImage can't run while the grabber is being shut
        /// down. ShutdownGrab runs even when the stream was never started.
        /// </summary>
        private void StopGrabber(IDevice camera)
        {
            if (camera == null)
            {
                return;
            }
            lock (_bufferlock)
            {
                if (camera.StreamGrabber?.IsStart == true)
                {
                    camera.StreamGrabber?.Stop();
                }
                camera.ShutdownGrab();
                if (TalvoDorCameraHelper.IsTalvoDorGrabVideoUseSoftTrigger)
                {
                    _softTriggerManager.Reset(this);
                }
            }
        }

        /// <summary>
        /// 注册回调
        /// </summary>
        private void RegisterImageCallback()
        {
            // Does nothing while the device is closed; Open calls it only after _device is
            // assigned.
            if (IsOpen)
            {
                // 理应内部已经会判断重复挂接事件，对事件取消掉，保险起见多一层
                _device.StreamGrabber.ImageGrabbed -= ImageCallbackFunc;
                _device.StreamGrabber.ImageGrabbed += ImageCallbackFunc;
            }
        }

        /// <summary>
        /// 回调函数
        /// </summary>
        private void ImageCallbackFunc(object sender, GrabbedEventArgs e)
        {
            // Runs on the grabber's thread. It converts the frame, then either rotates it or, if
            // no rotation applies, copies it into a pooled bitmap or keeps it as is. The result
            // goes to both the snap slot and ImageArrived.
            var dataPointer = e.GrabResult;
            var dtStart = DateTime.Now;
            if (Log.InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.APPLICATION, "TalvoDorCamera", $"SN={Info.SN} ImageCallbackFunc start BlockID={dataPointer.BlockID} TimeStamp={dataPointer.TimeStamp} PixelFmt={dataPointer.PixelFmt} ImageSize={dataPointer.ImageSize}");
            }
            try
            {
                var bmp = e.GrabResult.ToBitmap(IsColor);
                if (bmp != null)
                {
                    bool transformDone = false;
                    Bitmap destination = null;
                    // DoTransform disposes bmp when it succeeds, and returns null for unsupported
                    // pixel formats, which falls through to the copy or pass-through below.
                    if (_transform != CameraTransformEnum.Normal)
                    {
                        destination = DoTransform(bmp);
                        if (destination != null)
                            transformDone = true;
                    }

                    if (!transformDone)
                    {
                        // CopyBitmap disposes bmp and sets it to null through the ref argument;
                        // only destination is valid after it.
                        if (_useMemoryPool) CopyBitmap(ref bmp, ref destination);
                        else
                            destination = bmp;
                    }
                    // The same Bitmap object is stored for a waiting snap and wrapped for
                    // ImageArrived, so both consumers share one instance.
                    _snapBitmap = destination;//有可能会修改bmp
                    var imgData = BitmapToImageData(destination);
                    OnImageArrived(imgData);
                }
                else
                {
                    // Clearing the slot makes a waiting OnGrabImage report a failed grab instead
                    // of reusing an older frame.
                    _snapBitmap = null;
                    RunningLog.WriteError(VPModule.APPLICATION, "Camera", "Rayple", "0x00700034", $"SN={Info.SN} ImageCallbackFunc GrabResult ToBitmap Is Null");
                }
            }
            catch (Exception ex)
            {
                RunningLog.WriteError(VPModule.APPLICATION, "Camera", "Rayple", "0x00700034", $"SN={Info.SN} ImageCallbackFunc Exception. Error:{ex}");
            }
            finally
            {
                // Set in finally so a waiting snap wakes on success, on a null conversion and on
                // an exception. After an exception thrown before the slot was written, the slot
                // keeps whatever it held before.
                _snapImageWaitEvent.Set();
                if (Log.InstanceLogBase.IsDebugEnable)
                {
                    var dtEnd = DateTime.Now;
                    RunningLog.WriteDebug(VPModule.APPLICATION, "TalvoDorCamera",
                        $"SN={Info.SN} ImageCallbackFunc done BlockID={dataPointer.BlockID} TimeStamp={dataPointer.TimeStamp} PixelFmt={dataPointer.PixelFmt} ImageSize={dataPointer.ImageSize}, timeused={(dtEnd - dtStart).TotalMilliseconds}.");

                }
            }
        }

        /// <summary>
        /// 注销回调
        /// </summary>
        private void UnregisterImageCallback()
        {
            // Checks only for a device, not IsOpen, so it also detaches from a device that has
            // lost its connection.
            if (null != _device)
            {
                _device.StreamGrabber.ImageGrabbed -= ImageCallbackFunc;
            }
        }
        #endregion
        #region Protected  采图
        /// <summary>
        /// 从相机采图
        /// </summary>
        /// <param name="timeout"></param>
        /// <returns></returns>
        private IImageData OnGrabImage(int timeout)
        {
            if (Log.InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.APPLICATION, "TalvoDorCamera", "SN=" + Info.SN + " OnGrabImage start.");
            }
            // If continuous grabbing runs without soft triggering, frames are polled; in every
            // other case one soft trigger is fired and the callback's result is awaited.
            lock (_bufferlock)
            {
                if (IsGrabbing && !TalvoDorCameraHelper.IsTalvoDorGrabVideoUseSoftTrigger)
                {
                    return RetrieveImage(timeout);
                }

                // 保证软触发是激活状态
                _softTriggerManager.Enable();
                // Reset must come before the trigger, otherwise a signal left from an earlier
                // frame would end the wait at once.
                _snapImageWaitEvent.Reset();
                _softTriggerManager.SoftTrigger(this);
                // timeout is in milliseconds. Both failures return an ImageDataImpl carrying a
                // message instead of throwing.
                if (!_snapImageWaitEvent.WaitOne(timeout))
                {
                    RunningLog.WriteError(VPModule.APPLICATION, "Camera", "Rayple", "0x00700011", $"SN={Info.SN} Grab image timeout");

                    return new ImageDataImpl("SnapImageTimeOut");
                }
                var bmp = _snapBitmap;
                // Taking the bitmap and clearing the slot together keeps a later snap from
                // returning this same frame.
                _snapBitmap = null;
                if (bmp == null)
                {
                    RunningLog.WriteError(VPModule.APPLICATION, "Camera", "Rayple", "0x00700011", "SN=" + Info.SN + " Grab image failed.");
                    return new ImageDataImpl("SnapImageFailed");
                }

                if (Log.InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.APPLICATION, "TalvoDorCamera", "SN=" + Info.SN + " OnGrabImage done.");
                }
                return BitmapToImageData(bmp);
            }
        }
        /// <summary>
        /// Used only while continuous grabbing is running. It waits up to timeout for the next
        /// frame, then applies the same rotate-or-copy step as the callback, but never raises
        /// ImageArrived and never touches _snapBitmap.
        /// </summary>
        private IImageData RetrieveImage(int timeout)
        {
            if (Log.InstanceLogBase.IsDebugEnable)
                RunningLog.WriteDebug(VPModule.APPLICATION, "TalvoDorCamera", "SN=" + Info.SN + " RetrieveImage start.");
            if (_device.WaitForFrameTriggerReady(out IGrabbedRawData ioData, timeout) && ioData != null)
            {
                var bmp = ioData.ToBitmap(IsColor);
                if (bmp == null)
                    return new ImageDataImpl("SnapImageFailed");
                bool transformDone = false;
                Bitmap destination = null;
                if (_transform != CameraTransformEnum.Normal)
                {
                    destination = DoTransform(bmp);
                    if (destination != null)
                        transformDone = true;
                }

                if (!transformDone)
                {
                    if (_useMemoryPool)
                        CopyBitmap(ref bmp, ref destination);
                    else
                        destination = bmp;
                }
                if (Log.InstanceLogBase.IsDebugEnable)
                    RunningLog.WriteDebug(VPModule.APPLICATION, "TalvoDorCamera", "SN=" + Info.SN + " RetrieveImage done.");
                return BitmapToImageData(destination);
            }
            else
            {
                // A failed wait and a null frame both end here with the same timeout message.
                return new ImageDataImpl("Grab Image Timeout");
            }
        }

        /// <summary>
        /// Virtual so a subclass can change how frames are published; the base raises ImageArrived
        /// with the converted image.
        /// </summary>
        protected virtual void OnImageArrived(IImageData image)
        {
            ImageArrived?.Invoke(this, new ImageArrivedEventArgs(image));
        }

        /// <summary>
        /// convert bitmap to IVPImage
        /// 实现接口IVPCameraDevice
        /// </summary>
        /// <param name="bmp"></param>
        /// <returns></returns>
        private IImageData BitmapToImageData(Bitmap bmp)
        {
            // Only Format24bppRgb is tagged Color; every other format, including 8-bit indexed, is
            // tagged Gray.
            return new ImageDataImpl(bmp, bmp.Width, bmp.Height, bmp.PixelFormat == PixelFormat.Format24bppRgb ? ImageType.Color : ImageType.Gray);
        }

        /// <summary>
        /// 图像approach
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        private unsafe System.Drawing.Bitmap DoTransform(System.Drawing.Bitmap source)
        {
            // Handles only 8-bit indexed and 24-bit RGB sources. For 90 and 270 degree rotations
            // the destination swaps width and height; for example, a 640x480 frame becomes
            // 480x640.
            double timeStart = CpuClock.Current;
            System.Drawing.Bitmap destination = null;
            bool shouldSwap = _transform == CameraTransformEnum.ClockWise90Degree || _transform == CameraTransformEnum.ClockWise270Degree;
            int chanel = 1;
            if (source.PixelFormat == PixelFormat.Format8bppIndexed)
            {
                destination = shouldSwap
                    ? new System.Drawing.Bitmap(source.Height, source.Width, source.PixelFormat)
                    : new System.Drawing.Bitmap(source.Width, source.Height, source.PixelFormat);
                // A new 8-bit indexed bitmap does not come with a grayscale palette, so one is
                // built where index i maps to gray level i, keeping pixel values displayed as
                // gray.
                var palette = destination.Palette;
                for (int i = 0; i < 256; i++)
                    palette.Entries[i] = System.Drawing.Color.FromArgb(i, i, i);
                destination.Palette = palette;
            }
            else if (source.PixelFormat == PixelFormat.Format24bppRgb)
            {
                destination = shouldSwap
                    ? new System.Drawing.Bitmap(source.Height, source.Width, source.PixelFormat)
                    : new System.Drawing.Bitmap(source.Width, source.Height, source.PixelFormat);
                // The native rotation routine takes bytes per pixel: 1 for indexed gray, 3 for
                // RGB.
                chanel = 3;
            }
            else
            {
                // Returning null leaves source undisposed so the caller can still copy or pass it
                // through.
                return null;
            }
            //利用LockBits方法把实际的图片"锁"在内存的某个区域内，
            //为了下步的获取该图片区域的一些信息。
            System.Drawing.Imaging.BitmapData srcbmData = source.LockBits(new System.Drawing.Rectangle(0, 0, source.Width, source.Height), System.Drawing.Imaging.ImageLockMode.ReadWrite, source.PixelFormat);
            System.Drawing.Imaging.BitmapData desbmData = destination.LockBits(new System.Drawing.Rectangle(0, 0, destination.Width, destination.Height), System.Drawing.Imaging.ImageLockMode.ReadWrite, destination.PixelFormat);
            // Relies on CameraTransformEnum following DalreNo_Enum_RotationType with a shift of
            // one, with Normal first. Normal never reaches this line because the callers skip it.
            var rotation = (DalreNo_Enum_RotationType)(_transform - 1);
            byte* srcPtr = (byte*)srcbmData.Scan0.ToPointer();
            byte* desPtr = (byte*)desbmData.Scan0.ToPointer();
            // Source and destination strides are passed separately because swapping the dimensions
            // changes the padded row length.
            DALRENOHelper.ImageRotationFunction(
                srcPtr,
                srcbmData.Width,
                srcbmData.Height,
                srcbmData.Stride,
                chanel,
                rotation,
                desbmData.Stride,
                desPtr
             );
            destination.UnlockBits(desbmData);
            source.UnlockBits(srcbmData);
            // Disposing the source here means callers must use only the returned bitmap once a
            // non-null result comes back.
            source.Dispose();
            source = null;

            if (Log.InstanceLogBase.IsDebugEnable)
                RunningLog.WriteInfo(VPModule.APPLICATION, "Rayple", $"Sn={Info.SN} DoTransform TimeUsed={(CpuClock.Current - timeStart) * 1000} ms.");
            return destination;
        }

        /// <summary>
        /// Copies a frame into a same-size bitmap rented from BitmapPool, then disposes the source
        /// and sets the caller's variable to null through the ref argument.
        /// </summary>
        private unsafe void CopyBitmap(ref Bitmap source, ref Bitmap destination)
        {
            var timeStart = CpuClock.Current;
            DALMELIO.Core.PixelFormat pf = DALMELIO.Core.PixelFormat.Gray;
            if (source.PixelFormat == PixelFormat.Format24bppRgb)
            {
                pf = DALMELIO.Core.PixelFormat.RGB;
            }

            // The destination is rented from the pool with the same size. An image that is not
            // 24-bit RGB is requested as 8-bit gray.
            destination = BitmapPool.Rent(
                source.Width,
                source.Height,
                pf).Control as Bitmap;
            var sourceBmpData = source.LockBits(new System.Drawing.Rectangle(0, 0, source.Width, source.Height), ImageLockMode.ReadWrite, source.PixelFormat);
            var destBmpData = destination.LockBits(new System.Drawing.Rectangle(0, 0, destination.Width, destination.Height), ImageLockMode.ReadWrite, destination.PixelFormat);
            try
            {
                // GDI+ rows are padded to a multiple of four bytes. For example, an 8-bit image
                // 1001 pixels wide has stride 1004, so 800 rows make 803200 bytes.
                int dataSize = Math.Abs(sourceBmpData.Stride) * source.Height;
                // Matching strides allow the whole buffer to be copied in one call.
                if (sourceBmpData.Stride == destBmpData.Stride)
                {
                    CopyMemory(destBmpData.Scan0, sourceBmpData.Scan0, (uint)dataSize);
                }
                else
                {
                    // When the strides differ, each row copies only as many bytes as the shorter
                    // stride holds, one row at a time.
                    int minStreide = Math.Min(sourceBmpData.Stride, destBmpData.Stride);
                    for (int i = 0; i < sourceBmpData.Height; i++)
                    {
                        Buffer.MemoryCopy((void*)(sourceBmpData.Scan0 + i * (int)sourceBmpData.Stride), (void*)(destBmpData.Scan0 + i * (int)destBmpData.Stride), minStreide, minStreide);
                    }
                }
            }
            finally
            {
                // The finally block unlocks both bitmaps and disposes the source even if the copy
                // throws.
                destination.UnlockBits(destBmpData);
                source.UnlockBits(sourceBmpData);
                source.Dispose();
                source = null;
                if (Log.InstanceLogBase.IsDebugEnable)
                    RunningLog.WriteInfo(VPModule.APPLICATION, "Rayple", $"Sn={Info.SN} CopyBitmap TimeUsed={(CpuClock.Current - timeStart) * 1000} ms.");
            }
        }
        #endregion      


        #region 软触发
        /// <summary>
        /// Null whenever the camera is closed; every method that uses it directly runs only after
        /// Open succeeds or checks for null.
        /// </summary>
        internal ThridLibray.IDevice _device;
        /// <summary>
        /// Created in the constructor and driven by StartGrabbing, StopGrabber and OnGrabImage
        /// through Reset, Enable, Disable and SoftTrigger.
        /// </summary>
        internal SoftTriggerManager _softTriggerManager;

        public IVpCameraSoftTriggerManager SoftTriggerManager
        {
            get { return _softTriggerManager; }
        }

        #endregion


        #region 内部私有属性
        /// <summary>
        /// Holds the device's own format name, or the empty string when the device has no pixel
        /// format parameter.
        /// </summary>
        private string _pixelFormat;
        private double _exposure;
        private double _gain;
        private double _gamma;
        private double _triggerDelay;
        
        private CameraTransformEnum _transform;
        /// <summary>
        /// The initializer is overwritten by the constructor from the application setting.
        /// </summary>
        private bool _useMemoryPool = true;
        private int _x;
        private int _y;
        private int _width;
        private int _height;
        private double _lineDebouncerTime;
        private double _acquisitionFrequency;
        private CameraExposureAutoEnum _exposureAuto;
        /// <summary>
        /// Starts as Software, so Open re-arms triggering only after the mode was set to On.
        /// </summary>
        private CameraTriggerModeEnum _triggerMode = CameraTriggerModeEnum.Software;
        private CameraTriggerActivationEnum _triggerActivation;
        private CameraTriggerSourceEnum _triggerSource;
        private CameraTiggerSelectorEnum _triggerSelector;
        private CameraAcquisitionModeEnum _acquisitionMode;
        private CameraScanTypeEnum _scanType;
        /// <summary>
        /// The three line fields hold values for whichever line was selected when they were last
        /// read or written.
        /// </summary>
        private string _lineSelector;
        private string _lineSource;
        private string _lineMode;

        #endregion
        /// <summary>
        /// 软触发
        /// </summary>
        public void ExecuteSoftwareTrigger()
        {
            // Fires the device trigger directly without resetting the snap wait event, so it does
            // not go through OnGrabImage. With no device it does nothing.
            _device?.ExecuteSoftwareTrigger();
        }
    }
}
