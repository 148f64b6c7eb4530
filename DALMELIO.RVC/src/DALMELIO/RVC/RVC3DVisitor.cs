/*
 * Adapts the generic 3D camera visitor to RVC cameras. Parameter reads and writes keyed by
 * DeviceParameterEnum go either to the RVC3DDevice held in the base class's _device or, for any
 * name the switch does not handle, back to the base implementation. Each handled parameter needs
 * the visitor to be connected and _device to be an RVC3DDevice; otherwise the call reports
 * ParameterDeviceNotConnected and leaves the device untouched. Driver presence, device
 * construction and camera discovery come from the overrides at the end, which defer to RVC3DHelper
 * and the RVC3DDevice constructor.
 */
using System.Collections.Generic;
using DALMELIO.Models.Base.Specific.Device;
using RVC_CSharp;
using DALMELIO.Core.Log;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Services.Zalnovio.Device.Camera3D;
using DALMELIO.Core.Utilities;

namespace DALMELIO.RVC
{
    /// <summary>
    /// RVC相机访问者。
    /// </summary>
    class RVC3DVisitor : Camera3DVisitor
    {
        #region 属性

        /// <summary>
        /// 相机设备
        /// </summary>
        private RVC3DDevice _3DDevice => _device as RVC3DDevice;

        #endregion 属性

        #region 构造方法

        /// <summary>
        /// Keeps no state of its own: the camera goes to the base class, and the device is later
        /// read through the _3DDevice cast of _device.
        /// </summary>
        public RVC3DVisitor(Camera3DRVC camera3DRVC) : base(camera3DRVC)
        {
        }

        #endregion 构造方法

        #region 设置参数

