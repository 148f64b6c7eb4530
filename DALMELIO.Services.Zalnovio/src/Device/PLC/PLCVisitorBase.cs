/*
 * Base visitor for a PLC device that keeps its connection settings in fields, exposes them and PLC
 * data reads and writes through the parameter range, get and set overrides, and manages the
 * connection life cycle. Setting PLCStart to true runs InnerStart. InnerStart builds connectors
 * through the derived class's CreatePlcConnetor, configures them from the fields, connects a main
 * connector plus optional extra TCP connections, and loads them into a connector pool. ReadData
 * and WriteData then borrow a connector from that pool for each call. When the main connector
 * raises its lost-connection event, the visitor tears down the pool, marks the device as failed
 * and starts a background thread that retries InnerStart at a paced interval until it connects,
 * runs out of attempts or a manual stop is requested. _connectionState, _isReconnecting and
 * _isManualStop are the shared flags that tie the setter, the start and stop routines and the
 * retry thread together.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Threads;
using DALMELIO.Infrastructure;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Device.Visitors;
using DALMELIO.Models.Base.Specific.Log;

namespace DALMELIO.Services.Zalnovio.Device.PLC
{
    /// <summary>
    /// Derived classes supply the connector factory and may override ConfigPlcConnetor. The
    /// parameter handling and the retry policy live here and work on the settings fields below.
    /// </summary>
    public abstract class PLCVisitorBase : DeviceVistorBase, IPLCVisitor
    {
        #region Fields
        /// <summary>
        /// 仅存在一个设备时是否直接访问，默认为不直接访问，通过CCLink进行访问可只通过一个设，防止多个端口同时访问的。
        /// </summary>
        protected internal static readonly bool IsDirectlyAccessWhenOnlyOne = ResourceManager.GetValue("PLC", "IsDirectlyAccessWhenOnlyOne", false);

        /// <summary>
        /// The model and _communicationProtocol are the two values passed to CreatePlcConnetor, so
        /// together they decide which connector the derived visitor builds.
        /// </summary>
        protected PLCModelEnums _model;
        /// <summary>
        /// The encoder value is passed to every single-item Read and Write on the connector.
        /// </summary>
        protected PLCCodeEnum _code;
        /// <summary>
        /// This is the network endpoint of the main connector. ConfigPlcConnetor applies it only
        /// when the protocol is a net protocol.
        /// </summary>
        protected string _tcpip;
        protected int _tcpPort;
        /// <summary>
        /// The slot is applied to every connector whatever the protocol. Extra connections replace
        /// it with their own slot.
        /// </summary>
        protected int _slot;
        /// <summary>
        /// The serial settings, from the port name through the stop bits, are copied to the
        /// connector only for serial-port protocols.
        /// </summary>
        protected string _portName;
        protected int _baudRate;
        protected int _dataBits;
        protected Parity _parity;
        protected StopBits _stopBits;
        /// <summary>
        /// These are extra endpoints opened alongside the main connection for TCP protocols. Null
        /// or empty means only the main connector is pooled.
        /// </summary>
        protected PlcNetMultiConnectionItemSetting[] _multiConnections;
        /// <summary>
        /// This is the only source for IsConnected. InnerStart moves it through Connecting to
        /// Connected or Disconnected, and InnerStop moves it through Disconnecting to Disconnected.
        /// </summary>
        protected ConnectionStateEnum _connectionState;
        protected PLCCommunicationProtocolEnum _communicationProtocol;//通信协议
        /// <summary>
        /// Holds the message of the most recent failed read, write or connect. InnerStart clears it
        /// before each attempt.
        /// </summary>
        protected string _lastErrorMsg;

        /// <summary>
        /// Both CC-Link IE TSN values are copied onto each connector in ConfigPlcConnetor.
        /// </summary>
        protected PLCDataFormatEnum _plcDataFormat;//CC-Link IE TSN软元件数据格式
        protected bool _isStringSeversal;//CC-Link IE TSN中字符串软元件是否以分隔形式使用

        /// <summary>
        /// Number of attempts the retry thread makes. Zero or less means StartReconnectThread
        /// starts no thread.
        /// </summary>
        protected int _reconnectTimes = 10;//重连次数
        /// <summary>
        /// Target time in milliseconds from the start of one retry attempt to the start of the
        /// next.
        /// </summary>
        protected int _reconnectInterval = 200;//重连间隔时间，默认200ms

        /// <summary>
        /// Pool of connected connectors. ReadData and WriteData take one with Get and hand it back
        /// with Enqueue.
        /// </summary>
        private PLCConnectorManager _connectorManager = new PLCConnectorManager();

        /// <summary>
        /// Set when a retry thread is created, and cleared by that thread on exit or by a manual
        /// stop. It keeps a second lost-connection event from starting another thread.
        /// </summary>
        private bool _isReconnecting;
        /// <summary>
        /// True after PLCStart is set to false. It blocks new retry threads and ends a running
        /// retry loop.
        /// </summary>
        private bool _isManualStop;

        /// <summary>
        /// Device whose status the lost-connection and retry code switches to Error or Opened.
        /// </summary>
        private DeviceBase _curDevice;

        /// <summary>
        /// Taken from the main connector on connect and cleared on stop, so GetStructDataResolver
        /// returns null while disconnected.
        /// </summary>
        private IPlcStructDataResolver _plcStructDataResolver;

        #endregion

        /// <summary>
        /// IsConnected
        /// </summary>
        public bool IsConnected
        {
            // Connecting and Disconnecting both count as not connected.
            get { return _connectionState == ConnectionStateEnum.Connected; }
        }

        /// <summary>
        /// PLCConnetor
        /// </summary>
        protected IPlcConnetor PlcConnetor { get; set; }

        /// <summary>
        /// Name
        /// </summary>
        private string Name { get; }

        /// <summary>
        /// Constructor of PLCVisitorBase.
        /// </summary>
        protected PLCVisitorBase(DeviceBase device)
        {
            // Runtime type name of the derived visitor, used as the source in log entries and
            // error records.
            Name = this.GetType().Name;
            this._curDevice = device;
        }
        /// <summary>
        /// 创建Plc连接者
        /// </summary>
        /// <param name="model">Plc类型</param>
        /// <param name="protocol">通信协议</param>
        /// <returns></returns>
        protected abstract IPlcConnetor CreatePlcConnetor(PLCModelEnums model, PLCCommunicationProtocolEnum protocol);

        #region 参数获取和设置。

        /// <summary>
        /// 获取参数范围的具体实现。
        /// </summary>
        /// <param name="paramName">参数名称。</param>
        /// <param name="parameterRange">参数范围。</param>
        /// <returns></returns>
        protected override ParamResultEnum OnGetParamRange(DeviceParameterEnum paramName, out ParameterRange parameterRange)
        {
            // Only numeric settings get a range. Listed non-numeric names return ReadOnlyParam
            // with a null range, and unlisted names return NoMatchedParam.
            var ret = ParamResultEnum.Success;
            parameterRange = null;

            switch (paramName)
            {
                case DeviceParameterEnum.TcpPort:
                    parameterRange = new ParameterRange() { Min = 0, Max = 65535 };
                    break;
                case DeviceParameterEnum.PLCSlot:
                    parameterRange = new ParameterRange() { Min = 0, Max = 65535 };
                    break;
                case DeviceParameterEnum.SerialDataBits:
                    parameterRange = new ParameterRange() { Min = 0, Max = 8 };
                    break;
                case DeviceParameterEnum.SerialBaudRate:
                    parameterRange = new ParameterRange() { Min = 0, Max = int.MaxValue };
                    break;
                // Text, enum, flag and connection settings have no numeric range, so they return
                // ReadOnlyParam and leave the range null.
                case DeviceParameterEnum.LastErrorMessgae:
                case DeviceParameterEnum.TcpIp:
                case DeviceParameterEnum.SerialPortName:
                case DeviceParameterEnum.SerialParity:
                case DeviceParameterEnum.SerialStopBits:
                case DeviceParameterEnum.PLCStart:
                case DeviceParameterEnum.PLCModel:
                case DeviceParameterEnum.PLCEncoder:
                case DeviceParameterEnum.PLCMultiConnections:
                case DeviceParameterEnum.PLCCommunicationType:
                case DeviceParameterEnum.PLCDataFormat:
                case DeviceParameterEnum.PLCIsStringSeversal:
                    ret = ParamResultEnum.ReadOnlyParam;
                    break;
                // The interval range allows -1 as its lower bound.
                case DeviceParameterEnum.ReConnectInterval:
                    parameterRange = new ParameterRange() { Min = -1, Max = int.MaxValue };
                    break;
                default:
                    ret = ParamResultEnum.NoMatchedParam;
                    break;
            }

            if (RunningLog.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.None, "PLCVistorBase", $"Get parameter {paramName} range, r={ret}.");
            }

            return ret;
        }

        /// <summary>
        /// 获取参数值。
        /// </summary>
        /// <param name="paramName">参数名称。</param>
        /// <param name="param">具体参数，根据实际需要添加</param>
        /// <param name="paramValue">参数值。</param>
        /// <returns></returns>
        protected override ParamResultEnum OnGetParamValue(DeviceParameterEnum paramName, object param, out object paramValue)
        {
            // Most names box the current field value. Only ReadData talks to the PLC.
            var ret = ParamResultEnum.Success;
            paramValue = null;

            switch (paramName)
            {
                case DeviceParameterEnum.TcpPort:
                    paramValue = this._tcpPort;
                    break;
                case DeviceParameterEnum.TcpIp:
                    paramValue = _tcpip;
                    break;
                case DeviceParameterEnum.SerialPortName:
                    paramValue = this._portName;
                    break;
                case DeviceParameterEnum.SerialBaudRate:
                    paramValue = this._baudRate;
                    break;
                case DeviceParameterEnum.SerialDataBits:
                    paramValue = this._dataBits;
                    break;
                case DeviceParameterEnum.SerialParity:
                    paramValue = this._parity;
                    break;
                case DeviceParameterEnum.SerialStopBits:
                    paramValue = this._stopBits;
                    break;
                case DeviceParameterEnum.PLCMultiConnections:
                    // ToArray returns a new array, so a caller that changes it does not change the
                    // stored settings array.
                    paramValue = this._multiConnections?.ToArray();
                    break;
                case DeviceParameterEnum.PLCStart:
                    // PLCStart reads back as the current connection state, not as the last value
                    // set.
                    paramValue = this.IsConnected;
                    break;
                case DeviceParameterEnum.PLCModel:
                    paramValue = this._model;
                    break;
                case DeviceParameterEnum.PLCEncoder:
                    paramValue = this._code;
                    break;
                case DeviceParameterEnum.PLCSlot:
                    paramValue = this._slot;
                    break;
                case DeviceParameterEnum.PLCCommunicationType:
                    paramValue = this._communicationProtocol;
                    break;
                case DeviceParameterEnum.ReadData:
                    // ReadData needs a live connection. A PLCInfo in param selects a single-item
                    // read, and a PLCInfo array selects a batch read.
                    if (this.IsConnected)
                    {
                        if (param is PLCInfo info)
                        {
                            // An empty pool gives DeviceGetError. The break leaves the switch
                            // before the try, so nothing is enqueued back.
                            IPlcConnetor cchelper = this._connectorManager.Get();
                            if (cchelper == null)
                            {
                                ret = ParamResultEnum.DeviceGetError;
                                break;
                            }

                            try
                            {
                                // The item's type, area, address and length, plus the encoder,
                                // describe the read. On success the returned Result becomes
                                // paramValue.
                                var readRes = cchelper.Read(info.DataType, info.DataArea, info.Address, info.Length, this._code);
                                if (readRes.IsSuccess)
                                {
                                    paramValue = readRes.Result;
                                }
                                else
                                {
                                    this._lastErrorMsg = readRes.ErrorMsg;
                                    ret = ParamResultEnum.Failure;
                                    RunningLog.WriteWarning(VPModule.None, "PLC Read", "Failed Name=" + info.Name + " DataArea=" + info.DataArea + ", Address=" + info.Address + ".Error=" + readRes.ErrorMsg);
                                }
                            }
                            catch (Exception ex)
                            {
                                this._lastErrorMsg = ex.Message;
                                ret = ParamResultEnum.Exception;
                                RunningLog.WriteWarning(VPModule.None, "PLC Read", " Exception Name=" + info.Name + " DataArea=" + info.DataArea + ", Address=" + info.Address + ".Error=" + this._lastErrorMsg);
                            }
                            finally
                            {
                                // The connector goes back in finally, so a failed or throwing read
                                // does not shrink the pool.
                                this._connectorManager.Enqueue(cchelper);
                            }
                        }
                        else if (param is PLCInfo[] infos)
                        {
                            IPlcConnetor cchelper = this._connectorManager.Get();
                            if (cchelper == null)
                            {
                                ret = ParamResultEnum.DeviceGetError;
                                break;
                            }

                            try
                            {
                                // The batch read hands the whole info array to the connector in
                                // one call. Failures here set _lastErrorMsg but are not logged,
                                // unlike the single read.
                                var readRes = cchelper.Read(infos);
                                if (readRes.IsSuccess)
                                {
                                    paramValue = readRes.Result;
                                }
                                else
                                {
                                    this._lastErrorMsg = readRes.ErrorMsg;
                                    ret = ParamResultEnum.Failure;
                                }
                            }
                            catch (Exception ex)
                            {
                                this._lastErrorMsg = ex.Message;
                                ret = ParamResultEnum.Exception;
                            }
                            finally
                            {
                                this._connectorManager.Enqueue(cchelper);
                            }
                        }
                    }
                    else
                    {
                        // A read while not connected leaves paramValue null.
                        ret = ParamResultEnum.GetParamWhenDisconnected;
                    }
                    break;
                case DeviceParameterEnum.LastErrorMessgae:
                    paramValue = this._lastErrorMsg;
                    break;
                case DeviceParameterEnum.WriteData:
                    // WriteData is accepted only by the setter.
                    ret = ParamResultEnum.ReadNotSupportedParam;
                    break;
                case DeviceParameterEnum.PLCDataFormat:
                    paramValue = this._plcDataFormat;
                    break;
                case DeviceParameterEnum.PLCIsStringSeversal:
                    paramValue = this._isStringSeversal;
                    break;
                case DeviceParameterEnum.ReConnectInterval:
                    paramValue = this._reconnectInterval;
                    break;
                case DeviceParameterEnum.ReConnecTimes:
                    paramValue = this._reconnectTimes;
                    break;
                default:
                    ret = ParamResultEnum.NoMatchedParam;
                    break;
            }

            if (RunningLog.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.None, "PLCVistorBase", $"Get parameter {paramName}, r={ret}.");
            }

            return ret;
        }

        /// <summary>
        /// 设置参数。
        /// </summary>
        /// <param name="paramName">参数名称。</param>
        /// <param name="param">具体参数，根据实际需要添加。</param>
        /// <param name="paramValue">参数值。</param>
        /// <returns></returns>
        protected override ParamResultEnum OnSetParamValue(DeviceParameterEnum paramName, object param, object paramValue)
        {
            // Configuration setters store their value only while disconnected. While connected
            // they skip the store, and the check after the switch turns Success into
            // SetNotDisconnectParam.
            var ret = ParamResultEnum.Success;

            switch (paramName)
            {
                #region 配置参数。

                case DeviceParameterEnum.TcpPort:
                    if (!this.IsConnected)
                    {
                        // This direct cast throws InvalidCastException when the boxed value has
                        // another type, such as a boxed long.
                        this._tcpPort = (int)paramValue;
                    }
                    break;
                case DeviceParameterEnum.TcpIp:
                    if (!this.IsConnected)
                    {
                        this._tcpip = (string)paramValue;
                    }
                    break;
                case DeviceParameterEnum.SerialPortName:
                    if (!this.IsConnected)
                    {
                        this._portName = (string)paramValue;
                    }
                    break;
                case DeviceParameterEnum.SerialBaudRate:
                    if (!this.IsConnected)
                    {
                        this._baudRate = (int)paramValue;
                    }
                    break;
                case DeviceParameterEnum.SerialDataBits:
                    if (!this.IsConnected)
                    {
                        this._dataBits = (int)paramValue;
                    }
                    break;
                case DeviceParameterEnum.SerialParity:
                    if (!this.IsConnected)
                    {
                        this._parity = (Parity)paramValue;
                    }
                    break;
                case DeviceParameterEnum.SerialStopBits:
                    if (!this.IsConnected)
                    {
                        this._stopBits = (StopBits)paramValue;
                    }
                    break;
                case DeviceParameterEnum.PLCMultiConnections:
                    if (!this.IsConnected)
                    {
                        this._multiConnections = (PlcNetMultiConnectionItemSetting[])paramValue;
                    }
                    break;
                case DeviceParameterEnum.PLCStart:
                    // true connects and false disconnects.
                    if ((bool)paramValue)
                    {
                        // Clearing the manual stop lets a later lost connection start the retry
                        // thread again. InnerStart returns at once if already connected, so a
                        // repeated start reports Success.
                        this._isManualStop = false;
                        this.InnerStart();
                        if (!this.IsConnected)
                            ret = ParamResultEnum.Failure;
                    }
                    else
                    {
                        // Clearing _isReconnecting and setting _isManualStop makes a running retry
                        // loop exit at its next check. InnerStop then unhooks and disconnects
                        // every pooled connector.
                        this._isReconnecting = false;
                        this._isManualStop = true;
                        this.InnerStop();
                    }
                    break;
                case DeviceParameterEnum.PLCModel:
                    if (!this.IsConnected)
                    {
                        this._model = (PLCModelEnums)paramValue;
                    }
                    break;
                case DeviceParameterEnum.PLCEncoder:
                    if (!this.IsConnected)
                    {
                        this._code = (PLCCodeEnum)paramValue;
                    }
                    break;
                case DeviceParameterEnum.PLCSlot:
                    // The slot is stored even while connected, but the result is then reported as
                    // SetNotDisconnectParam. Open connectors keep the slot they were given until
                    // the next connect.
                    this._slot = (int)paramValue;
                    break;
                case DeviceParameterEnum.ReadData:
                case DeviceParameterEnum.LastErrorMessgae:
                    ret = ParamResultEnum.WriteNotSupportedParam;
                    break;
                case DeviceParameterEnum.PLCCommunicationType:
                    if (!this.IsConnected)
                    {
                        this._communicationProtocol = (PLCCommunicationProtocolEnum)paramValue;
                    }
                    break;
                #endregion
                // For WriteData the roles are swapped: paramValue carries the PLCInfo item or
                // array, and param carries the value or object array to write.
                case DeviceParameterEnum.WriteData:
                    if (this.IsConnected)
                    {
                        if (paramValue is PLCInfo info)
                        {
                            var value = param;
                            // As in ReadData, an empty pool gives DeviceGetError, and the break
                            // skips the try, so nothing is handed back.
                            IPlcConnetor cchelper = this._connectorManager.Get();
                            if (cchelper == null)
                            {
                                ret = ParamResultEnum.DeviceGetError;
                                break;
                            }

                            try
                            {
                                // The single write uses the same item fields and encoder as the
                                // single read, with param as the data.
                                var writeRes = cchelper.Write(info.DataType, info.DataArea, info.Address, info.Length, value, this._code);
                                if (!writeRes.IsSuccess)
                                {
                                    this._lastErrorMsg = writeRes.ErrorMsg;
                                    ret = ParamResultEnum.Failure;
                                }
                            }
                            catch (Exception e)
                            {
                                this._lastErrorMsg = e.Message;
                                // An exception here is reported as Failure, not as Exception as in
                                // ReadData. It is logged with the full item description and the
                                // formatted value.
                                ret = ParamResultEnum.Failure;
                                var error = $"Plc Write Failed Model={this._model},Protocol={this._communicationProtocol} DataArea={info.DataArea} DataType={info.DataType} Address={info.Address},Length={info.Length} Value={DataHelper.FormatToString(value, ",")}. Ex:{e}";
                                RunningLog.WriteError(VPModule.None, "PLCVistor", this.Name, "0x0070001E", error);
                            }
                            finally
                            {
                                this._connectorManager.Enqueue(cchelper);
                            }
                        }
                        else if (paramValue is PLCInfo[] infos)
                        {
                            // Batch values must be an object array to pair with infos. Any other
                            // type throws InvalidCastException here, before a connector is taken
                            // from the pool.
                            var values = (object[])param;
                            IPlcConnetor cchelper = this._connectorManager.Get();
                            if (cchelper == null)
                            {
                                ret = ParamResultEnum.DeviceGetError;
                                break;
                            }

                            try
                            {
                                var writeRes = cchelper.Write(infos, values);
                                if (!writeRes.IsSuccess)
                                {
                                    this._lastErrorMsg = writeRes.ErrorMsg;
                                    ret = ParamResultEnum.Failure;
                                }
                            }
                            catch (Exception e)
                            {
                                this._lastErrorMsg = e.Message;
                                ret = ParamResultEnum.Failure;
                                var error = $"Plc Write Failed Model={this._model},Protocol={this._communicationProtocol} Num={infos.Length}. Ex:{e}";
                                RunningLog.WriteError(VPModule.None, "PLCVistor", this.Name, "0x0070001E", error);
                            }
                            finally
                            {
                                this._connectorManager.Enqueue(cchelper);
                            }
                        }
                    }
                    else
                    {
                        // A write while disconnected reuses the GetParamWhenDisconnected result.
                        ret = ParamResultEnum.GetParamWhenDisconnected;
                    }
                    break;
                case DeviceParameterEnum.PLCDataFormat:
                    if (!this.IsConnected)
                    {
                        this._plcDataFormat = (PLCDataFormatEnum)paramValue;
                    }
                    break;
                case DeviceParameterEnum.PLCIsStringSeversal:
                    if (!this.IsConnected)
                    {
                        this._isStringSeversal = (bool)paramValue;
                    }
                    break;
                case DeviceParameterEnum.ReConnecTimes:
                    {
                        // Accepts -1 and every larger value. A value below -1 returns
                        // ParamNotMatchRange and keeps the old count.
                        int reconnectTimes = (int)paramValue;
                        if (reconnectTimes >= -1 && reconnectTimes <= int.MaxValue)
                        {
                            this._reconnectTimes = reconnectTimes;
                        }
                        else
                        {
                            ret = ParamResultEnum.ParamNotMatchRange;
                        }
                        break;
                    }
                case DeviceParameterEnum.ReConnectInterval:
                    // Stored without a range check. The retry loop reads it once when it starts.
                    this._reconnectInterval = (int)paramValue;
                    break;
                default:
                    ret = ParamResultEnum.NoMatchedParam;
                    break;
            }

            // PlcData_Params and the start/stop request are the setters that run while connected.
            // They are excluded so that a successful write or connect is not reported as
            // SetNotDisconnectParam.
            var comsetFlag = paramName == DeviceParameterEnum.WriteData || paramName == DeviceParameterEnum.PLCStart;
            // Any other setting that succeeds while connected is reported as SetNotDisconnectParam
            // instead of Success.
            if (ret == ParamResultEnum.Success && this.IsConnected && !comsetFlag)
            {
                // Example: setting TcpPort while connected skips the store and stays Success in
                // the switch, so it is returned here as SetNotDisconnectParam.
                ret = ParamResultEnum.SetNotDisconnectParam;
            }

            if (RunningLog.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.None, "PLCVistorBase", $"Set parameter {paramName}, r={ret}.");
            }

            return ret;
        }

        /// <summary>
        /// 创建ccLinkHelper配置
        /// </summary>
        /// <returns></returns>
        protected IPlcConnetor CreateAndConfigPlcConnetor()
        {
            // The derived factory picks the connector type from the model and protocol. It may
            // return null, which ConfigPlcConnetor and InnerStart both handle.
            IPlcConnetor cchelper = this.CreatePlcConnetor(this._model, this._communicationProtocol);
            this.ConfigPlcConnetor(cchelper);
            return cchelper;
        }
        /// <summary>
        /// 配置不同的PLC连接对象
        /// </summary>
        /// <param name="connetor"></param>
        protected virtual void ConfigPlcConnetor(IPlcConnetor connetor)
        {

            if (RunningLog.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.None, "PLCVistorBase", "Config plc connetor " + this._portName + ".");
            }

            // A null connector from the factory is left unconfigured. InnerStart then records
            // Disconnected.
            if (connetor == null)
            {
                return;
            }

            // The protocol chooses either the serial or the net settings, not both. A protocol
            // that is neither gets only the common settings below.
            if (this._communicationProtocol.IsSerialPortProtocol())
            {
                connetor.PortName = this._portName;
                connetor.BaudRate = this._baudRate;
                connetor.DataBits = this._dataBits;
                connetor.StopBits = this._stopBits;
                connetor.Parity = this._parity;
            }
            else if (this._communicationProtocol.IsNetProtocol())
            {
                connetor.Ip = this._tcpip;
                connetor.Port = this._tcpPort;
            }
            // Slot, data format and the string flag are applied for every protocol.
            connetor.Slot = this._slot;
            connetor.PlcDataFormat = this._plcDataFormat;
            connetor.IsStringSeversal = this._isStringSeversal;
        }
        /// <summary>
        /// 获取编辑对象
        /// </summary>
        /// <returns></returns>
        public IPlcStructDataResolver GetStructDataResolver()
        {
            // Null until the first successful connect, and null again after InnerStop.
            return this._plcStructDataResolver;
        }
        #endregion
        #region 私有方法
        /// <summary>
        /// 连接Plc
        /// </summary>
        private void InnerStart()
        {
            if (RunningLog.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.None, "PLCVistorBase", "InnerStart.");
            }

            // Returning early keeps an open pool from being rebuilt. A state of Connecting does
            // not return here and goes on to a new attempt.
            if (this.IsConnected)
            {
                return;
            }

            this._connectionState = ConnectionStateEnum.Connecting;
            // Each attempt reports its own failure, not the message of an earlier attempt.
            this._lastErrorMsg = string.Empty;

            try
            {
                // The factory and configuration run inside the try, so an exception from either
                // ends in Disconnected below.
                IPlcConnetor connetor = this.CreateAndConfigPlcConnetor();
                bool result = false;
                var cchelpers = new List<IPlcConnetor>();

                if (connetor != null)
                {
                    // The main connector is added first, so cchelpers[0] below is always the
                    // connector whose loss triggers a reconnect.
                    cchelpers.Add(connetor);

                    result = connetor.Connect();
                    if (result)
                    {
                        // Only the main connector is hooked to ConnectionLostEvent. Extra
                        // connections are pooled but not watched.
                        connetor.ConnectionLostEvent += this.OnConnectionLost;

                        if (this._communicationProtocol.IsTcpProtocol())
                        {
                            // Extra connections are tried only for TCP protocols and only after
                            // the main one is up. Each copies the main configuration, then takes
                            // its own IP, port and slot.
                            if (result && this._multiConnections != null && this._multiConnections.Length > 0)
                            {
                                foreach (var item in this._multiConnections)
                                {
                                    try
                                    {
                                        IPlcConnetor cchelper1 = this.CreateAndConfigPlcConnetor();
                                        cchelper1.Ip = item.IP;
                                        cchelper1.Port = item.Port;
                                        cchelper1.Slot = item.Slot;
                                        // An extra connector that fails to connect or throws is
                                        // skipped, so the pool can hold fewer entries than
                                        // configured. For example, two extras with one failing
                                        // give a pool of two.
                                        if (cchelper1.Connect())
                                        {
                                            cchelpers.Add(cchelper1);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        RunningLog.WriteWarning(VPModule.None, this.Name, $"Plc extra connection failed Ip={item.IP},Port={item.Port}.Ex:{ex}");
                                    }
                                }
                            }
                        }
                        // The pool is filled before the state becomes Connected, so a caller that
                        // sees IsConnected finds connectors to borrow.
                        this._connectorManager.Update(cchelpers);
                        this._connectionState = ConnectionStateEnum.Connected;

                        this._plcStructDataResolver = cchelpers[0].GetStructDataResolver();

                        this.PlcConnetor = cchelpers[0];
                    }
                    else
                    {
                        // A refused connect leaves the pool as it was and the state Disconnected,
                        // without an error message.
                        this._connectionState = ConnectionStateEnum.Disconnected;
                    }
                }
                else
                {
                    this._connectionState = ConnectionStateEnum.Disconnected;
                }
            }
            catch (Exception e)
            {
                // Any exception, whether from the factory, the configuration or Connect, ends in
                // Disconnected, with its message kept in _lastErrorMsg.
                var error = $"Plc Connected Failed Model={this._model},Protocol={this._communicationProtocol}.Ex:{e}";
                RunningLog.WriteError(VPModule.None, "PLCVistor", this.Name, "0x0070001B", error);

                this._lastErrorMsg = e.Message;
                this._connectionState = ConnectionStateEnum.Disconnected;
            }
        }
        /// <summary>
        /// 断开PlC
        /// </summary>
        private void InnerStop()
        {

            if (RunningLog.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.None, "PLCVistorBase", "InnerStop.");
            }

            // Stopping a visitor that is already Disconnected does nothing, so a stop can be
            // repeated.
            if (this._connectionState == ConnectionStateEnum.Disconnected)
                return;
            // Handlers are removed before disconnecting, so an event raised during the disconnect
            // no longer reaches OnConnectionLost.
            foreach (var item in this._connectorManager.GetConnectors())
            {
                item.ConnectionLostEvent -= this.OnConnectionLost;
            }

            this._connectionState = ConnectionStateEnum.Disconnecting;
            this._connectorManager.DisConnect();
            // Clearing the resolver and the main connector reference means neither points at a
            // closed connection after the stop.
            this._plcStructDataResolver = null;
            this.PlcConnetor = null;
            this._connectionState = ConnectionStateEnum.Disconnected;
        }
        /// <summary>
        /// 弹出气泡
        /// </summary>
        /// <param name="errorMsg">错误信息</param>
        /// <param name="msgType">消息类型</param>
        protected void PopBubbleMsg(string errorMsg, MessageType msgType)
        {
            // Shows a message through the messenger service, titled with the translated PLC label.
            ServiceManager.Instance.GetService<IMessengerService>().AddMessage(TranslateHelper.Translate("PLC"), errorMsg, msgType);
        }
        /// <summary>
        /// 连接丢失
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnConnectionLost(object sender, EventArgs e)
        {
            var error = $"Plc connection lost Model={this._model}";
            RunningLog.WriteError(VPModule.None, "PLCVistor", this.Name, "0x00700030", error);

            // The user is told about the loss before the pool is torn down and a retry is
            // considered.
            this.PopBubbleMsg($"PLC {this._model}  {TranslateHelper.Translate("Device.LostConnect")}  {TranslateHelper.Translate("Device.StartReConnect")} ", MessageType.Warning);
            this.StartReconnectThread();
        }
        /// <summary>  
        /// 开始重连的线程
        /// </summary>
        private void StartReconnectThread()
        {
            RunningLog.WriteInfo(VPModule.None, this.Name, "PLC Lost Connect");
            try
            {
                // The broken pool is torn down first. A failure there is only logged and does not
                // stop the state change and retry below.
                this.InnerStop();
            }
            catch (Exception e)
            {
                RunningLog.WriteWarning(VPModule.None, this.Name, $"StartReconnectThread InnerStop Error.Ex:{e}");
            }
            var msg = $"0x00700030{TranslateHelper.Translate("Device.LostConnect")}";
            // The device is marked Failed and Error on every loss, even when no retry follows.
            this.OnStateChanged(msg, DeviceStateEnum.Failed);
            this._curDevice.UpdateStatus(DeviceStatus.Error);

            // No new thread is started while one is already retrying or after a manual stop.
            if (this._isReconnecting || this._isManualStop)
            {
                return;
            }

            if (this._reconnectTimes > 0)
            {
                this._isReconnecting = true;
                // The thread runs StartReConnectTcp. _isReconnecting is set before the thread is
                // created, so a second loss arriving meanwhile returns at the check above.
                Thread reconnectThread = ThreadManager.Create($"ELLEVEL_PLCReconnect", this.StartReConnectTcp, null, ApartmentState.MTA);
                RunningLog.WriteInfo(VPModule.None, this.Name, $"Reconnect Thread Created,ThreadId={reconnectThread.ManagedThreadId}");
            }
        }
        /// <summary>
        /// 重连TCPServer
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        private uint StartReConnectTcp(object arg)
        {
            // Count and interval are read once when the thread starts, so later changes to the
            // settings do not affect this run.
            int reconnectTimes = this._reconnectTimes;
            int reconnectInterval = this._reconnectInterval;
            int reconnectIndex = 0;

            string reconnectingMsg = TranslateHelper.Translate("Device.ReConnecting");
            var watcher = new System.Diagnostics.Stopwatch();
            var watchTime = 0;

            while (this._connectionState != ConnectionStateEnum.Connected)
            {
                // Setting PLCStart to false clears _isReconnecting and sets _isManualStop, which
                // ends the loop here before the next attempt.
                if (!this._isReconnecting || this._isManualStop)
                {
                    break;
                }
                watcher.Restart();

                try
                {
                    // InnerStart catches its own errors and sets the state, so this catch covers
                    // only what escapes it.
                    this.InnerStart();
                }
                catch (Exception e)
                {
                    RunningLog.WriteError(VPModule.None, "PLCVistor", this.Name, "0x0070001B", $"Reconnect Plc Failed.Ex:{e}");
                }

                if (this._connectionState == ConnectionStateEnum.Connected)
                {
                    break;
                }

                reconnectIndex++;
                // The translated text is formatted with the attempt count, for example 1 after the
                // first failed attempt.
                var formatMsg = string.Format(reconnectingMsg, reconnectIndex);
                RunningLog.WriteInfo(VPModule.None, this.Name, $"Reconnect Msg={formatMsg}");
                this.OnStateChanged(formatMsg, DeviceStateEnum.Connecting);

                watchTime = (int)watcher.ElapsedMilliseconds;
                // With the default of 10 attempts, the loop stops after the tenth failure without
                // sleeping again.
                if (reconnectIndex >= reconnectTimes)
                {
                    break;
                }

                // Sleeps only the rest of the interval. With 200 ms, an attempt taking 150 ms is
                // followed by 50 ms of sleep, and one taking 250 ms by none.
                Thread.Sleep(watchTime < reconnectInterval ? (reconnectInterval - watchTime) : 0);
            }

            // Cleared on every exit, so a later lost connection can start a new thread.
            this._isReconnecting = false;

            // Failure covers both running out of attempts and a manual stop. Both report the
            // number of attempts made.
            if (this._connectionState != ConnectionStateEnum.Connected)
            {
                var failMsg = TranslateHelper.Translate("Device.ReconnetcFailed");
                failMsg = "0x00700014" + string.Format(failMsg, reconnectIndex);
                RunningLog.WriteError(VPModule.None, "PLCVistor", this.Name, "0x00700014", $"Reconnect Failed. Msg={failMsg}");
                this.PopBubbleMsg($"PLC {this._model} {failMsg}.", MessageType.Error);
                this.OnStateChanged(failMsg, DeviceStateEnum.Failed);
                this._curDevice.UpdateStatus(DeviceStatus.Error);
            }
            else
            {
                var successMsg = TranslateHelper.Translate("Device.ReconnetcSuccess");
                RunningLog.WriteInfo(VPModule.None, this.Name, $"Reconnect Success. Msg={successMsg}");
                this.PopBubbleMsg($"PLC {this._model} {successMsg}.", MessageType.Success);
                this.OnStateChanged(successMsg, DeviceStateEnum.Success);
                // A successful reconnect puts the device back to Opened after the Error set on
                // loss.
                this._curDevice.UpdateStatus(DeviceStatus.Opened);
            }
            // The thread body always returns 0.
            return 0;
        }
        #endregion
    }
}
