/*
 * Holds a circle fit outcome: the circle, its center, the RMS error, the outlier count and flags
 * for each point. Everything except the points is written to XML child elements and read back.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using DALMELIO.Core.Geometry;

namespace DALMELIO.Algorithm.Wrapper.Tool.FindFit.FitCircle
{
    public class FitCircleResult : VPToolResultBase
    {
        /// <summary>
        /// The circle is stored under an element named Line.
        /// </summary>
        private const string SegLine = "Line";

        private const string SegRms = "Rms";

        private const string SegOutlierCount = "OutlierCount";

        private const string SegCenterPoint = "CenterPoint";

        public VPCircle Circle { get; set; }

        public VPPoint CenterPoint { get; set; }
        public float Rms { get; set; }

        public int OutlierCount { get; set; }
        public List<ResultPoint> Points { get; set; } = new List<ResultPoint>();

        protected override void DoSerialize(XElement element)
        {
            // Circle and CenterPoint are dereferenced, so both must be set before serializing.
            // Points are not written.
            element.Add(new XElement(SegLine, Circle.Serialize()));
            element.Add(new XElement(SegCenterPoint, CenterPoint.Serialize()));
            element.Add(new XElement(SegRms, Rms));
            element.Add(new XElement(SegOutlierCount, OutlierCount));
        }

        protected override void DoDeserialize(XElement element)
        {
            Circle = new VPCircle();
            Circle.Deserialize(element.Element(SegLine).Element("VPGeometry"));
            // An existing CenterPoint is overwritten in place, and a new one is created only when
            // it is null.
            if (CenterPoint == null)
            {
                CenterPoint = new VPPoint(0, 0);
            }
            CenterPoint.Deserialize(element.Element(SegCenterPoint).Element("VPGeometry"));
            // The explicit XElement casts parse the element text and throw when the element is
            // missing or its text is not a number.
            Rms = (float)element.Element(SegRms);
            OutlierCount = (int)element.Element(SegOutlierCount);
        }
    }
}
