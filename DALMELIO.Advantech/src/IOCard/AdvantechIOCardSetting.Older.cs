/*
 * Groups the two connection-mode settings under one device setting and stores them as an XML
 * string. Serialize wraps both mode elements in an AdvantechSetting element and converts it to a
 * string. Deserialize parses the string back and hands each child element to its own mode object.
 * Reset and Clone work on both modes together.
 */
using System.Xml.Linq;

using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base;

namespace DALMELIO.Advantech.IOCard
{
    /// <summary>
    /// Advantech采集卡配置
    /// </summary>
    public class AdvantechIOCardSetting : ISetting
    {
        public const string SegAdvantechSetting = "AdvantechSetting";

        /// <summary>
        /// 获取Advantech第一种连接方式模型配置
        /// </summary>
        public Advantech1Setting Advantech1Setting
        {
            get;
        } = new Advantech1Setting();

        /// <summary>
        /// 获取Advantech第二种连接方式模型配置
        /// </summary>
        public Advantech2Setting Advantech2Setting
        {
            get;
        } = new Advantech2Setting();

        /// <summary>
        /// 反序列化对象
        /// </summary>
        /// <param name="data"></param>
        public void Deserialize(object data)
        {
            // Any data that is not a string is ignored, and the current values of both modes stay
            // as they are.
            if (data is string str)
            {
                XElement ele = str.XmlDeserialize<XElement>();

                XElement advantechSettingEle = ele.Element(SegAdvantechSetting);
                // Each mode element is found by the class-name constant that the same mode's
                // Serialize uses as its element name.
                XElement advantech1Ele = advantechSettingEle.Element(Advantech1Setting.SegSetting);
                XElement advantech2Ele = advantechSettingEle.Element(Advantech2Setting.SegSetting);

                Advantech1Setting.Deserialize(advantech1Ele);
                Advantech2Setting.Deserialize(advantech2Ele);
            }
        }

        /// <summary>
        /// 序列化对象
        /// </summary>
        /// <returns>序列化结果</returns>
        public object Serialize()
        {
            XElement advantech1Ele = Advantech1Setting.Serialize();
            XElement advantech2Ele = Advantech2Setting.Serialize();

            // The two mode elements become children, mode 1 first. Reading looks them up by name,
            // so their order does not matter.
            XElement ele = new XElement(SegAdvantechSetting, advantech1Ele, advantech2Ele);

            return ele.XmlSerialize();
        }

        /// <summary>
        /// 设置为默认值
        /// </summary>
        public void Reset()
        {
            Advantech1Setting.Reset();
            Advantech2Setting.Reset();
        }

        /// <summary>
        /// 克隆当前对象
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // The clone gets its own mode objects, copied from the current values.
            AdvantechIOCardSetting clone = new AdvantechIOCardSetting();
            // Copying through Serialize and Deserialize carries over only the attributes each mode
            // writes.
            clone.Advantech1Setting.Deserialize(Advantech1Setting.Serialize());
            clone.Advantech2Setting.Deserialize(Advantech2Setting.Serialize());
            return clone;
        }
    }
}
