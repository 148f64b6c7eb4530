/*
 * Adapts the generic 3D camera visitor to SizectorSDevice hardware. Three overridden parameter
 * hooks answer a fixed set of exposure, exposure-count, exposure-mode and trigger-source
 * parameters directly against the device, and hand every other parameter to the base visitor. Each
 * hook has the same shape: a switch that either fills the result or sets passOn, then a debug log
 * line, then the base call when passOn is set. Device-backed cases need both IsConnected and a
 * _device that is a SizectorSDevice; otherwise they report DeviceNotConnected. The remaining
 * overrides get device creation, driver presence and camera enumeration from Helper, and record a
 * driver-conflict message after connecting that OnGetParamValue returns through LastErrorMessgae.
 */
using System.Collections.Generic;
using DALMELIO.Core.Log;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Device.Visitors;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Services.Zalnovio.Device.Camera3D;

namespace DALMELIO.ObvoToSExt
{
    class Camera3DObvoToSVisitor : Camera3DVisitor
    {
        /// <summary>
        /// Source tag written with every debug line from the three parameter hooks.
        /// </summary>
        private const string LogSource = "ObvoToSCamera3D";

        /// <summary>
        /// The as cast gives null when _device is unset or is another device type, which is why
        /// every device-backed case tests this for null as well as IsConnected.
        /// </summary>
        private SizectorSDevice _3DDevice => _device as SizectorSDevice;
        public Camera3DObvoToSVisitor(Camera3DBase camera3DBase)
            : base(camera3DBase)
        {

        }

        /// <summary>
        /// The five exposure parameters all share the range 0.1 to 100 and the exposure count has 1
        /// to 3. When disconnected, parameterRange stays null and DeviceNotConnected is returned.
        /// Camera3DExposure gets a range here, but the set and get hooks below have no case for it,
        /// so reading or writing it goes to the base.
        /// </summary>
        protected override ParamResultEnum OnGetParamRange(DeviceParameterEnum paramName, out ParameterRange parameterRange)
        {
            var result = ParamResultEnum.Success;
            // Set only by the default case; it defers the base call until after logging, so
            // handled and delegated parameters both get a debug line.
            var passOn = false;
            parameterRange = null;
            switch (paramName)
            {
                case DeviceParameterEnum.Camera3DExposure:
                case DeviceParameterEnum.Camera3DExposure3D1:
                case DeviceParameterEnum.Camera3DExposure3D2:
                case DeviceParameterEnum.Camera3DExposure3D3:
                case DeviceParameterEnum.Camera3DExposure2D:
                    if (IsConnected && _3DDevice != null)
                    {
                        parameterRange = new ParameterRange
                        {
                            Min = 0.1,
                            Max = 100
                        };
                    }
                    else
                    {
                        result = ParamResultEnum.DeviceNotConnected;
                    }

                    break;
                case DeviceParameterEnum.Camera3DExposureNumber:
                    if (IsConnected && _3DDevice != null)
                    {
                        parameterRange = new ParameterRange
                        {
                            Min = 1,
                            Max = 3
                        };
                    }
                    else
                    {
                        result = ParamResultEnum.DeviceNotConnected;
                    }

                    break;
                default:
                    passOn = true;
                    break;
            }
            if (InstanceLogBase.IsDebugEnable)
                RunningLog.WriteDebug(Core.Enums.VPModule.DEVICE, LogSource, $"OnGetParamRange param={paramName}, passOn={passOn}.");
            if (passOn)
                return base.OnGetParamRange(paramName, out parameterRange);
            return result;
        }

