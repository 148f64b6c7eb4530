/*
 * Connects to an OPC UA server through an OpcUaClient and offers PLC-style single and batch reads
 * and writes, plus subscriptions, on top of it. Connect must run first. It sets the client's user
 * identity from IdentityMode, connects to ServerUri and reports the client's Connected state.
 * Every Read and Write overload checks that state and returns a failed PLCRunResult instead of
 * calling the client when it is false. Addresses are passed as OPC UA NodeId strings. Client
 * exceptions are caught, logged as errors and returned as failed results rather than rethrown.
 * Subscription notifications are reduced to an id and a plain value and handed to the callback
 * given to the constructor.
 */
using Opc.Ua;
using Opc.Ua.Client;
using System;
using System.Linq;
using System.Threading.Tasks;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Services.Zalnovio.Device;
using DALMELIO.Services.Zalnovio.Device.PLC;


namespace DALMELIO.OPC.Device
{
    /// <summary>
    /// OPC服务器连接
    /// </summary>
    public class OpcConnetor : DeviceConnectorBase, IPlcConnetor
    {
        /// <summary>
        /// 槽号
        /// </summary>
        public int Slot { get; set; }

        /// <summary>
        /// 数据格式
        /// </summary>
        public PLCDataFormatEnum PlcDataFormat { get; set; }

        /// <summary>
        /// 字符串是否反转
        /// </summary>
        public bool IsStringSeversal { get; set; }

        /// <summary>
        /// PLC型号
        /// </summary>
        public PLCModelEnums Model { get; }

        /// <summary>
        /// 通讯协议
        /// </summary>
        public PLCCommunicationProtocolEnum Protocol { get; }

        /// <summary>
        /// 节点服务器路径
        /// </summary>
        public string ServerUri { get; set; } = string.Empty;

        /// <summary>
        /// OPC认证模式
        /// </summary>
        public OpcIdentityModeEnum IdentityMode { get; set; }

        /// <summary>
        /// 用户名
        /// </summary>
        public string UserName { get; set; } = string.Empty;

        /// <summary>
        /// 密码
        /// </summary>
        public string UserPassword { get; set; } = string.Empty;

        /// <summary>
        /// 证书文件路径
        /// </summary>
        public string CertificateFilePath { get; set; } = string.Empty;

        /// <summary>
        /// 证书密码
        /// </summary>
        public string CertificatePassword { get; set; } = string.Empty;

        /// <summary>
        /// 扫描间隔
        /// </summary>
        public int ScanInterval { get; set; } = 50;

        /// <summary>
        /// 是否启用缓存读模式
        /// </summary>
        public bool IsCacheRead { get; set; }

        /// <summary>
        /// Data area kept for the link-check address. The constructor replaces this initial "D"
        /// with "UA" through SetCheckLinkDefaultPlcAddr, so "D" is only seen before construction
        /// finishes.
        /// </summary>
        protected string _defaultDataArea = "D";
        /// <summary>
        /// NodeId string kept for the link check, in the standard "ns=&lt;namespace
        /// index&gt;;s=&lt;string identifier&gt;" form: namespace 4 and string identifier "Addr_0".
        /// </summary>
        protected string _defaultAddr = "ns=4;s=Addr_0";

        /// <summary>
        /// Single client shared by connect, disconnect, reads, writes and subscriptions. It is
        /// created once in the constructor and never replaced, so a disconnect followed by a
        /// connect reuses the same instance.
        /// </summary>
        private OpcUaClient _client;
        /// <summary>
        /// Receives (subscription id, value) for each data-change notification. It may be null, in
        /// which case notifications are dropped.
        /// </summary>
        private readonly Action<string, object> _monitorCallback;

        /// <summary>
        /// OPC连接
        /// </summary>
        /// <param name="model"></param>
        /// <param name="protocol"></param>
        /// <param name="monitorCallback"></param>
        public OpcConnetor(PLCModelEnums model, PLCCommunicationProtocolEnum protocol, Action<string, object> monitorCallback)
        {
            Model = model;
            Protocol = protocol;
            _monitorCallback = monitorCallback;


            // Creating the client here means the _client == null checks in Read and Write never
            // fire for an instance built through this constructor. Connected is the check that
            // matters.
            _client = new OpcUaClient();
            // Overrides the field initializers, so the effective link-check area is "UA" and the
            // address is "ns=4;s=Addr_0".
            SetCheckLinkDefaultPlcAddr("UA", "ns=4;s=Addr_0");
        }

