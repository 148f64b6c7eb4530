/*
 * One caliper edge: a point from the VPPoint base plus an index, an edge value and an optional
 * display line segment. Serialization adds the segment and the edge value after the base point's
 * own data.
 */
namespace DALMELIO.Algorithm.Wrapper.Tool.Caliper
{
    using System.Xml.Linq;

    using DALMELIO.Core.Geometry;
    using DALMELIO.Core.Serialization;
    using DALMELIO.Infrastructure.Utilities;

    public class CaliperSingleResult : VPPoint
    {
        public const string SegLineSegment = "LineSegment";
        public const string SegEdgeValue = "EdgeValue";

        public double Index { get; set; }

        public VPLineSegment LineSegment { get; set; }

        public double EdgeValue { get; set; }

        protected override void DoSerialize(ref XElement xml)
        {
            base.DoSerialize(ref xml);
            // A null segment is skipped on save, and on load an absent LineSegment element leaves
            // LineSegment as it was.
            if (LineSegment != null)
            {
                xml.Add(new XElement(SegLineSegment, LineSegment.Serialize()));
            }

            xml.SetAttributeValue(SegEdgeValue, EdgeValue);
        }

        protected override void DoDeserialize(XElement xml)
        {
            base.DoDeserialize(xml);

            var elementLineSegment = xml.Element(SegLineSegment);
            if (elementLineSegment != null)
            {
                // The segment is read from its VPGeometry child. If CreateInstance returns
                // something other than a VPLineSegment, the as cast stores null.
                LineSegment = CreateInstance(elementLineSegment.Element("VPGeometry")) as VPLineSegment;
            }

            EdgeValue = XmlHelper.GetAttributeValue(xml, SegEdgeValue, 0.0);
        }

        public override string ToString()
        {
            // Labels are looked up by key. Index is printed as is, while EdgeValue, X and Y get
            // three decimals, so 12.34567 shows as 12.346.
            return string.Format("{0}={1}, {2}={3:F3}, {4}={5:F3}, {6}={7:F3}",
                TranslateHelper.Translate("Atom.Caliper.Index"), Index,
                TranslateHelper.Translate("Atom.Caliper.EdgeValue"), EdgeValue,
                TranslateHelper.Translate("Atom.Caliper.X"), X,
                TranslateHelper.Translate("Atom.Caliper.Y"), Y);
        }

    }
}