        /// <summary>
        /// Writes straight to the device properties, with no check against the ranges reported by
        /// OnGetParamRange, so a value such as 250 for an exposure intensity is passed on
        /// unchanged.
        /// </summary>
        protected override ParamResultEnum OnSetParamValue(DeviceParameterEnum paramName, object param, object paramValue)
        {
            var passOn = false;
            var result = ParamResultEnum.Success;
            switch (paramName)
            {
                case DeviceParameterEnum.Camera3DExposure2D:
                    if (IsConnected && _3DDevice != null)
                    {
                        // Accepts a boxed double, float or int, like the three 3D intensity cases
                        // below.
                        if (paramValue is double)
                            _3DDevice.ExposureIntensity2D = (float)(double)paramValue;
                        else if (paramValue is float)
                            _3DDevice.ExposureIntensity2D = (float)paramValue;
                        else
                            _3DDevice.ExposureIntensity2D = (int)paramValue;
                    }
                    else
                    {
                        result = ParamResultEnum.DeviceNotConnected;
                    }
                    break;
                case DeviceParameterEnum.Camera3DExposure3D1:
                    if (IsConnected && _3DDevice != null)
                    {
                        if (paramValue is double)
                            _3DDevice.ExposureIntensity3D_1st = (float)(double)paramValue;
                        else if (paramValue is float)
                            _3DDevice.ExposureIntensity3D_1st = (float)paramValue;
                        else
                            _3DDevice.ExposureIntensity3D_1st = (int)paramValue;
                    }
                    else
                    {
                        result = ParamResultEnum.DeviceNotConnected;
                    }
                    break;
                case DeviceParameterEnum.Camera3DExposure3D2:
                    if (IsConnected && _3DDevice != null)
                    {
                        if (paramValue is double)
                            _3DDevice.ExposureIntensity3D_2nd = (float)(double)paramValue;
                        else if (paramValue is float)
                            _3DDevice.ExposureIntensity3D_2nd = (float)paramValue;
                        else
                            _3DDevice.ExposureIntensity3D_2nd = (int)paramValue;
                    }
                    else
                    {
                        result = ParamResultEnum.DeviceNotConnected;
                    }
                    break;
                case DeviceParameterEnum.Camera3DExposure3D3:
                    if (IsConnected && _3DDevice != null)
                    {
                        if (paramValue is double)
                            _3DDevice.ExposureIntensity3D_3rd = (float)(double)paramValue;
                        else if (paramValue is float)
                            _3DDevice.ExposureIntensity3D_3rd = (float)paramValue;
                        else
                            _3DDevice.ExposureIntensity3D_3rd = (int)paramValue;
                    }
                    else
                    {
                        result = ParamResultEnum.DeviceNotConnected;
                    }
                    break;
                case DeviceParameterEnum.Camera3DObvoToExposureMode:
                    if (IsConnected && _3DDevice != null)
                    {
                        // The boxed value is cast directly to the device's enum type with no
                        // validation.
                        _3DDevice.ExposureMode = (MPExposureModeType)paramValue;
                    }
                    else
                    {
                        result = ParamResultEnum.DeviceNotConnected;
                    }
                    break;
                case DeviceParameterEnum.Camera3DExposureNumber:
                    if (IsConnected && _3DDevice != null)
                    {
                        // Unboxed as int only, so unlike the intensity cases a double such as 2.0
                        // throws here.
                        _3DDevice.ExposureNumber = (int)paramValue;
                    }
                    else
                    {
                        result = ParamResultEnum.DeviceNotConnected;
                    }
                    break;
                case DeviceParameterEnum.Camera3DObvoToTriggerSource:
                    if (IsConnected && _3DDevice != null)
                    {
                        // The boxed value must be an ObvoToSTriggerSource.
                        _3DDevice.MPTriggerSource = (ObvoToSTriggerSource)paramValue;
                    }
                    else
                    {
                        result = ParamResultEnum.DeviceNotConnected;
                    }
                    break;
                default:
                    passOn = true;
                    break;
            }
            if (InstanceLogBase.IsDebugEnable)
                RunningLog.WriteDebug(Core.Enums.VPModule.DEVICE, LogSource, $"OnSetParamRange param={paramName}, passOn={passOn}.");
            if (passOn)
                return base.OnSetParamValue(paramName, param, paramValue);
            return result;
        }

