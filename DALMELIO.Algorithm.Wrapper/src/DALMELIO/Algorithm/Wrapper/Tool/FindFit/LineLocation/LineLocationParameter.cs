/*
 * Adds an outlier count to the caliper parameters and stores it as an "OutlierNumber" attribute on
 * the same element the caliper base class writes to.
 */
using System.Xml.Linq;
using DALMELIO.Algorithm.Wrapper.Tool.Caliper;
using DALMELIO.Core.Serialization;

namespace DALMELIO.Algorithm.Wrapper.Tool.FindFit.LineLocation
{
    public class LineLocationParameter : CaliperParameterBase
    {
        public const string SegOutlierNumber = "OutlierNumber";

        public int OutlierNumber { get; set; }

        protected override void DoSerialize(XElement element)
        {
            // The base writes its caliper attributes first, and this class then adds its own
            // attribute to that element.
            base.DoSerialize(element);
            element.SetAttributeValue(SegOutlierNumber, OutlierNumber);
        }

        protected override void DoDeserialize(XElement element)
        {
            base.DoDeserialize(element);
            // A missing attribute reads as 0, after the base has restored its own values.
            OutlierNumber = XmlHelper.GetAttributeValue(element, SegOutlierNumber, 0);
        }
    }
}
