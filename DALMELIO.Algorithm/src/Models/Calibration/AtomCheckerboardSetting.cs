/*
 * Holds the checkerboard atom's settings and writes them to and reads them from XML: the
 * calibration parameters, plus two flags that decide which axes the result record draws.
 */
using System.Xml.Linq;
using DALMELIO.Algorithm.Wrapper.Tool.Calibration;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Algorithm.Models.Calibration
{ public class AtomCheckerboardSetting : AtomAlgoSettingBase
    {
        private const string SegAlgoParameter = "AlgoParameter";
        private const string SegShowUnfixturedAxis = "ShowUnfixturedAxis";
        private const string SegShowFixturedAxis = "ShowFixturedAxis";

        public bool ShowUnfixturedAxis { get; set; } = false;
        public bool ShowFixturedAxis { get; set; } = false;

        public CheckerBoardParameter AlgoParameter { get; set; } = new CheckerBoardParameter();
        public AtomCheckerboardSetting(IAtom atom) : base(atom)
        {
        }



        protected override void DoDeserialize(XElement ele)
        {
            base.DoDeserialize(ele);
            // The parameters are read from the VPParameter child inside the AlgoParameter element;
            // a missing AlgoParameter element makes the chained Element call throw.
            AlgoParameter.Deserialize(ele.Element(SegAlgoParameter).Element("VPParameter"));
            // A missing attribute keeps the flag's current value, which is false for a new
            // setting.
            ShowUnfixturedAxis = ele.GetAttributeValue<bool>(SegShowUnfixturedAxis, ShowUnfixturedAxis);
            ShowFixturedAxis = ele.GetAttributeValue<bool>(SegShowFixturedAxis, ShowFixturedAxis);
        }

        protected override XElement DoSerialize()
        {
            XElement element = base.DoSerialize();
            element.Add(new XElement(SegAlgoParameter, AlgoParameter.Serialize()));
            element.SetAttributeValue(SegShowUnfixturedAxis, ShowUnfixturedAxis);
            element.SetAttributeValue(SegShowFixturedAxis, ShowFixturedAxis);
            return element;
        }
    }
}
