/*
 * Holds the two line selections for this step as ID strings and maps them to and from XML.
 * DoSerialize writes them, with ImageDataKey, as attributes of a MiddleLine element inside a
 * Setting element. DoDeserialize reads the same attributes back from the MiddleLine child of the
 * element it is given.
 */
using System.Xml.Linq;
using DALMELIO.CognexExt.Models.InnerAtoms.Base;
using DALMELIO.Core;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.CognexExt.ViewModels.InnerAtoms
{
    public class InnerAtomSetting_MiddleLine : InnerAtomInputSettingBase
    {
        public InnerAtomSetting_MiddleLine(InnerAtomBase innerAtomBase) : base(innerAtomBase)
        {
        }
        /// <summary>
        /// True only when the two stored IDs differ; two null or two empty IDs compare equal and
        /// give false.
        /// </summary>
        public bool SegmentChecheck { get {  return !(Segment1 == Segment2); } }
        public string Segment1 { get; set; }
        public string Segment2 { get; set; }

        protected override void DoDeserialize(XElement ele)
        {
            var dataEle = ele.Element("MiddleLine");
            this.ImageDataKey = XmlHelper.GetAttributeValue(dataEle, "ImageDataKey", string.Empty);
            this.Segment1 = XmlHelper.GetAttributeValue(dataEle, nameof(Segment1), "");
            this.Segment2 = XmlHelper.GetAttributeValue(dataEle, nameof(Segment2), "");
        }

        protected override XElement DoSerialize()
        {
            //全局元素
            var setting = new XElement("Setting");
            //每条数据
            var dataEle = new XElement("MiddleLine");
            dataEle.SetAttributeValue("ImageDataKey", ImageDataKey);
            dataEle.SetAttributeValue(nameof(Segment1), Segment1);
            dataEle.SetAttributeValue(nameof(Segment2), Segment2);
            setting.Add(dataEle);
            return setting;
        }
    }
}
