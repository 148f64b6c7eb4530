/*
 * Holds the two line references that the angular-bisector atom reads, and round-trips them with
 * the image key to XML. DoSerialize writes them as attributes on one child element under a Setting
 * element. DoDeserialize reads that child back by the same InnerAtom_AngularBisector.CreatorName.
 */
using System.Xml.Linq;
using DALMELIO.CognexExt.Models.InnerAtoms.Base;
using DALMELIO.Core.Serialization;


namespace DALMELIO.CognexExt.Models.InnerAtoms.CogToolInnerAtoms
{
    /// <summary>
    /// SegmentChecheck is true only while the two reference strings differ; the atom uses it to
    /// pick a warning colour when both point at the same data.
    /// </summary>
    public class InnerAtomSetting_AngularBisector : InnerAtomInputSettingBase
    {
        #region Construct
        public InnerAtomSetting_AngularBisector(InnerAtomBase innerAtomBase) : base(innerAtomBase) { }
        #endregion
        #region Property
        /// <summary>
        /// 線段1與線段2是否不同
        /// </summary>
        public bool SegmentChecheck => Segment1 != Segment2;
        /// <summary>
        /// 線段1
        /// </summary>
        public string Segment1 { get; set; }
        /// <summary>
        /// 線段2
        /// </summary>
        public string Segment2 { get; set; }
        #endregion

        #region override method
        /// <summary>
        /// 反序列化
        /// </summary>
        /// <param name="ele">xml element</param>
        protected override void DoDeserialize(XElement ele)
        {
            // The child is found by the same CreatorName that DoSerialize writes, so changing that
            // constant stops saved settings from being read back.
            XElement innerAtomElement = ele.Element(InnerAtom_AngularBisector.CreatorName);

            ImageDataKey = innerAtomElement.GetAttributeValue("ImageDataKey", string.Empty);
            // A missing attribute gives the empty-string default passed here, not null.
            Segment1 = innerAtomElement.GetAttributeValue("Segment1", "");
            Segment2 = innerAtomElement.GetAttributeValue("Segment2", "");
        }

        /// <summary>
        /// 序列化
        /// </summary>
        /// <returns>xml element</returns>
        protected override XElement DoSerialize()
        {
            //<Setting>
            XElement Setting = new XElement("Setting");
            //<InnerAtom>
            XElement innerAtomElement = new XElement(InnerAtom_AngularBisector.CreatorName);

            // XElement.SetAttributeValue removes the attribute when the value is null, so an unset
            // segment is left out and later reads back through the default in DoDeserialize.
            innerAtomElement.SetAttributeValue("ImageDataKey", ImageDataKey);
            innerAtomElement.SetAttributeValue("Segment1", Segment1);
            innerAtomElement.SetAttributeValue("Segment2", Segment2);

            Setting.Add(innerAtomElement);
            //</InnerAtom>
            return Setting;
            //</Setting>
        }
        #endregion
    }
}
