/*
 * Provides the public get and set paths for device parameters, a data-callback event and a
 * state-change event, and leaves the actual device access to three abstract methods. Each public
 * get or set call forwards to OnGetParamRange, OnGetParamValue or OnSetParamValue and hands the
 * outcome to LogMessage for an optional debug line. It then returns the result code unchanged.
 * Raise and OnStateChanged are how data and state reach subscribers. EmptyDeviceVistor implements
 * the abstract methods so that every call fails.
 */
#region using

using System;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
using DALMELIO.Models.Base.Specific.Log;

#endregion

namespace DALMELIO.Models.Base.Specific.Device.Visitors
{
    /// <summary>
    /// 设备访问者抽象基类
    /// </summary>
    public abstract class DeviceVistorBase:IDeviceVisitor
    {
        /// <summary>
        /// The static constructor runs once before first use, so the DeviceVisitorDebugLog value in
        /// the FactoryDebug section is read one time per process. It is false when the value is
        /// absent.
        /// </summary>
        static DeviceVistorBase()
        {
            //eg:如果为true就会打印对应的日志
            _debugLog = ResourceManager.GetValue("FactoryDebug", "DeviceVisitorDebugLog", false);
        }

        protected DeviceVistorBase()
        {
        }

        #region 事件

        #region 回调

        /// <summary>
        /// Raised through Raise and OnDataCallback, on the caller's thread.
        /// </summary>
        public event EventHandler<DeviceDataMessage> DataCallback;

        #endregion

        #region 状态改变

        /// <summary>
        /// Raised only by OnStateChanged, which derived visitors call.
        /// </summary>
        public event EventHandler<DeviceStateEventArgs> StateChanged;

        #endregion

        #endregion

        #region 方法

        #region Property

        /// <summary>
        ///     获取设备属性的允许范围
        /// </summary>
        /// <param name="paramName">参数名称</param>
        /// <param name="parameterRange">返回属性范围:如曝光时间等</param>
        /// <returns></returns>
        public ParamResultEnum GetParamRange(DeviceParameterEnum paramName, out ParameterRange parameterRange)
        {
            // Logging happens after the abstract call and does not alter the result code or the
            // range.
            var r = OnGetParamRange(paramName, out parameterRange);

            LogMessage("GetParamRange", paramName, r, null, parameterRange);

            return r;
        }

        /// <summary>
        ///     获取设备的属性值
        /// </summary>
        /// <param name="paramName">参数名称</param>
        /// <param name="paramValue">返回参数值</param>
        /// <returns></returns>
        public ParamResultEnum GetParamValue(DeviceParameterEnum paramName, out object paramValue)
        {
            // This overload passes null as the extra param.
            var r = OnGetParamValue(paramName, null, out paramValue);

            LogMessage("GetParamValue...1", paramName, r, null, paramValue);

            return r;
        }

        /// <summary>
        ///     获取设备的属性值
        /// </summary>
        /// <param name="paramName">参数名称</param>
        /// <param name="param"></param>
        /// <param name="paramValue">返回参数值</param>
        /// <returns></returns>
        public ParamResultEnum GetParamValue(DeviceParameterEnum paramName, object param, out object paramValue)
        {
            var r = OnGetParamValue(paramName, param, out paramValue);

            LogMessage("GetParamValue...2", paramName, r, null, paramValue);

            return r;
        }

        /// <summary>
        ///     获取设备的属性值
        /// </summary>
        /// <param name="paramName">参数名称</param>
        /// <param name="paramValue">返回参数值</param>
        /// <returns></returns>
        public ParamResultEnum GetParamValue<T>(DeviceParameterEnum paramName, out T paramValue)
        {
            // The raw value is converted with Convert.ChangeType, so a double 12.0 read for T of
            // int becomes 12. A failed read or a null value gives default(T), and a value that
            // can't be converted to T makes ChangeType throw.
            var r = OnGetParamValue(paramName, null, out object value);

            if (r == ParamResultEnum.Success && value != null)
                paramValue = (T)Convert.ChangeType(value, typeof(T));
            else
                paramValue = default;

            LogMessage("GetParamValue...3", paramName, r, null, paramValue);

            return r;
        }

        /// <summary>
        ///     获取设备的属性值
        /// </summary>
        /// <param name="paramName">参数名称</param>
        /// <param name="paramValue">返回参数值</param>
        /// <returns></returns>
        public ParamResultEnum GetParamValue<T>(DeviceParameterEnum paramName, object param, out T paramValue)
        {
            var r = OnGetParamValue(paramName, param, out object value);

            // Here only the result code decides whether the value is converted; any code other
            // than Success gives default(T).
            if (r == ParamResultEnum.Success)
                paramValue = (T)Convert.ChangeType(value, typeof(T));
            else
                paramValue = default;

            LogMessage("GetParamValue...4", paramName, r, param, paramValue);

            return r;
        }

        private void LogMessage(string method, DeviceParameterEnum paramName, ParamResultEnum r, object param, object paramValue)
        {
            // The message text is built only when one of the two debug flags is on, so normal runs
            // skip the string work.
            if (InstanceLogBase.IsDebugEnable || _debugLog)
            {
                // A null param or value shows as <Null>, so a failed read on EmptyDeviceVistor
                // logs a line such as
                // "DeviceVisitor:GetParamValue...1,Ret=Failed,paramName=…,Param=<Null>,ParamValue=<Null>".
                string p = param == null ? "<Null>" : param.ToString();
                string pv = paramValue == null ? "<Null>" : paramValue.ToString();
                var tip = $"DeviceVisitor:{method},Ret={r},paramName={paramName},Param={p},ParamValue={pv}";

                // The line goes to the running log under the PlatformService module, tagged with
                // the concrete visitor's full type name.
                if (InstanceLogBase.IsDebugEnable)
                    RunningLog.WriteDebug(VPModule.PlatformService, GetType().FullName, tip);
            }
        }

