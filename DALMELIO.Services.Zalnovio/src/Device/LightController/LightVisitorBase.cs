/*
 * Base visitor for light controllers: it answers light parameters itself and passes the rest to
 * the base visitor, builds a connector from a subclass factory using either the serial or the TCP
 * fields, and sends commands through it under a lock. Connection loss is handled by two paths,
 * chosen by which event the connector raises: one starts a reconnect thread, the other reconnects
 * on the calling thread and reports the lamp closed and reopened around it. _connectionState,
 * _lightConnector, _isReconnecting and _isManualStop are shared by all of these paths. Writing
 * LightStart false sets the manual-stop flag that ends any reconnect loop.
 */
using System;
using System.Threading;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
using DALMELIO.Core.Threads;
using DALMELIO.Infrastructure;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Device.Visitors;
using DALMELIO.Models.Base.Specific.Log;

namespace DALMELIO.Services.Zalnovio.Device.LightController
{
    public abstract class LightVisitorBase : CommunicationDeviceVisitor
    {
        #region 对象、变量

        /// <summary>
        /// 光源类型
        /// </summary>
        protected LightModelEnum _model;

        /// <summary>
        /// 光源通信协议
        /// </summary>
        protected LightCommunicationProtocolEnum _communicationProtocol;

        /// <summary>
        /// 光源连接对象
        /// </summary>
        protected ILightConnector _lightConnector;

        #endregion

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="device">设备对象</param>
        protected LightVisitorBase(DeviceBase device)
        {
            // The runtime type name becomes the source name in error logs, so each subclass logs
            // under its own name.
            Name = GetType().Name;
            _curDevice = device;
            _ping = new System.Net.NetworkInformation.Ping();
        }
        /// <summary>
        /// 创建光源连接对象
        /// </summary>
        /// <returns>光源连接对象</returns>
        protected abstract ILightConnector CreateLightConnetor();

        #region 公共

        private string Name { get; }
        /// <summary>
        /// 子类重写 获取参数的范围
        /// </summary>
        /// <param name="paramName">参数</param>
        /// <param name="parameterRange">范围</param>
        /// <returns>获取参数范围结果</returns>

