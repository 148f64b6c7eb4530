/*
 * Drives the settings panel and message console for a TCP stream device in client or server mode.
 * The constructor builds header view models: their setter callbacks go through SetParamValue and
 * write into the device's InnerSettings, and their getters read those settings back. Mode changes,
 * the local-IP checkbox and device status feed UpdateControlState and UpdateTips, which show, hide
 * or lock fields. Device data callbacks run on the main dispatcher, where the connected-client
 * list is refreshed and used to choose where outgoing messages go.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Core.Utilities;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Services.Zalnovio.Device;
using DALMELIO.Services.Zalnovio.Device.Communication;
using DALMELIO.Models.Base.Specific.Log;
using System.Windows.Threading;
using DALMELIO.Core.Enums;

namespace DALMELIO.Presentation.ViewModels.Device.Communication
{
    public class TcpStreamViewModel : GeneralCommunicationViewModelBase
    {
        /// <summary>
        /// Taken from the device's InnerSettings. Every getter lambda below reads this object, and
        /// every setter callback writes into it.
        /// </summary>
        private TcpInputSetttings _setttings;
        private TcpStream _communication;

        public EnumRadiosHeaderViewModel Mode { get; }
        public IpTextBoxHeaderViewModel Ip { get; }
        public IntTextBoxHeaderViewModel Port { get; }
        public CheckBoxHeaderViewModel EnLocalIp { get; }
        public StringTextBoxHeaderViewModel LocalIp { get; }
        public IntTextBoxHeaderViewModel LocalPort { get; }
        public IntTextBoxHeaderViewModel ReConnectInterval { get; }
        public IntTextBoxHeaderViewModel ReConnectTimes { get; }
        public GroupHeaderControlViewModel ReConnectGroup {get;}

        public HeaderTipsViewModel Tips { get; }

        /// <summary>
        /// Filled only by UpdateClients, which clears and refills it in place rather than replacing
        /// it.
        /// </summary>
        private ObservableCollection<ClientsInfo> _clientsInfos = new ObservableCollection<ClientsInfo>();
        public ObservableCollection<ClientsInfo> ClientsInfos
        {
            get { return _clientsInfos; }
        }

        /// <summary>
        /// Reads the settings directly, so nothing signals a change unless Mode_SelectItemChanged
        /// raises it explicitly.
        /// </summary>
        public bool IsClient { get => _setttings.IsClient; }

        private ClientsInfo _selectedClient;
        public ClientsInfo SelectedClient
        {
            get { return _selectedClient; }
            set
            {
                if (_selectedClient != value)
                {
                    _selectedClient = value;
                    base.RaisePropertyChanged("SelectedClient");
                }
            }
        }

        public TcpStreamViewModel(IDevice deviceEntity)
            : base(deviceEntity)
        {
            // deviceEntity must be a TcpStream, because the next line reads InnerSettings straight
            // from the cast result.
            _communication = deviceEntity as TcpStream;
            _setttings = _communication.InnerSettings;

            this.Mode = new EnumRadiosHeaderViewModel("TCP.Mode", typeof(TcpModeEnum), _setttings.IsClient ? TcpModeEnum.Client : TcpModeEnum.Server) { };
            this.Ip = new IpTextBoxHeaderViewModel("TCP.IP", x => SetParamValue(DeviceParameterEnum.TcpIp, x, y => _setttings.IP = y), () => _setttings.IP);
            this.Port = new IntTextBoxHeaderViewModel("TCP.Port", x => SetParamValue(DeviceParameterEnum.TcpPort, x, y => _setttings.Port = y), () => _setttings.Port);
            // Besides storing EnLocal, this refreshes control state and tips, because LocalIp and
            // LocalPort enablement and the tip text depend on it.
            this.EnLocalIp = new CheckBoxHeaderViewModel("TCP.EnLocalIP", x => SetParamValue(DeviceParameterEnum.TcpEnLocal, x, y => { _setttings.EnLocal = y; UpdateControlState(); UpdateTips(); }), () => _setttings.EnLocal);
            this.LocalIp = new IpTextBoxHeaderViewModel("TCP.LocalIP", x => SetParamValue(DeviceParameterEnum.TcpLocalIP, x, y => _setttings.LocalIP = y), () => _setttings.LocalIP);
            this.LocalPort = new IntTextBoxHeaderViewModel("TCP.LocalPort", x => SetParamValue(DeviceParameterEnum.TcpLocalPort, x, y => _setttings.LocalPort = y), () => _setttings.LocalPort);

            this.Tips = new HeaderTipsViewModel() { Icon = IconEnum.Tips };

            // Allowed retry count is 0 to 65535. The interval below has a floor of 10.
            this.ReConnectTimes = new IntTextBoxHeaderViewModel("Device.ReConnectTimes", x => SetReConnectTimes(x), () => GetReConnectTimes()) { InputControl=  NumbericInputControlEnum.NumbericInput,MinValue = 0, MaxValue = 65535};
            this.ReConnectInterval = new IntTextBoxHeaderViewModel("Device.ReConnectInterval", x => SetReConnectInterval(x), () => GetReConnectInterval()) { InputControl = NumbericInputControlEnum.NumbericInput, MinValue = 10, MaxValue = 65535 };
            this.ReConnectGroup = new GroupHeaderControlViewModel("Device.ReConnectGroup");
            this.ReConnectGroup.Add(ReConnectTimes);
            this.ReConnectGroup.Add(ReConnectInterval);


            Items.Add(DisplayName);
            Items.Add(Mode);
            Items.Add(Ip);
            Items.Add(Port);
            Items.Add(EnLocalIp);
            Items.Add(LocalIp);
            Items.Add(LocalPort);
            Items.Add(ReConnectGroup);
            Items.Add(Tips);

            Mode.SelectItemChanged += Mode_SelectItemChanged;
        }

        protected virtual int GetReConnectInterval()
        {
            return _setttings.ReConnectInterval;
        }

        protected virtual void SetReConnectInterval(int interval)
        {
            // The callback ignores its argument and reads the stored parameter back with
            // GetParamValue before copying it into the settings.
            SetParamValue(DeviceParameterEnum.ReConnectInterval, interval, x => _setttings.ReConnectInterval = GetParamValue<int>(DeviceParameterEnum.ReConnectInterval));
        }

        protected virtual int GetReConnectTimes()
        {
            return _setttings.ReConnecTimes;
        }

        protected virtual void SetReConnectTimes(int times)
        {
            SetParamValue(DeviceParameterEnum.ReConnecTimes, times, x => _setttings.ReConnecTimes = GetParamValue<int>(DeviceParameterEnum.ReConnecTimes));
        }


        private void Mode_SelectItemChanged(object sender, EventArgs e)
        {
            // Converts the radio selection to a flag: Client gives true, Server gives false.
            var isClient = (TcpModeEnum)Mode.SelectedItem.Value == TcpModeEnum.Client;
            SetParamValue(DeviceParameterEnum.IsTcpClient, isClient, y => _setttings.IsClient = y);

            UpdateTips();
            UpdateControlState();

            // Needed because IsClient has no backing field of its own.
            RaisePropertyChanged("IsClient");
        }

        protected override void DoMount()
        {
            // On mount, the tip text and client list are brought in line with the device's current
            // state.
            base.DoMount();
            UpdateTips();
            UpdateClients();
        }

        protected override void DoUnmount()
        {
            base.DoUnmount();
        }

        protected override void OnDeviceVistorDataCallback(DeviceDataMessage e)
        {
            // Callbacks can arrive on another thread. If so, the method re-posts itself to the
            // main dispatcher and runs again there, so the client collection and properties change
            // only on that thread.
            if (ServiceManager.MainDispatcher.CheckAccess())
            {
                base.OnDeviceVistorDataCallback(e);

                if (e.DataType == DeviceDataTypeEnum.TcpClientDataChanged)
                {
                    UpdateClients();
                }
            }
            else
            {
                ServiceManager.MainDispatcher.BeginInvoke(VDispatcherPriority.Normal, new Action<DeviceDataMessage>(OnDeviceVistorDataCallback), e);
            }
        }

        private void UpdateClients()
        {
            // The current selection is saved before the list is cleared so that it can be restored
            // afterwards.
            var info = SelectedClient;
            ClientsInfos.Clear();
            var client = GetParamValue<ClientsInfo[]>(DeviceParameterEnum.TcpClients);
            if (client != null)
            {
                _clientsInfos.AddRange(client);
            }


            // Reselects the client with the same Tag as before. Example: the saved Tag is A and
            // the new list is [B, A], so A is chosen. If A is gone, B is chosen. If the list is
            // empty, the selection becomes null.
            SelectedClient = ClientsInfos.FirstOrDefault(x => x.Tag == info?.Tag) ?? ClientsInfos.FirstOrDefault();
        }

        #region format send and receive message

        protected override string GetFormatMessage(DataArrivedEventArgs e)
        {
            // Only TCP arrivals carry an endpoint, so they use the private formatter. Every other
            // event type goes to the base formatting.
            if (e is TcpDataArrivedEventArgs tcp)
            {
                return GetFormatMessage(tcp);
            }

            return base.GetFormatMessage(e);
        }

        private string GetFormatMessage(TcpDataArrivedEventArgs e)
        {
            var builder = new StringBuilder();
            // Produces a header such as "[<time>  From Receiver:<endpoint>]", with the time part
            // shown only if IsDisplayReceiveTime is set, followed by the data as hex or as-is.
            builder.Append("[");
            if (IsDisplayReceiveTime)
            {
                builder.Append(e.DateTime.ToString("yyyy-MM-dd HH:mm:ss.fff"));
                builder.Append("  ");
            }
            builder.Append(string.Format("From Receiver:{0}", e.EndPoint));
            builder.Append("]");


            var data = e.Data;
            if (IsDisplayAsHex)
            {
                builder.Append(data.ToHexString());
            }
            else
            {
                builder.Append(data);
            }
            if (IsAutoNewLine)
            {
                builder.AppendLine();
            }

            return builder.ToString();
        }

        protected override void SendData()
        {
            if (string.IsNullOrEmpty(SendMessage)) return;

            // If no client is selected, the message goes to the first known client. If the list is
            // empty, info is null.
            ClientsInfo info = SelectedClient ?? ClientsInfos.FirstOrDefault();
            var data = SendMessage;
            // ASCII encoding turns any non-ASCII character into '?', so only 7-bit text is sent
            // unchanged.
            var sendBytes = Encoding.ASCII.GetBytes(data);
            var result = _communication.WriteData(sendBytes, info);
            if (!result.IsSuccess)
            {
                RunningLog.WriteError(VPModule.ViewModels, "Viemodel", "TCPStream", "0x0070002A", string.Empty);
            }


            // The auto-clear runs whether or not the write succeeded.
            if (IsSendAutoClear) SendMessage = string.Empty;

        }

        #endregion

        private void UpdateTips()
        {
            var isClient = _setttings.IsClient;
            var enableLocalIp = _setttings.EnLocal;
            // There are three possible tips: client with a local IP, client without a local IP,
            // and server.
            if (isClient)
            {
                if (enableLocalIp)
                {
                    Tips.Description = "TCP.Tips.UseLocalIP";
                }
                else
                {
                    Tips.Description = "TCP.Tips.DoNotUseLocalIP";
                }
            }
            else
            {
                Tips.Description = "TCP.Tips.UserServer";
            }
        }


        public override void UpdateControlState()
        {
            // An Opened device locks the mode, address and port fields.
            var isMounted = _communication.Status == DeviceStatus.Opened;
            var enableLocalIp = _setttings.EnLocal;
            var isClient = _setttings.IsClient;
            Mode.IsEnabled = !isMounted;
            Ip.IsEnabled = !isMounted;
            Port.IsEnabled = !isMounted;
            EnLocalIp.IsEnabled = !isMounted;
            // The local IP and port are editable only when the device is not opened and EnLocal is
            // set. Example: closed with EnLocal false leaves both disabled.
            LocalIp.IsEnabled = !isMounted & enableLocalIp;
            LocalPort.IsEnabled = !isMounted & enableLocalIp;

            // Local-endpoint and reconnect settings apply only to client mode, so they are hidden
            // entirely in server mode.
            EnLocalIp.IsVisible = isClient;
            LocalIp.IsVisible = isClient;
            LocalPort.IsVisible = isClient;
            ReConnectGroup.IsEnabled= isClient;
            ReConnectGroup.IsVisible = isClient;

            // The send command's can-execute state is re-evaluated here, together with the field
            // states.
            SendMessageCommand.RaiseCanExecuteChanged();
            UpdateTips();
            base.UpdateControlState();
        }

        protected override void OnPostResetParams()
        {
            base.OnPostResetParams();

            // After parameters are reset, the radio buttons are moved back to match the restored
            // IsClient value.
            Mode.SetSelectedItem(_setttings.IsClient ? TcpModeEnum.Client : TcpModeEnum.Server);
        }
    }
}
