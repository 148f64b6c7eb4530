/*
 * Adds the input and output reverse check boxes to the card's setting group, each bound through
 * getter and setter delegates straight to the setting object passed in.
 */
using DALMELIO.Core.Utilities;
using DALMELIO.Presentation.ViewModels.Device;
using DALMELIO.Presentation.ViewModels.Property;

namespace DALMELIO.MivoLia.IOCard
{
    /// <summary>
    /// ChouCe设置ViewModelBase类
    /// </summary>
    public class MivoLiaSettingImplementViewModel: MivoLiaSettingViewModel
    {
        /// <summary>
        /// 输入反转
        /// </summary>
        public CheckBoxHeaderViewModel IsInputReverse { get; }

        /// <summary>
        /// 输出反转
        /// </summary>
        public CheckBoxHeaderViewModel IsOutputReverse { get; }

        /// <summary>
        /// 构造函数-ChouCe设置ViewModelBase类
        /// </summary>
        public MivoLiaSettingImplementViewModel(MivoLiaIOCardViewModel owner, MivoLiaSetting setting) : base(owner, setting, "MivoLiaSetting")
        {
            // The lambdas capture the setting instance, so ticking a box writes the flag at once
            // and the box reads it back from the same object; the boxes go into Items input first,
            // then output.
            IsInputReverse = new CheckBoxHeaderViewModel("MivoLia.IsInputReverse",
                (x) => { setting.IsInputReverse = x; }, () => setting.IsInputReverse);
            IsOutputReverse = new CheckBoxHeaderViewModel("MivoLia.IsOutputReverse",
                (x) => { setting.IsOutputReverse = x; }, () => setting.IsOutputReverse);
           Items.Add(IsInputReverse);
            Items.Add(IsOutputReverse);
        }

        /// <summary>
        /// 设置是否使用配置文件
        /// </summary>
        private void SetIsUseProfile(bool value)
        {
            Owner.UpdateControlState();//为了IsAllowRefresh值变换时的刷新
        }

        /// <inheritdoc />
        protected override void OnClean()
        {
            base.OnClean();
        }

        #region IResetToDefaultParam implement

        public override void ResetParams()
        {
            
        }
        #endregion
    }
}