        protected override ParamResultEnum OnGetParamRange(DeviceParameterEnum paramName, out ParameterRange parameterRange)
        {
            ParamResultEnum result = ParamResultEnum.Success;
            bool passOn = false;
            parameterRange = null;
            // The four light-specific parameters have no range and report InvalidDeviceParamName;
            // everything else is answered by the base visitor.
            switch (paramName)
            {
                case DeviceParameterEnum.LightStart:
                case DeviceParameterEnum.LightModel:
                case DeviceParameterEnum.LightCommunicationProtocol:
                case DeviceParameterEnum.LightSync:
                    result = ParamResultEnum.InvalidDeviceParamName;
                    break;
                default:
                    passOn = true;
                    break;
            }
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.DEVICE, "LightVistorBase", $"Get parameter {paramName} range passOn={passOn}.");
            }
            if (passOn)
            {
                return base.OnGetParamRange(paramName, out parameterRange);
            }
            return result;
        }

        /// <summary>
        /// 子类重写 获取参数的值
        /// </summary>
        /// <param name="paramName">参数</param>
        /// <param name="param">paramName的参数</param>
        /// <param name="paramValue">值</param>
        /// <returns>获取参数结果</returns>
        protected override ParamResultEnum OnGetParamValue(DeviceParameterEnum paramName, object param, out object paramValue)
        {
            ParamResultEnum result = ParamResultEnum.Success;
            paramValue = null;
            bool passOn = false;
            switch (paramName)
            {
                case DeviceParameterEnum.LightStart:
                    // Reading LightStart reports whether the connection is up, not the last value
                    // written.
                    paramValue = IsConnected;
                    break;
                case DeviceParameterEnum.LightModel:
                    paramValue = _model;
                    break;
                case DeviceParameterEnum.LightCommunicationProtocol:
                    paramValue = _communicationProtocol;
                    break;
                case DeviceParameterEnum.ConnectionState:
                    // A connected device returns Success with a null value, so only the result
                    // code carries the state.
                    if (!IsConnected)
                    {
                        result = ParamResultEnum.DeviceIsNotOpen;
                    }
                    break;
                case DeviceParameterEnum.LastErrorMessgae:
                    paramValue = _lastErrorMsg;
                    break;
                case DeviceParameterEnum.Cmd:
                    // Commands can only be sent, so reading Cmd fails with CanNotRead.
                    result = ParamResultEnum.CanNotRead;
                    break;
                // ReConnectInterval and ReConnecTimes carry the reconnect interval
                // in milliseconds and the retry count.
                case DeviceParameterEnum.ReConnectInterval:
                    paramValue = _reconnectInterval;
                    break;
                case DeviceParameterEnum.ReConnecTimes:
                    paramValue = _reconnectTimes;
                    break;
                default:
                    passOn = true;
                    break;
            }
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.DEVICE, "LightVistorBase", $"Get parameter {paramName} passOn={passOn}.");
            }
            if (passOn)
            {
                return base.OnGetParamValue(paramName, param, out paramValue);
            }
            return result;
        }

        /// <summary>
        /// 子类重写 设置参数的值
        /// </summary>
        /// <param name="paramName">参数</param>
        /// <param name="param">paramName的参数</param>
        /// <param name="paramValue">值</param>
        /// <returns>设置参数结果</returns>
        protected override ParamResultEnum OnSetParamValue(DeviceParameterEnum paramName, object param, object paramValue)
        {
            bool passOn = false;
            ParamResultEnum result = ParamResultEnum.Success;
            bool skipError;
            switch (paramName)
            {
                case DeviceParameterEnum.LightStart:
                    // paramValue must be a bool: true starts a connection, false stops it.
                    if ((bool)paramValue)
                    {
                        // Clearing the manual-stop flag lets a later connection loss start
                        // reconnecting again.
                        _isManualStop = false;
                        InnerStart();
                        if (!IsConnected)
                        {
                            // Fail means InnerStart ended without a connection; the reason is in
                            // the log and, after an exception, in _lastErrorMsg.
                            result = ParamResultEnum.Fail;
                        }
                    }
                    else
                    {
                        //关闭机制
                        _isReconnecting = false;
                        // Both flags are set before InnerStop, so a reconnect loop running on
                        // another thread leaves at its next check and a later lost-connection
                        // event does not start a new one.
                        _isManualStop = true;
                        InnerStop();
                    }
                    break;
                case DeviceParameterEnum.LightModel:           //设置光源类型
                    // While connected the new model is dropped, and the check after the switch
                    // turns the Success result into WrongDeviceOperateMode.
                    if (!IsConnected)
                    {
                        _model = (LightModelEnum)paramValue;
                    }
                    break;
                case DeviceParameterEnum.LightCommunicationProtocol:     //通信协议
                    if (!IsConnected)
                    {
                        _communicationProtocol = (LightCommunicationProtocolEnum)paramValue;
                    }
                    break;
                case DeviceParameterEnum.Cmd:                  //光源指令
                    if (IsConnected)
                    {
                        ILightRunResult lightResult = null;
                        // Two forms are accepted: a full LightCommandInfo, or a bare
                        // LightCommandEnum that is wrapped with param as its value.
                        LightCommandInfo info = paramValue as LightCommandInfo;
                        if (info != null)
                        {
                            lightResult = SendCmd(info);
                        }
                        else if (paramValue is LightCommandEnum)
                        {
                            var cmd = (LightCommandEnum)paramValue;
                            lightResult = SendCmd(new LightCommandInfo(cmd, param));
                        }
                        _lastErrorMsg = string.Empty;
                        // SendCmd always returns a result object, so null here means paramValue
                        // was neither accepted type.
                        if (lightResult != null)
                        {
                            if (!lightResult.IsSuccess)
                            {
                                _lastErrorMsg = lightResult.ErrorMsg;
                                result = ParamResultEnum.Fail;
                            }
                        }
                        else
                        {
                            _lastErrorMsg = $"paramValue=({paramValue}) must be LightCommandInfo or LightCommandEnum";
                            result = ParamResultEnum.InvalidParamValue;
                        }
                    }
                    else
                    {
                        result = ParamResultEnum.DeviceIsNotOpen;
                    }
                    break;
                case DeviceParameterEnum.LightChannelSetIntensity:   //打开光源
                    if (IsConnected)
                    {
                        // paramValue selects the channel and param carries the intensity written
                        // to it.
                        LightCommandInfo info = new LightCommandInfo()
                        {
                            ChannelIndex = (LightChannelIndexEnum)paramValue,
                            Value = param,
                            Cmd = LightCommandEnum.SetChannelIntensity,
                        };
                        var lightResult = SendCmd(info);
                        _lastErrorMsg = string.Empty;
                        if (!lightResult.IsSuccess)
                        {
                            _lastErrorMsg = lightResult.ErrorMsg;
                            result = ParamResultEnum.Fail;
                        }
                    }
                    else
                    {
                        // A closed device reports WrongDeviceOperateMode for intensity writes,
                        // while Cmd reports DeviceIsNotOpen in the same state.
                        result = ParamResultEnum.WrongDeviceOperateMode;
                    }
                    break;
                case DeviceParameterEnum.LightChannelMultiSetIntensity:   //打开光源
                    if (IsConnected)
                    {
                        // These casts throw InvalidCastException for other types; the
                        // multi-channel command is sent through the same SendCmd as single
                        // commands.
                        LightChannelIndexEnum[] values = (LightChannelIndexEnum[])paramValue;
                        byte[] input = (byte[])param;
                        MultiLightCommandInfo info = new MultiLightCommandInfo()
                        {
                            ChannelIndexs = values,
                            Value = input,
                            Cmd = LightCommandEnum.SetChannelIntensity,
                        };
                        var lightResult = SendCmd(info);
                        _lastErrorMsg = string.Empty;
                        if (!lightResult.IsSuccess)
                        {
                            _lastErrorMsg = lightResult.ErrorMsg;
                            result = ParamResultEnum.Fail;
                        }
                    }
                    else
                    {
                        result = ParamResultEnum.WrongDeviceOperateMode;
                    }
                    break;
                case DeviceParameterEnum.ReConnectInterval:
                    // Applied whether or not the device is connected; the threaded reconnect
                    // copies this value when it starts, so a change reaches it only on the next
                    // reconnect.
                    _reconnectInterval = (int)paramValue;
                    break;
                case DeviceParameterEnum.ReConnecTimes:
                    // The retry count decides whether a reconnect starts at all and bounds the
                    // threaded loop; the synchronous loop stops after five attempts whatever this
                    // value is.
                    _reconnectTimes = (int)paramValue;
                    break;
                default:
                    passOn = true;
                    break;
            }
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.DEVICE, "LightVistorBase", $"Set parameter {paramName} passOn={passOn}.");
            }
            if (passOn)
            {
                return base.OnSetParamValue(paramName, param, paramValue);
            }
            // After a successful setting change, a connected device reports WrongDeviceOperateMode
            // for every parameter except the connect switch, commands and intensity writes, even
            // though the value was applied.
            skipError = paramName == DeviceParameterEnum.LightStart
                || paramName == DeviceParameterEnum.Cmd 
                || paramName == DeviceParameterEnum.LightChannelSetIntensity
                || paramName == DeviceParameterEnum.LightChannelMultiSetIntensity;
            if (result == ParamResultEnum.Success && IsConnected && skipError == false)
            {
                result = ParamResultEnum.WrongDeviceOperateMode;
            }
            return result;
        }


        /// <summary>
        /// 创建一个光源连接对象
        /// </summary>
        /// <returns>光源连接对象</returns>
        protected ILightConnector CreateConnetor()
        {
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.DEVICE, "LightVistorBase", "Create connetor.");
            }

            ILightConnector connector = null;

            // The subclass factory decides the connector type; a null result is returned
            // unchanged, and InnerStart treats it as disconnected.
            connector = CreateLightConnetor();

            if (connector != null)
            {
                // Only one address set is copied: serial protocols get port name, baud rate, data
                // bits, stop bits and parity, and all others get IP and port.
                if (LightHelper.IsSerialPortProtocol(_communicationProtocol))
                {
                    connector.PortName = _portName;
                    connector.BaudRate = _baudRate;
                    connector.DataBits = _dataBits;
                    connector.StopBits = _stopBits;
                    connector.Parity = _parity;
                }
                else
                {
                    connector.Ip = _tcpip;
                    connector.Port = _tcpPort;
                }
            }
            return connector;
        }

        #endregion

        #region 启动操作

        /// <summary>
        /// 启动内部操作
        /// </summary>
        private void InnerStart()
        {
            // Returns early when already connected, so repeated starts do not replace a live
            // connector.
            if (IsConnected)
            {
                return;
            }
            // Any previous connector is disconnected first, and it stays in _lightConnector until
            // a new connect succeeds.
            _lightConnector?.DisConnect();
            // Normal marks an attempt in progress; if Connect returns false, the state stays
            // Normal rather than Disconnected.
            _connectionState = ConnectionStateEnum.Normal;
            try
            {
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.DEVICE, "LightVistorBase", "InnerStart connetor.");
                }
                var connector = CreateConnetor();
                if (connector != null)
                {
                    if (connector.Connect())
                    {
                        _connectionState = ConnectionStateEnum.Connected;
                        _lightConnector = connector;

                        // Removing each handler before adding it keeps exactly one subscription
                        // even when the same connector is connected again.
                        connector.ConnectionLostEvent -= OnConnectionLost;
                        connector.ConnectionLostEvent += OnConnectionLost;
                        connector.ConnectionLostEventSync -= OnConnectionLostSync;
                        connector.ConnectionLostEventSync += OnConnectionLostSync;
                    }
                }
                else
                {
                    _connectionState = ConnectionStateEnum.Disconnected;
                }

            }
            catch (Exception ex)
            {
                // Errors from creating or connecting go to _lastErrorMsg and the log and are not
                // rethrown, so callers check the connection state instead.
                _lastErrorMsg = ex.Message;
                string msg = $"Light Connet Failed Model={_model} Protocol={_communicationProtocol} .Ex {ex}";
                RunningLog.WriteError(VPModule.DEVICE, "Light", Name, "0x00700029", msg);
                _connectionState = ConnectionStateEnum.Disconnected;
            }
        }

        /// <summary>
        /// 已经关闭
        /// </summary>
        private void InnerStop()
        {
            // Stopping an already disconnected visitor does nothing.
            if (_connectionState == ConnectionStateEnum.Disconnected)
            {
                return;
            }
            // Handlers are removed before DisConnect, so a lost-connection event raised while
            // closing does not start a reconnect.
            _lightConnector.ConnectionLostEvent -= OnConnectionLost;
            _lightConnector.ConnectionLostEventSync -= OnConnectionLostSync;
            _connectionState = ConnectionStateEnum.Closing;
            _lightConnector?.DisConnect();
            _connectionState = ConnectionStateEnum.Disconnected;
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.DEVICE, "LightVistorBase", "InnerStop connetor.");
            }
        }

        /// <summary>
        /// 发送
        /// </summary>
        /// <param name="cmdInfo">发送的命名</param>
        /// <returns>结果</returns>
        protected ILightRunResult SendCmd(LightCommandInfo cmdInfo)
        {
            string errorMsg = string.Empty;
            bool result = true;

            bool needReconnection = false;

            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.DEVICE, "LightVistorBase", "SendCmd cmdInfo=" + cmdInfo.ToString() + ".");
            }
            // The lock makes concurrent callers send, and possibly reconnect, one at a time
            // against a single connector.
            lock (_locker)
            {
                ILightRunResult lightResult = null;
                try
                {
                    // With no connector the call yields null, which later counts as a failure with
                    // an empty message.
                    lightResult = _lightConnector?.SendCmd(cmdInfo);
                }
                catch (Exception ex)
                {
                    errorMsg = $"[Light][{_model} {_communicationProtocol}] SendCmd:'{cmdInfo}' Failed.Ex:{ex}";
                    RunningLog.WriteError(VPModule.DEVICE, "Light", Name, "0x0070001E", errorMsg);
                    // Only an exception triggers the one-shot reconnect; a command that returns
                    // IsSuccess false is reported without reconnecting.
                    needReconnection = true;
                }
                //尝试重新连接并发送命令
                if (needReconnection)
                {
                    try
                    {
                        _lightConnector?.DisConnect();
                    }
                    catch (Exception ex)
                    {
                        RunningLog.WriteError(VPModule.DEVICE, "Light", Name, "0x0070001E", $"[{_model} {_communicationProtocol}] SendCmd:'{cmdInfo}' DisConnect Failed.Ex:{ex}");
                    }
                    try
                    {
                        var connector = CreateConnetor();
                        // The new connector replaces the old one even if Connect fails, and
                        // handlers are attached only after a successful connect.
                        _lightConnector = connector;
                        if (connector.Connect())
                        {
                            connector.ConnectionLostEvent -= OnConnectionLost;
                            connector.ConnectionLostEvent += OnConnectionLost;
                            connector.ConnectionLostEventSync -= OnConnectionLostSync;
                            connector.ConnectionLostEventSync += OnConnectionLostSync;
                        }
                    }
                    catch (Exception ex)
                    {
                        RunningLog.WriteError(VPModule.DEVICE, "Light", Name, "0x0070001E", $"[{_model} {_communicationProtocol}] SendCmd:'{cmdInfo}' DisConnect Failed.Ex:{ex}");
                    }
                    try
                    {
                        // Exactly one retry is made; if it throws, the result is a failure
                        // carrying the first exception's message, and the retry's error is only
                        // logged.
                        lightResult = _lightConnector?.SendCmd(cmdInfo);
                        needReconnection = false;
                    }
                    catch (Exception ex)
                    {
                        needReconnection = true;
                        RunningLog.WriteError(VPModule.DEVICE, "Light", Name, "0x0070001E", $"[{_model} {_communicationProtocol}] SendCmd:'{cmdInfo}' DisConnect Failed.Ex:{ex}");
                    }
                }

                // Example: the first send throws, the reconnect works and the retry returns
                // IsSuccess true, so the result is true but errorMsg still holds the first
                // exception text.
                result = !needReconnection;
                if (needReconnection == false)
                {
                    result = lightResult != null && lightResult.IsSuccess;
                    if (!result)
                    {
                        // A failed result uses the connector's message when it has one, otherwise
                        // the earlier exception text or an empty string.
                        errorMsg = lightResult?.ErrorMsg ?? errorMsg;
                    }
                }
            }
            return new LightRunResult(result, errorMsg);
        }


        /// <summary>
        /// 添加通知消息
        /// </summary>
        /// <param name="errorMsg">错误信息</param>
        /// <param name="msgType">消息类型</param>
        protected void PopBubbleMsg(string errorMsg, MessageType msgType)
        {
            // Posts a notice to the messenger service under the translated Light title.
            var messengerService = ServiceManager.Instance.GetService<IMessengerService>();
            messengerService.AddMessage(TranslateHelper.Translate("Light", true), errorMsg, msgType, SenderType.Uvw);
        }
        #endregion

        #region 指标重连

        private object _locker = new object();
        private DeviceBase _curDevice;
        /// <summary>
        /// Set while a reconnect is pending or running; cleared when a loop ends or when LightStart
        /// false is written.
        /// </summary>
        private bool _isReconnecting = false;
        /// <summary>
        /// Set by LightStart false and cleared by LightStart true; while it is set, no reconnect
        /// starts and running loops exit.
        /// </summary>
        private bool _isManualStop = false; //手动关闭标记
        public System.Net.NetworkInformation.Ping _ping;
        /// <summary>
        /// Zero or less disables reconnecting in both lost-connection paths.
        /// </summary>
        protected int _reconnectTimes = 5;
        protected int _reconnectInterval = 5000;
        /// <summary>
        /// 连接丢失事件
        /// </summary>
        /// <param name="sender">发送者</param>
        /// <param name="e">参数</param>
        private void OnConnectionLost(object sender, EventArgs e)
        {

            // In this path the reconnect runs on a separate thread, so the code raising the event
            // is not blocked.
            RunningLog.WriteInfo(VPModule.DEVICE, "Light", $"Light connection lost Model={_model}");
            StartReconnectThread();
        }
        /// <summary>
        /// 启动线程重新链接
        /// </summary>
        private void StartReconnectThread()
        {
            // This first check avoids stopping and reporting again while a loop already runs or
            // after a manual stop.
            if (_isReconnecting || _isManualStop) { return; } //已经处于重连状态/手动关闭市，不进入重新连接逻辑

            RunningLog.WriteInfo(VPModule.DEVICE, "Light", $"Light Lost Connect");

            try
            {
                // InnerStop unhooks the handlers and marks the state Disconnected, and the
                // reconnect loop runs only while the state is not Connected.
                this.InnerStop();
            }
            catch (Exception ex)
            {
                RunningLog.WriteError(VPModule.DEVICE, "Light", Name, $"StartReconnectThread InnerStop Error.Ex:{ex}");
            }

            var state = TranslateHelper.Translate("Device.LostConnect");
            OnStateChanged(state, DeviceStateEnum.Disconected);
            _curDevice.UpdateStatus(DeviceStatus.Error);    //连接丢失，设备设置为错误状态

            if (_isReconnecting || _isManualStop) { return; } //已经处于重连状态/手动关闭市，不进入重新连接逻辑

            if (_reconnectTimes > 0) //重连次数等于0则不重连

            {
                PopBubbleMsg($"{TranslateHelper.Translate("Light")} {_model}  {TranslateHelper.Translate("Device.LostConnect")}  {TranslateHelper.Translate("Device.StartReConnect")} ", MessageType.Warn);
                // The flag is raised before the thread is created, so a second lost event in the
                // meantime returns at the first check.
                _isReconnecting = true;
                var thread = ThreadManager.Create("ELLEVEL_LightReconnect", StartReConnectTcp);
                RunningLog.WriteError(VPModule.DEVICE, "Light", Name, $"Reconnect Thread Created,ThreadId={thread.ManagedThreadId}");
            }
        }
        /// <summary>
        /// 重连
        /// </summary>
        /// <param name="arg">参数</param>
        /// <returns>0正常</returns>
        private uint StartReConnectTcp(object arg)
        {
            // Count and interval are copied once, so values written during the loop apply only to
            // the next reconnect.
            int reConnecTimes = _reconnectTimes;
            int reConnectInterval = _reconnectInterval;

            int reConnectCount = 0;
            var msgFormat = TranslateHelper.Translate("Device.ReConnecting");
            while (_connectionState != ConnectionStateEnum.Connected)
            {
                // A manual stop or a cleared flag ends the loop before the next attempt.
                if (!_isReconnecting || _isManualStop) { break; } //跳出手动中断
                try
                {
                    this.InnerStart();
                }
                catch (Exception ex)
                {
                    RunningLog.WriteError(VPModule.DEVICE, "Light", Name, $"Reconnect Light Failed.Ex:{ex}");
                }

                if (_connectionState == ConnectionStateEnum.Connected)
                    break;

                reConnectCount++;
                var msg = string.Format(msgFormat, reConnectCount);
                RunningLog.WriteError(VPModule.DEVICE, "Light", Name, "Reconnect Msg=" + msg);
                OnStateChanged(msg, DeviceStateEnum.Connecting);

                // Example: with 5 attempts and 5000 ms, five failed tries are separated by four
                // 5-second sleeps, and the last failure breaks without sleeping.
                if (reConnectCount >= reConnecTimes)
                    break;

                Thread.Sleep(reConnectInterval);
            }
            // The flag is cleared on every exit so a later loss can start a new loop.
            _isReconnecting = false;
            // This branch also runs when a manual stop ended the loop, reporting failure with the
            // attempts made so far.
            if (_connectionState != ConnectionStateEnum.Connected)
            {
                var msg = TranslateHelper.Translate("Device.ReconnetcFailed");
                msg = string.Format(msg, reConnectCount);
                RunningLog.WriteError(VPModule.DEVICE, "Light", Name, "Reconnect Failed. Msg=" + msg);
                PopBubbleMsg($"{TranslateHelper.Translate("Light")} {_model} {msg}.", MessageType.Error);
                OnStateChanged(msg, DeviceStateEnum.Disconected);
                _curDevice.UpdateStatus(DeviceStatus.Error);    //重连失败，将设备状态设置为异常
            }
            else
            {
                var msg = TranslateHelper.Translate("Device.ReconnetcSuccess");
                RunningLog.WriteError(VPModule.DEVICE, "Light", Name, "Reconnect Success. Msg=" + msg);
                PopBubbleMsg($"{TranslateHelper.Translate("Light")} {_model} {msg}.", MessageType.Success);
                OnStateChanged(msg, DeviceStateEnum.Connected);
                _curDevice.UpdateStatus(DeviceStatus.Opened);    //重连成功，将设备状态设置为可用
            }
            return 0;
        }
        #endregion


        #region 同步添加
        /// <summary>
        /// 连接丢失事件
        /// </summary>
        /// <param name="sender">发送者</param>
        /// <param name="e">参数</param>
        private void OnConnectionLostSync(object sender, EventArgs e)
        {

            // In this path the reconnect runs on the thread that raised the event and blocks it
            // until the loop ends.
            RunningLog.WriteInfo(VPModule.DEVICE, "Light", $"Light connection lost Model={_model}");

            try
            {
                // Unlike the threaded path, the stop and the status reports happen before the
                // reconnecting and manual-stop flags are checked.
                this.InnerStop();
            }
            catch (Exception ex)
            {
                RunningLog.WriteError(VPModule.DEVICE, "Light", Name, $"StartReconnectThread InnerStop Error.Ex:{ex}");
            }

            var state = TranslateHelper.Translate("Device.LostConnect");
            OnStateChanged(state, DeviceStateEnum.Disconected);
            _curDevice.UpdateStatus(DeviceStatus.Error);    //连接丢失，设备设置为错误状态

            if (_isReconnecting || _isManualStop) { return; } //已经处于重连状态/手动关闭市，不进入重新连接逻辑

            if (_reconnectTimes > 0) //重连次数等于0则不重连
            {
                _isReconnecting = true;
                // The lamp is reported closed through the settings before the loop; the success
                // branch reports it opened again.
                LightControllerBase.LampHelper.Closed(_curDevice.Setting as LightSettingBase);  //对光源做一次关闭
                StartReConnectTcpSync(null);
            }
        }

        /// <summary>
        /// 重连
        /// </summary>
        /// <param name="arg">参数</param>
        /// <returns>0正常</returns>
        private uint StartReConnectTcpSync(object arg)
        {
            int reConnectCount = 0;
            var msgFormat = TranslateHelper.Translate("Device.ReConnecting");
            while (_connectionState != ConnectionStateEnum.Connected)
            {
                if (!_isReconnecting || _isManualStop) { break; } //跳出手动中断
                try
                {
                    this.InnerStart();
                }
                catch (Exception ex)
                {
                    RunningLog.WriteError(VPModule.DEVICE, "Light", Name, $"Reconnect Light Failed.Ex:{ex}");
                }

                if (_connectionState == ConnectionStateEnum.Connected)
                    break;

                reConnectCount++;
                var msg = string.Format(msgFormat, reConnectCount);
                RunningLog.WriteError(VPModule.DEVICE, "Light", Name, "Reconnect Msg=" + msg);
                OnStateChanged(msg, DeviceStateEnum.Connecting);

                // The attempt limit here is fixed at five; _reconnectTimes only decides whether
                // this loop starts.
                if (reConnectCount >= 5)
                    break;

                // The interval is read on each pass, so a value written during the loop applies to
                // the next sleep.
                Thread.Sleep(_reconnectInterval);
            }
            _isReconnecting = false;
            if (_connectionState != ConnectionStateEnum.Connected)
            {
                var msg = TranslateHelper.Translate("Device.ReconnetcFailed");
                msg = string.Format(msg, reConnectCount);
                RunningLog.WriteError(VPModule.DEVICE, "Light", Name, "Reconnect Failed. Msg=" + msg);
                PopBubbleMsg($"{TranslateHelper.Translate("Light")} {_model} {msg}.", MessageType.Error);
                OnStateChanged(msg, DeviceStateEnum.Disconected);
                _curDevice.UpdateStatus(DeviceStatus.Error);    //重连失败，将设备状态设置为异常
            }
            else
            {
                var msg = TranslateHelper.Translate("Device.ReconnetcSuccess");
                RunningLog.WriteError(VPModule.DEVICE, "Light", Name, "Reconnect Success. Msg=" + msg);
                PopBubbleMsg($"{TranslateHelper.Translate("Light")} {_model} {msg}.", MessageType.Success);
                OnStateChanged(msg, DeviceStateEnum.Connected);
                _curDevice.UpdateStatus(DeviceStatus.Opened);    //重连成功，将设备状态设置为可用

                // Opened is called only on success, pairing with the Closed call made before the
                // loop.
                LightControllerBase.LampHelper.Opened(_curDevice.Setting as LightSettingBase);
            }
            return 0;
        }
        #endregion
    }
}