        #region Override Implements IPlcConnetor

        /// <summary>
        /// Virtual so a subclass can pick another link-check node. It only stores the two values
        /// and does no validation.
        /// </summary>
        public virtual void SetCheckLinkDefaultPlcAddr(string dataArea, string addr)
        {
            _defaultAddr = addr;
            _defaultDataArea = dataArea;
        }

        /// <summary>
        /// 连接到设备
        /// </summary>
        /// <returns></returns>
        public override bool Connect()
        {
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.ALL, "OPC", "Connect OPC.");
            }
            try
            {
                // Only Anonymous and UserNamePassword set an identity. Any other IdentityMode
                // value leaves _client.UserIdentity as it was, so a reconnect after switching to
                // such a mode keeps the previous identity.
                switch (IdentityMode)
                {
                    case OpcIdentityModeEnum.Anonymous:
                        _client.UserIdentity = new UserIdentity(new AnonymousIdentityToken());
                        break;
                    case OpcIdentityModeEnum.UserNamePassword:
                        _client.UserIdentity = new UserIdentity(UserName, UserPassword);
                        break;
                }
                // The async connect runs on the thread pool and is then waited on synchronously.
                // Because of this, the await inside ConnectServerAsync does not try to resume on
                // the caller's synchronization context, which could deadlock a UI thread.
                Task.Run(ConnectServerAsync).Wait();
            }
            catch (Exception ex)
            {
                // Wait wraps failures in an AggregateException. Rethrowing the inner exception
                // gives callers the real connect error, for example a socket or certificate
                // failure. When there is no inner exception, the original is rethrown.
                throw ex.InnerException ?? ex;
            }
            // Returns the client's own state rather than true, so a connect that completes without
            // error but leaves the client disconnected still reports false.
            return _client.Connected;
        }

        /// <summary>
        /// 连接服务器
        /// </summary>
        /// <returns></returns>
        private async Task ConnectServerAsync()
        {
            await _client.ConnectServer(ServerUri);
        }

        /// <summary>
        /// 从设备断开
        /// </summary>
        public override void DisConnect()
        {
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.ALL, "OPC", "DisConnect OPC.");
            }
            // Only the client session is closed. Existing subscriptions are not removed from any
            // local bookkeeping here.
            _client.Disconnect();
        }

        #endregion Override Implements IPlcConnetor

        #region Self Methods

        /// <summary>
        /// 发生连接丢失事件
        /// </summary>
        public event EventHandler<EventArgs> ConnectionLostEvent;

        /// <summary>
        /// 引发连接丢失事件
        /// </summary>
        protected virtual void OnConnectionLost()
        {
            ConnectionLostEvent?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// 获取结构体数据解析器
        /// </summary>
        /// <returns></returns>
        public IPlcStructDataResolver GetStructDataResolver()
        {
            return null;
        }

        /// <summary>
        /// 读数据
        /// </summary>
        /// <param name="dataType"></param>
        /// <param name="area"></param>
        /// <param name="address"></param>
        /// <param name="len"></param>
        /// <param name="code"></param>
        /// <returns></returns>
        public IPLCRunResult Read(PLCDataTypeEnum dataType, string area, string address, ushort len, PLCCodeEnum code = PLCCodeEnum.UTF8)
        {
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.ALL, "OPC", "Read OPC address=" + address + " start.");
            }
            if (_client == null || !_client.Connected)
            {
                RunningLog.WriteError(VPModule.ALL, "PLC", "OPC", "0x0070001D", "Read OPC address=" + address + " Failed. Device Not Connected.");
                return new PLCRunResult(false, "Device Not Connected");
            }
            if (dataType == PLCDataTypeEnum.Empty)
            {
                RunningLog.WriteError(VPModule.ALL, "PLC", "OPC", "0x0070001D", "Read OPC address=" + address + " Failed. Not Support Empty Data Type.");
                return new PLCRunResult(false, "Not Support Empty Data Type");
            }
            // len is only checked for being non-zero. The read itself always fetches the node's
            // single value whatever the length.
            if (len == 0)
            {
                RunningLog.WriteError(VPModule.ALL, "PLC", "OPC", "0x0070001D", "Read OPC address=" + address + " Failed. Data Length can not be 0.");
                return new PLCRunResult(false, "Data Length can not be 0");
            }
            if (string.IsNullOrEmpty(address))
            {
                RunningLog.WriteError(VPModule.ALL, "PLC", "OPC", "0x0070001D", "Read OPC address=" + address + " Failed. Address can not be null or empty.");
                return new PLCRunResult(false, "Address can not be null or empty");
            }

            DataValue value = null;
            try
            {
                // The explicit NodeId cast parses the address string, so "ns=4;s=Addr_0" becomes
                // namespace index 4 with string identifier "Addr_0". A malformed string throws and
                // is caught below as a failed read.
                value = _client.ReadNode((NodeId)address);
            }
            catch (Exception ex)
            {
                RunningLog.WriteError(VPModule.ALL, "PLC", "OPC", "0x0070001D", "Read OPC address=" + address + " Failed with exception=" + ex.Message + ". ");
                return new PLCRunResult(false, ex.Message);
            }
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.ALL, "OPC", string.Format("Read OPC address={0}, value={1} done.", address, value.Value));
            }
            // Returns the node's value with the type the server reported. dataType, area and code
            // take no part in shaping the result.
            return new PLCRunResult(value.Value);
        }

        /// <summary>
        /// 写数据
        /// </summary>
        /// <param name="dataType"></param>
        /// <param name="area"></param>
        /// <param name="address"></param>
        /// <param name="len"></param>
        /// <param name="data"></param>
        /// <param name="code"></param>
        /// <returns></returns>
        public IPLCRunResult Write(PLCDataTypeEnum dataType, string area, string address, ushort len, object data, PLCCodeEnum code = PLCCodeEnum.UTF8)
        {
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.ALL, "OPC", string.Format("Write OPC address={0}, data={1} start.", address, data));
            }
            if (_client == null || !_client.Connected)
            {
                RunningLog.WriteError(VPModule.ALL, "PLC", "OPC", "0x0070001E", "Write OPC address=" + address + " Failed. Device Not Connected.");
                return new PLCRunResult(false, "Device Not Connected");
            }
            if (dataType == PLCDataTypeEnum.Empty)
            {
                RunningLog.WriteError(VPModule.ALL, "PLC", "OPC", "0x0070001E", "Write OPC address=" + address + " Failed. Not Support Empty Data Type.");
                return new PLCRunResult(false, "Not Support Empty Data Type");
            }
            // A null payload is rejected before any call to the client. Other values go to the
            // client as they are, without conversion by dataType, len or code.
            if (data == null)
            {
                RunningLog.WriteError(VPModule.ALL, "PLC", "OPC", "0x0070001E", "Write OPC address=" + address + " Failed. Data Length can not be 0.");
                return new PLCRunResult(false, "Data can not be Null");
            }
            if (string.IsNullOrEmpty(address))
            {
                RunningLog.WriteError(VPModule.ALL, "PLC", "OPC", "0x0070001E", "Write OPC address=" + address + " Failed. Address can not be null or empty.");
                return new PLCRunResult(false, "Address can not be null or empty");
            }
            var ok = false;
            try
            {
                // The address is passed as a string, and the client's boolean becomes the result's
                // IsSuccess. A false return is not logged as an error, unlike an exception.
                ok = _client.WriteNode(address, data);
            }
            catch (Exception ex)
            {
                RunningLog.WriteError(VPModule.ALL, "PLC", "OPC", "0x0070001E", "Write OPC address=" + address + " Failed with exception=" + ex.Message + ". ");

                return new PLCRunResult(false, ex.Message);
            }
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.ALL, "OPC", string.Format("Write OPC address={0}, data={1} done.", address, data));
            }
            // Builds the result through the initializer, so only IsSuccess is set and no error
            // message is attached when ok is false.
            return new PLCRunResult { IsSuccess = ok };
        }

        /// <summary>
        /// 批量写数据
        /// </summary>
        /// <param name="infos"></param>
        /// <param name="values"></param>
        /// <returns></returns>
        public IPLCRunResult Write(PLCInfo[] infos, object[] values)
        {
            if (_client == null || !_client.Connected)
            {
                RunningLog.WriteError(VPModule.ALL, "PLC", "OPC", "0x0070001E", string.Format("Write multi OPC address cout=={0} Failed. Device Not Connected.", infos.Length));
                return new PLCRunResult(false, "Device Not Connected");
            }
            // Addresses are taken unvalidated. One bad NodeId makes the client call throw, and the
            // whole batch is reported as failed.
            var nodeIds = infos.Select(x => x.Address).ToArray();
            var ok = false;
            try
            {
                ok = _client.WriteNodes(nodeIds, values);
            }
            catch (Exception ex)
            {
                RunningLog.WriteError(VPModule.ALL, "PLC", "OPC", "0x0070001E", string.Format("Write multi OPC address cout=={0} Failed with exception={1}.", infos.Length, ex.Message));
                return new PLCRunResult(false, ex.Message);
            }
            return new PLCRunResult { IsSuccess = ok };
        }

        /// <summary>
        /// 批量读数据
        /// </summary>
        /// <param name="infos"></param>
        /// <returns></returns>
        public IPLCRunResult Read(PLCInfo[] infos)
        {
            if (_client == null || !_client.Connected)
            {
                RunningLog.WriteError(VPModule.ALL, "PLC", "OPC", "0x0070001E", string.Format("Read multi OPC address cout=={0} Failed. Device Not Connected.", infos.Length));
                return new PLCRunResult(false, "Device Not Connected");
            }
            var nodeIds = infos.Select(x => x.Address).ToArray();
            var ok = false;
            try
            {
                var values = _client.ReadNodes(nodeIds);
                ok = true;
                // Success is set only once ReadNodes returns. Each DataValue is unwrapped to its
                // Value, so per-node status codes are not passed on to the caller.
                return new PLCRunResult { IsSuccess = ok, Result = values.Select(x => x.Value).ToArray() };
            }
            catch (Exception ex)
            {
                RunningLog.WriteError(VPModule.ALL, "PLC", "OPC", "0x0070001E", string.Format("Read multi OPC address cout=={0} Failed with exception={1}.", infos.Length, ex.Message));
                return new PLCRunResult(false, ex.Message);
            }
        }

        /// <summary>
        /// 增加数据订阅
        /// </summary>
        /// <param name="dataInfo"></param>
        internal void AddSubscription(IOpcDataInfo dataInfo)
        {
            // Registers a monitored item keyed by dataInfo.ID. That same ID comes back as the
            // first argument of OnMonitorCallback, which lets the receiver match the notification
            // to its data info.
            _client.AddSubscription(dataInfo.ID, dataInfo.Address, OnMonitorCallback);
        }

        /// <summary>
        /// Handles the client's notification. Only MonitoredItemNotification payloads carry a data
        /// value; other notification kinds are ignored.
        /// </summary>
        private void OnMonitorCallback(string id, MonitoredItem item, MonitoredItemNotificationEventArgs args)
        {
            if (args.NotificationValue is MonitoredItemNotification notification)
            {
                // notification.Value is the DataValue, and its Value is the raw payload forwarded
                // with the subscription id.
                _monitorCallback?.Invoke(id, notification.Value.Value);
            }
        }

        /// <summary>
        /// 移除订阅
        /// </summary>
        /// <param name="dataInfo"></param>
        internal void RemoveSubscription(IOpcDataInfo dataInfo)
        {
            // Removal is keyed by the same ID used in AddSubscription, so an info whose ID changed
            // in between cannot be removed through it.
            _client.RemoveSubscription(dataInfo.ID);
        }

        #endregion Self Methods
    }
}
