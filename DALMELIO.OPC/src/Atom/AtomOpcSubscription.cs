/*
 * Turns pushed OPC subscription values into procedure triggers. DoStart attaches
 * Device_SubscriptionPushed to the device's SubscriptionPushed event, and DoStop detaches it. Each
 * push for the configured address is tested against MatchBoolValue or MatchStringValue. A match
 * writes the value to the Data output and calls Trigger. Validate reports a missing device, an
 * unknown address, or an address not marked as subscribed.
 */
using System.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Serialization;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.OPC.Device;
using DALMELIO.Services.Zalnovio.Device.PLC;

namespace DALMELIO.OPC.Atom
{
	/// <summary>
	/// 当OPC的变量发生了监视信号，则触发操作
	/// </summary>
	public class AtomOpcSubscription : Services.Zalnovio.Procedure.Atoms.Signal.SignalAtomDeviceBase
	{
		/// <summary>
		/// 控制器
		/// </summary>
		private IOpcDevice _device;

		/// <summary>
		/// 设备服务
		/// </summary>
		private readonly IDeviceService _deviceService;

		/// <summary>
		/// 设置
		/// </summary>
		private AtomOpcSubscriptionSetting _setting;

		/// <summary>
		/// 构造函数
		/// </summary>
		public AtomOpcSubscription()
		{
			_deviceService = ServiceManager.Instance.GetService<IDeviceService>();
		}

		/// <summary>
		/// 复制
		/// </summary>
		public override IAtom Clone()
		{
			AtomOpcSubscription ret = new AtomOpcSubscription();
			// The constructor leaves _device null, so a clone is linked to a device only by its
			// own DoStart.
			DoClone(ret);
			return ret;
		}

		/// <summary>
		/// 创建设置
		/// </summary>
		protected override void CreateSetting()
		{
			_setting = new AtomOpcSubscriptionSetting();
			Setting = _setting;
		}

		/// <summary>
		/// 设置缺省输出项
		/// </summary>
		protected override void SetDefaultOutputItems()
		{
			AddOutputItem("Data", true, typeof(string), "Data", false);
			base.SetDefaultOutputItems();
		}

		/// <summary>
		/// 发送触发指令
		/// </summary>
		public override void Trigger()
		{
			// Data is replaced by ManualData only on the dispatcher thread. base.Trigger runs in
			// every case, even when the dialog is not confirmed.
			if (ServiceManager.MainDispatcher.CheckAccess())
			{
				if (_setting.ShowQuestionMessageBox == true)
				{
					var dlgRslt = ServiceManager.Instance.GetService<IWindowPopupService>().ShowDialogWindow(WindowType.AtomOpcSubscriptionTest, _setting);
					if (dlgRslt == true)
					{
						ChangeOutputValueByName("Data", _setting.ManualData);
					}
				}
				else
				{
					ChangeOutputValueByName("Data", _setting.ManualData);
				}
			}
			base.Trigger();
		}

		/// <summary>
		/// 执行启动
		/// </summary>
		protected override bool DoStart()
		{
			if (_device != null)
			{
				// Detaching first stops a repeated start from adding the handler twice. It also
				// drops the handler from a previous device if the resolved device has changed.
				_device.SubscriptionPushed -= Device_SubscriptionPushed;
			}
			_device = GetDevice<OpcDevice>();
			if (_device != null)
			{
				_device.SubscriptionPushed += Device_SubscriptionPushed;
			}
			return base.DoStart();
		}

		/// <summary>
		/// 订阅推送
		/// </summary>
		/// <remarks>
		/// 比较通知是否符合筛选条件，如果符合则触发流程
		/// </remarks>
		private void Device_SubscriptionPushed(object sender, SubscriptionPushedEventArgs e)
		{
			// Pushes for other addresses, and values that CheckDataValid rejects, are ignored.
			if (_setting.AddressId == e.PlcInfo.ID && e.PlcInfo.CheckDataValid(e.Value))
			{
				bool isMatch = false;
				string dataValue = string.Empty;
				if (e.PlcInfo.DataType == PLCDataTypeEnum.BOOL)
				{
					// For BOOL addresses the value is unboxed directly, so it must arrive as a
					// bool. Example: with MatchBoolValue True, a pushed true gives Data "True",
					// and a pushed false gives no trigger.
					var vBool = (bool)e.Value;
					if ((_setting.MatchBoolValue == TrueFalseEnum.True && vBool) ||
						(_setting.MatchBoolValue == TrueFalseEnum.False && !vBool))
					{
						isMatch = true;
						dataValue = vBool.ToString();
					}
				}
				else
				{
					// Other types are compared as text: the value is formatted with "," as
					// separator and must equal MatchStringValue exactly, including case.
					var vString = DataHelper.FormatToString(e.Value, ",");
					if (vString == _setting.MatchStringValue)
					{
						isMatch = true;
						dataValue = vString;
					}
				}

				if (isMatch)
				{
					ChangeOutputValueByName("Data", dataValue);
					Trigger();
				}
			}
		}

		/// <summary>
		/// 执行停止
		/// </summary>
		protected override bool DoStop()
		{
			if (_device != null)
			{
				// _device is kept, so the next DoStart detaches from it again before resolving the
				// device anew.
				_device.SubscriptionPushed -= Device_SubscriptionPushed;
			}
			return base.DoStop();
		}

		/// <summary>
		/// 验证合法性
		/// </summary>
		public override bool Validate()
		{
			bool ret = base.Validate();
			// When no device is found, dataInfo is null as well, so both the NoDevice and the
			// NoAddress messages are added.
			var device = GetDevice<OpcDevice>();
			if (device == null)
			{
				string msg = string.Format(TranslateHelper.Translate("ErrorList.Build.NoDevice"), DisplayName);
				AppendBuildMessage("0x00450044", msg, InfoType.Error);
				ret = false;
			}
			var addressId = _setting.AddressId;
			var dataInfo = device?.AddressInfos.FirstOrDefault(x => x.ID == addressId) as IOpcDataInfo;
			if (dataInfo == null)
			{
				string msg = string.Format(TranslateHelper.Translate("ErrorList.Build.NoAddress"), DisplayName);
				AppendBuildMessage("0x0045005B", msg, InfoType.Error);
				ret = false;
			}
			if (dataInfo != null && !dataInfo.IsSubscribed)
			{
				string msg = string.Format(TranslateHelper.Translate("Atom.OpcSubscription.AddressNotSubscribed"), DisplayName);
				AppendBuildMessage("0x0045004B", msg, InfoType.Error);
				ret = false;
			}
			return ret;
		}
	}
}
