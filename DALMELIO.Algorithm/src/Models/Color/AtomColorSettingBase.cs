/*
 * Holds the settings shared by color atoms: the match region, a search-region display flag and an
 * ROI setting. They are written to XML as two attributes and a nested ROI element.
 */
using System.Xml.Linq;
using DALMELIO.Algorithm.Wrapper.Tool;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Algorithm.Models.Color
{
    public class AtomColorSettingBase: AtomAlgoSettingSpecBase
    {
        private const string SegROISetting = "ROISetting";
        private const string SegMatchRegion = "MatchRegion";
        private const string SegShowSearchRegion = "ShowSearchRegion";

        /// <summary>
        /// Defaults to MatchRegion.All; when the attribute is missing on read, the current value is
        /// kept.
        /// </summary>
        public MatchRegion MatchRegion { get; set; } = MatchRegion.All;
        public bool ShowSearchRegion { get; set; } = true;
        public AtomColorSettingBase(IAtom atom) : base(atom)
        {
            // Created in the constructor and only set there, so serialization can use it directly.
            ROISetting = new AlgoROISetting(atom);
        }
        public AlgoROISetting ROISetting { get; private set; }

        protected override XElement DoSerialize()
        {
            XElement element = base.DoSerialize();
            element.SetAttributeValue(SegMatchRegion, this.MatchRegion);
            element.SetAttributeValue(SegShowSearchRegion, this.ShowSearchRegion);
            element.Add(new XElement(SegROISetting, ROISetting.Serialize()));
            return element;
        }

        protected override void DoDeserialize(XElement ele)
        {
            base.DoDeserialize(ele);
            this.MatchRegion = ele.GetAttributeValue<MatchRegion>(SegMatchRegion, this.MatchRegion);
            this.ShowSearchRegion = ele.GetAttributeValue<bool>(SegShowSearchRegion, this.ShowSearchRegion);
            // The ROI is read from the inner ROISetting element, inside the wrapper of the same
            // name that DoSerialize writes. A missing wrapper makes the chained Element call
            // throw.
            ROISetting.Deserialize(ele.Element(SegROISetting).Element(SegROISetting));
        }
    }
}
