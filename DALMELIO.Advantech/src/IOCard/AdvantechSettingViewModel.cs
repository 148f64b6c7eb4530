/*
 * Shared base for the two mode panels. It keeps the owning card view model, which the panels call
 * back to refresh control state. It also keeps the mode setting object, which each subclass casts
 * to its concrete type. ResetParams is abstract, so the owner can resync every panel from its
 * setting after values are applied.
 */
using DALMELIO.Presentation.ViewModels;
using DALMELIO.Presentation.ViewModels.Property;

namespace DALMELIO.Advantech.IOCard
{
    /// <summary>
    /// Advantech采集卡配置界面
    /// </summary>
    public abstract class AdvantechSettingViewModel : GroupHeaderControlViewModel
    {
        /// <summary>
        /// 重置参数
        /// </summary>
        public abstract void ResetParams();

        /// <summary>
        /// 配置所属设备
        /// </summary>
        public AdvantechIOCardViewModel Owner
        {
            get;
        }

        /// <summary>
        /// 获取Advantech基础配置对象
        /// </summary>
        public AdvantechSettingBase AdvantechSetting
        {
            get;
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public AdvantechSettingViewModel(AdvantechIOCardViewModel owner, AdvantechSettingBase advantechSetting, string description )
                                        :base(description)
        {
            Owner = owner;
            AdvantechSetting = advantechSetting;
        }
    }
}
