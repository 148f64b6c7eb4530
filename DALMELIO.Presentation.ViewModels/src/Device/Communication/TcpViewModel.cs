/*
 * Drives the settings panel of a TCP communication device. Every field reads from and writes to
 * the driver's InnerSettings through SetParamValue callbacks. Switching between client and server
 * mode, or toggling the local IP option, updates the tips and which controls are shown or enabled.
 * Device data callbacks are moved onto the main dispatcher. There they refresh the list of
 * connected clients. Received data is formatted for display, and sent data goes to the selected
 * client.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Core.Utilities;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Services.Zalnovio.Device;
using DALMELIO.Services.Zalnovio.Device.Communication;

namespace DALMELIO.Presentation.ViewModels.Device.Communication
{
	//TCP设置
	public class TcpViewModel : GeneralCommunicationViewModelBase
	{
		//TCP设置结构体
		private TcpInputSetttings _setttings;
		//TCP 通信驱动
		private Services.Zalnovio.Device.Communication.Tcp _communication;

		/// <summary>
		/// This is the client that SendData targets. UpdateClients keeps it across refreshes by
		/// matching Tag.
		/// </summary>
		private ClientsInfo _selectedClient;

		#region Property
		public EnumRadiosHeaderViewModel Mode { get; }//服务器客户器模式

		public IpTextBoxHeaderViewModel Ip { get; }//远程IP

		public IntTextBoxHeaderViewModel Port { get; }//远程端口

		public CheckBoxHeaderViewModel EnLocalIp { get; }//使用本机IP

		public StringTextBoxHeaderViewModel LocalIp { get; }//本机IP

		public IntTextBoxHeaderViewModel LocalPort { get; }//本机端口

		public IntTextBoxHeaderViewModel ReConnectInterval { get; }

		public IntTextBoxHeaderViewModel ReConnectTimes { get; }

		public GroupHeaderControlViewModel ReConnectGroup { get; }

		public ObservableCollection<ClientsInfo> ClientsInfos { get { return _clientsInfos; } }

		public HeaderTipsViewModel Tips { get; }

		/// <summary>
		/// This is read live from the settings and does not notify by itself.
		/// Mode_SelectItemChanged raises the change for it.
		/// </summary>
		public bool IsClient { get { return _setttings.IsClient; } }

		public ClientsInfo SelectedClient
		{
			get { return _selectedClient; }
			set
			{
				if (_selectedClient != value)
				{
					_selectedClient = value;
					this.RaisePropertyChanged(nameof(SelectedClient));
				}
			}
		}
		#endregion Property

		/// <summary>
		/// ClientsInfos returns this same instance, so UpdateClients clears and refills one
		/// collection that stays bound.
		/// </summary>
		private ObservableCollection<ClientsInfo> _clientsInfos = new ObservableCollection<ClientsInfo>();

		#region Ctor


		//构造函数
		public TcpViewModel(IDevice deviceEntity) : base(deviceEntity)
		{
			
			//动态强制转换，把设置输入给TCP设置
			_communication = deviceEntity as Services.Zalnovio.Device.Communication.Tcp;
			// deviceEntity must be the Tcp driver. Any other type leaves _communication null, and
			// this line then throws NullReferenceException.
			_setttings = _communication.InnerSettings;
			Mode = new EnumRadiosHeaderViewModel("TCP.Mode", typeof(TcpModeEnum),
				_setttings.IsClient ? TcpModeEnum.Client : TcpModeEnum.Server);
			// Each field uses the same pattern: the setter passes the entered value to
			// SetParamValue under its parameter enum, with a callback that stores it in
			// _setttings, and the getter reads it back from _setttings.
			Ip = new IpTextBoxHeaderViewModel("TCP.IP",
				x => SetParamValue(DeviceParameterEnum.TcpIp, x, y => _setttings.IP = y),
				() => _setttings.IP);
			Port = new IntTextBoxHeaderViewModel("TCP.Port",
				x => SetParamValue(DeviceParameterEnum.TcpPort, x, y => _setttings.Port = y),
				() => _setttings.Port);
			EnLocalIp = new CheckBoxHeaderViewModel("TCP.EnLocalIP",
				x =>
				{
					// Toggling the local IP changes which local fields are enabled and which tip
					// text shows, so both are refreshed inside the callback.
					SetParamValue(DeviceParameterEnum.TcpEnLocal, x, y => { _setttings.EnLocal = y; UpdateControlState(); UpdateTips(); });
				},
				() => _setttings.EnLocal);
			LocalIp = new IpTextBoxHeaderViewModel("TCP.LocalIP",
				x => SetParamValue(DeviceParameterEnum.TcpLocalIP, x, y => _setttings.LocalIP = y),
				() => _setttings.LocalIP);
			LocalPort = new IntTextBoxHeaderViewModel("TCP.LocalPort",
				x => SetParamValue(DeviceParameterEnum.TcpLocalPort, x, y => _setttings.LocalPort = y),
				() => _setttings.LocalPort);
			Tips = new HeaderTipsViewModel { Icon = IconEnum.Info };
			// The reconnect count accepts 0 to 65535. The interval below accepts 10 to 65535.
			ReConnectTimes = new IntTextBoxHeaderViewModel("Device.ReConnectTimes", SetReConnectTimes, GetReConnectTimes)
			{
				InputControl = NumbericInputControlEnum.NumbericInput,
				MinValue = 0,
				MaxValue = 65535
			};
			ReConnectInterval = new IntTextBoxHeaderViewModel("Device.ReConnectInterval", SetReConnectInterval, GetReConnectInterval)
			{
				InputControl = NumbericInputControlEnum.NumbericInput,
				MinValue = 10,
				MaxValue = 65535
			};
			ReConnectGroup = new GroupHeaderControlViewModel("Device.ReConnectGroup");
			ReConnectGroup.Add(ReConnectTimes);
			ReConnectGroup.Add(ReConnectInterval);

			// Entries are appended to Items in this order.
			Items.Add(DisplayName);
			Items.Add(Mode);
			Items.Add(Ip);
			Items.Add(Port);
			Items.Add(EnLocalIp);
			Items.Add(LocalIp);
			Items.Add(LocalPort);
			Items.Add(ReConnectGroup);
			Items.Add(Tips);
			// The handler is attached after Mode is built with its initial value. Nothing raised
			// during construction is handled.
			Mode.SelectItemChanged += Mode_SelectItemChanged;
		}

		protected virtual int GetReConnectInterval()
		{
			return _setttings.ReConnectInterval;
		}

		protected virtual void SetReConnectInterval(int interval)
		{
			// The callback ignores its argument and re-reads the parameter with GetParamValue. The
			// settings therefore hold whatever the parameter holds after SetParamValue.
			// SetReConnectTimes does the same.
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
		#endregion

		#region Trigger
		//模式选择发生改变时触发响应
		private void Mode_SelectItemChanged(object sender, EventArgs e)
		{
			//判断是否为客户端模式
			bool isClient = (TcpModeEnum)Mode.SelectedItem.Value == TcpModeEnum.Client;
			// The setting is written first, because UpdateTips and UpdateControlState read
			// IsClient from _setttings.
			SetParamValue(DeviceParameterEnum.IsTcpClient, isClient, x => _setttings.IsClient = x);
			UpdateTips();
			UpdateControlState();
			RaisePropertyChanged(nameof(IsClient));
		}
		#endregion

		#region Method
		//UI界面操作
		protected override void DoMount()
		{
			base.DoMount();
			// On mount, the tip text and the client list are rebuilt from the current settings and
			// device parameters.
			UpdateTips();
			UpdateClients();
		}

		//UI界面操作
		protected override void DoUnmount()
		{
			base.DoUnmount();
		}

		protected override void OnDeviceVistorDataCallback(DeviceDataMessage e)
		{
			// When the callback arrives off the main thread, it re-queues itself through
			// BeginInvoke. Base handling and the client refresh therefore run only on the main
			// dispatcher. Only StreamClientInfos messages rebuild the list.
			if (ServiceManager.MainDispatcher.CheckAccess())
			{
				base.OnDeviceVistorDataCallback(e);
				if (e.DataType == DeviceDataTypeEnum.StreamClientInfos)
				{
					UpdateClients();
				}
			}
			else
			{
				ServiceManager.MainDispatcher.BeginInvoke(
					VDispatcherPriority.Normal,
					new Action<DeviceDataMessage>(OnDeviceVistorDataCallback),
					e);
			}
		}

		private void UpdateClients()
		{
			// The old selection is captured before Clear. The new entry with the same Tag is then
			// selected, otherwise the first entry, and null when the list is empty. With no prior
			// selection, client?.Tag is null, so a client whose Tag is null would match.
			var client = SelectedClient;
			ClientsInfos.Clear();
			var clientsInfos = GetParamValue<ClientsInfo[]>(DeviceParameterEnum.TcpClients);
			if (clientsInfos != null)
				_clientsInfos.AddRange(clientsInfos);
			SelectedClient = _clientsInfos.FirstOrDefault(x => x.Tag == client?.Tag) ?? _clientsInfos.FirstOrDefault();
		}
		//获取显示信息内容
		protected override string GetFormatMessage(DataArrivedEventArgs e)
		{
			// Only TCP arrival args are formatted here. The result reads "[time  From
			// Receiver:endpoint]data", where the time part appears only when IsDisplayReceiveTime
			// is set. Other args go to the base class.
			if (e is TcpDataArrivedEventArgs te)
			{
				var builder = new StringBuilder();
				builder.Append("[");
				if (IsDisplayReceiveTime)
				{
					builder.Append(te.DateTime.ToString("yyyy-MM-dd HH:mm:ss.fff"));
					builder.Append("  ");
				}
				builder.Append($"From Receiver:{te.EndPoint}");
				builder.Append("]");
				var dataString = te.Data;
				if (IsDisplayAsHex)
				{
					// In hex display mode, the received data is shown through the hex converter
					// instead of as-is.
					builder.Append(DataTypeConverter.ToHexString(dataString));
				}
				else
				{
					builder.Append(dataString);
				}

				if (IsAutoNewLine)
				{
					builder.AppendLine();
				}
				return builder.ToString();
			}
			return base.GetFormatMessage(e);
		}

		protected override void SendData()
		{
			// An empty or null message sends nothing and leaves the text as it is.
			if (string.IsNullOrEmpty(SendMessage))
				return;
			// Without a selection, the first client is used. This can be null when there are no
			// clients.
			var client = SelectedClient ?? _clientsInfos.FirstOrDefault();
			var trueMessage = SendMessage;
			var endString = GetEndString();
			// In hex mode, the text is parsed into bytes and the end string is appended as ASCII.
			// For example, two parsed bytes plus a two-character end string give a four-byte
			// array, with the end bytes starting at offset 2.
			if (IsHexSend)
			{
				var trueBytes = DataTypeConverter.HexStringToByte(trueMessage);
				if (!string.IsNullOrEmpty(endString))
				{
					var tbytes = trueBytes;
					var ebytes = Encoding.ASCII.GetBytes(endString);
					trueBytes = new byte[tbytes.Length + ebytes.Length];
					tbytes.CopyTo(trueBytes, 0);
					ebytes.CopyTo(trueBytes, tbytes.Length);
				}
				// Only the hex path checks the write result and logs an error when it fails.
				if (!_communication.WriteData(trueBytes, client).IsSuccess)
				{
					RunningLog.WriteError(Core.Enums.VPModule.ViewModel, "Viemodel", "TCPStream", "0x0070002A", string.Empty);
				}

			}
			else
			{
				// In text mode, the end string is appended directly to the message.
				trueMessage = trueMessage + endString;
				_communication.WriteData(trueMessage, client);
			}
			if (IsSendAutoClear)
			{
				// The message is cleared after the write attempt, whatever its result.
				SendMessage = string.Empty;
			}
		}

		private void UpdateTips()
		{
			var isClient = _setttings.IsClient;
			var enLocal = _setttings.EnLocal;

			// There are three tips: client using a local IP, client not using one, and server.
			if (isClient)
			{
				if (enLocal)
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

		//更新控件状态（是否启用）
		public override void UpdateControlState()
		{
			// While the device is open, the connection fields are locked. The local IP and port
			// also need EnLocal to be set.
			var isReady = _communication.Status == DeviceStatus.Opened;
			var enLocal = _setttings.EnLocal;
			var isClient = _setttings.IsClient;
			Mode.IsEnabled = !isReady;
			Ip.IsEnabled = !isReady;
			Port.IsEnabled = !isReady;
			EnLocalIp.IsEnabled = !isReady;
			LocalIp.IsEnabled = !isReady && enLocal;
			LocalPort.IsEnabled = !isReady && enLocal;

			// The local endpoint fields and the reconnect group appear only in client mode.
			EnLocalIp.IsVisible = isClient;
			LocalIp.IsVisible = isClient;
			LocalPort.IsVisible = isClient;

			ReConnectGroup.IsEnabled = isClient;
			ReConnectGroup.IsVisible = isClient;

			// The send command's availability is re-evaluated, because the device state may have
			// changed.
			SendMessageCommand.RaiseCanExecuteChanged();
			UpdateTips();
			base.UpdateControlState();
		}

		protected override void OnPostResetParams()
		{
			base.OnPostResetParams();
			// After parameters are reset, the radio selection is brought back in line with the
			// IsClient setting.
			Mode.SetSelectedItem(_setttings.IsClient ? TcpModeEnum.Client : TcpModeEnum.Server);
		}
		#endregion
	}
}
