/*
 * Holds the histogram atom's configuration, which is the ROI, the tool parameters and four display
 * switches, and round-trips it through XML. The ROI and the parameters are stored as child
 * elements and the switches as attributes. A new setting starts with all four switches on.
 */
using System.Xml.Linq;
using DALMELIO.Algorithm.Wrapper.Tool.Histogram;
using DALMELIO.Core;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Serialization;

namespace DALMELIO.Algorithm.Models.Histogram
{
    public class AtomHistogramSetting : AtomAlgoSettingSpecBase
    {
        public const string SegROISetting = "ROISetting";
        public const string SegParameter = "Parameter";
        public const string SegShowMedian = "ShowMedian";
        public const string SegShowMean = "ShowMean";
        public const string SegCreateAccumulateHistogram = "CreateAccumulateHistogram";
        public const string SegCreateHistogram = "CreateHistogram";

        public AtomHistogramSetting(AtomHistogram atom) : base(atom)
        {
            // The ROI setting is bound to the same atom that owns this setting.
            ROISetting = new AlgoROISetting(atom);
        }

        public AlgoROISetting ROISetting { get; private set; }
        public HistogramParameter Parameter { get; private set; } = new HistogramParameter();

        public bool ShowMedian { get; set; } = true;
        public bool ShowMean { get; set; } = true;
        public bool CreateAccumulateHistogram { get; set; } = true;
        public bool CreateHistogram { get; set; } = true;

        protected override XElement DoSerialize()
        {
            XElement ele = base.DoSerialize();
            // Each child element wraps the content's own serialized element, so reading needs two
            // Element steps.
            ele.Add(new XElement(SegROISetting, ROISetting.Serialize()));
            ele.Add(new XElement(SegParameter, Parameter.Serialize()));
            ele.SetAttributeValue(SegShowMedian, ShowMedian);
            ele.SetAttributeValue(SegShowMean, ShowMean);
            ele.SetAttributeValue(SegCreateAccumulateHistogram, CreateAccumulateHistogram);
            ele.SetAttributeValue(SegCreateHistogram, CreateHistogram);
            return ele;
        }

        protected override void DoDeserialize(XElement ele)
        {
            base.DoDeserialize(ele);
            // Reads the ROI element nested in a wrapper of the same name and the parameters from
            // "VPParameter". If either wrapper is missing, Element returns null and the chained
            // call throws a NullReferenceException.
            ROISetting.Deserialize(ele.Element(SegROISetting).Element(SegROISetting));
            Parameter.Deserialize(ele.Element(SegParameter).Element("VPParameter"));
            // A missing ShowMedian attribute yields false, while a fresh setting starts with true;
            // the other three switches default to true in both cases.
            ShowMedian = XmlHelper.GetAttributeValue<bool>(ele, SegShowMedian, false);
            ShowMean = XmlHelper.GetAttributeValue<bool>(ele, SegShowMean, true);
            CreateAccumulateHistogram = XmlHelper.GetAttributeValue<bool>(ele, SegCreateAccumulateHistogram, true);
            CreateHistogram = XmlHelper.GetAttributeValue<bool>(ele, SegCreateHistogram, true);
        }

        /// <summary>
        /// Switches the ROI to a rectangular region; CreateSetting calls this right after
        /// construction.
        /// </summary>
        public void CreateSearchROI()
        {
            ROISetting.ChangeMatchRegion(MatchRegion.Rect, false);
        }
    }
}
