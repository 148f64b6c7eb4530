/*
 * Stores which point-list references feed the segment-fitting atom and round-trips them through
 * XML. Serializing writes a Setting element that wraps an element named by the atom's creator
 * name. That inner element carries the image key as an attribute and one Segment child per stored
 * reference. Deserializing reads the same inner element back.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using DALMELIO.CognexExt.Models.InnerAtoms.Base;
using DALMELIO.Core.Serialization;

namespace DALMELIO.CognexExt.Models.InnerAtoms
{
    public class InnerAtomSetting_FitLineWithSegments : InnerAtomInputSettingBase
    {
        const string SegSegmentItem = "Segment";

        public List<string> SegmentPoints { get; set; } = new List<string>();
        public InnerAtomSetting_FitLineWithSegments(InnerAtomBase innerAtomBase) : base(innerAtomBase)
        {

        }

        protected override void DoDeserialize(XElement ele)
        {
            var root = ele.Element(InnerAtom_FitLineWithSegments.CreatorName);
            this.ImageDataKey = XmlHelper.GetAttributeValue<string>(root, nameof(ImageDataKey), string.Empty);

            //新的反序列化
            SegmentPoints.Clear();
            // Child elements with any other name are ignored. Segment children are read in
            // document order, so the list comes back in the order it was written.
            var items = root.Elements();
            foreach (var item in items)
            {
                if (item.Name == SegSegmentItem)
                {
                    var id = XmlHelper.GetValue(item, "");
                    SegmentPoints.Add(id);
                }
            }
        }

        protected override XElement DoSerialize()
        {
            var all = new XElement("Setting");
            var root = new XElement(InnerAtom_FitLineWithSegments.CreatorName);
            root.SetAttributeValue(nameof(ImageDataKey), ImageDataKey);
            //新的序列化
            foreach (var item in SegmentPoints)
            {
                root.Add(new XElement(SegSegmentItem, item));
            }
            all.Add(root);
            return all;
        }
    }
}
