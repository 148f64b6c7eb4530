/*
 * Holds fit settings, namely a list of input points and an outlier count. Only the outlier count
 * goes to and from XML, as an "OutlierNumber" attribute, so Points is carried in memory only.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Serialization;

namespace DALMELIO.Algorithm.Wrapper.Tool.FindFit
{
    public class FitParameterBase : VPToolParameterBase
    {
        public const string SegOutlierNumber = "OutlierNumber";

        public List<VPPoint> Points { get; set; } = new List<VPPoint>();

        public int OutlierNumber { get; set; }

        protected override void DoDeserialize(XElement element)
        {
            // A missing attribute reads as 0.
            OutlierNumber = XmlHelper.GetAttributeValue(element, SegOutlierNumber, 0);
        }

        protected override void DoSerialize(XElement element)
        {
            element.SetAttributeValue(SegOutlierNumber, OutlierNumber);
        }
    }
}
