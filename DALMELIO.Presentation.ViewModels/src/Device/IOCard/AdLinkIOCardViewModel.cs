/*
 * Adds a card-number field, limited to 0 through 31, to the base I/O card settings, and lists it
 * before the scan interval and the offline switch. The field writes straight to this vendor's
 * setting object and, like the base fields, is editable only while the device is closed.
 */
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Services.Zalnovio.Device.IOCard;

namespace DALMELIO.Presentation.ViewModels.Device.IOCard
{
    public class AdLinkIOCardViewModel : IOCardViewModelBase
    {
        AdLinkIOCardSetting _setting;
        public IntTextBoxHeaderViewModel CardNo { get; }

        public AdLinkIOCardViewModel(IDevice deviceEntity) : base(deviceEntity, IOCardVendorEnum.AdLink)
        {
            _setting = deviceEntity.Setting as AdLinkIOCardSetting;
            CardNo = new IntTextBoxHeaderViewModel("IOCard.AdLink.CardNo", (x) => _setting.CardNo = x, () => _setting.CardNo) { MinValue = 0, MaxValue = 31 };
            Items.Add(CardNo);
            Items.Add(ScanInterval);
            Items.Add(IsOffline);
        }

        public override void UpdateControlState()
        {
            // Card number can only be edited while the device is Closed.
            bool isDisconnected = Device.Status == DeviceStatus.Closed;
            CardNo.IsEnabled = isDisconnected;
            base.UpdateControlState();
        }
    }
}
