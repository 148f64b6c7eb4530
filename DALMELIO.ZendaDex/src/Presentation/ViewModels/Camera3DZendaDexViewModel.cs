/*
 * Builds the settings panel for a ZendaDex 3D camera. Each row view model is wired to a getter and
 * setter pair that reads the ZendaDex3DSetting held by the device and pushes changes through
 * SetParamValue with the matching DeviceParameterEnum key. When the device status changes,
 * LoadDeviceParam refreshes limits and values if the device is opened, then hooks trigger-mode
 * changes. UpdateControlState enables rows from the device status and the running state of
 * IZalnovioService.
 */
using System;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Device.Visitors;
using DALMELIO.Presentation.ViewModels.Device.Camera3D;
using DALMELIO.Services.Zalnovio.Device.Camera3D;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Core;
using DALMELIO.Presentation.ViewModels.Common;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.ZendaDex;

namespace DALMELIO.Presentation.ViewModels
{
    /// <summary>
	/// ZendaDex3D camera config.
    /// </summary>
    internal class Camera3DZendaDexViewModel : Camera3DViewModelBase
	{
		#region Props & Field
		private EnumChoiceHeaderViewModel TriggerMode { get; set; }
		public EnumSettableChoiceHeaderViewModel ImageType { get; }
		public DoubleTextBoxHeaderViewModel Exposure { get; }
		public IntTextBoxHeaderViewModel Port { get; }
		public ButtonTextBoxHeaderViewModel Profile { get; }
		public ButtonCommand OpenProfileCommand { get; }

        /// <summary>
        /// The device's Setting, cast once in the constructor; the getters and setters below read
        /// and write it directly, and it is null if the device setting is another type.
        /// </summary>
        ZendaDex3DSetting _setting;
        #endregion

        #region Constructors
        public Camera3DZendaDexViewModel(ICamera3D deviceEntity) : base(deviceEntity)
		{
			_setting = deviceEntity.Setting as ZendaDex3DSetting;

            // 曝光时间
            Exposure = new DoubleTextBoxHeaderViewModel("Camera3D.ZendaDex.Exposure",
				OnSetExposure, OnGetExposure);
			// 触发模式
			TriggerMode = new EnumChoiceHeaderViewModel("Camera3D.ZendaDex.TriggerMode", typeof(ZendaDexTriggerModeEnum));
			// 获取图像类型
			ImageType = new EnumSettableChoiceHeaderViewModel("Camera3D.ImageType",
				typeof(ZendaDexImageTypeEnum), OnSetImageType, OnGetImageType);
            // 网络端口
            Port = new IntTextBoxHeaderViewModel("Camera3D.Port", OnSetPort, OnGetPort);
			// 打开profile
			OpenProfileCommand = new ButtonCommand("OpenProfile", OnOpenProfileExecuted) { Icon = IconEnum.OpenFile };
			// profile
			Profile = new ButtonTextBoxHeaderViewModel("Profile", OpenProfileCommand, (x) => _setting.Profile = x, () => _setting.Profile);

			// IP, BatchPoint and ReConnectGroup are not declared in this class; they are added to
			// Items together with this class's own rows.
			Items.Add(IP);
			Items.Add(Exposure);
			Items.Add(BatchPoint);
			Items.Add(TriggerMode);
			Items.Add(ImageType);
			Items.Add(Profile);
            Items.Add(ReConnectGroup);

            // The reconnect group stays visible but disabled, and its description is set from the
            // translated resource key.
            ReConnectGroup.IsEnabled = false;
            ReConnectGroup.Description = "Camera.ReConnectGroupNotSupport".Translate();

        }
        #endregion

        #region events + handler + override methods

        protected override void OnDeviceStatusChanged()
        {
            // Base handling runs first, then the rows are reloaded for the new status.
            base.OnDeviceStatusChanged();
            LoadDeviceParam();
        }

        private void LoadDeviceParam()
        {
			// Nothing is loaded unless the device is opened, so other statuses leave the rows with
			// their last limits and values.
			if (Device.Status == DeviceStatus.Opened)
			{
				// OnSetExposure returns early while IsLoadingParam is set, so if a RaiseValue call
				// here reaches the setter, no write is sent to the device.
				using (LockOnLoadingParam())
				{
					UpdateBatchPoint();
					// Exposure accepts 1 to 100000 in steps of 1; the limits are set before
					// RaiseValue and the tooltip update so both use them.
					Exposure.MinValue = 1;
					Exposure.MaxValue = 100000;
					Exposure.Increasement = 1;
					Exposure.RaiseValue();
					UpdateToolTips(Exposure, true);
					// These fixed limits of 10 to 10000 hold until UpdateSamplingCycle replaces
					// them with the device's range after an exposure write.
					SamplingCycle.MaxValue = 10000;
					SamplingCycle.MinValue = 10;
					UpdateToolTips(SamplingCycle, true);
					SamplingCycle.RaiseValue();
					TriggerMode.RaiseValue();
				}
				// The index is read from the device after the lock. Removing the handler before
				// adding it keeps a single subscription however many times the status changes.
				TriggerMode.SelectedIndex = GetParamValue<int>(DeviceParameterEnum.Camera3DTriggerMode);
				TriggerMode.SelectItemChanged -= TriggerMode_SelectItemChanged;
				TriggerMode.SelectItemChanged += TriggerMode_SelectItemChanged;
			}
		}

