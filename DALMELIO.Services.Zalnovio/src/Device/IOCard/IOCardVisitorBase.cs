/*
 * Base class for IO card device visitors that expose card state through a generic parameter get
 * and set interface. Model, protocol and card number are plain fields that change only while the
 * card is disconnected. Setting IOCardStart to true calls InnerStart, which asks the subclass's
 * CreateConnetor for an IIOCardConnector and connects it; setting it to false calls InnerStop.
 * ReadData and WriteData go through the stored connector and need the Connected state that
 * InnerStart and InnerStop maintain in _connectionState.
 */
using System;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Device.Visitors;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Core.Log;
using DALMELIO.Core.Enums;

namespace DALMELIO.Services.Zalnovio.Device.IOCard
{
    /// <summary>
    /// IO卡访问器基类.
    /// </summary>
    public abstract class IOCardVisitorBase : DeviceVistorBase
    {
        /// <summary>
        /// Card settings that OnGetParamValue reports; OnSetParamValue changes them only while the
        /// card is not connected.
        /// </summary>
        protected IOCardModelEnum _model;
        protected IOCardProtocolEnum _protocol;
        protected int _cardNo;

        /// <summary>
        /// Starts at the enum default; IsConnected accepts only Connected, and InnerStop leaves the
        /// state as ConnectionFailed.
        /// </summary>
        protected ConnectionStateEnum _connectionState;
        /// <summary>
        /// Message of the last exception caught in InnerStart, returned for LastErrorMessgae.
        /// </summary>
        protected string _lastErrorMsg;
        /// <summary>
        /// Connector set by the last successful InnerStart and used for ReadData and WriteData.
        /// </summary>
        protected IIOCardConnector _connector;

        /// <summary>
        /// 是否已连接.
        /// </summary>
        protected bool IsConnected
        {
            get
            {
                return (_connectionState == ConnectionStateEnum.Connected);
            }
        }

        /// <summary>
        /// 获取参数区间值.
        /// </summary>
        /// <param name="paramName"></param>
        /// <param name="parameterRange"></param>
        /// <returns></returns>
        protected override ParamResultEnum OnGetParamRange(DeviceParameterEnum paramName,
                                                           out ParameterRange parameterRange)
        {
            var r = ParamResultEnum.ParamValueOK;
            parameterRange = null;

            switch (paramName)
            {
                // These five parameters are writable and every other one is reported as read-only;
                // ParamValueOK is combined into both results as a flag.
                case DeviceParameterEnum.Device_Name:
                case DeviceParameterEnum.IOCardStart:
                case DeviceParameterEnum.IOCardNo:
                case DeviceParameterEnum.IOCardModel:
                case DeviceParameterEnum.IOCardProtocol:
                    {
                        r = ParamResultEnum.ParamReadWrite | ParamResultEnum.ParamValueOK;
                        break;
                    }
                default:
                    {
                        r = ParamResultEnum.ParamReadOnly | ParamResultEnum.ParamValueOK;
                        break;
                    }
            }

            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.IOCardPlugin,
                                      nameof(IOCardVisitorBase),
                                      $"Get parameter {paramName} range, r={r}.");
            }

