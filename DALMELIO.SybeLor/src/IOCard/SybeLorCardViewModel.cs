/*
 * Presents a SybeLor card's settings as editable rows and keeps their visibility and enabled state
 * in step with the device. The constructor wraps the device's SybeLorCardSetting in two
 * per-protocol sub view models and appends their rows after the card-wide rows. UpdateControlState
 * then shows the rows of the active protocol and locks the rows while the device is open. The
 * first sub view model calls back into UpdateControlState when a choice changes another row's
 * state.
 */
namespace DALMELIO.SybeLor.IOCard

{
    using DALMELIO.Core.Collections;
    using DALMELIO.Infrastructure.ViewModels;
    using DALMELIO.Models.Base.Specific.Device;
    using DALMELIO.Presentation.ViewModels.Device.IOCard;
    using DALMELIO.Presentation.ViewModels.Property;
    using DALMELIO.Services.Zalnovio.Device.IOCard;

    public class SybeLorCardViewModel : IOCardViewModelBase
    {
        public IntTextBoxHeaderViewModel CardNo
        {
            get;
        }

        public SybeLor1SettingViewModel SybeLor1SettingViewModel
        {
            get;
        }

        public SybeLor2SettingViewModel SybeLor2SettingViewModel
        {
            get;
        }

        private readonly SybeLorCardSetting _setting;

        public SybeLorCardViewModel(IDevice deviceEntity) : base(deviceEntity, IOCardVendorEnum.SybeLor)
        {
            // The device's Setting must be a SybeLorCardSetting. With any other type, _setting is
            // null and the next line throws.
            _setting = deviceEntity.Setting as SybeLorCardSetting;
            SybeLor1SettingViewModel = new SybeLor1SettingViewModel(this, _setting.SybeLor1Setting);
            SybeLor2SettingViewModel = new SybeLor2SettingViewModel(this, _setting.SybeLor2Setting);
            // CardNo edits go straight to the setting through the setter and getter delegates and
            // are limited to the range 0–31.
            CardNo = new IntTextBoxHeaderViewModel("IOCard.AdLink.CardNo", x => _setting.CardNo = x, () => _setting.CardNo)
            {
                MinValue = 0,
                MaxValue = 31
            };
            // Row order: card number, scan interval, offline flag, then the first protocol's rows,
            // then the second protocol's rows.
            Items.Add(CardNo);
            Items.Add(ScanInterval);
            Items.Add(IsOffline);
            Items.AddRange(SybeLor1SettingViewModel.Items);
            Items.AddRange(SybeLor2SettingViewModel.Items);
        }

        public override void UpdateControlState()
        {
            // Rows are editable only while the device is not Opened.
            var isEnable = !(Device.Status == DeviceStatus.Opened);
            CardNo.IsEnabled = isEnable;
            if (Protocol == IOCardProtocolEnum.SybeLor1)
            {
                SybeLor1Setting renvator1Setting = _setting.SybeLor1Setting;
                foreach (var item in SybeLor1SettingViewModel.Items)
                {
                    item.IsVisible = true;
                    item.IsEnabled = isEnable;
                }
                // The typed description is shown only for the Asterisk index. For any other index,
                // the visitor builds the description from the module index itself.
                SybeLor1SettingViewModel.DeviceDescription.IsVisible = renvator1Setting.ModuleIndex == ModuleIndexEnum.Asterisk;
                SybeLor1SettingViewModel.Profile.IsEnabled = isEnable && renvator1Setting.IsUseProfile;

                foreach (var item in SybeLor2SettingViewModel.Items)
                {
                    item.IsVisible = false;
                    item.IsEnabled = isEnable;
                }
            }
            else if (Protocol == IOCardProtocolEnum.SybeLor2)
            {
                foreach (var item in SybeLor1SettingViewModel.Items)
                {
                    item.IsVisible = false;
                    item.IsEnabled = isEnable;
                }

                foreach (var item in SybeLor2SettingViewModel.Items)
                {
                    item.IsVisible = true;
                    item.IsEnabled = isEnable;
                }

            }
            // When Protocol is neither value, the sub-rows keep their previous visibility. The
            // base update runs last in every case.
            base.UpdateControlState();
        }

        protected override void OnPostResetParams()
        {
            // The sub view models resync with their just-reset settings before the base finishes
            // the reset.
            SybeLor1SettingViewModel.ResetParams();
            SybeLor2SettingViewModel.ResetParams();
            base.OnPostResetParams();
        }
    }
}
