/*
 * Connects the generic PLC visitor machinery to OPC. The device parameter calls store the server
 * address, identity mode, credentials, certificate, scan interval and cache-read flag in fields,
 * and pass any other parameter to the base class. When the base asks for a connector,
 * CreatePlcConnetor builds an OpcConnetor wired to OnMonitorCallBack, and ConfigPlcConnetor copies
 * the stored fields onto it. Subscription changes reach the connector only while connected, and
 * monitor callbacks from the connector are relayed to the owning OpcDevice.
 */
using Opc.Ua;
using DALMELIO.Core.Log;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Services.Zalnovio.Device;
using DALMELIO.Services.Zalnovio.Device.PLC;

namespace DALMELIO.OPC.Device
{
	/// <summary>
	/// OPC机器视觉连接器
	/// </summary>
	internal class OpcVisitor : PLCVisitorBase
	{
		#region Field

		// 可修改的值
		/// <summary>
		/// 服务器网址
		/// </summary>
		private string _serverUri;

		/// <summary>
		/// opc身份
		/// </summary>
		private OpcIdentityModeEnum _mode = OpcIdentityModeEnum.Anonymous;

		/// <summary>
		/// 账户
		/// </summary>
		private string _userName;

		/// <summary>
		/// 密码
		/// </summary>
		private string _userPassword;

		/// <summary>
		/// 证书文件路径
		/// </summary>
		private string _certificateFilePath;

		/// <summary>
		/// 证书密码
		/// </summary>
		private string _certificatePassword;

		/// <summary>
		/// OPC扫描时间间隔
		/// </summary>
		private int _scanInterval;

		/// <summary>
		/// 是否缓存读取数据
		/// </summary>
		private bool _isCacheRead = false;

		/// <summary>
		/// vComdevice
		/// </summary>
		private readonly OpcDevice _device;

		#endregion

		#region Constructor

		/// <summary>
		/// 构造函数
		/// </summary>
		public OpcVisitor(DeviceBase device) : base(device)
		{
			// The cast throws if the device is not an OpcDevice. The typed reference is needed to
			// relay monitor callbacks.
			_device = (OpcDevice)device;
		}

		#endregion

		#region Override

		/// <summary>
		/// 获取参数值
		/// </summary>
		protected override ParamResultEnum OnGetParamValue(DeviceParameterEnum paramName, object param, out object paramValue)
		{
			bool passOn = false;
			// Handled parameters return OK once paramValue is filled in;
			// unknown ones are answered by the base class.
			ParamResultEnum rslt = ParamResultEnum.OK;
			// The out value has to be assigned before any return; for parameters passed on, the
			// base call overwrites it.
			paramValue = null;

			switch (paramName)
			{
				case DeviceParameterEnum.OpcServerUri:
					paramValue = _serverUri;
					break;

				case DeviceParameterEnum.OpcIdentityMode:
					paramValue = _mode;
					break;

				case DeviceParameterEnum.OpcUserName:
					paramValue = _userName;
					break;

				case DeviceParameterEnum.OpcUserPassword:
					paramValue = _userPassword;
					break;

				case DeviceParameterEnum.OpcCertificateFilePath:
					paramValue = _certificateFilePath;
					break;

				case DeviceParameterEnum.OpcCertificatePassword:
					paramValue = _certificatePassword;
					break;

				case DeviceParameterEnum.OpcScanInterval:
					paramValue = _scanInterval;
					break;

				case DeviceParameterEnum.OpcIsCacheRead:
					paramValue = _isCacheRead;
					break;

				default:
					passOn = true;
					break;
			}

			// The log call runs only when debug logging is enabled, so the message string is not
			// built otherwise.
			if (InstanceLogBase.IsDebugEnable)
			{
				RunningLog.WriteDebug(Core.Enums.VPModule.Device, "OPC", $"OnGetParamRange param={paramName}, passOn={passOn}.");
			}

			if (passOn)
			{
				return base.OnGetParamValue(paramName, param, out paramValue);
			}
			else
			{
				return rslt;
			}
		}

