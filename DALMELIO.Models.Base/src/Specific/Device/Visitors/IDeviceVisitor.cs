using System;

namespace DALMELIO.Models.Base.Specific.Device.Visitors
{
    /// <summary>
    /// 设备访问者: parameter-level access to a device, with its data messages and state changes.
    /// </summary>
    public interface IDeviceVisitor : IDeviceDataMessageCallback
    {
        /// <summary>
        /// Raised when the device behind the visitor changes state.
        /// </summary>
        event EventHandler<DeviceStateEventArgs> StateChanged;

        /// <summary>
        /// 获取设备属性的允许范围
        /// </summary>
        ParamResultEnum GetParamRange(DeviceParameterEnum paramName, out ParameterRange parameterRange);

        /// <summary>
        /// 获取设备的属性值
        /// </summary>
        ParamResultEnum GetParamValue(DeviceParameterEnum paramName, out object paramValue);

        ParamResultEnum GetParamValue(DeviceParameterEnum paramName, object param, out object paramValue);

        ParamResultEnum GetParamValue<T>(DeviceParameterEnum paramName, out T paramValue);

        ParamResultEnum GetParamValue<T>(DeviceParameterEnum paramName, object param, out T paramValue);

        /// <summary>
        /// 设置设备的属性值
        /// </summary>
        ParamResultEnum SetParamValue<T>(DeviceParameterEnum paramName, T paramValue);

        ParamResultEnum SetParamValue(DeviceParameterEnum paramName, object paramValue);

        ParamResultEnum SetParamValue(DeviceParameterEnum paramName, object param, object paramValue);

        ParamResultEnum SetParamValue<T>(DeviceParameterEnum paramName, object param, T paramValue);
    }
}
