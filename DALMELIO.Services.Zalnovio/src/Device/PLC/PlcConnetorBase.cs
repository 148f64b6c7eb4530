/*
 * Wraps one HslCommunication read/write object (TCP, UDP or serial) as a PLC connector: the
 * abstract Create builds it in the constructor, Config copies the IP, port or serial settings into
 * it, and Connect opens it. After connecting, an optional watchdog keeps checking the link: a
 * thread-pool timer reads one probe bit every PLCConnectCheckInterval ms, and a stopwatch that is
 * restarted on each successful read decides when the link counts as lost. Read and Write check
 * their arguments, build the full address from an area prefix plus an address, pick the typed HSL
 * call for the data type, and copy the HSL outcome into a PLCRunResult through SetResult.
 * DisConnect releases the object and sets _deviceNet to null, after which Read and Write answer
 * "Device Not Connected".
 */
using System;
using System.Diagnostics;
using System.Text;
using DALMELIO.Core;
using DALMELIO.Models.Base.Specific.Device;
using HslCommunication;
using HslCommunication.Core;
using HslCommunication.Core.Net;
using HslCommunication.ModBus;
using HslCommunication.Serial;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
using DALMELIO.Services.Zalnovio.Device.PLC.Hsl;
using DALMELIO.Models.Base.Specific.Log;

namespace DALMELIO.Services.Zalnovio.Device.PLC
{
    internal abstract class PlcConnetorBase : DeviceConnectorBase, IPlcConnetor
    {
        /// <summary>
        /// Delay in milliseconds applied before every Read and Write; the static constructor sets
        /// it from configuration with -1 as fallback, and only values above zero cause a sleep.
        /// </summary>
        protected static int FakeComHslSleepInterval;
        public event EventHandler<EventArgs> ConnectionLostEvent;
        /// <summary>
        /// Watchdog timer; created disabled (due time and period -1), started only by a successful
        /// Connect and stopped again by the callback or DisConnect.
        /// </summary>
        private System.Threading.Timer _timer;
        /// <summary>
        /// Probe address and area read by CheckLinkState; SetCheckLinkDefaultPlcAddr can change
        /// both.
        /// </summary>
        protected string _defaultAddr = "100";
        protected string _defaultDataArea = "D";
        protected bool _enablePLCReConnectCheck = true;
        /// <summary>
        /// Measures the time since the last successful probe read; CheckLinkState restarts it on
        /// success and OnTimerCallBack compares it with PLCConnectCheckTimeout.
        /// </summary>
        protected Stopwatch _stopwatch = new Stopwatch();

        /// <summary>
        /// Loads the watchdog settings from the "PLC" configuration section, passing true, 20000 ms
        /// and 5000 ms as fallback values, then builds the device object.
        /// </summary>
        public PlcConnetorBase(PLCModelEnums model, PLCCommunicationProtocolEnum protocol)
        {
            this.Model = model;
            this.Protocol = protocol;
            _enablePLCReConnectCheck = ResourceManager.GetValue("PLC", "EnablePLCReConnectCheck", true);
            PLCConnectCheckTimeout = ResourceManager.GetValue("PLC", "PLCConnectCheckTimeout", 20000);
            PLCConnectCheckInterval = ResourceManager.GetValue("PLC", "PLCConnectCheckInterval", 5000);
            // The timer only starts ticking after Connect passes its first probe, so no check runs
            // against a link that has not been opened.
            _timer = new System.Threading.Timer(OnTimerCallBack, null, -1, -1);
            // This calls the abstract Create during base construction, so a derived override runs
            // before the derived constructor body and cannot rely on state that body sets.
            CreateDeviceNet();
        }

        /// <summary>
        /// 设置默认的检查连接状态的内存地址，EXP:30002
        /// </summary>
        public virtual void SetCheckLinkDefaultPlcAddr(string dataArea, string addr)
        {
            // Only stores the values; the next CheckLinkState call uses them, and they are passed
            // through GetDataAddress just like ordinary reads.
            _defaultAddr = addr;
            _defaultDataArea = dataArea;
        }

