/*
 * Builds the property editor for a MivoLia IO card. The constructor wraps the setting's nested
 * MivoLia options in a child view model, then lists the card number, scan interval, offline flag
 * and child items in Items. UpdateControlState locks the card number and those options while the
 * device is opened, and makes the options visible under the MivoLia protocol.
 */
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Services.Zalnovio.Device.IOCard;
using DALMELIO.Core.Collections;
using DALMELIO.Presentation.ViewModels.Device.IOCard;
using System.Collections.Generic;

namespace DALMELIO.MivoLia.IOCard
{
    public class MivoLiaIOCardViewModel : IOCardViewModelBase
    {
        private readonly MivoLiaIOCardSetting _setting;
        public MivoLiaSettingImplementViewModel MivoLiaSettingViewModel { get; }
        public IntTextBoxHeaderViewModel CardNo { get; }

        public MivoLiaIOCardViewModel(IDevice deviceEntity) : base(deviceEntity, IOCardVendorEnum.MivoLia)
        {
            // The device must carry a MivoLiaIOCardSetting, since the next line reads its
            // MivoLiaSetting.
            _setting = deviceEntity.Setting as MivoLiaIOCardSetting;
            this.MivoLiaSettingViewModel = new MivoLiaSettingImplementViewModel(this, _setting.MivoLiaSetting);
            // Card number editor limited to 0 to 31; the value writes straight into the setting.
            CardNo = new IntTextBoxHeaderViewModel("IOCard.AdLink.CardNo", (x) => _setting.CardNo = x, () => _setting.CardNo)
            {
                MinValue = 0,
                MaxValue = 31
            };

            // The order of these adds is the order the editors are listed in Items.
            Items.Add(CardNo);
            Items.Add(ScanInterval);
            Items.Add(IsOffline);
            Items.AddRange(MivoLiaSettingViewModel.Items);
        }

        public override void UpdateControlState()
        {
            // Any status other than Opened counts as not initialized, so editing stays enabled
            // while the device is closed.
            bool isInited = Device.Status == DeviceStatus.Opened;

            //enable
            CardNo.IsEnabled = !isInited;

            //visible
            if (Protocol == IOCardProtocolEnum.MivoLia)
            {
                foreach (var item in MivoLiaSettingViewModel.Items)
                {
                    item.IsVisible = true;
                    item.IsEnabled = !isInited;
                }
            }

            base.UpdateControlState();
        }
        protected override void OnPostResetParams()
        {
            // Resets the card specific options before the base parameters so both return to
            // defaults together.
            MivoLiaSettingViewModel.ResetParams();
            base.OnPostResetParams();
        }
    }
}
