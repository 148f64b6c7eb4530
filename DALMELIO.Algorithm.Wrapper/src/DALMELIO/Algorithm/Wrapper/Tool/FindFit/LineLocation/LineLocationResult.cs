/*
 * Carries a located line, its segment and the scored edge points, and maps them to XML as three
 * child elements. "Line" and "Segment" each wrap the geometry's own serialized element, and
 * "Points" wraps one element per point. MidPoint takes no part in either direction.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using DALMELIO.Core.Geometry;

namespace DALMELIO.Algorithm.Wrapper.Tool.FindFit.LineLocation
{
    public class LineLocationResult : VPToolResultBase
    {
        public const string SegLine = "Line";
        public const string SegSegment = "Segment";
        public const string SegPoints = "Points";

        public List<ResultPoint> Points { get; set; } = new List<ResultPoint>();

        public VPLine Line { get; set; }

        public VPLineSegment LineSegment { get; set; }

        public VPPoint MidPoint { get; set; }


        protected override void DoSerialize(XElement element)
        {
            // Line and LineSegment are dereferenced here, so both must be set before serializing.
            element.Add(new XElement(SegLine, Line.Serialize()));
            element.Add(new XElement(SegSegment, LineSegment.Serialize()));
            var pts = new XElement(SegPoints);
            foreach (var item in Points)
            {
                pts.Add(item.Serialize());
            }
            element.Add(pts);
        }

        protected override void DoDeserialize(XElement element)
        {
            Line = new VPLine();
            // Each lookup expects a child named "VPGeometry" inside its wrapper; if the wrapper is
            // missing, Element returns null and the chained call throws.
            Line.Deserialize(element.Element(SegLine).Element("VPGeometry"));
            LineSegment = new VPLineSegment();
            LineSegment.Deserialize(element.Element(SegSegment).Element("VPGeometry"));
            // Clearing first keeps a repeated deserialize from appending to points already held.
            Points.Clear();
            foreach (var item in element.Element(SegPoints).Elements("VPGeometry"))
            {
                var pt = new ResultPoint();
                pt.Deserialize(item);
                Points.Add(pt);
            }
        }
    }
}