        /// <summary>
        /// Runs on a thread-pool thread every PLCConnectCheckInterval ms. With the defaults (5000
        /// interval, 20000 timeout), a probe that stops succeeding at t=0 fails at about 5, 10, 15
        /// and 20 s, and the first tick where the elapsed time is above 20000 ms drops the link.
        /// </summary>
        private void OnTimerCallBack(object state)
        {
            if (_stopwatch.ElapsedMilliseconds > PLCConnectCheckTimeout)
            {
                // The timer is stopped before DisConnect so no further tick starts a probe while
                // the device object is being closed and set to null.
                _timer.Change(-1, -1);
                DisConnect();
                // The event is raised after DisConnect, so handlers already see the connector in
                // its disconnected state.
                OnConnectionLost();
            }
            else
            {
                // A failed probe returns false here, but nothing else happens; the stopwatch keeps
                // running until the timeout branch above fires.
                CheckLinkState();
            }
        }

        /// <summary>
        /// Probes the link by reading one bool at the configured probe address; the value read is
        /// ignored and only whether the read worked counts. When the check is disabled this always
        /// returns true, and with no device object it returns false.
        /// </summary>
        public virtual bool CheckLinkState()
        {
            bool linkState = true;
            if (!_enablePLCReConnectCheck)
            {
                return linkState;
            }
            if (_deviceNet != null && _enablePLCReConnectCheck)
            {
                var address = GetDataAddress(_defaultDataArea, _defaultAddr);
                var res = _deviceNet.ReadBool(address);
                // Success is judged by a non-negative ErrorCode rather than IsSuccess; restarting
                // the stopwatch here resets the timeout window that OnTimerCallBack measures.
                if (res.ErrorCode >= 0)
                {
                    _stopwatch.Restart();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Virtual so derived connectors can react to a lost link; it is invoked only from the
        /// watchdog timeout path.
        /// </summary>
        protected virtual void OnConnectionLost()
        {
            ConnectionLostEvent?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Stores the protocol-specific object from Create and attaches a logger to it;
        /// SetDeviceLogger tolerates a null result from Create.
        /// </summary>
        protected void CreateDeviceNet()
        {
            var device = this.Create(this.Protocol);
            _deviceNet = device;
            SetDeviceLogger(device);
        }

        /// <summary>
        /// Each test is independent, so an object that derives from more than one of these bases
        /// gets each matching setting; Connect calls this right before opening, so changes to Ip,
        /// Port or the serial properties take effect on the next Connect.
        /// </summary>
        protected virtual void Config()
        {
            var tcpnet = _deviceNet as NetworkDeviceBase;
            if (tcpnet != null)
            {
                tcpnet.IpAddress = this.Ip;
                tcpnet.Port = this.Port;
            }

            var udpnet = _deviceNet as NetworkUdpBase;
            if (udpnet != null)
            {
                udpnet.IpAddress = this.Ip;
                udpnet.Port = this.Port;
            }

            var serialnet = _deviceNet as SerialDeviceBase;
            if (serialnet != null)
            {
                // Serial settings are handed to the object here; the port itself is opened later
                // by Open in Connect.
                serialnet.SerialPortInni(this.PortName, this.BaudRate, this.DataBits, this.StopBits, this.Parity);
            }
        }

        /// <summary>
        /// Returns false without trying when the device object is missing, which is the state after
        /// DisConnect, since only the constructor's CreateDeviceNet sets it again in this class.
        /// </summary>
        public override bool Connect()
        {
            if (_deviceNet == null)
            {
                return false;
            }
            bool isConnected = false;
            Config();
            // The type tests run in order TCP, serial, UDP, and the first match decides how the
            // link is opened; an object matching none leaves isConnected false.
            if (_deviceNet is NetworkDeviceBase tcpnet)
            {
                var result = tcpnet.ConnectServer();
                if (RunningLog.IsInfoEnable)
                {
                    RunningLog.WriteInfo(VPModule.Unknow, GetType().Name, $"[{tcpnet}] Tcp Connect {(result.IsSuccess ? "Successed" : "Failed")}." +
                   $"Model:{Model},Protocol:{Protocol},Msg:{result.Message},ErrorCode:{result.ErrorCode}");
                }

                isConnected = result.IsSuccess;
            }
            else if (_deviceNet is SerialDeviceBase serialnet)
            {
                var result = serialnet.Open();
                if (RunningLog.IsInfoEnable)
                {
                    RunningLog.WriteInfo(VPModule.Unknow, GetType().Name, $"[{serialnet}] Serial Connect {(result.IsSuccess? "Successed" : "Failed")}." +
                    $"Model:{Model},Protocol:{Protocol},Msg:{result.Message},ErrorCode:{result.ErrorCode}");
                }

                isConnected = result.IsSuccess;
            }
            else if (_deviceNet is NetworkUdpDeviceBase uDPnet)
            {
                // UDP has no session to open, so the open step is reported as successful without
                // contacting the PLC; the probe below is the only real check of a UDP link.
                var result = new OperateResult() { IsSuccess = true };
                if (RunningLog.IsInfoEnable)
                {
                    RunningLog.WriteInfo(VPModule.Unknow, GetType().Name, $"[{uDPnet}] Udp Connect {(result.IsSuccess ? "Successed" : "Failed")}." +
                    $"Model:{Model},Protocol:{Protocol},Msg:{result.Message},ErrorCode:{result.ErrorCode}");
                }

                isConnected = result.IsSuccess;
            }
            // With the watchdog enabled, an opened link must also pass one probe read before
            // Connect reports success.
            if (isConnected && _enablePLCReConnectCheck)
            {
                if (!CheckLinkState())
                {
                    // The probe failed, so the half-open object is closed and released without
                    // touching the timer, which has not been started yet on this path.
                    DisConnectAfterCheck();
                    isConnected = false;
                }
                else
                {
                    // Both due time and period are set to the interval, so the first watchdog tick
                    // comes one interval after connecting; the stopwatch was already restarted by
                    // the successful probe above.
                    _timer.Change(PLCConnectCheckInterval, PLCConnectCheckInterval);
                    _stopwatch.Start();
                }
            }

            return isConnected;
        }

        /// <summary>
        /// Closes the TCP or serial link, stops the watchdog, lets derived classes release extra
        /// resources through the protected DisConnect overload, then drops the device object.
        /// Calling it again does nothing, because the second block requires a device object.
        /// </summary>
        public override void DisConnect()
        {
            if (_deviceNet is NetworkDeviceBase tcpnet)
            {
                tcpnet.ConnectClose();
            }
            else if (_deviceNet is SerialDeviceBase serialnet)
            {
                serialnet.Close();
            }
            if (_deviceNet != null)
            {
                if(RunningLog.IsInfoEnable)
                {
                    RunningLog.WriteInfo(VPModule.Unknow, GetType().Name, $"DisConnet Model:{Model},Protocol:{Protocol}");
                }
                // The null-conditional keeps DisConnect usable even when the timer field is not
                // set.
                _timer?.Change(-1, -1);
                DisConnect(_deviceNet);
                // From here on Read, Write and CheckLinkState see no device and fail early, and
                // Connect returns false.
                _deviceNet = null;
            }
        }

        /// <summary>
        /// Same release steps as DisConnect but logs the failed first probe and leaves the timer
        /// alone; Connect uses it when a link opens but does not answer.
        /// </summary>
        public void DisConnectAfterCheck()
        {
            if (_deviceNet is NetworkDeviceBase tcpnet)
            {
                tcpnet.ConnectClose();
            }
            else if (_deviceNet is SerialDeviceBase serialnet)
            {
                serialnet.Close();
            }
            if (_deviceNet != null)
            {
                if (RunningLog.IsInfoEnable)
                {
                    RunningLog.WriteInfo(VPModule.Unknow, GetType().Name, $"Not real connection, disConnet Model:{Model},Protocol:{Protocol}");
                }
                DisConnect(_deviceNet);
                _deviceNet = null;
            }
        }

        /// <summary>
        /// Empty hook called just before the device object is dropped; derived classes override it
        /// for protocol-specific cleanup.
        /// </summary>
        protected virtual void DisConnect(IReadWriteNet deviceNet)
        {

        }

        /// <summary>
        /// Must return the HSL read/write object for the protocol; it is called once from the
        /// constructor, and a null result leaves the connector unable to connect.
        /// </summary>
        protected abstract IReadWriteNet Create(PLCCommunicationProtocolEnum protocol);

        /// <summary>
        /// Checks run in this order: connected, known data type, len not zero, address not empty;
        /// the first failure is returned as an unsuccessful result without touching the PLC. For
        /// numeric types len == 1 returns a single value and a larger len returns an array of that
        /// many elements.
        /// </summary>
        public virtual IPLCRunResult Read(PLCDataTypeEnum dataType, string area, string address, ushort len, PLCCodeEnum code = PLCCodeEnum.UTF8)
        {
            if (_deviceNet == null)
            {
                return new DALMELIO.Services.Zalnovio.Device.PLC.PLCRunResult(false, "Device Not Connected");
            }
            if (dataType == PLCDataTypeEnum.Unknown)
            {
                return new DALMELIO.Services.Zalnovio.Device.PLC.PLCRunResult(false, "Not Support Empty Data Type");
            }
            if (len == 0)
            {
                return new DALMELIO.Services.Zalnovio.Device.PLC.PLCRunResult(false, "Data Length can not be 0");
            }
            if (string.IsNullOrEmpty(address))
            {
                return new DALMELIO.Services.Zalnovio.Device.PLC.PLCRunResult(false, "Address can not be null or empty");
            }
            var op = new DALMELIO.Services.Zalnovio.Device.PLC.PLCRunResult();
            var dataAddress = GetDataAddress(area, address);
            // Sleeps on the caller's thread, so a configured delay slows every call by that many
            // milliseconds.
            if (FakeComHslSleepInterval > 0)
            {
                System.Threading.Thread.Sleep(FakeComHslSleepInterval);
            }
            switch (dataType)
            {
                case PLCDataTypeEnum.Bool:
                    {
                        // HSL has separate single-value and array reads, so the result holds a
                        // bool for len 1 and a bool array otherwise; the other numeric types below
                        // follow the same pattern.
                        if (len == 1)
                        {
                            var result = _deviceNet.ReadBool(dataAddress);
                            SetResult(op, result);
                        }
                        else
                        {
                            var result = _deviceNet.ReadBool(dataAddress, len);
                            SetResult(op, result);

                        }
                    }
                    break;
                case PLCDataTypeEnum.UInt8:
                    {
                        // Raw bytes are read as an array; for len 1 the array is replaced by its
                        // first byte, and a failed read with null Content yields a null Result
                        // through the null-conditional.
                        var result = _deviceNet.Read(dataAddress, len);
                        SetResult(op, result);
                        if (len == 1)
                        {
                            op.Result = result.Content?[0];
                        }
                    }
                    break;
                case PLCDataTypeEnum.Int8:
                    {
                        // HSL reads unsigned bytes, so they are converted one by one to sbyte: 255
                        // becomes -1 and 200 becomes -56, while 0 to 127 stay the same. The loop
                        // reads len entries from Content, so it relies on the read returning at
                        // least len bytes.
                        var result = _deviceNet.Read(dataAddress, len);
                        sbyte[] bytes = new sbyte[0];
                        if (result.IsSuccess)
                        {
                            bytes = new sbyte[len];
                            for (int i = 0; i < len; i++)
                            {
                                bytes[i] = (sbyte)result.Content[i];
                            }
                        }
                        var resultByte = new OperateResult<sbyte[]>()
                        {
                            IsSuccess = result.IsSuccess,
                            Message = result.Message,
                            ErrorCode = result.ErrorCode,
                            Content = bytes
                        };
                        SetResult(op, resultByte);
                        // For len 1 the single sbyte replaces the array; on a failed read Result
                        // is set to null instead of the empty array that SetResult copied.
                        if (result.IsSuccess)
                        {
                            if (len == 1)
                            {
                                op.Result = bytes[0];
                            }
                        }
                        else
                        {
                            op.Result = null;
                        }
                    }
                    break;
                case PLCDataTypeEnum.Int16:
                    {
                        if (len == 1)
                        {
                            var result = _deviceNet.ReadInt16(dataAddress);
                            SetResult(op, result);
                        }
                        else
                        {
                            var result = _deviceNet.ReadInt16(dataAddress, len);
                            SetResult(op, result);

                        }
                    }
                    break;
                case PLCDataTypeEnum.UInt16:
                    {
                        if (len == 1)
                        {
                            var result = _deviceNet.ReadUInt16(dataAddress);
                            SetResult(op, result);
                        }
                        else
                        {
                            var result = _deviceNet.ReadUInt16(dataAddress, len);
                            SetResult(op, result);

                        }
                    }
                    break;
                case PLCDataTypeEnum.Int32:
                    {
                        if (len == 1)
                        {
                            var result = _deviceNet.ReadInt32(dataAddress);
                            SetResult(op, result);
                        }
                        else
                        {
                            var result = _deviceNet.ReadInt32(dataAddress, len);
                            SetResult(op, result);

                        }
                    }
                    break;
                case PLCDataTypeEnum.UInt32:
                    {
                        if (len == 1)
                        {
                            var result = _deviceNet.ReadUInt32(dataAddress);
                            SetResult(op, result);
                        }
                        else
                        {
                            var result = _deviceNet.ReadUInt32(dataAddress, len);
                            SetResult(op, result);

                        }
                    }
                    break;
                case PLCDataTypeEnum.Int64:
                    {
                        if (len == 1)
                        {
                            var result = _deviceNet.ReadInt64(dataAddress);
                            SetResult(op, result);
                        }
                        else
                        {
                            var result = _deviceNet.ReadInt64(dataAddress, len);
                            SetResult(op, result);

                        }
                    }
                    break;
                case PLCDataTypeEnum.UInt64:
                    {
                        if (len == 1)
                        {
                            var result = _deviceNet.ReadUInt64(dataAddress);
                            SetResult(op, result);
                        }
                        else
                        {
                            var result = _deviceNet.ReadUInt64(dataAddress, len);
                            SetResult(op, result);

                        }
                    }
                    break;
                case PLCDataTypeEnum.Float:
                    {
                        if (len == 1)
                        {
                            var result = _deviceNet.ReadFloat(dataAddress);
                            SetResult(op, result);
                        }
                        else
                        {
                            var result = _deviceNet.ReadFloat(dataAddress, len);
                            SetResult(op, result);

                        }
                    }
                    break;
                case PLCDataTypeEnum.Double:
                    {
                        if (len == 1)
                        {
                            var result = _deviceNet.ReadDouble(dataAddress);
                            SetResult(op, result);
                        }
                        else
                        {
                            var result = _deviceNet.ReadDouble(dataAddress, len);
                            SetResult(op, result);

                        }
                    }
                    break;
                case PLCDataTypeEnum.String:
                    {
                        // Strings go through the virtual ReadString so derived connectors can
                        // change the layout; the cast requires an override to return a
                        // PLCRunResult, because op is replaced by that result.
                        op = (PLCRunResult)this.ReadString(dataAddress, len, PLCHelper.GetEncoding(code));
                    }
                    break;
            }
            return op;
        }

        /// <summary>
        /// Validation order: connected, known data type, data not null, address not empty; then the
        /// runtime type of data (or its element type for arrays) must equal the type
        /// PLCHelper.GetType maps the data type to, so an int passed as Int16 is rejected before
        /// anything is written. len is used only by the String branch.
        /// </summary>
        public virtual IPLCRunResult Write(PLCDataTypeEnum dataType, string area, string address, ushort len, object data, PLCCodeEnum code = PLCCodeEnum.UTF8)
        {
            if (_deviceNet == null)
            {
                return new DALMELIO.Services.Zalnovio.Device.PLC.PLCRunResult(false, "Device Not Connected");
            }
            if (dataType == PLCDataTypeEnum.Unknown)
            {
                return new DALMELIO.Services.Zalnovio.Device.PLC.PLCRunResult(false, "Not Support Empty Data Type");
            }
            if (data == null)
            {
                return new DALMELIO.Services.Zalnovio.Device.PLC.PLCRunResult(false, "Data can not be Null");
            }
            if (string.IsNullOrEmpty(address))
            {
                return new DALMELIO.Services.Zalnovio.Device.PLC.PLCRunResult(false, "Address can not be null or empty");
            }
            if (FakeComHslSleepInterval > 0)
            {
                System.Threading.Thread.Sleep(FakeComHslSleepInterval);
            }
            // For a short[] the compared type is short, so arrays and single values of the same
            // element type pass the same check.
            var dataValueType = data.GetType();
            var eleType = dataValueType;
            if (dataValueType.IsArray)
            {
                eleType = dataValueType.GetElementType();
            }
            if (PLCHelper.GetType(dataType) != eleType)
            {
                return new DALMELIO.Services.Zalnovio.Device.PLC.PLCRunResult(false, "DataType Not matched the data");
            }

            var op = new DALMELIO.Services.Zalnovio.Device.PLC.PLCRunResult();
            var dataAddress = GetDataAddress(area, address);
            switch (dataType)
            {
                case PLCDataTypeEnum.Bool:
                    {
                        if (data is bool)
                        {
                            var value = (bool)data;
                            var result = _deviceNet.Write(dataAddress, value);
                            SetResult(op, result);
                        }
                        else if (data is bool[] values)
                        {
                            var result = _deviceNet.Write(dataAddress, values);
                            SetResult(op, result);
                        }
                    }
                    break;
                case PLCDataTypeEnum.UInt8:
                    {
                        // A single byte is wrapped in a one-element array so both forms go through
                        // the same byte-array write.
                        byte[] bytes = null;
                        if (data is byte)
                        {
                            var value = (byte)data;
                            bytes = new byte[1] { value };
                        }
                        else if (data is byte[] values)
                        {
                            bytes = values;
                        }
                        var result = _deviceNet.Write(dataAddress, bytes);
                        SetResult(op, result);
                    }
                    break;
                case PLCDataTypeEnum.Int8:
                    {
                        byte[] bytes = null;
                        if (data is sbyte)
                        {
                            var value = (sbyte)data;
                            // Each sbyte is reinterpreted as a byte before writing, the reverse of
                            // the Read conversion: -1 is sent as 255 and -56 as 200.
                            bytes = new byte[1] { (byte)value };
                        }
                        else if (data is sbyte[] values)
                        {
                            bytes = new byte[values.Length];
                            for (int i = 0; i < values.Length; i++)
                            {
                                bytes[i] = (byte)values[i];
                            }
                        }
                        var result = _deviceNet.Write(dataAddress, bytes);
                        SetResult(op, result);
                    }
                    break;
                case PLCDataTypeEnum.Int16:
                    {
                        if (data is short)
                        {
                            var value = (short)data;
                            var result = _deviceNet.Write(dataAddress, value);
                            SetResult(op, result);
                        }
                        else if (data is short[] values)
                        {
                            var result = _deviceNet.Write(dataAddress, values);
                            SetResult(op, result);
                        }
                    }
                    break;
                case PLCDataTypeEnum.UInt16:
                    {
                        if (data is ushort)
                        {
                            var value = (ushort)data;
                            var result = _deviceNet.Write(dataAddress, value);
                            SetResult(op, result);
                        }
                        else if (data is ushort[] values)
                        {
                            var result = _deviceNet.Write(dataAddress, values);
                            SetResult(op, result);
                        }
                    }
                    break;
                case PLCDataTypeEnum.Int32:
                    {
                        if (data is int)
                        {
                            var value = (int)data;
                            var result = _deviceNet.Write(dataAddress, value);
                            SetResult(op, result);
                        }
                        else if (data is int[] values)
                        {
                            var result = _deviceNet.Write(dataAddress, values);
                            SetResult(op, result);
                        }
                    }
                    break;
                case PLCDataTypeEnum.UInt32:
                    {
                        if (data is uint)
                        {
                            var value = (uint)data;
                            var result = _deviceNet.Write(dataAddress, value);
                            SetResult(op, result);

                        }
                        else if (data is uint[] values)
                        {
                            var result = _deviceNet.Write(dataAddress, values);
                            SetResult(op, result);

                        }
                    }
                    break;
                case PLCDataTypeEnum.Int64:
                    {
                        if (data is long)
                        {
                            var value = (long)data;
                            var result = _deviceNet.Write(dataAddress, value);
                            SetResult(op, result);

                        }
                        else if (data is long[] values)
                        {
                            var result = _deviceNet.Write(dataAddress, values);
                            SetResult(op, result);

                        }
                    }
                    break;
                case PLCDataTypeEnum.UInt64:
                    {
                        if (data is ulong)
                        {
                            var value = (ulong)data;
                            var result = _deviceNet.Write(dataAddress, value);
                            SetResult(op, result);

                        }
                        else if (data is ulong[] values)
                        {
                            var result = _deviceNet.Write(dataAddress, values);
                            SetResult(op, result);

                        }
                    }
                    break;
                case PLCDataTypeEnum.Float:
                    {
                        if (data is float)
                        {
                            var value = (float)data;
                            var result = _deviceNet.Write(dataAddress, value);
                            SetResult(op, result);
                        }
                        else if (data is float[] values)
                        {
                            var result = _deviceNet.Write(dataAddress, values);
                            SetResult(op, result);

                        }
                    }
                    break;
                case PLCDataTypeEnum.Double:
                    {
                        if (data is double)
                        {
                            var value = (double)data;
                            var result = _deviceNet.Write(dataAddress, value);
                            SetResult(op, result);

                        }
                        else if (data is double[] values)
                        {
                            var result = _deviceNet.Write(dataAddress, values);
                            SetResult(op, result);

                        }
                    }
                    break;
                case PLCDataTypeEnum.String:
                    {
                        // The string and the len limit are passed to the virtual WriteString with
                        // the encoding chosen from code; the cast has the same requirement as in
                        // Read.
                        op = (PLCRunResult)WriteString(dataAddress, (string)data, len, PLCHelper.GetEncoding(code));
                    }
                    break;
            }
            return op;
        }
        /// <summary>
        /// Used for reads: copies the content, success flag and message, so a failed read can leave
        /// Result as the default content of the HSL result.
        /// </summary>
        protected void SetResult<T>(DALMELIO.Services.Zalnovio.Device.PLC.PLCRunResult r, OperateResult<T> op)
        {
            r.Result = op.Content;
            r.IsSuccess = op.IsSuccess;
            r.ErrorMsg = op.Message;
        }
        /// <summary>
        /// Used for writes, which return no content, so Result keeps whatever the PLCRunResult
        /// already held.
        /// </summary>
        protected void SetResult(DALMELIO.Services.Zalnovio.Device.PLC.PLCRunResult r, OperateResult op)
        {
            r.IsSuccess = op.IsSuccess;
            r.ErrorMsg = op.Message;
        }

        /// <summary>
        /// On success, '\0' characters are trimmed from both ends and the text is cut to at most
        /// len characters: "AB\0\0" with len 4 gives "AB", and "ABCD" with len 2 gives "AB". On
        /// failure SetResult is not called, so the result keeps its constructed state with a null
        /// Result.
        /// </summary>
        protected virtual IPLCRunResult ReadString(string dataAddress, ushort len, Encoding encoding)
        {
            var result = _deviceNet.ReadString(dataAddress, len, encoding);
            DALMELIO.Services.Zalnovio.Device.PLC.PLCRunResult r = new DALMELIO.Services.Zalnovio.Device.PLC.PLCRunResult();
            if (result.IsSuccess)
            {
                SetResult(r, result);
                r.Result = result.Content.Trim('\0');
                if ((r.Result as string).Length > len)
                {
                    r.Result = (r.Result as string).Substring(0, len);
                }
            }
            else
            {
                r.Result = null;
            }
            return r;
        }

        /// <summary>
        /// Passes len and the encoding through to the HSL string write; sizing and padding of the
        /// stored text are left to that call.
        /// </summary>
        protected virtual IPLCRunResult WriteString(string dataAddress, string strValue, ushort len, Encoding encoding)
        {
            DALMELIO.Services.Zalnovio.Device.PLC.PLCRunResult r = new DALMELIO.Services.Zalnovio.Device.PLC.PLCRunResult();
            var result = _deviceNet.Write(dataAddress, strValue, len, encoding);
            SetResult(r, result);
            return r;
        }

        /// <summary>
        /// Concatenates the area prefix returned by GetDataArea with the address unchanged; both
        /// Read and Write and the link probe go through this, so an override changes addressing
        /// everywhere.
        /// </summary>
        protected virtual string GetDataAddress(string area, string address)
        {
            return GetDataArea(area) + address;
        }

        /// <summary>
        /// The logger name combines the concrete class name, model and protocol, so log lines from
        /// several connectors can be told apart.
        /// </summary>
        protected virtual void SetDeviceLogger(IReadWriteNet readWriteNet)
        {
            if (readWriteNet == null)
            {
                return;
            }
            readWriteNet.LogNet = new HslLogger($"{GetType().Name}.{this.Model}.{this.Protocol}");
        }

        /// <summary>
        /// Delegates the mapping from an area name to its address prefix to PLCHelper; derived
        /// classes can override it for PLCs with different prefixes.
        /// </summary>
        protected virtual string GetDataArea(string area)
        {
            return PLCHelper.GetArea(area);
        }

        /// <summary>
        /// Picks the device's ByteTransform, trying TCP, UDP, serial and Modbus types in that order
        /// and using the first match; it returns null when no device object exists, including after
        /// DisConnect.
        /// </summary>
        public virtual IPlcStructDataResolver GetStructDataResolver()
        {
            if (_deviceNet is NetworkDoubleBase tcp_plcnet)
            {
                return new HslStructDataResolver(tcp_plcnet.ByteTransform);
            }
            else if (_deviceNet is NetworkUdpDeviceBase udp_plcnet)
            {
                return new HslStructDataResolver(udp_plcnet.ByteTransform);

            }
            else if (_deviceNet is SerialDeviceBase serial_plcnet)
            {
                return new HslStructDataResolver(serial_plcnet.ByteTransform);
            }
            else if (_deviceNet is IModbus modBus)
            {
                return new HslStructDataResolver(modBus.ByteTransform);
            }
            return null;
        }

        public bool IsStringSeversal { get; set; }

        public PLCModelEnums Model { get; }


        public PLCCommunicationProtocolEnum Protocol { get; }


        public int Slot { get; set; }

        /// <summary>
        /// PLC和PC之间的数据格式
        /// </summary>
        public PLCDataFormatEnum PlcDataFormat { get; set; }
        /// <summary>
        /// PLC连通性检查超时时间，检查超时则断开通讯链路，默认为20s
        /// </summary>
        public int PLCConnectCheckTimeout { get; set; }

        /// <summary>
        /// 检查PLC连通性的间隔时间，默认5s
        /// </summary>
        public int PLCConnectCheckInterval { get; set; }

        /// <summary>
        /// Gives derived classes read access to the current device object; it is null after
        /// DisConnect or DisConnectAfterCheck.
        /// </summary>
        protected HslCommunication.Core.IReadWriteNet Device => _deviceNet;

        protected IReadWriteNet _deviceNet;

        /// <summary>
        /// Runs once, before the first connector is created, so the delay setting is shared by
        /// every connector and fixed for the process.
        /// </summary>
        static PlcConnetorBase()
        {
            FakeComHslSleepInterval = ResourceManager.GetValue("PLC", "FakeComHslSleepInterval", -1);
        }

        /// <summary>
        /// Batch write over several PLCInfo entries always returns an unsuccessful "Not Supported"
        /// result and does nothing.
        /// </summary>
        public IPLCRunResult Write(PLCInfo[] infos, object[] values)
        {
            return new DALMELIO.Services.Zalnovio.Device.PLC.PLCRunResult(false, "Not Supported");
        }

        /// <summary>
        /// Batch read always returns an unsuccessful "Not Supported" result without reading
        /// anything.
        /// </summary>
        public IPLCRunResult Read(PLCInfo[] infos)
        {
            return new DALMELIO.Services.Zalnovio.Device.PLC.PLCRunResult(false, "Not Supported");
        }
    }
}
