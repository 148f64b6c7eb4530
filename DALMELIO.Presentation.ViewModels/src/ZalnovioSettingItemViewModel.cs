/*
 * A setting row backed by a plain bool instead of a parameter. InitSettingValue takes a bool,
 * stores it with the bool type and clears Changed; other content leaves the value as it was.
 * SaveSettingValue ignores its argument and runs SaveConfigAction when one is set.
 */
using DALMELIO.Core;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Services.SystemServices;

namespace DALMELIO.Presentation.ViewModels
{
    /// <summary>
    /// VPS系统参数
    /// </summary>
    public class ZalnovioSettingItemViewModel : VPSettingItemViewModelBase
    {
        /// <summary>
        /// 初始化配置类
        /// </summary>
        /// <param name="content"></param>
        public override void InitSettingValue(object content)
        {
            if (content is bool)
            {
                bool val = (bool)content;
                ItemValueType = typeof(bool);
                _settingValue = val;
            }
            Changed = false;
        }

        /// <summary>
        /// 保存配置类
        /// </summary>
        /// <param name="settingValue"></param>
        public override void SaveSettingValue(object settingValue)
        {
            if (SaveConfigAction != null)
            {
                SaveConfigAction.Invoke();
            }
        }
    }
}