        /// <summary>
        /// 下达数据
        /// </summary>
        /// <param name="dataType"></param>
        /// <param name="value"></param>
        public void Raise(DeviceDataTypeEnum dataType, object value = null)
        {
            // The message carries this visitor as its sender, along with the data type and value.
            // It goes through the virtual OnDataCallback so a derived class can intercept it.
            OnDataCallback(new DeviceDataMessage(this, dataType, value));
        }

        /// <summary>
        ///     设置设备的属性值
        /// </summary>
        /// <param name="paramName">参数名称</param>
        /// <param name="paramValue">设置的参数值</param>
        /// <returns></returns>
        public ParamResultEnum SetParamValue<T>(DeviceParameterEnum paramName, T paramValue)
        {
            // The generic overloads box the value into object before it reaches OnSetParamValue,
            // so derived classes see the same input whichever overload is used.
            var r = OnSetParamValue(paramName, null, paramValue);

            LogMessage("SetParamValue...1", paramName, r, null, paramValue);

            return r;
        }

        /// <summary>
        ///     设置设备的属性值
        /// </summary>
        /// <param name="paramName">参数名称</param>
        /// <param name="paramValue">设置的参数值</param>
        /// <returns></returns>
        public ParamResultEnum SetParamValue(DeviceParameterEnum paramName, object paramValue)
        {
            var r = OnSetParamValue(paramName, null, paramValue);

            LogMessage("SetParamValue...2", paramName, r, null, paramValue);

            return r;
        }

        /// <summary>
        ///     设置设备的属性值
        /// </summary>
        /// <param name="paramName">参数名称</param>
        /// <param name="param"></param>
        /// <param name="paramValue">设置的参数值</param>
        /// <returns></returns>
        public ParamResultEnum SetParamValue(DeviceParameterEnum paramName, object param, object paramValue)
        {
            var r = OnSetParamValue(paramName, param, paramValue);

            LogMessage("SetParamValue...3", paramName, r, null, paramValue);

            return r;
        }

        /// <summary>
        ///     设置设备的属性值
        /// </summary>
        /// <param name="paramName">参数名称</param>
        /// <param name="param"></param>
        /// <param name="paramValue">设置的参数值</param>
        /// <returns></returns>
        public ParamResultEnum SetParamValue<T>(DeviceParameterEnum paramName, object param, T paramValue)
        {
            var r = OnSetParamValue(paramName, param, paramValue);

            LogMessage("SetParamValue...4", paramName, r, null, paramValue);

            return r;
        }

        #endregion

        #region Raise

        protected virtual void OnDataCallback(DeviceDataMessage message)
        {
            // With no subscribers nothing happens. Handlers run synchronously, so an exception
            // from one reaches the caller of Raise.
            DataCallback?.Invoke(this, message);
        }

        protected virtual void OnStateChanged(string message, DeviceStateEnum state)
        {
            StateChanged?.Invoke(this, new DeviceStateEventArgs(message, state));
        }

        #endregion

        #region Event

        /// <summary>
        /// Shared by all visitors in the process and set once by the static constructor.
        /// </summary>
        private static readonly bool _debugLog;

        #endregion

        #region Abstract

        /// <summary>
        ///     获取设备属性的允许范围
        /// </summary>
        /// <param name="paramName">参数名称</param>
        /// <param name="parameterRange">返回属性范围:如曝光时间等</param>
        /// <returns></returns>
        protected abstract ParamResultEnum OnGetParamRange(DeviceParameterEnum paramName, out ParameterRange parameterRange);

        /// <summary>
        ///     获取设备的属性值
        /// </summary>
        /// <param name="paramName">参数名称</param>
        /// <param name="param"></param>
        /// <param name="paramValue">返回参数值</param>
        /// <returns></returns>
        protected abstract ParamResultEnum OnGetParamValue(DeviceParameterEnum paramName, object param, out object paramValue);

        /// <summary>
        ///     设置设备的属性值
        /// </summary>
        /// <param name="paramName">参数名称</param>
        /// <param name="param"></param>
        /// <param name="paramValue">设置的参数值</param>
        /// <returns></returns>
        protected abstract ParamResultEnum OnSetParamValue(DeviceParameterEnum paramName, object param, object paramValue);

        #endregion

        #endregion
    }

    /// <summary>
    ///     空的设备访问者
    /// </summary>
    public class EmptyDeviceVistor : DeviceVistorBase
    {
        /// <summary>
        /// Every call fails with a null range or value, so GetParamValue&lt;T&gt; on this visitor
        /// always yields default(T).
        /// </summary>
        protected override ParamResultEnum OnGetParamRange(DeviceParameterEnum paramName, out ParameterRange parameterRange)
        {
            parameterRange = null;
            return ParamResultEnum.Failed;
        }

        protected override ParamResultEnum OnGetParamValue(DeviceParameterEnum paramName, object param, out object paramValue)
        {
            paramValue = null;
            return ParamResultEnum.Failed;
        }

        protected override ParamResultEnum OnSetParamValue(DeviceParameterEnum paramName, object param,object paramValue)
        {
            // The value is ignored and nothing is stored.
            return ParamResultEnum.Failed;
        }
    }
}
