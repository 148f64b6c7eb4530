/*
 * Holds a histogram tool's threshold range and bin count and writes them to and reads them from
 * XML attributes, one attribute per property, named by the Seg constants.
 */
using DALMELIO.Core.Serialization;
using System.Xml.Linq;

namespace DALMELIO.Algorithm.Wrapper.Tool.Histogram
{
    public class HistogramParameter : VPToolParameterBase
    {
        public int MinThreshold { get; set; }

        public int MaxThreshold { get; set; } = 255;

        public int BinSize { get; set; } = 256;

        public const string SegMinThreshold = "MinThreshold";
        public const string SegMaxThreshold = "MaxThreshold";
        public const string SegBinSize = "BinSize";

        protected override void DoSerialize(XElement element)
        {
            element.SetAttributeValue(SegMinThreshold, MinThreshold);
            element.SetAttributeValue(SegMaxThreshold, MaxThreshold);
            element.SetAttributeValue(SegBinSize, BinSize);
        }

        protected override void DoDeserialize(XElement element)
        {
            // An absent attribute reads as 0 for all three properties, not as the 255 and 256
            // initial values.
            MinThreshold = XmlHelper.GetAttributeValue(element, SegMinThreshold, 0);
            MaxThreshold = XmlHelper.GetAttributeValue(element, SegMaxThreshold, 0);
            BinSize = XmlHelper.GetAttributeValue(element, SegBinSize, 0);
        }
    }
}