        private void TriggerMode_SelectItemChanged(object sender, EventArgs e)
        {
            // A negative index means nothing is selected, so only indices 0 and up are sent. For
            // example, choosing the third entry sends 2, and the callback reapplies index 2 and
            // refreshes control states.
            var select = TriggerMode.SelectedIndex;
            if (select > -1)
            {
				SetParamValue(DeviceParameterEnum.Camera3DTriggerMode, select, (x) => 
				{
					TriggerMode.SelectedIndex = select;
                    UpdateControlState();
				});
			}
        }

        private void UpdateSamplingCycle()
		{
			ParameterRange parameterRange;
			// Called after every exposure write, so the allowed range is fetched again each time
			// exposure changes.
			var result = Visitor.GetParamRange(DeviceParameterEnum.Camera3DSamplingCycle, out parameterRange);
			// On failure or a null range, the old limits stay but RaiseValue still refreshes the
			// display. Only the top is clamped: with a range of 10 to 5000, a value of 8000
			// becomes 5000, while 5 stays 5.
			if (result == ParamResultEnum.Success && parameterRange != null)
			{
				SamplingCycle.MaxValue = parameterRange.Max;
				SamplingCycle.MinValue = parameterRange.Min;
				if (SamplingCycle.Value > SamplingCycle.MaxValue)
				{
					// 超过最大值就设置为最大值
					SamplingCycle.Value = SamplingCycle.MaxValue;
				}
				UpdateToolTips(SamplingCycle, true);
			}
			SamplingCycle.RaiseValue();
		}

		private void UpdateBatchPoint()
		{
			// Batch point uses fixed limits of 10 to 10000 rather than a range read from the
			// device.
			BatchPoint.MaxValue = 10000;
			BatchPoint.MinValue = 10;
			UpdateToolTips(BatchPoint, true);
			BatchPoint.RaiseValue();
		}

		protected override string OnGetIP()
		{
			return _setting.NetSettings.IP;
		}

		protected override void OnSetIP(string ip)
		{
			// The setting is updated first and unconditionally. The callback given to
			// SetParamValue does nothing, and the base class then receives the address as well.
			_setting.NetSettings.IP = ip;
			this.SetParamValue(DeviceParameterEnum.Camera3DIP, ip, (x) => { });
			base.OnSetIP(ip);
		}

		public override void UpdateControlState()
        {
			// isGrab is true while the acquisition service runs, and isStopState is true when the
			// device is opened.
			var isGrab = ServiceManager.Instance.GetService<IZalnovioService>().Status == RunningStatus.Running;
			var isStopState = Device.Status == DeviceStatus.Opened;
			// Parameter rows follow the opened state and Port takes the opposite. Starting
			// acquisition and the sampling cycle need both the opened device and the running
			// service.
			Exposure.IsEnabled = isStopState;
			BatchPoint.IsEnabled = isStopState;
			TriggerMode.IsEnabled = isStopState;
			Port.IsEnabled = !isStopState;
			ImageType.IsEnabled = isStopState;
			Profile.IsEnabled = isStopState;
			StartDataAcq.IsEnabled = isStopState && isGrab;
			SamplingCycle.IsEnabled = isStopState && isGrab;
			base.UpdateControlState();
		}

		/// <summary>
		/// 获取网络端口
		/// </summary>
		/// <returns></returns>
		protected int OnGetPort()
		{
			return _setting.NetSettings.Port;
		}

		/// <summary>
		/// 设置网络端口
		/// </summary>
		/// <param name="port"></param>
		protected void OnSetPort(int port)
		{
			// As with IP, the setting is written before the device call, and the callback is
			// empty.
			_setting.NetSettings.Port = port;
			this.SetParamValue(DeviceParameterEnum.Camera3DPort, port, (x) => { });
		}

		/// <summary>
		/// 获取曝光时间
		/// </summary>
		/// <returns></returns>
		private double OnGetExposure()
		{
			return _setting.Exposure;
		}

		/// <summary>
		/// 设置曝光时间
		/// </summary>
		/// <param name="exposure"></param>
		private void OnSetExposure(double exposure)
		{
			// When not loading, the value goes to the device, the callback stores it in the
			// setting, and the sampling-cycle range is refreshed.
			if (IsLoadingParam) return;
			this.SetParamValue(DeviceParameterEnum.Camera3DExposure, exposure, (x) => { _setting.Exposure = x; });
			UpdateSamplingCycle();
		}

		/// <summary>
		/// 设置图像类型
		/// </summary>
		/// <param name="enumValue"></param>
		private void OnSetImageType(System.Enum enumValue)
		{
			// The row is built with typeof(ZendaDexImageTypeEnum), so the value is sent as-is and
			// cast back to that enum in the callback.
			this.SetParamValue(DeviceParameterEnum.Camera3DImageType, enumValue, (x) => { _setting.ImageType = (ZendaDexImageTypeEnum)x; });
		}

		/// <summary>
		/// 获取图像类型
		/// </summary>
		/// <returns></returns>
		private System.Enum OnGetImageType()
		{
			return _setting.ImageType;
		}

		/// <summary>
		/// 打开Profile文件执行时
		/// </summary>
		/// <param name="obj"></param>
		private void OnOpenProfileExecuted(object obj)
		{
			string fileName;
			var filter = ".par";
			// The dialog opens on the user's desktop and lists only .par files; if it is
			// cancelled, nothing changes.
			var path = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
			if (DialogUtilities.OpenFile("SamrtRay Profile(*" + filter + ")|*" + filter, path, out fileName))
			{
				// The chosen file name is sent to the device, the callback stores it, and
				// RaiseValue refreshes the text box from _setting.Profile.
				SetParamValue(DeviceParameterEnum.Camera3DProfile, fileName, (x) => { _setting.Profile = fileName; });
				Profile.RaiseValue();
			}
		}
        #endregion
    }
}
