/*
 * Holds the two line references chosen for a line-line intersection atom and stores them, with
 * ImageDataKey, as attributes of an IntersectLineLine element inside a Setting element.
 */
using DALMELIO.CognexExt.Models.InnerAtoms.Base;
using System.Xml.Linq;
using DALMELIO.Core.Serialization;

namespace DALMELIO.CognexExt.UserControls.InnerAtoms.Base
{
    public class InnerAtomSetting_IntersectLineLine : InnerAtomInputSettingBase
    {
        public InnerAtomSetting_IntersectLineLine(InnerAtomBase innerAtomBase) : base(innerAtomBase)
        {
        }

        /// <summary>
        /// True when the two references differ; equal values, including both null or both empty,
        /// make it false.
        /// </summary>
        public bool SegmentChecheck
        {
            get
            {
                return Segment1 != Segment2;
            }
        }

        /// <summary> 线段1 </summary>
        public string Segment1 { get; set; }
        /// <summary> 线段2 </summary>
        public string Segment2 { get; set; }

        protected override void DoDeserialize(XElement ele)
        {
            XElement eleParameter = ele.Element("IntersectLineLine");

            // Attributes that are missing from the element read back as empty strings.
            ImageDataKey = XmlHelper.GetAttributeValue<string>(eleParameter, nameof(ImageDataKey), string.Empty);
            Segment1 = XmlHelper.GetAttributeValue(eleParameter, nameof(Segment1), "");
            Segment2 = XmlHelper.GetAttributeValue(eleParameter, nameof(Segment2), "");
        }

        protected override XElement DoSerialize()
        {
            XElement eleSetting = new XElement("Setting");
            XElement eleParameter = new XElement("IntersectLineLine");
            // XElement.SetAttributeValue removes the attribute when the value is null, so a null
            // reference is not written and reads back as an empty string.
            eleParameter.SetAttributeValue(nameof(ImageDataKey), ImageDataKey);
            eleParameter.SetAttributeValue(nameof(Segment1), Segment1);
            eleParameter.SetAttributeValue(nameof(Segment2), Segment2);
            eleSetting.Add(eleParameter);
            return eleSetting;
        }
    }
}