		/// <summary>
		/// 设置参数值
		/// </summary>
		protected override ParamResultEnum OnSetParamValue(DeviceParameterEnum paramName, object param, object paramValue)
		{
			bool passOn = false;
			ParamResultEnum rslt = ParamResultEnum.OK;

			switch (paramName)
			{
				case DeviceParameterEnum.OpcServerUri:
					// Values are cast without checks. A wrong type throws InvalidCastException,
					// and null for the int, bool or enum cases throws as well. Setting a value
					// changes only the field; a connector picks it up the next time
					// ConfigPlcConnetor runs.
					_serverUri = (string)paramValue;
					break;

				case DeviceParameterEnum.OpcIdentityMode:
					_mode = (OpcIdentityModeEnum)paramValue;
					break;

				case DeviceParameterEnum.OpcUserName:
					_userName = (string)paramValue;
					break;

				case DeviceParameterEnum.OpcUserPassword:
					_userPassword = (string)paramValue;
					break;

				case DeviceParameterEnum.OpcCertificateFilePath:
					_certificateFilePath = (string)paramValue;
					break;

				case DeviceParameterEnum.OpcCertificatePassword:
					_certificatePassword = (string)paramValue;
					break;

				case DeviceParameterEnum.OpcScanInterval:
					_scanInterval = (int)paramValue;
					break;
				case DeviceParameterEnum.OpcIsCacheRead:
					_isCacheRead = (bool)paramValue;
					break;
				default:
					passOn = true;
					break;
			}

			if (InstanceLogBase.IsDebugEnable)
			{
				RunningLog.WriteDebug(Core.Enums.VPModule.Device, "OPC", $"OnSetParamRange param={paramName}, passOn={passOn}.");
			}

			if (passOn)
			{
				return base.OnSetParamValue(paramName, param, paramValue);
			}
			else
			{
				return rslt;
			}
		}

		/// <summary>
		/// 创建OpcConnetor
		/// </summary>
		protected override IPlcConnetor CreatePlcConnetor(PLCModelEnums model, PLCCommunicationProtocolEnum protocol)
		{
			// OnMonitorCallBack is handed over at creation, so every value the connector reports
			// flows through this visitor to the device.
			return new OpcConnetor(model, protocol, OnMonitorCallBack);
		}

		/// <summary>
		/// 配置Connetor
		/// </summary>
		protected override void ConfigPlcConnetor(IPlcConnetor connetor)
		{
			// A connector of any other type is left unchanged.
			if (connetor is OpcConnetor oc)
			{
				oc.ServerUri = _serverUri;
				oc.IdentityMode = _mode;
				oc.UserName = _userName;
				oc.UserPassword = _userPassword;
				oc.CertificateFilePath = _certificateFilePath;
				oc.CertificatePassword = _certificatePassword;
				oc.ScanInterval = _scanInterval;
				oc.IsCacheRead = _isCacheRead;
			}
		}
		#endregion

		#region Function

		/// <summary>
		/// 添加订阅
		/// </summary>
		internal void AddSubscription(IOpcDataInfo dataInfo)
		{
			// While disconnected the request is dropped, and nothing here keeps it for a later
			// connection.
			if (IsConnected)
			{
				(PlcConnetor as OpcConnetor).AddSubscription(dataInfo);
			}
		}
		/// <summary>
		/// 移除一个监控
		/// </summary>
		internal void RemoveSubscription(IOpcDataInfo dataInfo)
		{
			if (IsConnected)
			{
				(PlcConnetor as OpcConnetor).RemoveSubscription(dataInfo);
			}
		}
		#endregion

		/// <summary>
		/// Relays the address id and value unchanged to OpcDevice.OnMonitorCallBack.
		/// </summary>
		private void OnMonitorCallBack(string id, object value)
		{
			this._device.OnMonitorCallBack(id, value);
		}
	}
}
