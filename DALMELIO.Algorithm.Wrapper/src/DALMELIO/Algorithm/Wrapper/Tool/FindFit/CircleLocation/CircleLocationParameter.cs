/*
 * Extends the caliper parameters with an outlier count and stores it as one more XML attribute on
 * the same element the base class writes.
 */
using System.Xml.Linq;
using DALMELIO.Algorithm.Wrapper.Tool.Caliper;
using DALMELIO.Core.Serialization;

namespace DALMELIO.Algorithm.Wrapper.Tool.FindFit.CircleLocation
{
    public class CircleLocationParameter : CaliperParameterBase
    {
        public const string SegOutlierNumber = "OutlierNumber";

        public int OutlierNumber { get; set; }

        protected override void DoSerialize(XElement element)
        {
            // The base class writes its fields first, and the outlier attribute is then added
            // beside them.
            base.DoSerialize(element);
            element.SetAttributeValue(SegOutlierNumber, OutlierNumber);
        }

        protected override void DoDeserialize(XElement element)
        {
            base.DoDeserialize(element);
            // 0 is passed as the fallback value for when the attribute is absent.
            OutlierNumber = XmlHelper.GetAttributeValue(element, SegOutlierNumber, 0);
        }
    }
}
