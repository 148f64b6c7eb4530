/*
 * Holds the PMAlign search settings together with the CogPMAlignTool itself: rotation and scale
 * ranges, polarity and mask flags, train and search region types, and the key of the input image.
 * Serialization builds a Setting element with two children: PMAlign, which carries these values as
 * attributes, and the tool content returned by GetCogToolXMLContent. Deserialization reads the
 * PMAlign child. When a child named Tool is present, it also restores the tool from that child.
 * Neither method calls the base, so this class alone decides the element layout.
 */
using Cognex.VisionPro.PMAlign;
using System.Xml.Linq;
using DALMELIO.CognexExt.Models.InnerAtoms.Base;
using DALMELIO.Core.Serialization;

namespace DALMELIO.CognexExt.Models.InnerAtoms.CogToolInnerAtoms
{
    /// <summary>
    /// PMAlign算法的内联点输入设置信息
    /// </summary>
    public class InnerAtomSetting_PMAlign : InnerAtomInputSettingBase
    {
        public InnerAtomSetting_PMAlign(InnerAtomBase atom) : base(atom)
        {
            // The tool is created first so that the flags below can be OR-ed onto its current
            // record settings, which keeps any bits already set.
            CogTool = new CogPMAlignTool();
            // 输出图像
            ((CogPMAlignTool)CogTool).CurrentRecordEnable |= (CogPMAlignCurrentRecordConstants)4096;
            ((CogPMAlignTool)CogTool).CurrentRecordEnable |= (CogPMAlignCurrentRecordConstants)16;
        }

        #region Properties

        /// <summary>
        /// 角度最小值
        /// </summary>
        public double RotationLow { get; set; } = -15;
        /// <summary>
        /// 角度最大值
        /// </summary>
        public double RotationHigh { get; set; } = 15;
        /// <summary>
        /// 缩放最小值
        /// </summary>
        public double ScaleLow { get; set; } = 0.9;
        /// <summary>
        /// 缩放最大值
        /// </summary>
        public double ScaleHigh { get; set; } = 1.1;
        /// <summary>
        /// 是否忽略极性
        /// </summary>
        public bool NeedIgnorePolarity { get; set; }
        /// <summary>
        /// 训练区域类型
        /// </summary>
        public TrainRegion TrainRegionType { get; set; }
        /// <summary>
        /// 是否需要创建模型
        /// </summary>
        public bool NeedCreateModel { get; set; } = false;
        /// <summary>
        /// 搜索区域类型
        /// </summary>
        public SearchRegion SearchRegionType { get; set; }

            public bool NeedMask { get; set; }

        #endregion

        #region DeSerialization

        /// <summary>
        /// 反序列化
        /// </summary>
        /// <param name="ele"></param>
        protected override void DoDeserialize(XElement ele)
        {
            // The values are on the PMAlign child, not on ele itself, which matches the layout
            // DoSerialize writes.
            XElement element = ele.Element("PMAlign");

            ImageDataKey = element.GetAttributeValue("ImageDataKey", string.Empty);
            // The rotation bounds are read as doubles and stored in double properties.
            RotationLow = element.GetAttributeValue<double>("RotationLow", -15);
            RotationHigh = element.GetAttributeValue<double>("RotationHigh", 15);
            // The rotation, scale and flag fallbacks match the property initializers, so a missing
            // attribute gives the same value as a fresh setting. For example, ScaleLow is 0.9 and
            // ScaleHigh is 1.1.
            ScaleLow = element.GetAttributeValue("ScaleLow", 0.9);
            ScaleHigh = element.GetAttributeValue("ScaleHigh", 1.1);
            NeedMask = element.GetAttributeValue("NeedMask", false);
            NeedCreateModel = element.GetAttributeValue("NeedCreateModel", false);
            NeedIgnorePolarity = element.GetAttributeValue("NeedIgnorePolarity", false);
            // Both region types fall back to CogRectangleAffine when the attribute is absent.
            TrainRegionType = element.GetAttributeValue("TrainRegionType", TrainRegion.CogRectangleAffine);
            SearchRegionType = element.GetAttributeValue("SearchRegionType", SearchRegion.CogRectangleAffine);

            // Tool content is restored only when a Tool child exists. Otherwise the tool made in
            // the constructor keeps its current state.
            if (ele.Element("Tool") is XElement toolElement)
            {
                SetCogToolContentFromXML(toolElement);
            }
        }

        #endregion

        #region Serialization

        /// <summary>
        /// 序列化
        /// </summary>
        /// <returns></returns>
        protected override XElement DoSerialize()
        {
            // The root element has no attributes of its own. All scalar values go on the PMAlign
            // child.
            XElement res = new("Setting");

            XElement element = new("PMAlign");

            element.SetAttributeValue("ImageDataKey", ImageDataKey);
            element.SetAttributeValue("RotationLow", RotationLow);
            element.SetAttributeValue("RotationHigh", RotationHigh);
            element.SetAttributeValue("ScaleLow", ScaleLow);
            element.SetAttributeValue("ScaleHigh", ScaleHigh);
            element.SetAttributeValue("NeedMask", NeedMask);
            element.SetAttributeValue("NeedCreateModel", NeedCreateModel);
            element.SetAttributeValue("NeedIgnorePolarity", NeedIgnorePolarity);
            element.SetAttributeValue("TrainRegionType", TrainRegionType);
            element.SetAttributeValue("SearchRegionType", SearchRegionType);

            XElement tool = GetCogToolXMLContent();

            // PMAlign is added before the tool content, so it is always the first child.
            res.Add(element);
            res.Add(tool);

            return res;
        }

        #endregion

        public bool IsConfiguratedValidly
        {
            get { return true; }
        }
    }
}
