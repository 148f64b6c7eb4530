/*
 * Defines the detail-settings view models for a LeadShine IO card, built as a group header view
 * model inside the card view model. The abstract base keeps the owning card view model and
 * requires a ResetParams step, which the owner calls after its own parameters are reset. The
 * concrete class adds two check boxes bound to the input and output reverse flags of a
 * LeadShineSetting.
 */
using System.Runtime.CompilerServices;

using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Presentation.ViewModels.Property;

namespace DALMELIO.LeadShine.IOCard
{
    /// <summary>
    /// LeadShine IO카드 상세설정 뷰모델의 부모클래스
    /// </summary>
    public abstract class LeadShineSettingViewModel : GroupHeaderControlViewModel
    {
        private readonly LeadShineSettingBase _setting;
        /// <summary>
        /// Called from the owner's OnPostResetParams before the owner's base reset step runs.
        /// </summary>
        public abstract void ResetParams();

        /// <summary>
        /// 상세 설정 뷰모델의 소유자 객체.
        /// </summary>
        public LeadShineIOCardViewModel Owner { get; }

        /// <summary>
        /// The setting is typed as the base class here; the concrete constructor passes its
        /// LeadShineSetting, so the check boxes and this base share one object.
        /// </summary>
        public LeadShineSettingViewModel(
            LeadShineSettingBase setting, LeadShineIOCardViewModel owner, string description)
            : base(description)
        {
            _setting = setting;
            Owner = owner;
        }
    }

    /// <summary>
    /// LeadShine IO카드 상세설정 뷰모델
    /// </summary>
    public class LeadShineIOSettingImplementViewModel : LeadShineSettingViewModel
    {         
        /// <summary>
        /// 입력 반전 여부
        /// </summary>
        public CheckBoxHeaderViewModel IsInputReverse { get; }
        /// <summary>
        /// 출력 반전 여부
        /// </summary>
        public CheckBoxHeaderViewModel IsOutputReverse { get; }

        /// <summary>
        /// 카드 번호
        /// </summary>
        public IntTextBoxHeaderViewModel CardNo { get; }

        
        public LeadShineIOSettingImplementViewModel
            (LeadShineIOCardViewModel owner, LeadShineSetting setting)
            : base(setting, owner, "LeadShineSetting")
        {
            // Each check box reads and writes the passed setting through lambdas, so the setting
            // must not be null and every change goes straight into it.
            IsInputReverse = new CheckBoxHeaderViewModel("IsInputReverse",
               x => setting.IsInputReverse = x,
               () => setting.IsInputReverse);
            IsOutputReverse = new CheckBoxHeaderViewModel("IsOutputReverse",
               x => setting.IsOutputReverse = x,
               () => setting.IsOutputReverse);

            // These two items are added here, and the owner appends this Items list to its own
            // during its constructor.
            Items.Add(IsInputReverse);
            Items.Add(IsOutputReverse);
           
        }

        protected override void OnClean()
        {
            base.OnClean();
        }

        public override void ResetParams()
        {

        }

    }
}