        /// <summary>
        /// Writes one parameter. A handled name returns Success_NoValue once the device property is
        /// assigned, while an unhandled name sets passOn so the base class handles it after the
        /// debug log. Values are unboxed per case, so a boxed value of a type the case does not
        /// cast to throws InvalidCastException rather than returning a result code.
        /// </summary>
        protected override ParamResultEnum OnSetParamValue(DeviceParameterEnum paramName, object param, object paramValue)
        {
            bool passOn = false;
            // Every handled write that reaches the device replies with this value; only the
            // not-connected branches overwrite it.
            var result = ParamResultEnum.Success_NoValue;
            switch (paramName)
            {
                case DeviceParameterEnum.Camera3DCaptureMode:
                {
                    // Connection alone is not enough: _3DDevice re-casts _device on every access
                    // and is null when _device is missing or is not an RVC3DDevice, and every case
                    // repeats this check.
                    if (IsConnected && _3DDevice != null)
                    {
                        _3DDevice.CaptureMode = (CaptureMode)paramValue;
                    }
                    else
                    {
                        result = ParamResultEnum.ParameterDeviceNotConnected;
                    }
                    break;
                }
                case DeviceParameterEnum.Camera3DLaserColor:
                {
                    if (IsConnected && _3DDevice != null)
                    {
                        _3DDevice.LaserColor = (ProjectorColor)paramValue;
                    }
                    else
                    {
                        result = ParamResultEnum.ParameterDeviceNotConnected;
                    }
                    break;
                }
                case DeviceParameterEnum.Camera3DExposureNumber:
                {
                    if (IsConnected && _3DDevice != null)
                    {
                        //非枚举值时按从1开始的曝光次数换算为枚举值
                        if(paramValue is RVC3DExposureNumber)
                        {
                            _3DDevice.ExposureNumber = (RVC3DExposureNumber)paramValue;
                        }
                        else
                        {
                            // A boxed int 3 stores 2, which is RVC3DExposureNumber.Third; only 1
                            // to 3 land on named members, and a boxed long or any other non-int
                            // type throws on the unboxing cast.
                            _3DDevice.ExposureNumber = (RVC3DExposureNumber)((int)paramValue - 1);
                        }
                    }
                    else
                    {
                        result = ParamResultEnum.ParameterDeviceNotConnected;
                    }
                    break;
                }
                case DeviceParameterEnum.Camera3DExposure3D1:
                {
                    if (IsConnected && _3DDevice != null)
                    {
                        // Exposure accepts a double, float or int, and fractions are truncated
                        // toward zero before the value is stored as int, so 12.7 becomes 12 and
                        // -0.5 becomes 0; the second and third exposure cases follow the same
                        // pattern.
                        if(paramValue is double)
                        {
                            _3DDevice.Exposure3D_1st = (int)(double)paramValue;
                        }
                        else if(paramValue is float)
                        {
                            _3DDevice.Exposure3D_1st = (int)(float)paramValue;
                        }
                        else
                        {
                            _3DDevice.Exposure3D_1st = (int)paramValue;
                        }
                    }
                    else
                    {
                        result = ParamResultEnum.ParameterDeviceNotConnected;
                    }
                    break;
                }
                case DeviceParameterEnum.Camera3DExposure3D2:
                {
                    if (IsConnected && _3DDevice != null)
                    {
                        if (paramValue is double)
                        {
                            _3DDevice.Exposure3D_2nd = (int)(double)paramValue;
                        }
                        else if (paramValue is float)
                        {
                            _3DDevice.Exposure3D_2nd = (int)(float)paramValue;
                        }
                        else
                        {
                            _3DDevice.Exposure3D_2nd = (int)paramValue;
                        }
                    }
                    else
                    {
                        result = ParamResultEnum.ParameterDeviceNotConnected;
                    }
                    break;
                }
                case DeviceParameterEnum.Camera3DExposure3D3:
                {
                    if (IsConnected && _3DDevice != null)
                    {
                        if (paramValue is double)
                        {
                            _3DDevice.Exposure3D_3rd = (int)(double)paramValue;
                        }
                        else if(paramValue is float)
                        {
                            _3DDevice.Exposure3D_3rd = (int)(float)paramValue;
                        }
                        else
                        {
                            _3DDevice.Exposure3D_3rd = (int)paramValue;
                        }
                    }
                    else
                    {
                        result = ParamResultEnum.ParameterDeviceNotConnected;
                    }
                    break;
                }
                case DeviceParameterEnum.Camera3DGain3D3D1:
                {
                    if (IsConnected && _3DDevice != null)
                    {
                        // Gain needs an exact boxed float: unlike the exposure cases there is no
                        // double or int branch, so a boxed double 1.0 throws InvalidCastException
                        // here and in the two gain cases below.
                        _3DDevice.Gain3D_1st = (float)paramValue;
                    }
                    else
                    {
                        result = ParamResultEnum.ParameterDeviceNotConnected;
                    }
                    break;
                }
                case DeviceParameterEnum.Camera3DGain3D3D2:
                {
                    if (IsConnected && _3DDevice != null)
                    {
                        _3DDevice.Gain3D_2nd = (float)paramValue;
                    }
                    else
                    {
                        result = ParamResultEnum.ParameterDeviceNotConnected;
                    }
                    break;
                }
                case DeviceParameterEnum.Camera3DGain3D3:
                {
                    if (IsConnected && _3DDevice != null)
                    {
                        _3DDevice.Gain3D_3rd = (float)paramValue;
                    }
                    else
                    {
                        result = ParamResultEnum.ParameterDeviceNotConnected;
                    }
                    break;
                }
                // Any parameter not listed above is left to the base visitor; result keeps
                // Success_NoValue but is then ignored.
                default:
                    passOn = true;
                    break;
            }
            // Runs for every call, handled or passed on, before any base call, and logs with the
            // default VPModule value and the tag RVC.
            if (RunningLog.IsDebugEnable)
            {
                RunningLog.WriteDebug(default(Core.Enums.VPModule), "RVC", $"OnSetParamValue param={paramName}, passOn={passOn}.");
            }
            if (passOn)
            {
                return base.OnSetParamValue(paramName, param, paramValue);
            }
            else
            {
                return result;
            }
        }

        #endregion 设置参数

        #region 获取参数

