/*
 * Holds the options of the first connection mode and round-trips them through XML attributes on an
 * element named after the class. Deserialize supplies a default for every missing attribute.
 * Serialize writes the same attribute names, and Reset restores most defaults.
 */
using System.Xml.Linq;

using DALMELIO.Core.Serialization;

namespace DALMELIO.Advantech.IOCard
{
    /// <summary>
    /// Advantech第一种连接方式配置
    /// </summary>
    public class Advantech1Setting : AdvantechSettingBase
    {
        /// <summary>
        /// Because this is nameof the class, AdvantechIOCardSetting looks up this mode's child
        /// element by the class name, and renaming the class changes the saved element name.
        /// </summary>
        public const string SegSetting = nameof(Advantech1Setting);

        /// <summary>
        /// 获取或设置模块索引
        /// </summary>
        public ModuleIndexEnum ModuleIndex
        {
            get;
            set;
        }

        /// <summary>
        /// 获取或设置输入是否反转
        /// </summary>
        public bool IsInputReverse
        {
            get;
            set;
        }

        /// <summary>
        /// 获取或设置输出是否反转
        /// </summary>
        public bool IsOutputReverse
        {
            get;
            set;
        }

        /// <summary>
        /// 是否使用Profile
        /// </summary>
        public bool IsUseProfile
        {
            get;
            set;
        }

        /// <summary>
        /// 获取或设置Profile文件完整路径
        /// </summary>
        public string Profile
        {
            get;
            set;
        } = string.Empty;

        /// <summary>
        /// 反序列化对象
        /// </summary>
        /// <param name="ele">XElement对象</param>
        public override void Deserialize(XElement ele)
        {
            // A missing attribute gives Asterisk. With that value, the view model shows the
            // free-text description, and the visitor uses that description as typed instead of
            // building one from the model.
            ModuleIndex = ele.GetAttributeValue("ModuleIndex", ModuleIndexEnum.Asterisk);
            DeviceDescription = ele.GetAttributeValue("DeviceDescription", string.Empty);
            IsInputReverse = ele.GetAttributeValue("IsInputReverse", false);
            IsOutputReverse = ele.GetAttributeValue("IsOutputReverse", false);
            // IsUseProfile falls back to false when the attribute is absent.
            IsUseProfile = ele.GetAttributeValue("IsUseProfile", false);
            Profile = ele.GetAttributeValue("Profile", string.Empty);
        }

        /// <summary>
        /// 序列化对象
        /// </summary>
        /// <returns>XElement对象</returns>
        public override XElement Serialize()
        {
            // Attribute names come from nameof, so each must stay identical to the string literal
            // read in Deserialize. Otherwise a saved value would reload as its default.
            XElement ele = new XElement(SegSetting);

            ele.SetAttributeValue(nameof(DeviceDescription), DeviceDescription);
            ele.SetAttributeValue(nameof(IsInputReverse), IsInputReverse);
            ele.SetAttributeValue(nameof(IsOutputReverse), IsOutputReverse);
            ele.SetAttributeValue(nameof(ModuleIndex), ModuleIndex);
            ele.SetAttributeValue(nameof(IsUseProfile), IsUseProfile);
            ele.SetAttributeValue(nameof(Profile), Profile);

            return ele;
        }

        /// <summary>
        /// 重置
        /// </summary>
        public override void Reset()
        {
            ModuleIndex = ModuleIndexEnum.Asterisk;
            DeviceDescription = string.Empty;
            IsInputReverse = false;
            IsOutputReverse = false;
            Profile = string.Empty;
        }
    }
}