            return r;
        }

        /// <summary>
        /// 获取参数.
        /// </summary>
        /// <param name="paramName"></param>
        /// <param name="param"></param>
        /// <param name="paramValue"></param>
        /// <returns></returns>
        protected override ParamResultEnum OnGetParamValue(DeviceParameterEnum paramName,
                                                          object param,
                                                          out object paramValue)
        {
            var r = ParamResultEnum.ParamValueOK;
            paramValue = null;

            switch (paramName)
            {
                case DeviceParameterEnum.IOCardStart:
                    {
                        // Reports whether the card is connected, not the last value that was set.
                        paramValue = this.IsConnected;
                        break;
                    }
                case DeviceParameterEnum.IOCardModel:
                    {
                        paramValue = this._model;
                        break;
                    }
                case DeviceParameterEnum.IOCardProtocol:
                    {
                        paramValue = this._protocol;
                        break;
                    }
                case DeviceParameterEnum.IOCardNo:
                    {
                        paramValue = this._cardNo;
                        break;
                    }
                case DeviceParameterEnum.ReadData:
                    {
                        if (this.IsConnected)
                        {
                            // A param that is not an IOInfo leaves r as ParamValueOK with
                            // paramValue null.
                            if (param is IOInfo info)
                            {
                                bool value;
                                bool b = _connector.Read(info, out value);

                                // value is returned even when Read fails; the failure shows only
                                // in r.
                                paramValue = value;
                                if (!b)
                                {
                                    r = ParamResultEnum.ParamFailed;
                                }
                            }
                        }
                        else
                        {
                            r = ParamResultEnum.ParamNotConnected;
                        }

                        break;
                    }
                case DeviceParameterEnum.LastErrorMessgae:
                    {
                        paramValue = this._lastErrorMsg;
                        break;
                    }
                case DeviceParameterEnum.WriteData:
                    {
                        // WriteData cannot be read; it can only be set through OnSetParamValue.
                        r = ParamResultEnum.ParamWriteOnly;
                        break;
                    }
                default:
                    {
                        r = ParamResultEnum.ParameterNotSupported;
                        break;
                    }
            }

            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.IOCardPlugin,
                                      nameof(IOCardVisitorBase),
                                      $"Get parameter {paramName}, r={r}.");
            }

            return r;
        }

        /// <summary>
        /// 设置参数.
        /// </summary>
        /// <param name="paramName"></param>
        /// <param name="param"></param>
        /// <param name="paramValue"></param>
        /// <returns></returns>
        protected override ParamResultEnum OnSetParamValue(DeviceParameterEnum paramName,
                                                          object param,
                                                          object paramValue)
        {
            var r = ParamResultEnum.ParamValueOK;

            switch (paramName)
            {
                case DeviceParameterEnum.IOCardStart:
                    {
                        // paramValue must be a bool; null or any other type makes the cast throw.
                        if ((bool)paramValue)
                        {
                            InnerStart(); 
                            // InnerStart catches its own exceptions, so a failed start shows only
                            // as a state other than Connected.
                            if (!this.IsConnected)
                            {
                                r = ParamResultEnum.ParamFailed;
                            }
                        }
                        else
                        {
                            // Stopping always leaves r as ParamValueOK.
                            InnerStop(); 
                        }

                        break;
                    }
                case DeviceParameterEnum.IOCardModel:
                    {
                        // While connected the value is not stored, and the check after the switch
                        // then reports SystemError.
                        if (!this.IsConnected)
                        {
                            this._model = (IOCardModelEnum)paramValue;
                        }

                        break;
                    }
                case DeviceParameterEnum.IOCardProtocol:
                    {
                        if (!this.IsConnected)
                        {
                            this._protocol = (IOCardProtocolEnum)paramValue;
                        }

                        break;
                    }
                case DeviceParameterEnum.IOCardNo:
                    {
                        if (!this.IsConnected)
                        {
                            // The (int) unboxing needs a boxed int; a long or any other numeric
                            // type throws.
                            this._cardNo = (int)paramValue;
                        }

                        break;
                    }
                case DeviceParameterEnum.WriteData:
                    {
                        if (this.IsConnected)
                        {
                            // A param that is not an IOInfo, or a value that is not a bool, skips
                            // the write and still returns ParamValueOK.
                            if ((param is IOInfo info) && (paramValue is bool))
                            {
                                bool value = (bool)paramValue;
                                if (!_connector.Write(info, value))
                                {
                                    r = ParamResultEnum.ParamFailed;
                                }
                            }
                        }
                        else
                        {
                            r = ParamResultEnum.ParamNotConnected;
                        }

                        break;
                    }
                default:
                    {
                        r = ParamResultEnum.ParameterNotSupported;
                        break;
                    }
            }

            // Any setting other than an output write or a start/stop that ends OK while connected
            // is turned into SystemError.
            bool isWOP = (paramName == DeviceParameterEnum.WriteData) || (paramName == DeviceParameterEnum.IOCardStart);
            if ((r == ParamResultEnum.ParamValueOK) && IsConnected && !isWOP)
            {
                r = ParamResultEnum.SystemError;
            }

            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.IOCardPlugin,
                                      nameof(IOCardVisitorBase),
                                      $"Set parameter {paramName}, r={r}.");
            }

            return r;
        }

        /// <summary>
        /// 创建连接器.
        /// </summary>
        /// <returns></returns>
        protected abstract IIOCardConnector CreateConnetor();

        /// <summary>
        /// 内部启动.
        /// </summary>
        private void InnerStart()
        {
            // When already connected there is nothing to do, and the existing connector stays in
            // place.
            if (this.IsConnected)
            {
                return;
            }

            // Any earlier connector is disconnected before a new attempt begins.
            this._connector?.DisConnect();
            this._connectionState = ConnectionStateEnum.Connecting;

            try
            {
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.IOCardPlugin,
                                          nameof(IOCardVisitorBase),
                                          "InnerStart creatr connector.");
                }

                // The subclass creates the connector; a null result marks the connection as
                // failed.
                var connector = this.CreateConnetor();
                if (connector != null)
                {
                    // The connector is stored only once Connect succeeds. If Connect returns
                    // false, neither field changes again: the state stays Connecting, IsConnected
                    // is false and _connector still points at the earlier, disconnected instance.
                    if (connector.Connect())
                    {
                        this._connectionState = ConnectionStateEnum.Connected;
                        this._connector = connector;
                    }
                }
                else
                {
                    _connectionState = ConnectionStateEnum.ConnectionFailed;
                }
            }
            catch (Exception ex)
            {
                // An exception from CreateConnetor or Connect is kept for LastErrorMessgae, logged
                // with the model and protocol, and leaves the state as ConnectionFailed.
                _lastErrorMsg = ex.Message;
                string message = $"IOCard Connet Failed, Model={_model} Protocol={_protocol}. ex:{ex.ToString()}";
                RunningLog.WriteError(VPModule.IOCardPlugin,
                                      "IOcard",
                                      "IOCardVisitor",
                                      "0x00700029",
                                      message);
                _connectionState = ConnectionStateEnum.ConnectionFailed;
            }
        }

        /// <summary>
        /// 内部停止.
        /// </summary>
        private void InnerStop()
        {
            // ConnectionFailed is also the state a previous stop leaves, so a repeated stop, or a
            // stop after a failed start, returns at once without touching the connector.
            if (_connectionState == ConnectionStateEnum.ConnectionFailed)
            {
                return;
            }

            this._connectionState = ConnectionStateEnum.Disconnecting;
            this._connector?.DisConnect();
            // A stop ends in ConnectionFailed, so a normal stop and a failed start both lead to
            // the same state.
            this._connectionState = ConnectionStateEnum.ConnectionFailed;

            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.IOCardPlugin,
                                      nameof(IOCardVisitorBase),
                                      "InnerStop creatr connector.");
            }
        }
    }
}
