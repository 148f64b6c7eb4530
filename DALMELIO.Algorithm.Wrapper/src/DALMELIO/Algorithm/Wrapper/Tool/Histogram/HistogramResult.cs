/*
 * Holds histogram statistics and four per-bin arrays, and maps them to and from XML. Scalars
 * become attributes of the element. Each array that is not null becomes a child element holding
 * one "Item" per bin, so Histogram {3, 5} becomes a "Histogram" element with Items 3 and 5. A null
 * array is omitted on writing, and on reading the missing child makes the null-conditional chain
 * yield null again.
 */
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using DALMELIO.Core.Serialization;

namespace DALMELIO.Algorithm.Wrapper.Tool.Histogram
{
    public class HistogramResult : VPToolResultBase
    {
        public const string SegHistogram = "Histogram";
        public const string SegRatioHistogram = "RatioHistogram";
        public const string SegAccumulateHistogram = "AccumulateHistogram";
        public const string SegRatioAccumulateHistogram = "RatioAccumulateHistogram";
        public const string SegHistogramSize = "HistogramSize";
        public const string SegMiddleGray = "MiddleGray";
        public const string SegMeanGray = "MeanGray";
        public const string SegMinValue = "MinValue";
        public const string SegMaxValue = "MaxValue";
        public const string SegVariance = "Variance";
        public const string SegStandardDeviation = "StandardDeviation";

        /// <summary>
        /// The arrays' lengths come from the number of Item elements read, independent of the
        /// HistogramSize attribute.
        /// </summary>
        public int[] Histogram { get; set; }
        public double[] RatioHistogram { get; set; }
        public int[] AccumulateHistogram { get; set; }
        public double[] RatioAccumulateHistogram { get; set; }
        public int HistogramSize { get; set; }
        public int MiddleGray { get; set; }
        public double MeanGray { get; set; }
        public int MinValue { get; set; }
        public int MaxValue { get; set; }
        public double Variance { get; set; }
        public double StandardDeviation { get; set; }

        protected override void DoSerialize(XElement element)
        {
            // All seven scalar attributes are written even when they hold default values.
            element.SetAttributeValue(SegHistogramSize, HistogramSize);
            element.SetAttributeValue(SegMiddleGray, MiddleGray);
            element.SetAttributeValue(SegMeanGray, MeanGray);
            element.SetAttributeValue(SegMinValue, MinValue);
            element.SetAttributeValue(SegMaxValue, MaxValue);
            element.SetAttributeValue(SegVariance, Variance);
            element.SetAttributeValue(SegStandardDeviation, StandardDeviation);
            if (Histogram != null)
            {
                // Items follow array order, and deserialization relies on that order to restore
                // each bin's index.
                element.Add(new XElement(SegHistogram, Histogram.Select(x => new XElement("Item", x))));
            }

            // Each array is checked on its own, so any subset of the four may be present.
            if (RatioHistogram != null)
            {
                element.Add(new XElement(SegRatioHistogram, RatioHistogram.Select(x => new XElement("Item", x))));
            }

            if (AccumulateHistogram != null)
            {
                element.Add(new XElement(SegAccumulateHistogram, AccumulateHistogram.Select(x => new XElement("Item", x))));
            }

            if (RatioAccumulateHistogram != null)
            {
                element.Add(new XElement(SegRatioAccumulateHistogram, RatioAccumulateHistogram.Select(x => new XElement("Item", x))));
            }
        }

        protected override void DoDeserialize(XElement element)
        {
            // Missing attributes read as 0 or 0.0, so an element without statistics deserializes
            // to an all-zero result.
            HistogramSize = XmlHelper.GetAttributeValue(element, SegHistogramSize, 0);
            MiddleGray = XmlHelper.GetAttributeValue(element, SegMiddleGray, 0);
            MeanGray = XmlHelper.GetAttributeValue(element, SegMeanGray, 0.0);
            MinValue = XmlHelper.GetAttributeValue(element, SegMinValue, 0);
            MaxValue = XmlHelper.GetAttributeValue(element, SegMaxValue, 0);
            Variance = XmlHelper.GetAttributeValue(element, SegVariance, 0.0);
            StandardDeviation = XmlHelper.GetAttributeValue(element, SegStandardDeviation, 0.0);
            // Item text that is not a valid integer makes int.Parse throw, so one bad entry fails
            // the whole deserialize.
            Histogram = element.Element(SegHistogram)?.Elements("Item").Select(x => x.Value).Select(int.Parse).ToArray();
            // double.Parse uses the invariant culture, matching the culture-independent form in
            // which the values are written.
            RatioHistogram = element.Element(SegRatioHistogram)?.Elements("Item").Select(x => x.Value).Select(v => double.Parse(v, CultureInfo.InvariantCulture)).ToArray();
            AccumulateHistogram = element.Element(SegAccumulateHistogram)?.Elements("Item").Select(x => x.Value).Select(int.Parse).ToArray();
            RatioAccumulateHistogram = element.Element(SegRatioAccumulateHistogram)?.Elements("Item").Select(x => x.Value).Select(v => double.Parse(v, CultureInfo.InvariantCulture)).ToArray();
        }
    }
}
