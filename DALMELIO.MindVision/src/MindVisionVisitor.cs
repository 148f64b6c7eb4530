/*
 * Adapts the generic camera visitor base to MindVision devices: it enumerates cameras through
 * MindVisionHelper, creates MindVisionDevice objects, and moves trigger mode and edge, pixel
 * format, trigger delay and debounce time between the device, its cached fields and
 * MindVisionSetting. LoadParamFromCamera copies device values into the cache,
 * UpdateCameraSettingsFromDevice copies the cache into the settings, and SyncParamToDevice pushes
 * settings to the device while refreshing the cache. Get and set requests for these trigger
 * parameters and the pixel format are handled here; all other parameters go to the base. Crop
 * writes leave FrameStart mode while they run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Services.Zalnovio.Device.Camera;
using DALMELIO.Services.Zalnovio.Device.PLC;
using static DALMELIO.MindVision.MindVisionEnum;

namespace DALMELIO.MindVision
{
    /// <summary>
    /// MindVision 的相机访问器
    /// </summary>
    public class MindVisionVisitor : CameraVistorBase
    {
        #region 成员变量

        /// <summary>
        /// Cached copies of the device trigger edge and mode; OnGetParamValue answers from these
        /// without asking the device, so they are only as current as the last load, sync or set.
        /// </summary>
        protected MVTriggerActivationEnum _triggerActivation;
        protected MVTriggerModeEnum _triggerMode;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="MindVisionVisitor" /> class.
        /// </summary>
        /// <param name="cameraBase">The camera base.</param>
        public MindVisionVisitor(CameraBase cameraBase) : base(cameraBase)
        {

        }

        /// <summary>
        /// When implemented in a derived class, determines whether the device driver is installed.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if the specified driver installed; otherwise, <c>false</c>.
        /// </returns>
        protected override bool HasDriver()
        {
            // Uses the helper's cached driver check, so repeated calls do not re-run the install
            // check.
            return MindVisionHelper.HasDriver;
        }

        /// <summary>
        /// When implemented in a derived class, creates a camera device object.
        /// </summary>
        /// <param name="vPCameraInfo">The v p camera information.</param>
        /// <returns>
        /// <see cref="IVPCameraDevice" />.
        /// </returns>
        protected override IVPCameraDevice CreateCameraDevice(IVPCameraInfo vPCameraInfo)
        {
            // The as cast passes null to the device constructor for any info of another type.
            return new MindVisionDevice(CameraFeatures, vPCameraInfo as MindVisionCameraInfo);
        }

        /// <summary>
        /// When implemented in a derived class, gets the camera information.
        /// </summary>
        /// <returns>
        /// Returns the IVPCameraInfo list object..
        /// See the <see cref="IVPCameraInfo" />.
        /// </returns>
        protected override IEnumerable<IVPCameraInfo> GetCameraInfos()
        {
            var infos = MindVisionHelper.GetCameraInfos();

            // When a device already exists with known info, its info is refreshed from the new
            // scan by matching serial number; if no scanned camera has that SN, FirstOrDefault
            // gives null and that null is passed to UpdateCameraInfo.
            if(_device != null && infos.Count > 0 && _device.CameraInfo != null)
            {
                var cameraInfo = infos.FirstOrDefault(info => info.SN == _device.CameraInfo.SN);
                _device.UpdateCameraInfo(cameraInfo);
            }

            return infos;
        }

        /// <summary>
        /// When implemented in a derived class, Loads the param from camera.
        /// </summary>
        protected override void LoadParamFromCamera()
        {
            // Nothing is read from a device that is not open, so the cached fields keep their
            // previous values.
            if (!IsOpen) return;

            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.Camera, base.Name, "Load parameter from camera.");
            }

            if (_device is MindVisionDevice camera)
            {
                _currentPixelFormat = camera.Format;
                _exposure = camera.Exposure;
                _gain = camera.Gain;
                _gamma = camera.Gamma;
                _triggerDelay = camera.TriggerDelay;
                _cropX = camera.X;
                _cropY = camera.Y;
                _cropWidth = camera.Width;
                _cropHeight = camera.Height;
                _isWhiteBalance = camera.AutoAOIUsageWhiteBalance;
                _lineDebouncerTime = camera.LineDebouncerTime;
                _acquisitionFrequency = camera.AcquisitionFrequency;
                _autoAOIWidth = camera.AutoAOIWidth;
                _autoAOIHeight = camera.AutoAOIHeight;
                _autoAOIOffsetX = camera.AutoAOIOffsetX;
                _autoAOIOffsetY = camera.AutoAOIOffsetY;
                _targetBrightness = camera.AutoTargetValue;
                _autoExposure = camera.AutoExposureType;
                var features = CameraFeatures;
                // An Auto trigger source is replaced with ExternalTrigger on the device first, so
                // the source cached just below is read back after that change.
                if (_device.TriggerSource == CameraTriggerSourceEnum.Auto)
                    _device.TriggerSource = CameraTriggerSourceEnum.ExternalTrigger;

                _triggerSource = camera.TriggerSource;
                _lineDebouncerTime = camera.LineDebouncerTime;
                // UpdateHardTrigger reads the mode from the device itself, so its flags do not
                // depend on _triggerMode, which is refreshed only on the next line.
                UpdateHardTrigger();
                _triggerMode = camera.TriggerMode;
                _triggerActivation = camera.TriggerActivation;
                _currentPixelFormat = camera.Format;
                _triggerDelay = camera.TriggerDelay;
                _lineDebouncerTime = camera.LineDebouncerTime;
                // Stroboscopic output is offered only on I/O lines marked CanStroboscopic; the
                // feature's value list is rebuilt from those lines on each load, and the current
                // LineSelector is kept as the output only if it is one of them.
                if (_device.IOInfos != null)
                {
                    var IOInfoListForStroboscopic = _device.IOInfos.Values.Where(x => x.CanStroboscopic).ToList();
                    features.StroboscopicPhoto.IsSupported = IOInfoListForStroboscopic.Count > 0;
                    features.StroboscopicPhoto.Clear();
                    features.StroboscopicPhoto.Values.AddRange(IOInfoListForStroboscopic.Select(x => x.Line));
                    if (features.StroboscopicPhoto.Contains(_device.LineSelector))
                    {
                        _stroboscopicOutput = _device.LineSelector;
                    }

                    // Stroboscopic photo counts as on only when the selected line is an output
                    // driven by ExposureActive.
                    _isStroboscopicPhoto = _device.LineSource == CameraFeatureNames.LineSource.ExposureActive &&
                                    _device.LineMode == CameraFeatureNames.LineMode.Output;
                }
                else
                {
                    // Without I/O information the feature is reported unsupported and the cached
                    // strobe state is cleared.
                    features.StroboscopicPhoto.IsSupported = false;
                    _isStroboscopicPhoto = false;
                    _stroboscopicOutput = string.Empty;
                }


            }
        }

        /// <summary>
        /// When implemented in a derived class, Updates Camera setting from the device object.
        /// </summary>
        protected override void UpdateCameraSettingsFromDevice()
        {
            base.UpdateCameraSettingsFromDevice();
            // CameraSetting must be a MindVisionSetting here, since the cast result is used
            // without a null check.
            MindVisionSetting settings = CameraSetting as MindVisionSetting;
            // Only cached fields are copied, so calling this before LoadParamFromCamera writes
            // whatever values the cache still holds.
            settings.TriggerMode = _triggerMode;
            settings.TriggerActivation = _triggerActivation;
            settings.Format = _currentPixelFormat;
            settings.HardTriggerDelay = _triggerDelay;
            settings.LineDebouncerTime = _lineDebouncerTime;
            settings.Exposure = _exposure;
            settings.Gain = _gain;
            settings.Gamma = _gamma;          
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.Camera, "CameraBase", "Update device parameter to setting.");
            }
        }

        /// <summary>
        /// When implemented in a derived class, synchronize the parameters to device.
        /// </summary>
        /// <remarks> 节点应该写入相机类 不应该访问节点</remarks>
        protected override void SyncParamToDevice()
        {
            // Base sync runs first; each chained assignment below writes the setting to the cached
            // field and the device with the same value, so unlike OnSetParamValue the cache keeps
            // the requested value, not a read-back from the device.
            base.SyncParamToDevice();
            if (_device != null)
            {
                var camera = _device as MindVisionDevice;
                MindVisionSetting settings = CameraSetting as MindVisionSetting;
                camera.TriggerMode = _triggerMode = settings.TriggerMode;
                camera.TriggerActivation = _triggerActivation = settings.TriggerActivation;                               
                camera.Format = _currentPixelFormat = settings.Format;                
                camera.TriggerDelay = _triggerDelay = settings.HardTriggerDelay;               
                camera.LineDebouncerTime = _lineDebouncerTime = settings.LineDebouncerTime;             
                // Same rule as UpdateHardTrigger: in FrameStart mode with HardTrigger supported,
                // _isFrameStart is true, and _isAcquisitionStart or _isLineStart also need their
                // feature supported and the device selector set to AcquisitionStart or LineStart;
                // in Continuous or Software mode all three become false.
                bool isFrameStartMode = camera.TriggerMode == MVTriggerModeEnum.FrameStart;
                var features = CameraFeatures;
                _isFrameStart = features.HardTrigger.IsSupported && isFrameStartMode;
                _isAcquisitionStart = features.AcquisitionStart.IsSupported && _device.TriggerSelector == CameraTiggerSelectorEnum.AcquisitionStart && isFrameStartMode;
                _isLineStart = features.LineStart.IsSupported && _device.TriggerSelector == CameraTiggerSelectorEnum.LineStart && isFrameStartMode;
            }
        }

        /// <summary>
        /// Recomputes the three hard-trigger flags from the device's current mode and selector;
        /// when the device is not a MindVisionDevice the flags keep their previous values.
        /// </summary>
        protected override void UpdateHardTrigger()
        {
            if (_device is MindVisionDevice camera)
            {               
                bool isFrameStartMode = camera.TriggerMode == MVTriggerModeEnum.FrameStart;
                var features = CameraFeatures;
                _isFrameStart = features.HardTrigger.IsSupported && isFrameStartMode;
                _isAcquisitionStart = features.AcquisitionStart.IsSupported && _device.TriggerSelector == CameraTiggerSelectorEnum.AcquisitionStart && isFrameStartMode;
                _isLineStart = features.LineStart.IsSupported && _device.TriggerSelector == CameraTiggerSelectorEnum.LineStart && isFrameStartMode;
            }
        }

        /// <summary>
        /// 获取中值参数
        /// </summary>
        /// <param name="paramName">Name of the parameter.</param>
        /// <param name="param">The parameter.</param>
        /// <param name="paramValue">The parameter value.</param>
        /// <returns></returns>
        protected override ParamResultEnum OnGetParamValue(DeviceParameterEnum paramName, object param, out object paramValue)
        {
            // Handled parameters return NormalCompleted with a cached value; any other goes to the
            // base, whose result and value replace the ones built here.
            var rst = ParamResultEnum.NormalCompleted;
            paramValue = null;

            bool isBase = false;
            switch (paramName)
            {
                case DeviceParameterEnum.CurrentFormat:
                    paramValue = _currentPixelFormat;
                    break;
                case DeviceParameterEnum.PixelFormats:
                    paramValue = CameraFeatures.PixelFormat.Values.ToArray();
                    break;
                case DeviceParameterEnum.TriggerActivation:
                    paramValue = _triggerActivation;
                    break;
                case DeviceParameterEnum.TriggerMode:
                    paramValue = _triggerMode;
                    break;
                case DeviceParameterEnum.HardTrigger:
                    // HardTrigger is derived rather than stored: true exactly when the cached mode
                    // is FrameStart.
                    paramValue = _triggerMode == MVTriggerModeEnum.FrameStart;
                    break;                
                default:
                    isBase = true;
                    rst |= ParamResultEnum.CameraDontSupportReturnBaseMethod;
                    break;
            }
            if (isBase)
            {
                return base.OnGetParamValue(paramName, param, out paramValue);
            }

            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.Camera, "CameraBase", "Get parameter " + paramName.ToString() + ", r=" + rst.ToString());
            }

            return rst;
        }

        /// <summary>
        /// 设置参数
        /// </summary>
        /// <param name="paramName">Name of the parameter.</param>
        /// <param name="param">The parameter.</param>
        /// <param name="paramValue">The parameter value.</param>
        /// <returns></returns>
        protected override ParamResultEnum OnSetParamValue(DeviceParameterEnum paramName, object param, object paramValue)
        {
            ParamResultEnum rst = ParamResultEnum.NormalCompleted;
            bool isBase = false;

            try
            {
                switch (paramName)
                {               
                    case DeviceParameterEnum.CurrentFormat:
                        // Pixel format may be set when either connected or open, while the two
                        // trigger cases below require IsConnected.
                        if (IsConnected || IsOpen)
                        {
                            if (CameraFeatures.PixelFormat.IsSupported)
                            {
                                string value = (string)paramValue;
                                // Null or empty text gives ValueNullError; a value that is not a
                                // string throws on the cast and is reported through the catch.
                                if (!string.IsNullOrEmpty(value))
                                {
                                    _device.Format = value;
                                    // The cache takes the value read back from the device, not the
                                    // requested string.
                                    _currentPixelFormat = _device.Format;
                                }
                                else
                                {
                                    rst |= ParamResultEnum.ValueNullError;
                                }
                            }
                            else
                            {
                                rst |= ParamResultEnum.NoSupport;
                            }
                        }
                        else
                        {
                            rst |= ParamResultEnum.CameraDontConnected;
                        }
                        break;
                    case DeviceParameterEnum.TriggerMode:
                        if (IsConnected)
                        {
                            if (CameraFeatures.TriggerMode.IsSupported)
                            {
                                // A paramValue that is not this enum throws; the catch below logs
                                // it and returns Exception.
                                var newtm = (MVTriggerModeEnum)paramValue;
                                // If the device is not a MindVisionDevice, the request still
                                // returns NormalCompleted without changing anything.
                                if (_device is MindVisionDevice camera)
                                {
                                    camera.TriggerMode = newtm;
                                    _triggerMode = camera.TriggerMode;
                                    // Only _isFrameStart is refreshed here, from the mode alone;
                                    // the AcquisitionStart and LineStart flags keep their values
                                    // until the next sync or UpdateHardTrigger.
                                    _isFrameStart = _triggerMode == MVTriggerModeEnum.FrameStart;
                                }
                            }
                            else
                            {
                                rst |= ParamResultEnum.NoSupport;
                            }
                        }
                        else
                        {
                            rst |= ParamResultEnum.CameraDontConnected;
                        }

                        break;
                    case DeviceParameterEnum.TriggerActivation:
                        if (IsConnected)
                        {
                            // Trigger edge changes are gated by the HardTriggerActivation feature,
                            // not by TriggerMode support.
                            if (CameraFeatures.HardTriggerActivation.IsSupported)
                            {
                                // As with trigger mode, a value of another type throws into the
                                // catch, and the cache takes the edge read back from the device.
                                var newta = (MVTriggerActivationEnum)paramValue;
                                if (_device is MindVisionDevice camera)
                                {
                                    camera.TriggerActivation = newta;
                                    _triggerActivation = camera.TriggerActivation;
                                }
                            }
                            else
                            {
                                rst |= ParamResultEnum.NoSupport;
                            }
                        }
                        else
                        {
                            rst |= ParamResultEnum.CameraDontConnected;
                        }
                        break;
                    default:
                        isBase = true;
                        rst |= ParamResultEnum.CameraDontSupportReturnBaseMethod;
                        break;
                }
            }
            catch (Exception ex)
            {
                // Failures are logged with the parameter and value, kept in _lastErrorMessage
                // and reported as Exception rather than rethrown.
                RunningLog.WriteError(VPModule.Camera, "Camera", base.Name, "0x0070000F", string.Format(" ParamName={0} Value='{1}' Error.Ex:{2}", paramName, DataHelper.FormatToString(paramValue, ","), ex));
                _lastErrorMessage = ex.Message;
                rst = ParamResultEnum.Exception;
            }

            // Base handling runs after the try block, so exceptions raised by the base are neither
            // caught nor logged here.
            if (isBase)
            {
                return base.OnSetParamValue(paramName, param, paramValue);
            }

            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.Camera, "CameraBase", "Set parameter " + paramName.ToString() + ", r=" + rst.ToString() + "， _lastErrorMessage=" + _lastErrorMessage);
            }
            return rst;
        }

        /// <summary>
        /// 设置裁剪方向
        /// </summary>
        /// <param name="paramName">Name of the parameter.</param>
        /// <param name="paramValue">The parameter value.</param>
        protected override void SetCropValue(DeviceParameterEnum paramName, int paramValue)
        {
            // When the cached mode is FrameStart, the camera is put in Continuous mode for the
            // crop write and switched back to FrameStart afterwards.
            if (_triggerMode == MVTriggerModeEnum.FrameStart)
                (_device as MindVisionDevice).TriggerMode = MVTriggerModeEnum.Continuous;

            try
            {
            var features = CameraFeatures;
            // Any other parameter name writes nothing but still refreshes the cached crop values.
            switch (paramName)
            {
                case DeviceParameterEnum.CropX:
                    _device.X = paramValue;
                    break;
                case DeviceParameterEnum.CropY:
                    _device.Y = paramValue;
                    break;
                case DeviceParameterEnum.CropWidth:
                    _device.Width = paramValue;
                    break;
                case DeviceParameterEnum.CropHeight:
                    _device.Height = paramValue;
                    break;
            }

            // 设置后全部赋值
            _cropX = _device.X;
            _cropY = _device.Y;
            _cropWidth = _device.Width;
            _cropHeight = _device.Height;

            }
            finally
            {
            // Restored in a finally block, so the camera returns to FrameStart even if a setter throws.
            if (_triggerMode == MVTriggerModeEnum.FrameStart)
                (_device as MindVisionDevice).TriggerMode = MVTriggerModeEnum.FrameStart;
            }
        }
    }
}
