using System.IO.Ports;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Device.Visitors;

namespace DALMELIO.Services.Zalnovio.Device
{
    /// <summary>
    /// 通讯设备类型的访问器
    /// 
    /// 提供基本的连接，握手等操作
    /// </summary>
    public abstract class CommunicationDeviceVisitor : DeviceVistorBase
    {
        /// <summary>
        /// TCP的IP地址
        /// </summary>
        protected string _tcpip;
        /// <summary>
        /// Tcp的端口号
        /// </summary>
        protected int _tcpPort;
        /// <summary>
        /// 串口名
        /// </summary>
        protected string _portName;
        /// <summary>
        /// Serial settings are stored only; this class does not open a port with them.
        /// </summary>
        protected int _baudRate;
        protected int _dataBits;
        protected Parity _parity;
        protected StopBits _stopBits;
        /// <summary>
        /// Only the Completed state counts as connected; every other value allows the settings to
        /// be changed.
        /// </summary>
        protected ConnectionStateEnum _connectionState;

        protected string _lastErrorMsg;

        /// <summary>
        /// 是否已经连接
        /// </summary>
        protected bool IsConnected => _connectionState == ConnectionStateEnum.Completed;

        protected override ParamResultEnum OnGetParamRange(DeviceParameterEnum paramName, out ParameterRange parameterRange)
        {
            var result = ParamResultEnum.Success;
            parameterRange = null;
            switch (paramName)
            {
                case DeviceParameterEnum.TCPPort:
                    {
                        // Allowed range matches CommunicationHelper.MinTcpPort and MaxTcpPort (0
                        // to 65535).
                        parameterRange = new ParameterRange() { Min = 0, Max = 65535 };
                        break;
                    }
                case DeviceParameterEnum.DataBits:
                    {
                        parameterRange = new ParameterRange() { Min = 0, Max = 8 };
                        break;
                    }
                // The baud rate has no upper bound beyond int.MaxValue, so any non-negative value
                // passes.
                case DeviceParameterEnum.BandRate:
                    {
                        parameterRange = new ParameterRange() { Min = 0, Max = int.MaxValue };
                        break;
                    }
                case DeviceParameterEnum.TCPIP:
                    {
                        // The IP is free text and has no numeric range.
                        result = ParamResultEnum.RangeNotSupport;
                        break;
                    }
                default:
                    {
                        // Parameters not listed here, including PortName, Parity and StopBits,
                        // report VisitorNameInvalid, even though they can be read and set.
                        result = ParamResultEnum.VisitorNameInvalid;
                        break;
                    }
            }
            return result;
        }
        protected override ParamResultEnum OnGetParamValue(DeviceParameterEnum paramName, object param, out object paramValue)
        {
            var result = ParamResultEnum.Success;
            paramValue = null;
            switch (paramName)
            {
                case DeviceParameterEnum.TCPPort:
                    {
                        paramValue = this._tcpPort;
                        break;
                    }
                case DeviceParameterEnum.TCPIP:
                    {
                        paramValue = this._tcpip;
                        break;
                    }
                case DeviceParameterEnum.PortName:
                    {
                        paramValue = this._portName;
                        break;
                    }
                case DeviceParameterEnum.BandRate:
                    {
                        paramValue = this._baudRate;
                        break;
                    }
                case DeviceParameterEnum.DataBits:
                    {
                        paramValue = this._dataBits;
                        break;
                    }
                case DeviceParameterEnum.Parity:
                    {
                        paramValue = this._parity;
                        break;
                    }
                case DeviceParameterEnum.StopBits:
                    {
                        paramValue = this._stopBits;
                        break;
                    }
                case DeviceParameterEnum.VisiterIsConnected:
                    {
                        paramValue = this.IsConnected;
                        break;
                    }
                case DeviceParameterEnum.VisitorIsError:
                    {
                        // Reports the error state through the result rather than the value;
                        // paramValue stays null in both cases.
                        if (!this.IsConnected)
                        {
                            result = ParamResultEnum.DeviceNotConnect;
                        }

                        break;
                    }
                case DeviceParameterEnum.VisitorLastErrorMessage:
                    {
                        paramValue = this._lastErrorMsg;
                        break;
                    }
                // Live values are not provided here and are left to derived visitors.
                case DeviceParameterEnum.RealValue:
                    {
                        result = ParamResultEnum.NotSupport;
                        break;
                    }
                default:
                    {
                        result = ParamResultEnum.VisitorNameInvalid;
                        break;
                    }
            }
            return result;
        }
        protected override ParamResultEnum OnSetParamValue(DeviceParameterEnum paramName, object param, object paramValue)
        {
            var result = ParamResultEnum.Success;
            switch (paramName)
            {
                case DeviceParameterEnum.TCPPort:
                    {
                        // While connected, the write is ignored but Success is still returned, so
                        // callers cannot tell the value was kept.
                        if (!IsConnected)
                        {
                            // A direct cast: a boxed value of another type, such as long or
                            // string, throws InvalidCastException; no range check happens here.
                            this._tcpPort = (int)paramValue;
                        }
                        break;
                    }
                case DeviceParameterEnum.TCPIP:
                    {
                        if (!IsConnected)
                        {
                            this._tcpip = (string)paramValue;
                        }
                        break;
                    }
                case DeviceParameterEnum.PortName:
                    {
                        if (!IsConnected)
                        {
                            this._portName = (string)paramValue;
                        }
                        break;
                    }
                case DeviceParameterEnum.BandRate:
                    {
                        if (!IsConnected)
                        {
                            this._baudRate = (int)paramValue;
                        }
                        break;
                    }
                case DeviceParameterEnum.DataBits:
                    {
                        if (!IsConnected)
                        {
                            this._dataBits = (int)paramValue;
                        }

                        break;
                    }
                case DeviceParameterEnum.Parity:
                    {
                        if (!IsConnected)
                        {
                            this._parity = (Parity)paramValue;
                        }
                        break;
                    }
                case DeviceParameterEnum.StopBits:
                    {
                        if (!IsConnected)
                        {
                            this._stopBits = (StopBits)paramValue;
                        }
                        break;
                    }
                // Error state and message are produced internally, so writes to them are refused.
                case DeviceParameterEnum.VisitorIsError:
                case DeviceParameterEnum.VisitorLastErrorMessage:
                    {
                        result = ParamResultEnum.ReadOnlyVisitor;
                        break;
                    }
                case DeviceParameterEnum.RealValue:
                    {
                        // When connected this returns Success without writing anything.
                        if (!IsConnected)
                        {
                            result = ParamResultEnum.DeviceNotConnect;
                        }

                        break;
                    }
                default:
                    {
                        result = ParamResultEnum.VisitorNameInvalid;
                        break;
                    }
            }
            return result;
        }
    }
}
