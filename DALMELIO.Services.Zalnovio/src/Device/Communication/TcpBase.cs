/*
 * Exposes a TCP communication device that checks the connection state on each read or write and
 * hands the work to a visitor through parameter requests keyed by DeviceParameterEnum.
 * Initialization pushes the TcpInputSetttings held in Setting to the visitor and then asks it to
 * start. Uninitialization asks it to stop. Every write overload wraps its payload in a
 * WriteDataInfo, routes it through InnerWriteData, and then raises a data-sent event with the
 * outcome. The internal Raise methods are entry points for reporting incoming data as arrival or
 * received events.
 */
using DALMELIO.Core.Enums;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Device.Visitors;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Services.Zalnovio.Device.DeviceEntities;

namespace DALMELIO.Services.Zalnovio.Device.Communication
{
    public class TcpBase : CommunicationBase, ITcp
    {
        public TcpBase(string name) : base(name)
        {

        }

        /// <summary>
        /// Reads InnerSettings, so Setting must hold a TcpInputSetttings, as CreateSetting
        /// supplies; with any other setting type the as-cast yields null and reading this property
        /// throws.
        /// </summary>
        public new bool IsServer => !InnerSettings.IsClient;

        /// <summary>
        /// 输入参数
        /// </summary>
        public TcpInputSetttings InnerSettings => Setting as TcpInputSetttings;

        #region Override

        public override DeviceTypeEnum DeviceType => DeviceTypeEnum.CommunicationTcp;

        /// <summary>
        /// 清除缓存
        /// </summary>
        public override void ClearCache(int port = 0)
        {
            // Forwards the port as the ClearCache parameter; the boolean result of the visitor
            // call is not used here.
            this.TrySetParamValueToVisitor(DeviceParameterEnum.ClearCache, port, "CleanCache");
        }

        /// <summary>
        /// 按字节读取只由数据流方式（TcpStream）支持
        /// </summary>
        public override IDeviceRunResult ReadData(int timeOut, int port, out byte[] datas)
        {
            // Always fails and hands back a null array, whatever the arguments.
            datas = null;
            return new DeviceRunResultBase(false, "Not Supported");
        }

        /// <summary>
        /// 从设备读数据 字符串
        /// </summary>
        /// <param name="timeOut"></param>
        /// <param name="port">端口</param>
        /// <param name="datas"></param>
        /// <returns></returns>
        public override IDeviceRunResult ReadData(int timeOut, int port, out string datas)
        {
            datas = null;
            // When not opened, this either fails at once or, if _tryConneteDevice is set, calls
            // EnsureDeviceConnected; Status is tested again below because that attempt may still
            // leave the device unopened.
            if (Status != DeviceStatus.Opened)
            {
                if (!_tryConneteDevice)
                {
                    return new DeviceRunResultBase(false, TranslateHelper.Translate("Device.NotConnected"));
                }
                else
                {
                    this.EnsureDeviceConnected();
                }
            }

            if (RunningLog.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.None, nameof(TcpBase), $"ReadData done {nameof(Status)}={Status}.");
            }
            if (Status == DeviceStatus.Opened)
            {
                // Success needs both a true visitor result and a non-empty string, so a read that
                // yields "" counts as failure. The Data.NotAvailable text is passed along in both
                // cases.
                return new DeviceRunResultBase(this.TryGetParamValueFromVisitor(DeviceParameterEnum.ReadData, new int[] { timeOut, port }, out datas, "ReadData") && !string.IsNullOrEmpty(datas), TranslateHelper.Translate("Data.NotAvailable"));
            }
            else
            {
                return new DeviceRunResultBase(false, TranslateHelper.Translate("Device.NotConnected"));
            }
        }






        /// <summary>
        /// 写数据到设备
        /// </summary>
        /// <param name="datas"></param>
        /// <returns></returns>
        public override IDeviceRunResult WriteData(string datas, int port)
        {

            // C# prefers the overload that needs no default parameter values, so WriteData("abc",
            // 5) binds here and sends to port 5 rather than treating 5 as a timeout.
            IDeviceRunResult r = this.InnerWriteData(new WriteDataInfo(datas, port));
            // Raised whether or not the write succeeded; IsSuccess tells handlers which.
            RaiseDataSended(new DataSendedEventArgs(datas, r.IsSuccess));

            if (RunningLog.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.None, nameof(TcpBase), $"WriteData done r={r}.");
            }

