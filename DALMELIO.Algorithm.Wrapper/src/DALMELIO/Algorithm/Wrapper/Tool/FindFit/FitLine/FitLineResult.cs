/*
 * Holds a line fit outcome. It has the infinite line, the fitted segment, its midpoint, the RMS
 * error, the outlier count, every input point with its quality, and the points kept after outliers
 * are removed. Line, segment, midpoint, RMS and outlier count go to XML and are read back, but the
 * two point lists do not.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using DALMELIO.Core.Geometry;

namespace DALMELIO.Algorithm.Wrapper.Tool.FindFit.FitLine
{
    public class FitLineResult : VPToolResultBase
    {
        private const string SegLine = "Line";

        private const string SegRms = "Rms";

        private const string SegOutlierCount = "OutlierCount";

        private const string SegSegment = "Segment";

        private const string SegMidpoint = "Midpoint";

        public VPLine Line { get; set; }

        public VPLineSegment Segment { get; set; }

        public VPPoint Midpoint { get; set; }
        public float Rms { get; set; }

        public int OutlierCount { get; set; }
        public List<ResultPoint> Points { get; set; } = new List<ResultPoint>();

        /// <summary>
        /// Holds the same ResultPoint objects as Points, and FitLineTool removes outliers from this
        /// list only.
        /// </summary>
        public List<VPPoint> FitPoints { get; set; } = new List<VPPoint>();

        protected override void DoSerialize(XElement element)
        {
            // Line, Segment and Midpoint are dereferenced, so all three must be set before
            // serializing.
            element.Add(new XElement(SegLine, Line.Serialize()));
            element.Add(new XElement(SegSegment, Segment.Serialize()));
            element.Add(new XElement(SegMidpoint, Midpoint.Serialize()));
            element.Add(new XElement(SegRms, Rms));
            element.Add(new XElement(SegOutlierCount, OutlierCount));
        }

        protected override void DoDeserialize(XElement element)
        {
            Line = new VPLine();
            Line.Deserialize(element.Element(SegLine).Element("VPGeometry"));
            Segment = new VPLineSegment();
            Segment.Deserialize(element.Element(SegSegment).Element("VPGeometry"));
            // An existing Midpoint is overwritten in place, and a new one is made only when it is
            // null.
            if (Midpoint == null)
            {
                Midpoint = new VPPoint(0, 0);
            }
            Midpoint.Deserialize(element.Element(SegMidpoint).Element("VPGeometry"));
            // The explicit casts parse the element text and throw when the element is missing or
            // not numeric.
            Rms = (float)element.Element(SegRms);
            OutlierCount = (int)element.Element(SegOutlierCount);
        }
    }
}
