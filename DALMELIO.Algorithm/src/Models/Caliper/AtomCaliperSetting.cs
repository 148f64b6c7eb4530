/*
 * Holds the caliper atom's ROI, detection parameters and display flags, and writes them to and
 * reads them from XML. CreateROI sets the ROI to a rectangle.
 */
using System.Xml.Linq;
using DALMELIO.Algorithm.Wrapper.Tool;
using DALMELIO.Algorithm.Wrapper.Tool.Caliper;
using DALMELIO.Core.Serialization;

namespace DALMELIO.Algorithm.Models.Caliper
{
    public class AtomCaliperSetting : AtomAlgoSettingSpecBase
    {
        public AtomCaliperSetting(AtomCaliper atom) : base(atom)
        {
            // The ROI setting exists from construction, so the serialize and deserialize methods
            // use it without a null check.
            ROISetting = new AlgoROISetting(atom);
        }
        public AlgoROISetting ROISetting { get; private set; }

        public CaliperParameter Parameter { get; private set; } = new CaliperParameter();
        public bool ShowResult { get; set; } = true;
        public bool ShowROI { get; set; } = false;
        public const string SegROISetting = "ROISetting";
        public const string SegParameter = "Parameter";
        public const string SegShowResult = "ShowResult";
        public const string SegShowROI = "ShowROI";
        protected override XElement DoSerialize()
        {
            XElement element = base.DoSerialize();
            element.Add(new XElement(SegROISetting, ROISetting.Serialize()));
            element.Add(new XElement(SegParameter, Parameter.Serialize()));
            element.SetAttributeValue(SegShowResult, this.ShowResult);
            element.SetAttributeValue(SegShowROI, this.ShowROI);
            return element;
        }

        protected override void DoDeserialize(XElement ele)
        {
            base.DoDeserialize(ele);
            // Both children are read one level down, from the inner element that the nested
            // Serialize output supplies. A missing ROISetting or Parameter wrapper makes the
            // chained Element call throw.
            ROISetting.Deserialize(ele.Element(SegROISetting).Element(SegROISetting));
            Parameter.Deserialize(ele.Element(SegParameter).Element("VPParameter"));
            // Missing attributes fall back to false, not to the initial values, so ShowResult
            // becomes false when its attribute is absent.
            this.ShowResult = ele.GetAttributeValue<bool>(SegShowResult, false);
            this.ShowROI = ele.GetAttributeValue<bool>(SegShowROI, false);
        }

        public void CreateROI()
        {
            ROISetting.ChangeMatchRegion(MatchRegion.Rect, true);
        }
    }
}
