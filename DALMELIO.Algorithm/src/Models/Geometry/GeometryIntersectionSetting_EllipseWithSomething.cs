/*
 * Base for intersections that involve an ellipse. It holds the ellipse reference, its display
 * flag, the output names and the four point coordinates that derived classes fill, and it saves
 * and loads the ellipse part of the XML for them.
 */
using System.Xml.Linq;
using WelmeFen;
using DALMELIO.Algorithm.Wrapper.Record;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Image;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio;

namespace DALMELIO.Algorithm.Models.Geometry
{
    public abstract class GeometryIntersectionSetting_EllipseWithSomething : GeometryIntersectionSettingBase
    {

        /// <summary>
        /// Element name under which the ellipse reference is saved. Derived classes add their own
        /// elements beside it.
        /// </summary>
        protected const string segEllipse = "EllipseA";
        public const string CONST_OUTPUT_NAME_INTERSECTION1 = "Intersection1";
        public const string CONST_OUTPUT_NAME_INTERSECTION1X = "Intersection1X";
        public const string CONST_OUTPUT_NAME_INTERSECTION1Y = "Intersection1Y";
        public const string CONST_OUTPUT_NAME_INTERSECTION2 = "Intersection2";
        public const string CONST_OUTPUT_NAME_INTERSECTION2X = "Intersection2X";
        public const string CONST_OUTPUT_NAME_INTERSECTION2Y = "Intersection2Y";
        public RefItem<VPEllipse> RefEllipse { get; set; }
        public bool ShowInputEllipse { get; set; } = true;
        public VPEllipse ellipse;
        /// <summary>
        /// These coordinates stay 0 until the first GetIntersection call in a derived class sets
        /// them to NaN and then to any points it finds.
        /// </summary>
        public double P1X = 0;
        public double P1Y = 0;
        public double P2X= 0;
        public double P2Y = 0;

        public GeometryIntersectionSetting_EllipseWithSomething(AtomAlgoBase atomAlgo, AtomAlgoSettingBase atomAlgoSetting)
                   : base(atomAlgo, atomAlgoSetting)
        {
            this.RefEllipse = _atomAlgoSetting.CreateRefItem<VPEllipse>();
        }
        public override void DoDeserialize(XElement ele)
        {
            base.DoDeserialize(ele);
            // The EllipseA child must be present, or the chained Element call throws a
            // NullReferenceException.
            var refItem = ele.Element(segEllipse).Element("RefItem");
            this.RefEllipse.Deserialize(refItem);
            this.ShowInputEllipse = ele.GetAttributeValue("ShowInputEllipse", true);
        }

        public override XElement DoSerialize()
        {
            var ele = base.DoSerialize();
            ele.Add(new XElement(segEllipse, this.RefEllipse.Serialize()));
            ele.SetAttributeValue("ShowInputEllipse", this.ShowInputEllipse);
            return ele;
        }
    }
}
