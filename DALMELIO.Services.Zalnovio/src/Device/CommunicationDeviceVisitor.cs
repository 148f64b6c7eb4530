/*
 * Serves a communication device's connection settings through the visitor base's three parameter
 * hooks: ranges, reads and writes, each keyed by DeviceParameterEnum. The TCP and serial settings
 * live in protected fields that only OnSetParamValue writes. Every write of a setting is skipped
 * while the connection state is Completed, so settings change only between connections. Nothing
 * here writes _connectionState or _lastErrorMsg; they are only read. Each hook reports its outcome
 * as a ParamResultEnum instead of throwing, and any parameter a hook does not handle gets
 * VisitorNameInvalid.
 */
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
        /// Serial settings stored exactly as OnSetParamValue receives them and returned unchanged
        /// by OnGetParamValue; no range check is applied on the way in.
        /// </summary>
        protected int _baudRate;
        protected int _dataBits;
        protected Parity _parity;
        protected StopBits _stopBits;
        /// <summary>
        /// Only the Completed value counts as connected (see IsConnected); any other state lets the
        /// settings above be written.
        /// </summary>
        protected ConnectionStateEnum _connectionState;

        /// <summary>
        /// Text returned for LastErrorMessgae; the set hook refuses that parameter with
        /// ReadOnlyVisitor, so it cannot be changed through the hooks.
        /// </summary>
        protected string _lastErrorMsg;

        /// <summary>
        /// 是否已经连接
        /// </summary>
        protected bool IsConnected => _connectionState == ConnectionStateEnum.Completed;

        /// <summary>
        /// Builds the allowed numeric range for a setting. TcpPort covers the 16-bit span 0–65535,
        /// SerialDataBits 0–8 and SerialBaudRate any non-negative int. TcpIp has a value but no
        /// range, so it returns RangeNotSupport. SerialPortName, parity, stop bits and every other
        /// parameter fall to VisitorNameInvalid.
        /// </summary>
        protected override ParamResultEnum OnGetParamRange(DeviceParameterEnum paramName, out ParameterRange parameterRange)
        {
            var result = ParamResultEnum.Success;
            // Stays null on every path that builds no range, so callers must check for Success
            // before using it.
            parameterRange = null;
            switch (paramName)
            {
                case DeviceParameterEnum.TcpPort:
                    {
                        parameterRange = new ParameterRange() { Min = 0, Max = 65535 };
                        break;
                    }
                case DeviceParameterEnum.SerialDataBits:
                    {
                        parameterRange = new ParameterRange() { Min = 0, Max = 8 };
                        break;
                    }
                case DeviceParameterEnum.SerialBaudRate:
                    {
                        parameterRange = new ParameterRange() { Min = 0, Max = int.MaxValue };
                        break;
                    }
                case DeviceParameterEnum.TcpIp:
                    {
                        result = ParamResultEnum.RangeNotSupport;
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
        /// <summary>
        /// Returns the current value of a setting; param is not read here. ConnectionState yields a
        /// bool from IsConnected rather than the enum state itself.
        /// </summary>
        protected override ParamResultEnum OnGetParamValue(DeviceParameterEnum paramName, object param, out object paramValue)
        {
            var result = ParamResultEnum.Success;
            paramValue = null;
            switch (paramName)
            {
                case DeviceParameterEnum.TcpPort:
                    {
                        paramValue = this._tcpPort;
                        break;
                    }
                case DeviceParameterEnum.TcpIp:
                    {
                        paramValue = this._tcpip;
                        break;
                    }
                case DeviceParameterEnum.SerialPortName:
                    {
                        paramValue = this._portName;
                        break;
                    }
                case DeviceParameterEnum.SerialBaudRate:
                    {
                        paramValue = this._baudRate;
                        break;
                    }
                case DeviceParameterEnum.SerialDataBits:
                    {
                        paramValue = this._dataBits;
                        break;
                    }
                case DeviceParameterEnum.SerialParity:
                    {
                        paramValue = this._parity;
                        break;
                    }
                case DeviceParameterEnum.SerialStopBits:
                    {
                        paramValue = this._stopBits;
                        break;
                    }
                case DeviceParameterEnum.ConnectionState:
                    {
                        paramValue = this.IsConnected;
                        break;
                    }
                case DeviceParameterEnum.VisitorIsError:
                    {
                        // VisitorIsError leaves paramValue null and answers only through the
                        // result: Success when connected, DeviceNotConnect otherwise.
                        if (!this.IsConnected)
                        {
                            result = ParamResultEnum.DeviceNotConnect;
                        }

                        break;
                    }
                case DeviceParameterEnum.LastErrorMessgae:
                    {
                        paramValue = this._lastErrorMsg;
                        break;
                    }
                case DeviceParameterEnum.RealValue:
                    {
                        // A live value is not read at this level, so callers get NotSupport here
                        // rather than VisitorNameInvalid.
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
        /// <summary>
        /// Stores a setting only while not connected. A write while connected leaves the field
        /// unchanged and still returns Success. Values are unboxed or cast directly: a wrong type
        /// throws InvalidCastException, and a null for an int, Parity or StopBits throws
        /// NullReferenceException. The ranges from OnGetParamRange are not checked here.
        /// </summary>
        protected override ParamResultEnum OnSetParamValue(DeviceParameterEnum paramName, object param, object paramValue)
        {
            var result = ParamResultEnum.Success;
            switch (paramName)
            {
                case DeviceParameterEnum.TcpPort:
                    {
                        if (!IsConnected)
                        {
                            // An unboxing cast, so the boxed value must be exactly an int; a boxed
                            // long or short throws.
                            this._tcpPort = (int)paramValue;
                        }
                        break;
                    }
                case DeviceParameterEnum.TcpIp:
                    {
                        if (!IsConnected)
                        {
                            this._tcpip = (string)paramValue;
                        }
                        break;
                    }
                case DeviceParameterEnum.SerialPortName:
                    {
                        if (!IsConnected)
                        {
                            this._portName = (string)paramValue;
                        }
                        break;
                    }
                case DeviceParameterEnum.SerialBaudRate:
                    {
                        if (!IsConnected)
                        {
                            this._baudRate = (int)paramValue;
                        }
                        break;
                    }
                case DeviceParameterEnum.SerialDataBits:
                    {
                        if (!IsConnected)
                        {
                            this._dataBits = (int)paramValue;
                        }

                        break;
                    }
                case DeviceParameterEnum.SerialParity:
                    {
                        if (!IsConnected)
                        {
                            this._parity = (Parity)paramValue;
                        }
                        break;
                    }
                case DeviceParameterEnum.SerialStopBits:
                    {
                        if (!IsConnected)
                        {
                            this._stopBits = (StopBits)paramValue;
                        }
                        break;
                    }
                // Both are refused with ReadOnlyVisitor whatever the connection state.
                case DeviceParameterEnum.VisitorIsError:
                case DeviceParameterEnum.LastErrorMessgae:
                    {
                        result = ParamResultEnum.ReadOnlyVisitor;
                        break;
                    }
                case DeviceParameterEnum.RealValue:
                    {
                        // Only the connection is checked. When connected the result is Success and
                        // nothing is written; when not connected it is DeviceNotConnect.
                        if (!IsConnected)
                        {
                            result = ParamResultEnum.DeviceNotConnect;
                        }

                        break;
                    }
                default:
                    {
                        // ConnectionState also lands here, so the connection state cannot be set
                        // through this hook.
                        result = ParamResultEnum.VisitorNameInvalid;
                        break;
                    }
            }
            return result;
        }
    }
}
