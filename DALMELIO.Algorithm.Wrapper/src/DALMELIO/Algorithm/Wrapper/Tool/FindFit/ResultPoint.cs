/*
 * A point that also carries its position in a result sequence and a quality grade, stored as
 * "Index" and "Quality" attributes next to the base point's own serialized data.
 */
using System;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Serialization;

namespace DALMELIO.Algorithm.Wrapper.Tool.FindFit
{
    public class ResultPoint : VPPoint
    {
        public int Index { get; set; }

        public ResultPointQuality Quality { get; set; }
        public const string SegQuality = "Quality";
        public const string SegIndex = "Index";

        protected override void DoSerialize(ref System.Xml.Linq.XElement xml)
        {
            base.DoSerialize(ref xml);
            xml.SetAttributeValue(SegIndex, Index);
            xml.SetAttributeValue(SegQuality, Quality);
        }

        protected override void DoDeserialize(System.Xml.Linq.XElement element)
        {
            base.DoDeserialize( element);
            Index = XmlHelper.GetAttributeValue(element, SegIndex, 0);
            // Without these attributes a point reads as index 0 with quality Invalid.
            Quality = XmlHelper.GetAttributeValue(element, SegQuality, ResultPointQuality.Invalid);
        }
    }
}
