using System.Xml.Linq;
using DALMELIO.Core.Serialization; // 引入序列化命名空间
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.CognexExt.Models.InnerAtoms.Base; // 引入内部 ATOM 基础命名空间

namespace DALMELIO.CognexExt.Models.InnerAtoms.CogToolInnerAtoms
{
    /// <summary>
    /// Setting of the vertical point line atom
    /// </summary>
    public class InnerAtomSetting_VerticalPointLine : InnerAtomInputSettingBase
    {
        /// <summary>
        /// Gets or Sets the referenced point id
        /// </summary>
        public string Point { get; set; }
        /// <summary>
        /// Gets or Sets the referenced line or segment id
        /// </summary>
        public string Segment { get; set; }

        /// <param name="innerAtomBase">the owner atom</param>
        public InnerAtomSetting_VerticalPointLine(InnerAtomBase innerAtomBase) : base(innerAtomBase) { }

        #region Serialize/Deserialize

        protected override void DoDeserialize(XElement ele)
        {
            // Assumes the VerticalPointLine child element exists. Missing attributes fall back to
            // empty strings rather than null, which still passes the null checks in
            // GetSettingValidState.
            XElement elePBArray = ele.Element("VerticalPointLine"); // 获取名为 "VerticalPointLine" 的元素。
            ImageDataKey = XmlHelper.GetAttributeValue(elePBArray, "ImageDataKey", string.Empty); // 从 XML 元素中获取图像数据键属性值，默认为空字符串。
            Point = XmlHelper.GetAttributeValue(elePBArray, "Point", ""); // 获取字符串类型的属性值
            Segment = XmlHelper.GetAttributeValue(elePBArray, "Segment", ""); // 获取字符串类型的属性值
        }

        protected override XElement DoSerialize()
        {
            // The element names here must match those read in DoDeserialize, or saved settings
            // will not load.
            XElement eleSetting = new XElement("Setting");   // 创建一个新的 XElement 对象，名为 "Setting"。
            XElement eleVerticalPointLine = new XElement("VerticalPointLine"); // 创建一个新的 XElement 对象，名为 "VerticalPointLine"。
            eleVerticalPointLine.SetAttributeValue("ImageDataKey", ImageDataKey); // 将图像数据键属性添加到 XML 元素中。
            eleVerticalPointLine.SetAttributeValue("Point", Point); // 将点属性添加到 XML 元素中。
            eleVerticalPointLine.SetAttributeValue("Segment", Segment); // 将线段属性添加到 XML 元素中。
            eleSetting.Add(eleVerticalPointLine); // 将 VerticalPointLine 元素添加到设置元素中。
            return eleSetting;
        }
        #endregion
    }
}
