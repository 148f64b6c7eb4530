/*
 * Holds the find-circle options (edge polarity, line mode, validity flag and fit-ROI flag)
 * together with the wrapped CogFindCircleTool, and converts them to and from XML. DoSerialize
 * writes a "Setting" element with a "FindCircle" child that carries the options as attributes,
 * followed by the tool's own XML. DoDeserialize reads the same attributes back, then restores the
 * tool only when a "Tool" element is present.
 */
using Cognex.VisionPro;
using Cognex.VisionPro.Caliper;
using DALMELIO.CognexExt.Models.InnerAtoms.Base;
using DALMELIO.Core.Serialization;
using DALMELIO.Core.Utilities;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using System.Xml.Linq;

namespace DALMELIO.CognexExt.Models.InnerAtoms.CogToolInnerAtoms
{
    public class InnerAtomSetting_FindCircle : InnerAtomInputSettingBase
    {
        #region Properties

        /// <summary>
        /// 是否需要适配新图像
        /// </summary>
        public bool NeedFitROI { get; set; }
        
        /// <summary>
        /// 边缘极性
        /// </summary>
        public CogCaliperPolarityConstants Polarity { get; set; } =
            CogCaliperPolarityConstants.DontCare;

        public LineMode LineMode { get; set; } = LineMode.First;

        /// <summary>
        /// 是否设置正确
        /// </summary>
        public bool IsConfiguratedValidly { get; set; } = true;
        #endregion

        #region  Methods

        public InnerAtomSetting_FindCircle(InnerAtomBase innerAtomBase) : base(innerAtomBase)
        {
            // The tool is created here, so CogTool already holds a usable tool before any XML is
            // read.
            CogTool = new CogFindCircleTool();
        }

        /// <summary>
        /// The read defaults differ from the property initializers. A missing IsConfiguratedValidly
        /// reads as false, although a new object starts at true. A missing NeedFitROI reads as
        /// true, although a new object starts at false.
        /// </summary>
        protected override void DoDeserialize(XElement ele)
        {
            XElement findCircleEle = ele.Element("FindCircle");
            ImageDataKey = XmlHelper.GetAttributeValue(findCircleEle, "ImageDataKey",string.Empty);
            Polarity = XmlHelper.GetAttributeValue<CogCaliperPolarityConstants>(findCircleEle, "Polarity",
                CogCaliperPolarityConstants.DontCare);
            LineMode = XmlHelper.GetAttributeValue<LineMode>(findCircleEle, "LineMode",
                LineMode.First);
            IsConfiguratedValidly = XmlHelper.GetAttributeValue<bool>(findCircleEle, "IsConfiguratedValidly", false);
            NeedFitROI = XmlHelper.GetAttributeValue<bool>(findCircleEle, "NeedFitROI", true);
            // When no "Tool" element exists, the tool created in the constructor keeps its default
            // parameters.
            var cogToolEle = ele.Element("Tool");
            if (cogToolEle != null)
            {
                SetCogToolContentFromXML(cogToolEle);
            }
        }

        protected override XElement DoSerialize()
        {
            var ele = new XElement("Setting");
            var findCircleEle = new XElement("FindCircle");
            findCircleEle.SetAttributeValue("ImageDataKey", ImageDataKey);
            findCircleEle.SetAttributeValue("Polarity", Polarity);
            findCircleEle.SetAttributeValue("LineMode", LineMode);
            findCircleEle.SetAttributeValue("IsConfiguratedValidly", IsConfiguratedValidly);
            findCircleEle.SetAttributeValue("NeedFitROI", NeedFitROI);
            // Both children are looked up by name when reading, so their order here is not relied
            // upon.
            var cogToolEle = GetCogToolXMLContent();
            ele.Add(findCircleEle);
            ele.Add(cogToolEle);
            return ele;
        }

        #endregion
    }
}
