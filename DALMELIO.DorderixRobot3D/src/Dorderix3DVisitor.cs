/*
 * Adapts the generic 3D camera visitor to this camera model. It takes the driver state and camera
 * list from DorderixRobot3DHelper and builds a Dorderix3DDevice for each listed info. Each of the
 * three parameter hooks switches on the parameter name: the cases it knows are served from the
 * current device, and every other name goes unchanged to the base implementation. A known case
 * needs both a connection and a device of this type; without them it returns IsNotConnected and
 * does not touch the device. A handled case that succeeds returns ParamResultEnum.Null, and every
 * call writes a debug line with the parameter and whether it was passed on.
 */
using System.Collections.Generic;
using DALMELIO.Core.Log;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Device.Visitors;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Services.Zalnovio.Device.Camera3D;

namespace DALMELIO.DorderixRobot3D
{
    /// <summary>
    /// 海康3D相机设备访问器
    /// </summary>
    internal class Dorderix3DVisitor : Camera3DVisitor
    {
        /// <summary>
        /// Null when the base device is not a Dorderix3DDevice; every branch below checks this together
        /// with IsConnected.
        /// </summary>
        private Dorderix3DDevice _3DDevice { get { return this._device as Dorderix3DDevice; } }
        public Dorderix3DVisitor(Services.Zalnovio.Device.Camera3D.Camera3DBase camera3DBase) : base(camera3DBase) { }

        /// <summary>
        /// Exposure, sampling cycle and batch point are answered from the device's own feature
        /// limits, read live at each call.
        /// </summary>
        protected override ParamResultEnum OnGetParamRange(DeviceParameterEnum paramName, out ParameterRange parameterRange)
        {
            ParamResultEnum ret = ParamResultEnum.Null;
            bool passOn = false;
            // An out parameter must be set on every path, so the not-connected branches leave the
            // range as null.
            parameterRange = null;
            switch (paramName)
            {
                case DeviceParameterEnum.Camera3DExposure:
                    if (IsConnected && _3DDevice != null)
                    {
                        parameterRange = new ParameterRange
                        {
                            Min = _3DDevice.Feature_Exposure.MinValue,
                            Max = _3DDevice.Feature_Exposure.MaxValue
                        };
                    }
                    else
                    {
                        ret = ParamResultEnum.IsNotConnected;
                    }
                    break;
                // The sampling cycle uses the frame-rate feature limits as they stand, with no
                // conversion to a cycle time.
                case DeviceParameterEnum.Camera3DSamplingCycle:
                    if (IsConnected && _3DDevice != null)
                    {
                        parameterRange = new ParameterRange
                        {
                            Min = _3DDevice.Feature_FrameRate.MinValue,
                            Max = _3DDevice.Feature_FrameRate.MaxValue
                        };
                    }
                    else
                    {
                        ret = ParamResultEnum.IsNotConnected;
                    }
                    break;
                // The batch point is bounded by the range-image height feature limits.
                case DeviceParameterEnum.Camera3DBatchPoint:
                    if (IsConnected && _3DDevice != null)
                    {
                        parameterRange = new ParameterRange
                        {
                            Min = _3DDevice.Feature_RangeImageHeight.MinValue,
                            Max = _3DDevice.Feature_RangeImageHeight.MaxValue
                        };
                    }
                    else
                    {
                        ret = ParamResultEnum.IsNotConnected;
                    }
                    break;
                default:
                    // Any parameter not listed here, such as a general camera setting, is left to
                    // the base visitor.
                    passOn = true;
                    break;
            }
            // Logging comes before the hand-off, so calls that are passed on are recorded too.
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(Core.Enums.VPModule.Null, "DorderixRobotCamera3D",
                    $"OnGetParamRange param={paramName}, passOn={passOn}.");
            }
            // When the call is passed on, the base assigns parameterRange, replacing the null set
            // above.
            if (passOn)
                return base.OnGetParamRange(paramName, out parameterRange);
            else return ret;
        }

