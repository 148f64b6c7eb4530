/*
 * Runs the camera's lifecycle and image path. Open finds the device by key, re-enumerating once if
 * the first lookup fails. It then creates a pixel-convert handle, subscribes to connection loss,
 * loads the IO and parameter caches and attaches the frame callback; OnClose undoes these steps.
 * GrabImage takes one of two routes. During continuous grabbing with a user-driven loop,
 * RetrieveImage pulls a frame directly. Otherwise a soft trigger is fired and the caller waits on
 * _snapImageWaitEvent, which ImageCallbackFunc sets after storing the converted frame in
 * _snapBitmap. Both routes share the same steps: optional demosaic into an unmanaged buffer,
 * optional rotation, optional copy into a pooled bitmap, then wrapping as IImageData. The Try*
 * helpers check IsOpen and feature presence and log a warning instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Threading;
using System.Drawing;
using System.Drawing.Imaging;

using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Services.Zalnovio.Device.Camera;
using ThridLibray;
using IDevice = ThridLibray.IDevice;
using DALMELIO.Core;
using DALMELIO.Models.Base.Specific.Log;
using MVSDK_Net;
using System.Runtime.InteropServices;
using DALMELIO.Core.Enums;
using System.Linq;
using DALMELIO.Core.Times;
using DALMELIO.Algorithm.Wrapper.Tool;
using static WelmeFen.BasicFunctions;
using PixelFormat = System.Drawing.Imaging.PixelFormat;

namespace DALMELIO.TalvoDor
{
    public partial class TalvoDorCameraDevice : IVPCameraDevice
    {
        /// <summary>
        /// 重置白平衡系数
        /// </summary>
        private string _whiteBalanceRationSelect = "Red";
        /// <summary>
        /// Cached balance ratios, starting at 1 and rounded to two decimals whenever they are read
        /// from the device.
        /// </summary>
        private float _whiteBalanceRatioR = 1;
        private float _whiteBalanceRatioG = 1;
        private float _whiteBalanceRatioB = 1;
        /// <summary>
        /// Starting at NotSupport keeps the conversion path off until Demosaic is set.
        /// </summary>
        private TalvoDorEnum.DemosaicEnum _demosaic = TalvoDorEnum.DemosaicEnum.NotSupport;

        // 用于不需要触发直接通过Snap触发的图像返回
        private readonly object _snaplock = new object();
        /// <summary>
        /// Held by OnGrabImage and StopGrabber, so stopping waits until a pending grab has
        /// returned.
        /// </summary>
        private readonly object _bufferlock = new object();
        /// <summary>
        /// Manual reset: OnGrabImage resets it before each soft trigger. ImageCallbackFunc sets it
        /// in its finally block, so a waiter also wakes on a failed frame and then finds
        /// _snapBitmap null.
        /// </summary>
        protected ManualResetEvent _snapImageWaitEvent = new ManualResetEvent(false);

        #region Camera Handler
        //相机的接口类
        private MyCamera _talvoDorCameraHandler = new MyCamera();

        //用于decode的转换的目标内存
        private IntPtr _colorImgTransferDst = IntPtr.Zero;
        // Handle初始化后
        private bool _isHandleReady = false;
        #endregion
        // 是否使用内存缓存池
        private bool _useMemoryPool = true;

        #region CameraInterface

        internal TalvoDorCameraDevice(CameraFeatures features, TalvoDorCameraInfo info)
        {
            this.Features = features;
            this.Info = info;
            _softTriggerManager = new SoftTriggerManager();
            // The pool is used only when the setting read comes back as exactly "1".
            _useMemoryPool = ResourceManager.AppSettings("FactoryDebug", "IsSnapCacheImage","1") == "1";
        }

		/// <summary>
		/// 更新相机硬件信息
		/// </summary>
		public void UpdateCameraInfo(IVPCameraInfo info)
		{
			// Any other IVPCameraInfo type leaves Info null.
			this.Info = info as TalvoDorCameraInfo;
		}

		public void Close()
        {
            OnClose();
        }

        /// <summary>
        /// Intentionally empty; the device connection is made in Open.
        /// </summary>
        public void Connect()
        {
        }

        public void Destroy() => OnClose();

        public void DisConnect() => OnClose();

        /// <summary>
        /// Close, Destroy and DisConnect all end here. The loss handler is removed first, then
        /// grabbing is stopped, the convert handle destroyed and the device closed. A second call
        /// finds _device null and _isHandleReady false, so only the log line runs.
        /// </summary>
        void OnClose()
        {
            if (RunningLog.IsDebugEnable)
				RunningLog.WriteDebug(VPModule.VC, "TalvoDor", $"Disconnect camera {Info.DeviceInfo.Key}.");
            if (_device != null)
                _device.ConnectionLost -= Camera_ConnectionLost;
            StopGrabber(_device);
            if(this._isHandleReady)
            {
                //Destroy Handle
                _talvoDorCameraHandler.IMV_DestroyHandle();
                _isHandleReady = false;
            }
            _device?.Close();
            _device = null;
        }

        public IImageData GrabImage(int timeout)
        {
            return OnGrabImage(timeout);
        }

        public void Open()
        {
            if (RunningLog.IsDebugEnable)
                RunningLog.WriteDebug(VPModule.VC, nameof(TalvoDor), $"Open camera {Info.DeviceInfo.Key} start.");
            // If the key isn't found, GetCameraInfos refreshes the enumeration and the lookup is
            // tried once more before giving up.
            var device = Enumerator.GetDeviceByKey(Info.DeviceInfo.Key);
            if (device == null)
            {
                TalvoDorCameraHelper.GetCameraInfos();
                device = Enumerator.GetDeviceByKey(Info.DeviceInfo.Key);
            }
            if (device == null)
            {
                RunningLog.WriteError(VPModule.VC,"Camera","TalvoDor","0x00700010",$"Open camera {Info.DeviceInfo.Key} failed with device created null.");
                return;
            }
            // The handler is detached from any previously held device before it is replaced.
            if (_device != null)
                _device.ConnectionLost -= Camera_ConnectionLost;
            if (!device.Open())
            {
                RunningLog.WriteError(VPModule.VC, "Camera", "TalvoDor", "0x00700010", $"Open camera {Info.DeviceInfo.Key} failed.");
                return;
            }

            //Create camera Handle
            int nRet = _talvoDorCameraHandler.IMV_CreateHandle(IMVDefine.IMV_ECreateHandleMode.modeByCameraKey, 0, Info.DeviceInfo.Key);
            // A failed handle does not stop Open. It only leaves _isHandleReady false, which
            // disables the demosaic path for every frame.
            if (nRet != IMVDefine.IMV_OK)
            {
                _isHandleReady = false;
                RunningLog.WriteWarning(VPModule.VC, "Camera", "TalvoDor", $"Open camera {Info.DeviceInfo.Key} Image Process handler not work.");
            }
            else
            {
                _isHandleReady = true;
            }
            _device = device;
            _device.ConnectionLost += Camera_ConnectionLost;

            // Sets the stream grabber to 16 frame buffers.
            _device.StreamGrabber?.SetBufferCount(16);
            this.IsGrabbing = false;
            LoadIOInfos();

            LoadParamFromCamera(_device);
            // TriggerMode rewires the grabber only when the value differs from _triggerMode, which
            // LoadParamFromCamera has just loaded from the device.
            if (_triggerMode == CameraTriggerModeEnum.On)
            {
                TriggerMode = _triggerMode;
            }
            // Attached so that soft-triggered snaps reach ImageCallbackFunc.
            RegisterImageCallback();

            if (RunningLog.IsDebugEnable)
                RunningLog.WriteDebug(VPModule.VC, nameof(TalvoDor), $"Open camera {Info.DeviceInfo.Key} done.");
        }

        /// <summary>
        /// 手动再次从相机读取更新数据
        /// </summary>
        public void LoadAllParamFromCamera()
        {
            if (IsOpen)
            {
                LoadParamFromCamera(_device);
            }
        }

        /// <summary>
        /// 改变像素格式时，重新读取受影响的参数
        /// </summary>
        private void LoadParamFromCameraWhenFormatChanged()
        {
            if (IsOpen)
            {
                if (RunningLog.IsDebugEnable)
                    RunningLog.WriteDebug(VPModule.VC, nameof(TalvoDor), $"Load parameters from camera {Info.DeviceInfo.Key} when format changed.");
                var device = _device;
                var features = this.Features;
                // Only exposure, gain, gamma and crop are refreshed. The trigger, IO and balance
                // caches keep their values.
                LoadFloatFeature(device, ParametrizeNameSet.ExposureTime, features.Exposure, out this._exposure);
                LoadFloatFeature(device, ParametrizeNameSet.GainRaw, features.Gain, out this._gain);
                LoadFloatFeature(device, ParametrizeNameSet.Gamma, features.Gamma, out this._gamma);
                LoadIntFeature(device, ParametrizeNameSet.ImageWidth, features.CropWidth, out this._width);
                LoadIntFeature(device, ParametrizeNameSet.ImageHeight, features.CropHeight, out this._height);
                LoadIntFeature(device, ParametrizeNameSet.ImageOffsetX, features.CropX, out this._x);
                LoadIntFeature(device, ParametrizeNameSet.ImageOffsetY, features.CropY, out this._y);
            }
        }

        /// <summary>
        /// 从相机读取参数
        /// </summary>
        /// <param name="device"></param>
        private void LoadParamFromCamera(IDevice device)
        {
            if (RunningLog.IsDebugEnable)
                RunningLog.WriteDebug(VPModule.VC, nameof(TalvoDor), $"Load parameters from camera {Info.DeviceInfo.Key}.");
            var features = this.Features;
            // Only the Linescan string gives Line. Anything else, including the empty value of a
            // missing feature, gives Area.
            LoadEnumFeature(device, "DeviceScanType", features.DeviceScanType, out var scanType);
            this._scanType = scanType == CameraFeatureNames.DeviceScanType.Linescan ? CameraScanTypeEnum.Line : CameraScanTypeEnum.Area;

            // A fixed range of 1 to 255, not read from the device.
            features.HardTriggerNum.IsSupported = true;
            features.HardTriggerNum.MinValue = 1;
            features.HardTriggerNum.MaxValue = 255;

            // Each Load* call also records the feature's range or value list and sets IsSupported
            // from whether the feature exists.
            LoadEnumFeature(device, ParametrizeNameSet.ImagePixelFormat, features.PixelFormat, out _pixelFormat);
            LoadFloatFeature(device, ParametrizeNameSet.ExposureTime, features.Exposure, out _exposure);
            LoadFloatFeature(device, ParametrizeNameSet.GainRaw, features.Gain, out _gain);
            LoadFloatFeature(device, ParametrizeNameSet.Gamma, features.Gamma, out _gamma);

            features.Crop.IsSupported = true;
            LoadIntFeature(device, ParametrizeNameSet.ImageWidth, features.CropWidth, out this._width);
            LoadIntFeature(device, ParametrizeNameSet.ImageHeight, features.CropHeight, out this._height);
            LoadIntFeature(device, ParametrizeNameSet.ImageOffsetX, features.CropX, out this._x);
            LoadIntFeature(device, ParametrizeNameSet.ImageOffsetY, features.CropY, out this._y);

            LoadFloatFeature(device, ParametrizeNameSet.IOLineDebouncerTimeAbs, features.LineDebouncerTime, out this._lineDebouncerTime);
            LoadFloatFeature(device, ParametrizeNameSet.AcquisitionLineRate, features.AcquisitionFrequency, out this._acquisitionFrequency);

            LoadEnumFeature(device, ParametrizeNameSet.ExposureAuto, features.ExposureAuto, out var exposureAuto);
            this._exposureAuto = CameraHelper.ConvertExposureAutoFromString(exposureAuto);

            LoadEnumFeature(device, ParametrizeNameSet.AcquisitionMode, features.AcquisitionMode, out var aquisitionMode);
            this._acquisitionMode = CameraHelper.ConvertAcquisitionModeFromString(aquisitionMode);

            LoadEnumFeature(device, ParametrizeNameSet.TriggerSource, features.HardTriggerSource, out var triggerSource);
            LoadEnumFeature(device, ParametrizeNameSet.TriggerSelector, features.TriggerSelector, out var triggerSelector);
            LoadEnumFeature(device, ParametrizeNameSet.TriggerMode, features.TriggerMode, out var triggerMode);
            LoadEnumFeature(device, ParametrizeNameSet.TriggerActivation, features.HardTriggerActivation, out var triggerActivation);
            LoadEnumFeature(device, ParametrizeNameSet.IOLineSelector, features.LineSelector, out this._lineSelector);
            LoadFloatFeature(device, ParametrizeNameSet.TriggerDelay, features.HardTriggerDelay, out this._triggerDelay);
            LoadEnumFeature(device, ParametrizeNameSet.IOLineSource, features.LineSource, out this._lineSource);
            LoadEnumFeature(device, ParametrizeNameSet.IOLineMode, features.LineMode, out this._lineMode);
            LoadEnumFeature(device, ParametrizeNameSet.BalanceWhiteAuto, features.AutoWhiteBalance, out var autoWhiteBalance);
            // An empty value is taken to mean white balance is absent. The ratio selector writes
            // below go through _device, not the device argument; in Open and
            // LoadAllParamFromCamera they are the same object. The selector ends on Red.
            if (autoWhiteBalance != string.Empty)
            {
                if (autoWhiteBalance == "Once")
                    this._autoWhiteBalance = TalvoDorEnum.AutoWhiteBalanceEnum.Once;
                else
                    this._autoWhiteBalance = TalvoDorEnum.AutoWhiteBalanceEnum.Off;

                TrySetEnumValue(ref this._whiteBalanceRationSelect, ParametrizeNameSet.BalanceRatioSelector, "Blue");
                LoadFloatFeature(device, ParametrizeNameSet.BalanceRatio, features.WhiteBalanceRatioB, out var tmpWhiteBalanceRatioB);
                this._whiteBalanceRatioB = (float)Math.Round(tmpWhiteBalanceRatioB, 2);

                TrySetEnumValue(ref this._whiteBalanceRationSelect, ParametrizeNameSet.BalanceRatioSelector, "Green");
                LoadFloatFeature(device, ParametrizeNameSet.BalanceRatio, features.WhiteBalanceRatioG, out var tmpWhiteBalanceRatioG);
                this._whiteBalanceRatioG = (float)Math.Round(tmpWhiteBalanceRatioG, 2);

                TrySetEnumValue(ref this._whiteBalanceRationSelect, ParametrizeNameSet.BalanceRatioSelector, "Red");
                LoadFloatFeature(device, ParametrizeNameSet.BalanceRatio, features.WhiteBalanceRatioR, out var tmpWhiteBalanceRatioR);
                this._whiteBalanceRatioR = (float)Math.Round(tmpWhiteBalanceRatioR, 2);
            }
            else
            {
                features.AutoWhiteBalance.IsSupported = false;
                features.WhiteBalanceRatioB.IsSupported = false;
                features.WhiteBalanceRatioG.IsSupported = false;
                features.WhiteBalanceRatioR.IsSupported = false;
            }

            this._triggerActivation = CameraHelper.ConvertTriggerActivationFromString(triggerActivation);
            this._triggerSource = CameraHelper.ConvertTriggerSourceFromString(triggerSource);
            this._triggerMode = CameraHelper.ConvertTriggerModeFromString(triggerMode);
            this._triggerSelector = CameraHelper.ConvertTriggerSelectorFromString(triggerSelector);
            // Hard trigger needs both a trigger source feature and FrameStart among the selector
            // values. Line start needs the source and LineStart.
            features.HardTrigger.IsSupported = features.HardTriggerSource.IsSupported
                && features.TriggerSelector.Contains(CameraFeatureNames.TriggerSelector.FrameStart);
            features.LineStart.IsSupported = features.HardTriggerSource.IsSupported
                && features.TriggerSelector.Contains(CameraFeatureNames.TriggerSelector.LineStart);
        }

        /// <summary>
        /// These overloads only wrap the string in EnumName, FloatName or IntegerName.
        /// </summary>
        void LoadEnumFeature(IDevice device, string name, CameraEnumFeature feature, out string value)
        {
            LoadEnumFeature(device, new EnumName(name), feature, out value);
        }

        void LoadFloatFeature(IDevice device, string name, CameraRangeFeature feature, out double value)
        {
            LoadFloatFeature(device, new FloatName(name), feature, out value);
        }

        void LoadIntFeature(IDevice device, string name, CameraRangeFeature feature, out int value)
        {
            LoadIntFeature(device, new IntegerName(name), feature, out value);
        }

        void LoadEnumFeature(IDevice device, IEnumName name, CameraEnumFeature feature, out string value)
        {

            value = string.Empty;
            var param = device.ParameterCollection[name];
            // Values is cleared before refilling so repeated loads don't accumulate entries. A
            // missing feature leaves it empty, with value "" and IsSupported false.
            feature.Values.Clear();
            if (param != null)
            {
                feature.Values.AddRange(param.GetAllValues());
                value = param.GetValue();
            }
            feature.IsSupported = param != null;
        }

        void LoadFloatFeature(IDevice device, IFloatName name, CameraRangeFeature feature, out double value)
        {
            // A missing feature gives a value of 0 and leaves MinValue and MaxValue from any
            // earlier load.
            value = 0;
            var param = device.ParameterCollection[name];
            if (param != null)
            {
                feature.MinValue = param.GetMinimum();
                feature.MaxValue = param.GetMaximum();
                value = param.GetValue();
            }
            feature.IsSupported = param != null;
            
        }

        void LoadIntFeature(IDevice device, IIntegerName name, CameraRangeFeature feature, out int value)
        {
            value = 0;
            var param = device.ParameterCollection[name];
            if (param != null)
            {
                feature.MinValue = param.GetMinimum();
                feature.MaxValue = param.GetMaximum();
                feature.Increment = param.GetIncrement();
                // The device value is narrowed to int.
                value = (int)param.GetValue();
            }
            feature.IsSupported = param != null;
        }

        bool TryGetEnumValue(IEnumName name, out string value)
        {
            // Null on any failure.
            value = null;
            if (IsOpen == false)
            {
                if (RunningLog.IsWarningEnable)
					RunningLog.WriteWarning(VPModule.VC, nameof(TalvoDorCamera), $"SN={Info.SN} TryGetEnumValue name='{name.Name}' Failed. Since device is not opened");
                return false;
            }
            var parameter = _device.ParameterCollection[name];
            if (parameter == null)
            {
                if (RunningLog.IsWarningEnable)
					RunningLog.WriteWarning(VPModule.VC, nameof(TalvoDorCamera), $"SN={Info.SN} TryGetEnumValue name='{name.Name}' Failed. since parameter is not found");
                return false;
            }
            value = parameter.GetValue();

            return true;
        }

        bool TrySetEnumValue<T>(ref T oldValue, IEnumName name, T newValue, Func<T, string> toStrFunc, Func<string, T> fromStrFunc)
        {
            // Both values become strings for the write. On success the field takes fromStrFunc of
            // the written string, not newValue itself.
            string oldStringValue = toStrFunc(oldValue);
            string newStringValue = toStrFunc(newValue);
            if (TrySetEnumValue(ref oldStringValue, name, newStringValue))
            {
                oldValue = fromStrFunc(oldStringValue);
                return true;
            }

            return false;
        }

        bool TrySetEnumValue(ref string oldValue, IEnumName name, string value)
        {
            // On failure the field keeps its previous value.
            if (TrySetEnumValue(name, value))
            {
                oldValue = value;
                return true;
            }

            return false;
        }

        bool TrySetFloatValue(ref double oldValue, IFloatName name, double value)
        {
            if (TrySetFloatValue(name, value))
            {
                oldValue = value;
                return true;
            }

            // On failure the field is reread from the device. If that read also fails, for example
            // because the device is closed, TryGetFloatValue sets it to 0.
            TryGetFloatValue(name, out oldValue);

            return false;
        }

        protected bool TrySetIntValue(ref int oldValue, IIntegerName name, int value)
        {
            // True only when the readback equals the request. A value the device clamps or snaps
            // is still written, but returns false with oldValue holding the readback. If the write
            // fails, the read is skipped and oldValue is left as it was.
            if (TrySetIntValue(name, value)
                && TryGetIntValue(name, out oldValue)
                && value == oldValue)
            {
                return true;
            }

            return false;
        }

        bool TrySetEnumValue(IEnumName name, string value)
        {
            if (IsOpen == false)
            {
                if (RunningLog.IsWarningEnable)
					RunningLog.WriteWarning(VPModule.VC, nameof(TalvoDorCamera), $"SN={Info.SN} TrySetEnumValue name='{name.Name}' value='{value}' Failed. Since device is not opened");
                return false;
            }
            var param = _device.ParameterCollection[name];
            if (param == null)
            {
                if (RunningLog.IsWarningEnable)
					RunningLog.WriteWarning(VPModule.VC, nameof(TalvoDorCamera), $"SN={Info.SN} TrySetEnumValue name='{name.Name}' value='{value}' Failed. since parameter is not found");
                return false;
            }
            // The value must be one the feature accepts. There is no readback after SetValue.
            if (param.CanSetValue(value) == false)
            {
                if (RunningLog.IsWarningEnable)
					RunningLog.WriteWarning(VPModule.VC, nameof(TalvoDorCamera), $"SN={Info.SN} TrySetEnumValue name='{name.Name}' value='{value}' Failed. since value is not valid");
                return false;
            }
            param.SetValue(value);
            return true;
        }

        bool TryGetFloatValue(IFloatName name, out double value)
        {
            value = 0;

            if (IsOpen == false)
            {
                if (RunningLog.IsWarningEnable)
					RunningLog.WriteWarning(VPModule.VC, nameof(TalvoDorCamera), $"SN={Info.SN} TryGetFloatValue name='{name.Name}' Failed. Since device is not opened");
                return false;
            }

            var parameter = _device.ParameterCollection[name];

            if (parameter == null)
            {
                if (RunningLog.IsWarningEnable)
					RunningLog.WriteWarning(VPModule.VC, nameof(TalvoDorCamera), $"SN={Info.SN} TryGetFloatValue name='{name.Name}' Failed. Since parameter is not found");
                return false;
            }

            value = parameter.GetValue();

            return true;
        }

        bool TrySetFloatValue(IFloatName name, double value)
        {
            if (IsOpen == false)
            {
                if (RunningLog.IsWarningEnable)
					RunningLog.WriteWarning(VPModule.VC, nameof(TalvoDorCamera), $"SN={Info.SN} TrySetFloatValue name='{name.Name}' value='{value}' Failed. Since device is not opened");
                return false;
            }

            var param = _device.ParameterCollection[name];

            if (param == null)
            {
                if (RunningLog.IsWarningEnable)
					RunningLog.WriteWarning(VPModule.VC, nameof(TalvoDorCamera), $"SN={Info.SN} TrySetFloatValue name='{name.Name}' value='{value}' Failed. since parameter is not found");
                return false;
            }

            var min = param.GetMinimum();
            var max = param.GetMaximum();
            // Out-of-range values are logged, clamped and still written, and the method returns
            // true. For example, min 10 and max 1000 turn a request of 5 into 10.
            if (value < min || value > max)
            {
                if (RunningLog.IsWarningEnable)
					RunningLog.WriteWarning(VPModule.VC, nameof(TalvoDorCamera), $"SN={Info.SN} TrySetFloatValue name='{name.Name}' value='{value}' min={min} max={max} Failed. since parameter is out of range");
                value = Math.Min(value, max);
                value = Math.Max(value, min);
            }

            param.SetValue(value);

            return true;
        }

        bool TryGetIntValue(IIntegerName name, out int value)
        {
            value = 0;

            if (IsOpen == false)
            {
                if (RunningLog.IsWarningEnable)
					RunningLog.WriteWarning(VPModule.VC, nameof(TalvoDorCamera), $"SN={Info.SN} TryGetIntValue name='{name.Name}' Failed. Since device is not opened");
                return false;
            }

            var parameter = _device.ParameterCollection[name];

            if (parameter == null)
            {
                if (RunningLog.IsWarningEnable)
					RunningLog.WriteWarning(VPModule.VC, nameof(TalvoDorCamera), $"SN={Info.SN} TryGetIntValue name='{name.Name}' Failed. Since parameter is not found");
                return false;
            }

            value = (int)parameter.GetValue();

            return true;
        }

        bool TrySetIntValue(IIntegerName name, int value)
        {
            if (IsOpen == false)
            {
                if (RunningLog.IsWarningEnable)
					RunningLog.WriteWarning(VPModule.VC, nameof(TalvoDorCamera), $"SN={Info.SN} TrySetIntValue name='{name.Name}' value='{value}' Failed. Since device is not opened");
                return false;
            }

            var param = _device.ParameterCollection[name];

            if (param == null)
            {
                if (RunningLog.IsWarningEnable)
					RunningLog.WriteWarning(VPModule.VC, nameof(TalvoDorCamera), $"SN={Info.SN} TrySetIntValue name='{name.Name}' value='{value}' Failed. since parameter is not found");
                return false;
            }

            var min = param.GetMinimum();
            var max = param.GetMaximum();
            var step = (int)param.GetIncrement();
            // The bounds are compared as long, then the value is clamped into range before
            // snapping.
            if (value < min || value > max)
            {
                if (RunningLog.IsWarningEnable)
					RunningLog.WriteWarning(VPModule.VC, nameof(TalvoDorCamera), $"SN={Info.SN} TrySetFloatValue name='{name.Name}' value='{value}' min={min} max={max} increment={step} Failed. since parameter is out of range");
                value = (int)Math.Min((long)value, max);
                value = (int)Math.Max((long)value, min);
            }
            if (step > 1)
            {
                // Integer division snaps down onto the grid starting at min. For example, min 16,
                // step 8 and value 45 give 16 + 29/8*8 = 40.
                value = (int)(min + (value - min) / step * step);
            }

            param.SetValue(value);

            return true;
        }

        protected bool TryGetBoolValue(IBooleanName name, out bool value)
        {
            value = false;

            if (IsOpen == false)
            {
                if (RunningLog.IsWarningEnable)
                    RunningLog.WriteWarning(VPModule.VC, nameof(TalvoDorCamera), $"SN={Info.SN} TryGetBoolValue name='{name.Name}' Failed. Since device is not opened");
                return false;
            }

            // Booleans have no range, so the getter and setter only check that the device is open
            // and the feature exists.
            var parameter = _device.ParameterCollection[name];

            if (parameter == null)
            {
                if (RunningLog.IsWarningEnable)
                    RunningLog.WriteWarning(VPModule.VC, nameof(TalvoDorCamera), $"SN={Info.SN} TryGetBoolValue name='{name.Name}' Failed. Since parameter is not found");

                return false;
            }

            value = parameter.GetValue();

            return true;
        }

        protected bool TrySetBoolValue(IBooleanName name, bool value)
        {
            if (IsOpen == false)
            {
                if (RunningLog.IsWarningEnable)
                    RunningLog.WriteWarning(VPModule.VC, nameof(TalvoDorCamera), $"SN={Info.SN} TrySetBoolValue name='{name.Name}' value='{value}' Failed. Since device is not opened");
                return false;
            }

            var param = _device.ParameterCollection[name];

            if (param == null)
            {
                if (RunningLog.IsWarningEnable)
                    RunningLog.WriteWarning(VPModule.VC, nameof(TalvoDorCamera), $"SN={Info.SN} TrySetBoolValue name='{name.Name}' value='{value}' Failed. since parameter is not found");
                return false;
            }
            param.SetValue(value);

            return true;
        }

        private void Camera_ConnectionLost(object sender, EventArgs e)
        {
            OnConnectionLost();
        }
        public void StartGrabbing()
        {
            if (RunningLog.IsDebugEnable)
                RunningLog.WriteDebug(VPModule.VC, nameof(TalvoDor), $"StartGrabbing camera {Info.DeviceInfo.Key}.");
            // _snaplock keeps two concurrent StartGrabbing calls from both passing the IsGrabbing
            // check.
            lock (_snaplock)
            {
                if (IsGrabbing)
                    return;
                if (!IsOpen)
                    return;
                if (!this.IsConnected)
                    return;
                _softTriggerManager.Reset(this);
                // In soft-trigger mode the manager is enabled and fires one trigger, and frames
                // arrive through the callback. Otherwise the grabber is restarted in continuous
                // acquisition with a user-driven loop, and the callback is detached so frames stay
                // queued for RetrieveImage.
                if (TalvoDorCameraHelper.IsTalvoDorGrabVideoUseSoftTrigger)
                {
                    //直接用软触发的方式
                    _softTriggerManager.Enable();
                    _softTriggerManager.SoftTrigger(this);
                    //图像采集
                    IsGrabbing = true;
                }
                else
                {
                    _softTriggerManager.Disable();
                    _device.StreamGrabber.Stop();
                    _device.TriggerSet.Close();
                    AcquisitionMode = CameraAcquisitionModeEnum.Continous;
                    _device.StreamGrabber.Start(GrabStrategyEnum.grabStrartegySequential,GrabLoop.ProvidedByUser);
                    UnregisterImageCallback();
                    // Reflects whether the device actually started, not just that the start was
                    // requested.
                    IsGrabbing = _device.IsGrabbing;
                }
            }
        }

        public void StopGrabbing()
        {
            if (RunningLog.IsDebugEnable)
                RunningLog.WriteDebug(VPModule.VC, nameof(TalvoDor), $"StopGrabbing camera {Info.DeviceInfo.Key}.");
            StopGrabber(_device);
            IsGrabbing = false;
            // Reattached so that later single snaps through the soft trigger are delivered again.
            RegisterImageCallback();
        }

        private void StopGrabber(IDevice camera)
        {
            if (camera == null)
                return;
            lock (_bufferlock)
            {
                // The stream grabber is stopped only if it reports started. ShutdownGrab runs in
                // every case.
                if (camera.StreamGrabber?.IsStart ?? false)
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

        private void RegisterImageCallback()
        {
            if (IsOpen)
            {
                // Removing before adding means repeated registrations leave exactly one
                // subscription.
                _device.StreamGrabber.ImageGrabbed -= ImageCallbackFunc;
                _device.StreamGrabber.ImageGrabbed += ImageCallbackFunc;
            }
        }
         /// <summary>
        /// 采集图像回调函数
        /// </summary>
        private unsafe void ImageCallbackFunc(object sender, GrabbedEventArgs e)
        {
            // Converts each frame to a bitmap, stores it in _snapBitmap for OnGrabImage and raises
            // ImageArrived. This includes frames grabbed for a snap.
            var frame = e.GrabResult;
            DateTime nowTime = DateTime.Now;
            if (RunningLog.IsDebugEnable)
                RunningLog.WriteDebug(VPModule.VC, nameof(TalvoDorCamera), $"SN={Info.SN} ImageCallbackFunc start BlockID={frame.BlockID} TimeStamp={frame.TimeStamp} " +
                    $"PixelFmt={frame.PixelFmt} ImageSize={frame.ImageSize}");

            try
            {
                #region Demosaic
                Bitmap bmp = null;
                // The demosaic path needs both a created convert handle and a Demosaic value other
                // than NotSupport. If conversion fails, the code falls back to the frame's own
                // ToBitmap.
                if (_isHandleReady && _demosaic != TalvoDorEnum.DemosaicEnum.NotSupport)
                {
                    bmp = null;
                    if (ConvertWithDemosaic(e.GrabResult))
                    {

                        bmp = GetBitmap(e.GrabResult.Width, e.GrabResult.Height,
                    IsColor ? PixelFormat.Format24bppRgb : PixelFormat.Format8bppIndexed);
                        // The converted buffer rows are packed: 3 bytes per pixel for BGR8, 1 for
                        // Mono8. The bitmap stride is padded to 4 bytes, so rows are copied one at
                        // a time. For example, width 1001 in colour gives step 3003 and stride
                        // 3004, and 3003 bytes are copied per row.
                        int step = IsColor ? e.GrabResult.Width * 3 : e.GrabResult.Width;

                        BitmapData bmpData = bmp.LockBits(new Rectangle(0, 0, bmp.Width, bmp.Height), ImageLockMode.ReadWrite, bmp.PixelFormat);

                        int allowSteps = Math.Min(step, bmpData.Stride);
                        for (int i = 0; i < bmp.Height; i++)
                        {
                            Buffer.MemoryCopy((void*)(_colorImgTransferDst + i * step),
                                (void*)(bmpData.Scan0 + i * bmpData.Stride),
                                allowSteps,
                                allowSteps);
                        }

                        bmp.UnlockBits(bmpData);
                    }
                    else
                    {
                        RunningLog.WriteWarning(VPModule.VC, "Camera", "Rayple", $"SN={Info.SN} ImageCallbackFunc Demosaic{_demosaic} failed, use non Demosaic instead.");
                        bmp = frame.ToBitmap(IsColor);
                    }
                }
                else
                {
                    bmp = frame.ToBitmap(IsColor);
                }
                #endregion

                if (bmp != null)
                {
                    bool isSameObject = false;
                    Bitmap bitmap = null;
                    // A non-null DoTransform result is already a separate bitmap, and DoTransform
                    // has disposed bmp, so the copy step is skipped. A null result means the
                    // format was unsupported, and the untransformed bitmap carries on.
                    if (_transform != CameraTransformEnum.None)
                    {
                        bitmap = DoTransform(bmp);
                        if (bitmap != null)
                            isSameObject = true;
                    }
                    if (!isSameObject)
                    {
                        // CopyBitmap moves the pixels into a pooled bitmap and disposes bmp.
                        // Without the pool, the bitmap itself is passed on.
                        if (_useMemoryPool)
                            CopyBitmap(ref bmp, ref bitmap);
                        else
                            bitmap = bmp;
                    }
                    // Overwritten by every frame. OnGrabImage takes it and clears it.
                    _snapBitmap = bitmap;

                    var image = BitmapToImageData(bitmap);
                    OnImageArrived(image);
                }
                else
                {
                    _snapBitmap = null;
                    RunningLog.WriteError(VPModule.VC, "Camera", "Rayple", "0x00700034", $"SN={Info.SN} ImageCallbackFunc GrabResult ToBitmap Is Null");
                }
            }
            catch (Exception e1)
            {
                RunningLog.WriteError(VPModule.VC, "Camera", "Rayple", "0x00700034", $"SN={Info.SN} ImageCallbackFunc Exception. Error:{e1}");
            }
            finally
            {
                // Runs even after an exception, so a waiting OnGrabImage is released rather than
                // waiting out its full timeout.
                _snapImageWaitEvent.Set();
                if (RunningLog.IsDebugEnable)
                {
                    DateTime now = DateTime.Now;
                    RunningLog.WriteDebug(VPModule.VC, nameof(TalvoDorCamera), $"SN={Info.SN} ImageCallbackFunc done BlockID={frame.BlockID} TimeStamp={frame.TimeStamp} PixelFmt={frame.PixelFmt} ImageSize={frame.ImageSize}, timeused={(now - nowTime).TotalMilliseconds}.");
                }
            }
        }
        private void UnregisterImageCallback()
        {
            if (_device != null)
            {
                // The callback is also detached from the device's stream grabber by TriggerMode
                // and StartGrabbing.
                _device.StreamGrabber.ImageGrabbed -= ImageCallbackFunc;
            }
        }

        private IImageData OnGrabImage(int timeout)
        {
            if (RunningLog.IsDebugEnable)
                RunningLog.WriteDebug(VPModule.VC, nameof(TalvoDorCamera), $"SN={Info.SN} OnGrabImage start.");

            lock (_bufferlock)
            {
                // In continuous user-loop grabbing the callback is detached, so the frame is
                // pulled directly. Every other case uses the soft-trigger snap.
                if (this.IsGrabbing && !TalvoDorCameraHelper.IsTalvoDorGrabVideoUseSoftTrigger)
                {
                    return RetrieveImage(timeout);
                }

                _softTriggerManager.Enable();
                // Reset before triggering, so an earlier Set cannot satisfy this wait.
                _snapImageWaitEvent.Reset();
                _softTriggerManager.SoftTrigger(this);
                if (!_snapImageWaitEvent.WaitOne(timeout))
                {
                    RunningLog.WriteError(VPModule.VC, "Camera", "Rayple", "0x00700011", $"SN={Info.SN} Grab image timeout");
                    return new ImageDataImpl("SnapImageTimeOut");
                }

                var snapBitmap = _snapBitmap;
                // Cleared as it is taken, so the next snap cannot return the same frame.
                _snapBitmap = null;
                if (snapBitmap == null)
                {
                    RunningLog.WriteError(VPModule.VC, "Camera", "Rayple", "0x00700011", $"SN={Info.SN} Grab image failed.");
                    return new ImageDataImpl("SnapImageFailed");
                }
                if (RunningLog.IsDebugEnable)
                    RunningLog.WriteDebug(VPModule.VC, nameof(TalvoDorCamera), $"SN={Info.SN} OnGrabImage done.");
                return BitmapToImageData(snapBitmap);
            }
        }

        /// <summary>
        /// 等待捕图任务完成(只在同步模式可用，在异步Grab模式会有问题视图复用Framebuffer)
        /// </summary>
        ///<param name="timeout">超时时间</param>
        /// <returns></returns>
        private unsafe IImageData RetrieveImage(int timeout)
        {
            if (RunningLog.IsDebugEnable)
                RunningLog.WriteDebug(VPModule.VC, nameof(TalvoDorCamera), $"SN={Info.SN} RetrieveImage start.");
            // A failed wait or a null frame both return the "Grab Image Timeout" result.
            if (_device.WaitForFrameTriggerReady(out IGrabbedRawData frame, timeout))
            {
                if (frame != null)
                {
                    #region Demosaic
                    Bitmap bitmap = null;
                    if (_isHandleReady && _demosaic != TalvoDorEnum.DemosaicEnum.NotSupport)
                    {
                        bitmap = null;
                        if (ConvertWithDemosaic(frame))
                        {
                            // Same packed-to-stride row copy as in ImageCallbackFunc.
                            bitmap = GetBitmap(frame.Width, frame.Height, IsColor ? PixelFormat.Format24bppRgb : PixelFormat.Format8bppIndexed);
                            int step = IsColor ? frame.Width * 3 : frame.Width;

                            BitmapData bmpData = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.ReadWrite, bitmap.PixelFormat);

                            int allowSteps = Math.Min(step, bmpData.Stride);
                            for (int i = 0; i < bitmap.Height; i++)
                            {
                                Buffer.MemoryCopy((void*)(_colorImgTransferDst + i * step),
                                    (void*)(bmpData.Scan0 + i * bmpData.Stride),
                                    allowSteps,
                                    allowSteps);
                            }

                            bitmap.UnlockBits(bmpData);
                        }
                        else
                        {
                            RunningLog.WriteWarning(VPModule.VC, "Camera", "Rayple", $"SN={Info.SN} RetrieveImage Demosaic{_demosaic} failed, use non Demosaic instead.");
                            bitmap = frame.ToBitmap(IsColor);
                        }
                    }
                    else
                    {
                        bitmap = frame.ToBitmap(IsColor);
                    }
                    #endregion
                    if (bitmap == null)
                        return new ImageDataImpl("SnapImageFailed");

                    bool isSameObject = false;
                    Bitmap bitmapCopy = null;
                    // Same transform-then-copy choice as the callback, but the result is returned
                    // directly instead of being stored or raised as an event.
                    if (_transform != CameraTransformEnum.None)
                    {
                        bitmapCopy = DoTransform(bitmap);
                        if (bitmapCopy != null)
                            isSameObject = true;
                    }
                    if (!isSameObject)
                    {
                        if (_useMemoryPool)
                            CopyBitmap(ref bitmap, ref bitmapCopy);
                        else
                            bitmapCopy = bitmap;
                    }
                    if (RunningLog.IsDebugEnable)
                        RunningLog.WriteDebug(VPModule.VC, nameof(TalvoDorCamera), $"SN={Info.SN} RetrieveImage done.");
                    return BitmapToImageData(bitmapCopy);
                }
            }

            return new ImageDataImpl("Grab Image Timeout");
        }

        /// <summary>
        /// 触发图像采集到达事件
        /// </summary>
        /// <param name="image"></param>
        protected virtual void OnImageArrived(IImageData image)
        {
            ImageArrived?.Invoke(this, new ImageArrivedEventArgs(image));
        }

        private IImageData BitmapToImageData(Bitmap bmp)
        {
            // Only 24bpp is reported as Color. Every other format, including 8bpp indexed, is
            // reported as Gray.
            var imageData = new ImageDataImpl(bmp, bmp.Width, bmp.Height, bmp.PixelFormat == PixelFormat.Format24bppRgb ? ImageType.Color : ImageType.Gray);

            return imageData;
        }

        /// <summary>
        /// 对图像进行旋转镜像等操作
        /// </summary>
        /// <param name="source">需对图像信息进行旋转镜像的位图</param>
        /// <returns></returns>
        private unsafe Bitmap DoTransform(Bitmap source)
        {
            // Quarter turns swap the dimensions, so a 640×480 source gives a 480×640 destination.
            // Formats other than 8bpp indexed and 24bpp return null with the source untouched. On
            // success the source is disposed, so the caller must use only the returned bitmap.
            double timeStamp = CpuClock.Current;
            Bitmap destination = null;
            bool isexchangWidthHeight = _transform == CameraTransformEnum.RotateLeft90 ||
                _transform == CameraTransformEnum.RotateRight90;
            int bpp = 1;
            if (source.PixelFormat == PixelFormat.Format8bppIndexed)
            {
                destination = isexchangWidthHeight ? new Bitmap(source.Height, source.Width, source.PixelFormat) :
                    new Bitmap(source.Width, source.Height, source.PixelFormat);
                var palette = destination.Palette;
                // Sets a 256-level grey palette, so pixel value i displays as grey level i.
                for (int i = 0; i < 256; i++)
                    palette.Entries[i] = Color.FromArgb(i, i, i);
                destination.Palette = palette;
            }
            else if (source.PixelFormat == PixelFormat.Format24bppRgb)
            {
                destination = isexchangWidthHeight ? new Bitmap(source.Height, source.Width, source.PixelFormat) :
                               new Bitmap(source.Width, source.Height, source.PixelFormat);
                bpp = 3;
            } 
            else
                return null;

            BitmapData srcData = source.LockBits(new Rectangle(0, 0, source.Width, source.Height),
                 ImageLockMode.ReadWrite, source.PixelFormat);
            BitmapData dstData = destination.LockBits(new Rectangle(0, 0, destination.Width, destination.Height),
                 ImageLockMode.ReadWrite, destination.PixelFormat);

            // This cast relies on CameraTransformEnum after None lining up, in order, with
            // DalreNo_Enum_RotationType.
            var rotationType = (DalreNo_Enum_RotationType)(_transform - 1);
            byte* imageData = (byte*)srcData.Scan0.ToPointer();
            byte* imageResult = (byte*)dstData.Scan0.ToPointer();
            // Source and destination strides are passed separately because they differ whenever
            // the width changes, such as after a quarter turn.
            DALRENOHelper.ImageRotationFunction(imageData, srcData.Width, srcData.Height,
                srcData.Stride, bpp, rotationType, dstData.Stride, imageResult);

            destination.UnlockBits(dstData);

            source.UnlockBits(srcData);
            source.Dispose(); source = null;
            if (RunningLog.IsDebugEnable)
                RunningLog.WriteInfo(VPModule.VC, "Rayple", $"Sn={Info.SN} DoTransform TimeUsed={(CpuClock.Current - timeStamp) * 1000} ms.");

            return destination;
        }

        [DllImport("Kernel32.dll")]
        public static extern void CopyMemory(IntPtr dest, IntPtr src, uint count);

        /// <summary>
        /// Rents a pooled bitmap in the matching format (Rgb24 for 24bpp, Mono8 otherwise). The
        /// pixels are copied, and the finally block unlocks both bitmaps, disposes the source and
        /// nulls the caller's reference.
        /// </summary>
        private unsafe void CopyBitmap(ref Bitmap source, ref Bitmap destination)
        {
            double timeStamp = CpuClock.Current;
            DALMELIO.Core.PixelFormat pixelFormat = DALMELIO.Core.PixelFormat.Mono8;
            if (source.PixelFormat == PixelFormat.Format24bppRgb)
            {
                pixelFormat = DALMELIO.Core.PixelFormat.Rgb24;
            }
            destination = BitmapPool.Rent(source.Width, source.Height, pixelFormat).Control as Bitmap;

            var srcData = source.LockBits(new Rectangle(0, 0, source.Width, source.Height),
                                 ImageLockMode.ReadWrite, source.PixelFormat);
            var dstData = destination.LockBits(new Rectangle(0, 0, destination.Width, destination.Height),
                                 ImageLockMode.ReadWrite, destination.PixelFormat);

            try {
                // With equal strides the image is one block, for example stride 3000 × 2 rows =
                // 6000 bytes, copied in a single call.
                int size = Math.Abs(srcData.Stride) * source.Height;
                if (srcData.Stride == dstData.Stride)
                {
                    CopyMemory(dstData.Scan0, srcData.Scan0, (uint)size);
                    return;
                }
                // With different strides only the shorter row length is copied per line, so the
                // padding bytes are never read or written.
                var stride = Math.Min(srcData.Stride, dstData.Stride);
                for (var line = 0; line < srcData.Height; line++)
                {
                    Buffer.MemoryCopy((void*)(srcData.Scan0 + line * srcData.Stride),
                        (void*)(dstData.Scan0 + line * dstData.Stride),
                        stride, stride);
                }
            }
            finally {
                destination.UnlockBits(dstData);
                source.UnlockBits(srcData);
                source.Dispose(); source = null;
                if (RunningLog.IsDebugEnable)
                    RunningLog.WriteInfo(VPModule.VC, "Rayple", $"Sn={Info.SN} CopyBitmap TimeUsed={(CpuClock.Current - timeStamp) * 1000} ms.");
            }
        }
        /// <summary>
        /// 从缓存池申请一张指定规格Bitmap
        /// </summary>
        private Bitmap GetBitmap(int weight, int height, PixelFormat pf)
        {
            Bitmap bitmapToConvert = null;
            if (_useMemoryPool)
            {
                // Pixel formats other than 8bpp indexed and 24bpp fall back to Mono8 from the
                // pool, but keep their own format when the pool is off.
                DALMELIO.Core.PixelFormat pixelFormatType = DALMELIO.Core.PixelFormat.Mono8;
                switch (pf)
                {
                    case PixelFormat.Format8bppIndexed:
                        pixelFormatType = DALMELIO.Core.PixelFormat.Mono8;
                        break;
                    case PixelFormat.Format24bppRgb:
                        pixelFormatType = DALMELIO.Core.PixelFormat.Rgb24;
                        break;
                    default:
                        break;
                }
                bitmapToConvert = BitmapPool.Rent(weight, height, pixelFormatType).Control as Bitmap;
            }
            else
                bitmapToConvert = new Bitmap(weight, height, pf);

            return bitmapToConvert;
        }
        /// <summary>
        /// 从接收的缓存数据进行Demosaic解析，非OS2-10bit相机可转换为Color相机
        /// </summary>
        private bool ConvertWithDemosaic(IGrabbedRawData frame)
        {
            int nRet;
            try
            {
                // The buffer is sized from ImageSize: three times it for colour output, once for
                // mono. For example, ImageSize 1,000,000 in colour gives 3,000,000 bytes.
                int step = IsColor ? frame.ImageSize * 3 : frame.ImageSize;
                //根据帧长度和RGB or Gray 扩充缓存大小
                if (_colorImgTransferDst == IntPtr.Zero || step != _colorImgTransferDstSize)
                {
                    if (_colorImgTransferDst != IntPtr.Zero)
                        Marshal.FreeHGlobal(_colorImgTransferDst);
                    _colorImgTransferDstSize = step;
                    _colorImgTransferDst = Marshal.AllocHGlobal(_colorImgTransferDstSize);
                }
            }
            catch
            {
                return false;
            }


            //构造转码授权
            _stPixelConvertParam.nWidth = (uint)frame.Width;
            _stPixelConvertParam.nHeight = (uint)frame.Height;
            // The frame's pixel type is cast directly to the IMV pixel type.
            _stPixelConvertParam.ePixelFormat = (IMVDefine.IMV_EPixelType)frame.PixelFmt;
            _stPixelConvertParam.pSrcData = frame.Raw;
            _stPixelConvertParam.nSrcDataLen = (uint)frame.ImageSize;
            _stPixelConvertParam.nPaddingX = frame.ImagePaddingX;
            _stPixelConvertParam.nPaddingY = frame.ImagePaddingY;
            _stPixelConvertParam.eBayerDemosaic = (IMVDefine.IMV_EBayerDemosaic)_demosaic;
            // BGR8 is used because it matches the B, G, R byte order of Format24bppRgb in memory,
            // so rows can be copied straight into the bitmap.
            _stPixelConvertParam.eDstPixelFormat = IsColor ? IMVDefine.IMV_EPixelType.gvspPixelBGR8 : IMVDefine.IMV_EPixelType.gvspPixelMono8;
            // 目标缓存信息
            _stPixelConvertParam.pDstBuf = _colorImgTransferDst;
            _stPixelConvertParam.nDstBufSize = (uint)_colorImgTransferDstSize;
            nRet = _talvoDorCameraHandler.IMV_PixelConvert(ref _stPixelConvertParam);

            // A non-OK code is logged and returns false, and the caller then uses the frame's own
            // ToBitmap.
            if (nRet != IMVDefine.IMV_OK)
            {
                RunningLog.WriteError(VPModule.VC, nameof(TalvoDorCamera), "0x00700011", $"image convert to BGR8 failed! ErrorCode[{nRet}]");
                return false;
            }

            return true;
        }
        #endregion
    }
}
