/*
 * Holds the output of a circle location run: the found circle, its center, an arc and the edge
 * points. Only the circle and the points are written to XML and read back.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Geometry;

namespace DALMELIO.Algorithm.Wrapper.Tool.FindFit.CircleLocation
{
    public class CircleLocationResult : VPToolResultBase
    {
        public const string SegCircle = "Circle";

        public const string SegPoints = "Points";

        public VPCircle Circle { get; set; }

        public VPPoint  Center { get; set; }

        public VPCircularArc Arc { get; set; }

        public List<ResultPoint> Points { get; set; } = new List<ResultPoint>();

        protected override void DoSerialize(XElement element)
        {
            // Circle is dereferenced here, so it must be set before serializing, and it is nested
            // under a Circle element.
            element.Add(new XElement(SegCircle, Circle.Serialize()));
            XElement segPoints = new XElement(SegPoints);
            foreach (var p in Points)
            {
                segPoints.Add(p.Serialize());
            }
            element.Add(segPoints);
        }

        protected override void DoDeserialize(XElement element)
        {
            Circle = new VPCircle();
            // Reads the VPGeometry child that the serialized circle produced. Center and Arc are
            // neither written nor restored, so they keep whatever values they already hold.
            Circle.Deserialize(element.Element(SegCircle).Element("VPGeometry"));
            // Clearing first keeps a repeated deserialize from appending to points already held.
            Points.Clear();
            foreach (var pe in element.Element(SegPoints).Elements("VPGeometry"))
            {
                var p = new ResultPoint();
                p.Deserialize(pe);
                Points.Add(p);
            }
        }
    }
}
