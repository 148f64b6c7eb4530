/*
 * Stores the second connection mode's options: a numeric module index, the device description, and
 * the input and output access modes. It maps them to XML attributes under an element named
 * Advantech2Setting.
 */
using System.Xml.Linq;

using DALMELIO.Core.Serialization;

namespace DALMELIO.Advantech.IOCard
{
    /// <summary>
    /// Advantech 第二种连接方式配置
    /// </summary>
    public class Advantech2Setting : AdvantechSettingBase
    {
        /// <summary>
        /// AdvantechIOCardSetting uses this name to find this mode's element when it splits the
        /// saved XML into the two modes.
        /// </summary>
        public const string SegSetting = nameof(Advantech2Setting);

        /// <summary>
        /// 模块索引
        /// </summary>
        public int ModuleIndex
        {
            get;
            set;
        }

        /// <summary>
        /// 输入模式
        /// </summary>
        public AccessModeEnum InputMode
        {
            get;
            set;
        } = AccessModeEnum.ModeRead;

        /// <summary>
        /// 输出模式
        /// </summary>
        public AccessModeEnum OutputMode
        {
            get;
            set;
        } = AccessModeEnum.ModeWrite;

        /// <summary>
        /// 反序列化对象
        /// </summary>
        /// <param name="ele">XElement对象</param>
        public override void Deserialize(XElement ele)
        {
            // The fallbacks here (0, ModeRead, ModeWrite, empty description) equal both the
            // property initializers and Reset. A missing attribute, a new object and a reset
            // object therefore hold the same values.
            ModuleIndex = ele.GetAttributeValue("ModuleIndex", 0);
            DeviceDescription = ele.GetAttributeValue("DeviceDescription", string.Empty);
            InputMode = ele.GetAttributeValue("InputMode", AccessModeEnum.ModeRead);
            OutputMode = ele.GetAttributeValue("OutputMode", AccessModeEnum.ModeWrite);
        }

        /// <summary>
        /// 序列化对象
        /// </summary>
        /// <returns>XElement对象</returns>
        public override XElement Serialize()
        {
            // Attribute names come from nameof, so they must match the literals in Deserialize, or
            // the values reload as defaults.
            XElement ele = new XElement(SegSetting);

            ele.SetAttributeValue(nameof(DeviceDescription), DeviceDescription);
            ele.SetAttributeValue(nameof(InputMode), InputMode);
            ele.SetAttributeValue(nameof(OutputMode), OutputMode);
            ele.SetAttributeValue(nameof(ModuleIndex), ModuleIndex);

            return ele;
        }

        /// <summary>
        /// 重置
        /// </summary>
        public override void Reset()
        {
            DeviceDescription = string.Empty;
            ModuleIndex = 0;
            InputMode = AccessModeEnum.ModeRead;
            OutputMode = AccessModeEnum.ModeWrite;
        }
    }
}
