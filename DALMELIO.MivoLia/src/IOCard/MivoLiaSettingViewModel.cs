using DALMELIO.Presentation.ViewModels.Property;

namespace DALMELIO.MivoLia.IOCard
{
    /// <summary>
    /// ChouCe参数设置ViewModelBase类
    /// </summary>
    public abstract class MivoLiaSettingViewModel: GroupHeaderControlViewModel
    {

        
        /// <summary>
        /// Called to put the panel's values back to their defaults.
        /// </summary>
        public abstract void ResetParams();

        /// <summary>
        /// MivoLia IO卡ViewModel
        /// </summary>
        public MivoLiaIOCardViewModel Owner { get; }
        /// <summary>
        /// ChouCe的参数配置
        /// </summary>
        public MivoLiaSettingBase MivoLiaSetting { get; }

        /// <summary>
        /// 构造函数-ChouCe参数设置ViewModelBase类
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="mivoliaSetting"></param>
        /// <param name="description"></param>
        public MivoLiaSettingViewModel(MivoLiaIOCardViewModel owner, MivoLiaSettingBase mivoliaSetting, string description):base(description)
        {
            // Owner is kept so derived panels can ask the owning device view to refresh its
            // control state.
            Owner = owner;
            MivoLiaSetting = mivoliaSetting;
        }

        
    }
}
