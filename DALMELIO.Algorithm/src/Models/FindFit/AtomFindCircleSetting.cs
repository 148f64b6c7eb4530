/*
 * Holds the circle-finding atom's configuration, namely the ROI, the detection parameters and six
 * flags for which result graphics to draw, and writes it to and reads it from XML. DoSerialize
 * stores ROI and parameters as child elements and the flags as attributes, and DoDeserialize reads
 * them back in the same layout. Missing flag attributes fall back to the same defaults the
 * property initializers give a new instance.
 */
using System.Xml.Linq;
using DALMELIO.Algorithm.Wrapper.Tool.FindFit.CircleLocation;
using DALMELIO.Core.Serialization;

namespace DALMELIO.Algorithm.Models.FindFit
{
    public class AtomFindCircleSetting : AtomAlgoSettingSpecBase
    {
        /// <summary>
        /// 'new' hides base-class constants of the same name so this class uses its own element
        /// names.
        /// </summary>
        public new const string SegROISetting = "ROISetting";
        public new const string SegParameter = "Parameter";
        public const string SegShowCircle = "ShowCircle";
        public const string SegShowArc = "ShowArc";
        public const string SegShowCenter = "ShowCenter";
        public const string SegShowInLinePoint = "ShowInLinePoint";
        public const string SegShowOutLinePoint = "ShowOutLinePoint";
        public const string SegShowROI = "ShowROI";

        public AlgoROISetting ROISetting { get; private set; }
        /// <summary>
        /// Created inline so DoRun always has a parameter object to pass to DetectCircle, even
        /// before any deserialization.
        /// </summary>
        public CircleLocationParameter Parameter { get; private set; } = new CircleLocationParameter();

        public bool ShowCircle { get; set; }
        public bool ShowArc { get; set; } = true;
        public bool ShowCenter { get; set; }
        public bool ShowInLinePoint { get; set; } = true;
        public bool ShowOutLinePoint { get; set; } = true;
        public bool ShowROI { get; set; }

        public AtomFindCircleSetting(AtomFindCircle atom)
            : base(atom)
        {
            ROISetting = new AlgoROISetting(atom);
        }

        protected override XElement DoSerialize()
        {
            var ele = base.DoSerialize();
            ele.Add(new XElement(SegROISetting, ROISetting.Serialize()));
            ele.Add(new XElement(SegParameter, Parameter.Serialize()));
            ele.SetAttributeValue(SegShowCircle, ShowCircle);
            ele.SetAttributeValue(SegShowArc, ShowArc);
            ele.SetAttributeValue(SegShowCenter, ShowCenter);
            ele.SetAttributeValue(SegShowInLinePoint, ShowInLinePoint);
            ele.SetAttributeValue(SegShowOutLinePoint, ShowOutLinePoint);
            ele.SetAttributeValue(SegShowROI, ShowROI);
            return ele;
        }

        protected override void DoDeserialize(XElement ele)
        {
            base.DoDeserialize(ele);

            // Reads the ROI from a child element of the same name nested inside the wrapper
            // element written by DoSerialize.
            ROISetting.Deserialize(ele.Element(SegROISetting).Element(SegROISetting));
            // The parameters are read from a "VPParameter" element inside the wrapper, not from
            // the wrapper itself.
            Parameter.Deserialize(ele.Element(SegParameter).Element("VPParameter"));

            // Each fallback matches the property initializer, so an element without these
            // attributes yields the same flags as a new setting.
            ShowCircle = ele.GetAttributeValue(SegShowCircle, false);
            ShowArc = ele.GetAttributeValue(SegShowArc, true);
            ShowCenter = ele.GetAttributeValue(SegShowCenter, false);
            ShowInLinePoint = ele.GetAttributeValue(SegShowInLinePoint, true);
            ShowOutLinePoint = ele.GetAttributeValue(SegShowOutLinePoint, true);
            ShowROI = ele.GetAttributeValue(SegShowROI, false);
        }

        public void CreateROI()
        {
            // The caliper-arc region is what AtomFindCircle.DoRun expects when it casts the ROI
            // geometry to VPCaliperCircularArc.
            ROISetting.ChangeMatchRegion(MatchRegion.CaliperArc, false);
        }
    }
}