        /// <summary>
        /// Values come back boxed as the device properties hold them, so an intensity written as a
        /// double is read back in the property's own type.
        /// </summary>
        protected override ParamResultEnum OnGetParamValue(DeviceParameterEnum paramName, object param, out object paramValue)
        {
            paramValue = null;
            var passOn = false;
            var result = ParamResultEnum.Success;
            switch (paramName)
            {
                case DeviceParameterEnum.Camera3DExposure2D:
                    if (IsConnected && _3DDevice != null)
                    {
                        paramValue = _3DDevice.ExposureIntensity2D;
                    }
                    else
                    {
                        result = ParamResultEnum.DeviceNotConnected;
                    }
                    break;
                case DeviceParameterEnum.Camera3DExposure3D1:
                    if (IsConnected && _3DDevice != null)
                    {
                        paramValue = _3DDevice.ExposureIntensity3D_1st;
                    }
                    else
                    {
                        result = ParamResultEnum.DeviceNotConnected;
                    }
                    break;
                case DeviceParameterEnum.Camera3DExposure3D2:
                    if (IsConnected && _3DDevice != null)
                    {
                        paramValue = _3DDevice.ExposureIntensity3D_2nd;
                    }
                    else
                    {
                        result = ParamResultEnum.DeviceNotConnected;
                    }
                    break;
                case DeviceParameterEnum.Camera3DExposure3D3:
                    if (IsConnected && _3DDevice != null)
                    {
                        paramValue = _3DDevice.ExposureIntensity3D_3rd;
                    }
                    else
                    {
                        result = ParamResultEnum.DeviceNotConnected;
                    }
                    break;
                case DeviceParameterEnum.Camera3DObvoToExposureMode:
                    if (IsConnected && _3DDevice != null)
                    {
                        paramValue = _3DDevice.ExposureMode;
                    }
                    else
                    {
                        result = ParamResultEnum.DeviceNotConnected;
                    }
                    break;
                case DeviceParameterEnum.Camera3DExposureNumber:
                    if (IsConnected && _3DDevice != null)
                    {
                        paramValue = _3DDevice.ExposureNumber;
                    }
                    else
                    {
                        result = ParamResultEnum.DeviceNotConnected;
                    }
                    break;
                case DeviceParameterEnum.Camera3DObvoToTriggerSource:
                    if (IsConnected && _3DDevice != null)
                    {
                        paramValue = _3DDevice.MPTriggerSource;
                    }
                    else
                    {
                        result = ParamResultEnum.DeviceNotConnected;
                    }
                    break;
                // Answered without the connection check, so the message stays readable after a
                // failed connect, which is exactly when OnDeviceConnected sets it.
                case DeviceParameterEnum.LastErrorMessgae:
                    paramValue = _lastErrorMessage;
                    break;
                default:
                    passOn = true;
                    break;
            }
            if (InstanceLogBase.IsDebugEnable)
                RunningLog.WriteDebug(Core.Enums.VPModule.DEVICE, LogSource, $"OnGetParamRange param={paramName}, passOn={passOn}.");
            if (passOn)
                return base.OnGetParamValue(paramName, param, out paramValue);
            return result;
        }

        /// <summary>
        /// info is cast with as, so an info of another type reaches the SizectorSDevice constructor
        /// as null.
        /// </summary>
        protected override IVPCamera3DDevice CreateCamera3DDevice(IVPCamera3DInfo info)
        {
            return new SizectorSDevice(info as SizectorSInfo);
        }

        protected override bool HasDriver()
        {
            // Driver presence comes from the same Helper.HasDriver that the plugin registers as
            // its driver check.
            return Helper.HasDriver;
        }

        protected override IList<IVPCamera3DInfo> GetCamera3DInfos()
        {
            return Helper.GetCameras();
        }

        /// <summary>
        /// Runs after a connection attempt and sets _lastErrorMessage either way. If the device did
        /// not connect and a program named 3DMVS is installed, it stores the translated
        /// DriverConflictWithDorderixRobot text; otherwise it clears the message, so a stale
        /// conflict message never outlives a later attempt.
        /// </summary>
        protected override void OnDeviceConnected()
        {
            if (!_device.IsConnected && DriverCheck.HasInstallProgram("3DMVS"))
            {
                _lastErrorMessage = Infrastructure.Utilities.TranslateHelper.Translate("DriverConflictWithDorderixRobot", true, false);
                return;
            }
            _lastErrorMessage = string.Empty;
        }
    }
}