        /// <summary>
        /// Reads one parameter by boxing the device property value as it is, with no conversion
        /// back to the 1-based count or the double and float inputs that the setter accepts.
        /// </summary>
        protected override ParamResultEnum OnGetParamValue(DeviceParameterEnum paramName, object param, out object paramValue)
        {
            // An out parameter must be assigned on every path, so it is set before the switch; it
            // stays null whenever ParameterDeviceNotConnected is returned, and the base call
            // overwrites it for unhandled names.
            paramValue = null;
            bool passOn = false;
            var result = ParamResultEnum.Success_NoValue;
            switch (paramName)
            {
                case DeviceParameterEnum.Camera3DCaptureMode:
                {
                    if (IsConnected && _3DDevice != null)
                    {
                        paramValue = _3DDevice.CaptureMode;
                    }
                    else
                    {
                        result = ParamResultEnum.ParameterDeviceNotConnected;
                    }
                    break;
                }
                case DeviceParameterEnum.Camera3DLaserColor:
                {
                    if (IsConnected && _3DDevice != null)
                    {
                        paramValue = _3DDevice.LaserColor;
                    }
                    else
                    {
                        result = ParamResultEnum.ParameterDeviceNotConnected;
                    }
                    break;
                }
                case DeviceParameterEnum.Camera3DExposureNumber:
                {
                    if (IsConnected && _3DDevice != null)
                    {
                        // Returns the enum, not a count: after the int 2 has been written, this
                        // reads back RVC3DExposureNumber.Second, whose underlying value is 1.
                        paramValue = _3DDevice.ExposureNumber;
                    }
                    else
                    {
                        result = ParamResultEnum.ParameterDeviceNotConnected;
                    }
                    break;
                }
                case DeviceParameterEnum.Camera3DExposure3D1:
                {
                    if (IsConnected && _3DDevice != null)
                    {
                        paramValue = _3DDevice.Exposure3D_1st;
                    }
                    else
                    {
                        result = ParamResultEnum.ParameterDeviceNotConnected;
                    }
                    break;
                }
                case DeviceParameterEnum.Camera3DExposure3D2:
                {
                    if (IsConnected && _3DDevice != null)
                    {
                        paramValue = _3DDevice.Exposure3D_2nd;
                    }
                    else
                    {
                        result = ParamResultEnum.ParameterDeviceNotConnected;
                    }
                    break;
                }
                case DeviceParameterEnum.Camera3DExposure3D3:
                {
                    if (IsConnected && _3DDevice != null)
                    {
                        paramValue = _3DDevice.Exposure3D_3rd;
                    }
                    else
                    {
                        result = ParamResultEnum.ParameterDeviceNotConnected;
                    }
                    break;
                }
                case DeviceParameterEnum.Camera3DGain3D3D1:
                {
                    if (IsConnected && _3DDevice != null)
                    {
                        paramValue = _3DDevice.Gain3D_1st;
                    }
                    else
                    {
                        result = ParamResultEnum.ParameterDeviceNotConnected;
                    }
                    break;
                }
                case DeviceParameterEnum.Camera3DGain3D3D2:
                {
                    if (IsConnected && _3DDevice != null)
                    {
                        paramValue = _3DDevice.Gain3D_2nd;
                    }
                    else
                    {
                        result = ParamResultEnum.ParameterDeviceNotConnected;
                    }
                    break;
                }
                case DeviceParameterEnum.Camera3DGain3D3:
                {
                    if (IsConnected && _3DDevice != null)
                    {
                        paramValue = _3DDevice.Gain3D_3rd;
                    }
                    else
                    {
                        result = ParamResultEnum.ParameterDeviceNotConnected;
                    }
                    break;
                }
                default:
                    // Unhandled names go to the base visitor, which must assign paramValue through
                    // its own out parameter.
                    passOn = true;
                    break;
            }
            if (RunningLog.IsDebugEnable)
            {
                RunningLog.WriteDebug(default(Core.Enums.VPModule), "RVC", $"OnGetParamValue param={paramName}, passOn={passOn}.");
            }
            if (passOn)
            {
                return base.OnGetParamValue(paramName, param, out paramValue);
            }
            else
            {
                return result;
            }
        }

        #endregion 获取参数

        #region 创建设备

        /// <summary>
        /// Driver presence is whatever RVC3DHelper.HasDriver reports at the moment of the call;
        /// nothing is cached here.
        /// </summary>
        protected override bool HasDriver()
        {
            return RVC3DHelper.HasDriver;
        }

        /// <summary>
        /// The info is cast with as, so an info object of another type reaches the RVC3DDevice
        /// constructor as null instead of throwing here.
        /// </summary>
        protected override IVPCamera3DDevice CreateCamera3DDevice(IVPCamera3DInfo info)
        {
            return new RVC3DDevice(info as RVC3DDeviceInfo);
        }

        #endregion 创建设备

        /// <summary>
        /// Camera discovery is delegated wholly to RVC3DHelper.GetCameras, and the returned list is
        /// passed on without filtering.
        /// </summary>
        protected override IList<IVPCamera3DInfo> GetCamera3DInfos()
        {
            return RVC3DHelper.GetCameras();
        }
    }
}
