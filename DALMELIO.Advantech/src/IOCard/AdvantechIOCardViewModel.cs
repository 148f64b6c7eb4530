/*
 * Device view model for Advantech digital IO cards. It owns two mode panels that edit the device's
 * setting in place and merges their controls into one property list. On each UpdateControlState it
 * shows only the panel for the current Protocol and enables editing only while the device is not
 * closed. The panels call back into UpdateControlState when the module index or the use-profile
 * flag changes.
 */
using DALMELIO.Core.Collections;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Presentation.ViewModels;
using DALMELIO.Presentation.ViewModels.Common;
using DALMELIO.Presentation.ViewModels.Device.IOCard;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Services.Zalnovio.Device.IOCard;

namespace DALMELIO.Advantech.IOCard
{
    /// <summary>
    /// Advantech数字量输入输出卡视图模型
    /// </summary>
    public class AdvantechIOCardViewModel : IOCardViewModelBase
    {
        private readonly AdvantechIOCardSetting _setting;

        /// <summary>
        /// 获取Advantech1配置视图模型
        /// </summary>
        public Advantech1SettingViewModel Advantech1SettingViewModel
        {
            get;
        }

        /// <summary>
        ///  获取Advantech2配置视图模型
        /// </summary>
        public Advantech2SettingViewModel Advantech2SettingViewModel
        {
            get;
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="deviceEntity">设备对象</param>
        public AdvantechIOCardViewModel(IDevice deviceEntity)
            : base(deviceEntity, IOCardVendorEnum.Advantech)
        {
            AdvantechIOCard card = deviceEntity as AdvantechIOCard;
            _setting = deviceEntity.Setting as AdvantechIOCardSetting;
            // Both panels receive the mode objects of this setting, so their edits land directly
            // in the device's setting.
            Advantech1SettingViewModel = new Advantech1SettingViewModel(this, _setting.Advantech1Setting);
            Advantech2SettingViewModel = new Advantech2SettingViewModel(this, _setting.Advantech2Setting);

            // 添加设备通用参数
            Items.Add(ScanInterval);
            Items.Add(IsOffline); 

            // The controls of both panels stay in Items at all times. Switching protocol only
            // toggles IsVisible.
            Items.AddRange(Advantech1SettingViewModel.Items);
            Items.AddRange(Advantech2SettingViewModel.Items);
        }

        /// <summary>
        /// 更新控件状态
        /// </summary>
        public override void UpdateControlState()
        {
            // Editing is allowed only when the status is not Closed. For example, a closed device
            // in mode 1 shows the mode-1 items, but all of them are disabled.
            var isOffline = Device.Status == DeviceStatus.Closed;
            var isEnabled = !isOffline;

            if(Protocol == IOCardProtocolEnum.Advantech1)
            {
                var modelSetup = _setting.Advantech1Setting;

                foreach(var item in Advantech1SettingViewModel.Items)
                {
                    item.IsVisible = true;
                    item.IsEnabled = isEnabled;
                }

                // The description is shown only for Asterisk, because for any other index the
                // visitor builds the description from the card model and the module index.
                Advantech1SettingViewModel.DeviceDescription.IsVisible =
                    modelSetup.ModuleIndex == ModuleIndexEnum.Asterisk;

                // This runs after the loop so it overrides the IsEnabled set there: the path is
                // editable only when the device allows editing and use-profile is ticked.
                Advantech1SettingViewModel.Profile.IsEnabled =
                    isEnabled && modelSetup.IsUseProfile;

                foreach (var item in Advantech2SettingViewModel.Items)
                {
                    item.IsVisible = false;
                    item.IsEnabled = isEnabled;
                }
            }
            else if(Protocol == IOCardProtocolEnum.Advantech2)
            {
                // If Protocol is neither Advantech value, neither branch runs and the items keep
                // their previous state.
                foreach (var item in Advantech1SettingViewModel.Items)
                {
                    item.IsVisible = false;
                    item.IsEnabled = isEnabled;
                }

                foreach (var item in Advantech2SettingViewModel.Items)
                {
                    item.IsVisible = true;
                    item.IsEnabled = isEnabled;
                }
            }

            base.UpdateControlState();
        }

        /// <summary>
        /// 应用对象属性值后执行的方法
        /// </summary>
        protected override void OnPostResetParams()
        {
            // The panels resync from the setting before the base finishes its own post-reset work.
            Advantech1SettingViewModel.ResetParams();
            Advantech2SettingViewModel.ResetParams();

            base.OnPostResetParams();
        }
    }
}