            return r;
        }

        /// <summary>
        /// 写数据到设备
        /// </summary>
        /// <param name="datas"></param>
        /// <returns></returns>
        public override IDeviceRunResult WriteData(byte[] datas, int port = 0)
        {
            IDeviceRunResult r = this.InnerWriteData(new WriteDataInfo(datas, port));
            // Payloads over 32 bytes are reported by a summary instead of their bytes: 40 bytes
            // give "Send data stream, length=40", while 32 bytes are passed as the array itself.
            // datas must not be null, since Length is read here.
            if (datas.Length > 32)
            {
                RaiseDataSended(new DataSendedEventArgs(string.Format("Send data stream, length={0}", datas.Length), r.IsSuccess));
            }
            else
            {
                RaiseDataSended(new DataSendedEventArgs(datas, r.IsSuccess));
            }

            if (RunningLog.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.None, nameof(TcpBase), $"WriteData done r={r}.");
            }

            return r;
        }

        /// <summary>
        /// 创建TCP参数输入类
        /// </summary>
        /// <returns></returns>
        protected override IDeviceInputSetting CreateSetting()
        {
            // Supplies the settings type that InnerSettings, IsServer and OnInitialize cast
            // Setting to.
            IDeviceInputSetting setting = new TcpInputSetttings();
            return setting;
        }

        /// <summary>
        /// 写数据到设备
        /// </summary>
        /// <param name="datas"></param>
        /// <param name="clients"></param>
        /// <returns></returns>
        public virtual IDeviceRunResult WriteData(string datas, ClientsInfo clients)
        {
            // Targets the client described by ClientsInfo, whose IP and port WriteDataInfo takes
            // over; a null clients gives port 0 and no IP.
            IDeviceRunResult r = InnerWriteData(new WriteDataInfo(datas, clients));
            RaiseDataSended(new DataSendedEventArgs(datas, r.IsSuccess));

            if (RunningLog.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.None, nameof(TcpBase), $"{nameof(WriteData)} {datas} done r={r}.");
            }

            return r;
        }

        /// <summary>
        /// 写数据到设备  (指定某客户端发送消息)
        /// </summary>
        /// <param name="datas"></param>
        /// <param name="clients"></param>
        /// <returns></returns>
        public virtual IDeviceRunResult WriteData(byte[] datas, ClientsInfo clients)
        {
            // Uses the same 32-byte reporting rule as the port overloads.
            IDeviceRunResult r = InnerWriteData(new WriteDataInfo(datas, clients));

            if (datas.Length > 32)
            {
                RaiseDataSended(new DataSendedEventArgs(string.Format("Send data stream, length={0}", datas.Length), r.IsSuccess));
            }
            else
            {
                RaiseDataSended(new DataSendedEventArgs(datas, r.IsSuccess));
            }

            return r;
        }

        /// <summary>
        /// 写数据到设备
        /// </summary>
        /// <param name="dataInfo"></param>
        /// <returns></returns>
        protected IDeviceRunResult InnerWriteData(WriteDataInfo dataInfo)
        {
            // Shared by every write overload and mirrors ReadData's connection handling. With
            // _tryConneteDevice unset, an unopened device fails immediately; otherwise
            // EnsureDeviceConnected is tried and Status is checked afresh.
            if (Status != DeviceStatus.Opened)
            {
                if (!_tryConneteDevice)
                {
                    return new DeviceRunResultBase(false, TranslateHelper.Translate("Device.NotConnected"));
                }
                else
                {
                    this.EnsureDeviceConnected();
                }
            }

            if (RunningLog.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.None, nameof(TcpBase), $"{nameof(WriteData)} done {nameof(Status)}={Status}.");
            }

            if (Status == DeviceStatus.Opened)
            {
                // Success is exactly the visitor's result for the WriteData parameter; unlike
                // ReadData, there is no check on content.
                return new DeviceRunResultBase(this.TrySetParamValueToVisitor(DeviceParameterEnum.WriteData, dataInfo, "Tcp WriteData"), TranslateHelper.Translate("Data.NotAvailable"));
            }
            else
            {
                return new DeviceRunResultBase(false, TranslateHelper.Translate("Device.NotConnected"));
            }
        }

        /// <summary>
        /// TCP作为服务器，得到的客户端过来的数据。
        /// </summary>
        /// <param name="data"></param>
        /// <param name="client"></param>
        internal void RaiseDataArrived(string data, ClientBase client)
        {
            // Pairs the client's RemoteEndPoint with the text so handlers can tell which client
            // sent it; client must not be null.
            RaiseDataArrived(new TcpDataArrivedEventArgs(client.RemoteEndPoint, data));
        }

        /// <summary>
        /// 此方法用于在非数据流方式触发接收到数据的事件
        /// </summary>
        internal void RaiseDataReceivedEvent(string data)
        {
            // The cast to object fixes which constructor receives the string; no receive type is
            // given, unlike the byte form below, which is tagged DataStream.
            base.RaiseDataReceivedEvent(new DataReceivedEventArgs((object)data, default));
        }

        /// <summary>
        /// 直接引发接收到数据流事件
        /// </summary>
        /// <param name="data"></param>
        internal void RaiseDataReceivedEventDataStream(byte[] data)
        {
            base.RaiseDataReceivedEvent(new DataReceivedEventArgs(data, default, ReceiveDataTypeEnum.DataStream));
        }

        protected override DeviceResultEnum OnInitialize()
        {
            // Settings are pushed only when the device is not already open, so initializing an
            // open device sends nothing and reports Success. TcpStart is sent last, so the visitor
            // holds every value before it is asked to start. SyncRead is kept on this device
            // instead of going to the visitor.
            if (Status != DeviceStatus.Opened)
            {
                TcpInputSetttings setting = this.Setting as TcpInputSetttings;
                this.TrySetParamValueToVisitor(DeviceParameterEnum.ReConnectInterval, setting.ReConnectInterval, "Initialize set ReConnectInterval");
                this.TrySetParamValueToVisitor(DeviceParameterEnum.ReConnecTimes, setting.ReConnecTimes, "Initialize Set ReConnecTimes");
                this.TrySetParamValueToVisitor(DeviceParameterEnum.IsTcpClient, setting.IsClient, "Initialize Set IsClient");
                this.TrySetParamValueToVisitor(DeviceParameterEnum.TcpIp, setting.IP, "Initialize Set IP");
                this.TrySetParamValueToVisitor(DeviceParameterEnum.TcpPort, setting.Port, "Initialize Set Port");
                this.TrySetParamValueToVisitor(DeviceParameterEnum.MultiLinesData, setting.MultiLineData, "Initialize Set MultiLineData");
                this.TrySetParamValueToVisitor(DeviceParameterEnum.EnterToSeparator, setting.EnterToSeparator, "Initialize Set EnterToSeparator");
                this.TrySetParamValueToVisitor(DeviceParameterEnum.TcpEnLocal, setting.EnLocal, "Initialize Set EnLocal");
                this.TrySetParamValueToVisitor(DeviceParameterEnum.TcpLocalIP, setting.LocalIP, "Initialize Set LocalIP");
                this.TrySetParamValueToVisitor(DeviceParameterEnum.TcpLocalPort, setting.LocalPort, "Initialize Set LocalPort");
                this.SyncRead = setting.SyncRead;
                this.TrySetParamValueToVisitor(DeviceParameterEnum.TcpStart, true, "Start TCP");
            }
            if (RunningLog.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.None, nameof(TcpBase), $"{nameof(OnInitialize)} done {nameof(Status)}={Status}.");
            }
            // The result depends only on Status after the start request, not on the individual
            // TrySet results.
            if (Status != DeviceStatus.Opened)
            {
                return DeviceResultEnum.Failed;
            }
            else
            {
                return DeviceResultEnum.Success;
            }
        }

        protected override DeviceResultEnum OnUnInitialize()
        {
            // Stop is requested every time. The result is Success only when Status reads Error
            // afterwards, and Failed for any other state, including Opened.
            this.TrySetParamValueToVisitor(DeviceParameterEnum.TcpStart, false, "Stop TCP");
            if (RunningLog.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.None, nameof(TcpBase), $"{nameof(OnUnInitialize)} done {nameof(Status)}={Status}.");
            }
            if (Status == DeviceStatus.Error)
            {
                return DeviceResultEnum.Success;
            }
            else
            {
                return DeviceResultEnum.Failed;
            }
        }

        protected override IDeviceVisitor CreateVisitor()
        {
            return new TcpVisitorBase(this);
        }

        #endregion


        /// <summary>
        /// Adds a timeout and a valid length, where -1 means no limit. Given overload preference,
        /// reaching this overload with positional ints takes at least three arguments, as in
        /// WriteData("abc", 100, 2), or a named timeout.
        /// </summary>
        public IDeviceRunResult WriteData(string datas, int timeout, int port = 0, int validLength = -1)
        {
            IDeviceRunResult r = this.InnerWriteData(new WriteDataInfo(datas, port, timeout, validLength));
            RaiseDataSended(new DataSendedEventArgs(datas, r.IsSuccess));

            if (RunningLog.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.None, nameof(TcpBase), $"{nameof(WriteData)} {datas} done r={r}.");
            }

            return r;
        }

        /// <summary>
        /// Applies the 32-byte summary rule to the sent event, and the debug log records only the
        /// length rather than the bytes.
        /// </summary>
        public virtual IDeviceRunResult WriteData(byte[] datas, int timeout, int port = 0, int validLength = -1)
        {
            IDeviceRunResult r = this.InnerWriteData(new WriteDataInfo(datas, port, timeout, validLength));
            if (datas.Length > 32)
            {
                RaiseDataSended(new DataSendedEventArgs(string.Format("Send data stream, length={0}", datas.Length), r.IsSuccess));
            }
            else
            {
                RaiseDataSended(new DataSendedEventArgs(datas, r.IsSuccess));
            }

            if (RunningLog.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.None, nameof(TcpBase), $"{nameof(WriteData)} datas length={datas.Length} done r={r}.");
            }

            return r;
        }
    }
}
