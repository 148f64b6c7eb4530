/*
 * Builds the property-editor view model for a LeadShine IO card. It binds editable items to the
 * device's LeadShineIOCardSetting, adds them to the base Items list, and locks them while the
 * device is open. The card-number box and the nested detail view model read and write the setting
 * object directly through getter and setter lambdas, so edits go straight into the shared setting
 * instance. UpdateControlState and OnPostResetParams update this class's own items first and then
 * call the base class.
 */
using DALMELIO.Core.Collections;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Presentation.ViewModels.Device.IOCard;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Services.Zalnovio.Device.IOCard;

namespace DALMELIO.LeadShine.IOCard
{
    public class LeadShineIOCardViewModel : IOCardViewModelBase
    {
        private readonly LeadShineIOCardSetting _setting;
        #region UI Properties

        /// <summary>
        /// LeadShine 부가 속성 정보 표현하는 뷰모델 
        /// </summary>
        public LeadShineIOSettingImplementViewModel LeadShineSettingViewModel { get; }
        #endregion

        public IntTextBoxHeaderViewModel CardNo { get; }
        public LeadShineIOCardViewModel(IDevice device)
            : base(device, IOCardVendorEnum.LeadShine)
        {
            // Precondition: device.Setting must be a LeadShineIOCardSetting, because the cast uses
            // as and the lines below use the result without a null check.
            _setting = device.Setting as LeadShineIOCardSetting;

            // 상세설정 뷰모델 생성
            LeadShineSettingViewModel = new LeadShineIOSettingImplementViewModel(
                this, _setting.leadShineSetting);

            // The box bounds limit the card number to 0 through 7.
            CardNo = new IntTextBoxHeaderViewModel("IOCard.AdLink.CardNo",
                x => _setting.CardNo = x,
                () => _setting.CardNo)
            { MinValue = 0, MaxValue = 7 };

            // Items are appended in this order, so the detail view model's items come after the
            // base class's ScanInterval and IsOffline entries.
            Items.Add(CardNo);
            Items.Add(ScanInterval);
            Items.Add(IsOffline);
            Items.AddRange(LeadShineSettingViewModel.Items);
        }

        public override void UpdateControlState()
        {
            // Editing is allowed for any device status other than Opened.
            var isEnable = Device.Status != DeviceStatus.Opened;
            CardNo.IsEnabled = isEnable;
            // LeadShine 사용시
            if (Protocol == IOCardProtocolEnum.LeadShine)
            {
                // Only under the LeadShine protocol are the detail items shown and given the same
                // enable rule; for other protocols their state is left untouched here before the
                // base call runs.
                foreach (var item in LeadShineSettingViewModel.Items)
                {
                    item.IsVisible = true;
                    item.IsEnabled = isEnable;
                }
            }

            base.UpdateControlState();
        }

        /// <summary>
        /// The detail view model resets before the base class's post-reset step runs.
        /// </summary>
        protected override void OnPostResetParams()
        {
            LeadShineSettingViewModel.ResetParams();
            base.OnPostResetParams();
        }

    }
}