        /// <summary>
        /// Writes the three model-specific settings directly to device properties. For these cases
        /// param is ignored; it is only forwarded when the call is passed on.
        /// </summary>
        protected override ParamResultEnum OnSetParamValue(DeviceParameterEnum paramName, object param, object paramValue)
        {
            bool passOn = false;
            ParamResultEnum ret = ParamResultEnum.Null;
            switch (paramName)
            {
                case DeviceParameterEnum.CameraDorderix3DTriggerMode:
                    if (IsConnected && _3DDevice != null)
                    {
                        // Needs a Dorderix3DTriggerModeEnum or its boxed int equivalent; another boxed
                        // type fails the unboxing.
                        _3DDevice.Dorderix3DTriggerMode = (Dorderix3DTriggerModeEnum)paramValue;
                    }
                    else
                    {
                        ret = ParamResultEnum.IsNotConnected;
                    }
                    break;
                case DeviceParameterEnum.CameraDorderix3DAcquisitionFrameRateEnable:
                    if (IsConnected && _3DDevice != null)
                    {
                        // Unboxing throws InvalidCastException for a value that is not a bool, and
                        // NullReferenceException for null.
                        _3DDevice.AcquisitionFrameRateEnable = (bool)paramValue;
                    }
                    else
                    {
                        ret = ParamResultEnum.IsNotConnected;
                    }
                    break;
                case DeviceParameterEnum.CameraDorderix3DPhotosenSitivity:
                    if (IsConnected && _3DDevice != null)
                    {
                        // Follows the same unboxing rule as trigger mode: this enum type or a
                        // boxed int with the same value both work.
                        _3DDevice.PhotosenSitivity = (Mv3dLpPhotosenSitivity)paramValue;
                    }
                    else
                    {
                        ret = ParamResultEnum.IsNotConnected;
                    }
                    break;
                default:
                    passOn = true;
                    break;
            }
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(Core.Enums.VPModule.Null, "DorderixRobotCamera3D",
                    $"OnSetParamValue param={paramName}, passOn={passOn}.");
            }
            if (passOn)
                return base.OnSetParamValue(paramName, param, paramValue);
            else return ret;
        }

        /// <summary>
        /// Mirrors OnSetParamValue for the same three settings. The values are returned boxed as
        /// their enum or bool types, so a caller can pass them straight back to OnSetParamValue.
        /// </summary>
        protected override ParamResultEnum OnGetParamValue(DeviceParameterEnum paramName, object param, out object paramValue)
        {
            // Stays null on the not-connected branches.
            paramValue = null;
            bool passOn = false;
            ParamResultEnum ret = ParamResultEnum.Null;
            switch (paramName)
            {
                case DeviceParameterEnum.CameraDorderix3DTriggerMode:
                    if (IsConnected && _3DDevice != null)
                    {
                        paramValue = _3DDevice.Dorderix3DTriggerMode;
                    }
                    else
                    {
                        ret = ParamResultEnum.IsNotConnected;
                    }
                    break;
                case DeviceParameterEnum.CameraDorderix3DPhotosenSitivity:
                    if (IsConnected && _3DDevice != null)
                    {
                        paramValue = _3DDevice.PhotosenSitivity;
                    }
                    else
                    {
                        ret = ParamResultEnum.IsNotConnected;
                    }
                    break;
                case DeviceParameterEnum.CameraDorderix3DAcquisitionFrameRateEnable:
                    if (IsConnected && _3DDevice != null)
                    {
                        paramValue = _3DDevice.AcquisitionFrameRateEnable;
                    }
                    else
                    {
                        ret = ParamResultEnum.IsNotConnected;
                    }
                    break;
                default:
                    passOn = true;
                    break;
            }
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(Core.Enums.VPModule.Null, "DorderixRobotCamera3D",
                    $"OnGetParamValue param={paramName}, passOn={passOn}.");
            }
            if (passOn)
                return base.OnGetParamValue(paramName, param, out paramValue);
            else return ret;
        }

        protected override bool HasDriver()
        {
            // The answer comes from a static on the helper, so every visitor instance gets the
            // same result.
            return DorderixRobot3DHelper.HasDriver;
        }

        /// <summary>
        /// The returned entries must be Dorderix3DDeviceInfo, because CreateCamera3DDevice uses an "as"
        /// cast and would pass null for any other type.
        /// </summary>
        protected override IList<IVPCamera3DInfo> GetCamera3DInfos()
        {
            return DorderixRobot3DHelper.GetCameras();
        }
        protected override IVPCamera3DDevice CreateCamera3DDevice(IVPCamera3DInfo info)
        {
            return new Dorderix3DDevice(info as Dorderix3DDeviceInfo);
        }
    }
}
