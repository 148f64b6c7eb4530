/*
 * Shared base for intersections where the first input is a circle. It holds that circle's
 * reference and XML element name, the output names for up to two intersection points, and the
 * P1/P2 coordinate fields that subclasses fill. Subclasses call DoSerialize and DoDeserialize here
 * first and then add their own elements, so this class's CircleA element and ShowInputCircle
 * attribute come before theirs.
 */
using System.Xml.Linq;
using DALMELIO.Algorithm.Wrapper.Record;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Image;
using DALMELIO.Core.Serialization;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Algorithm.Models.Geometry
{
    public abstract class GeometryIntersectionSetting_CircleWithSomething : GeometryIntersectionSettingBase
    {
        public const string CONST_OUTPUT_NAME_INTERSECTION1 = "Intersection1";

        public const string CONST_OUTPUT_NAME_INTERSECTION1X = "Intersection1X";
        public const string CONST_OUTPUT_NAME_INTERSECTION1Y = "Intersection1Y";

        public const string CONST_OUTPUT_NAME_INTERSECTION2 = "Intersection2";

        public const string CONST_OUTPUT_NAME_INTERSECTION2X = "Intersection2X";
        public const string CONST_OUTPUT_NAME_INTERSECTION2Y = "Intersection2Y";

        /// <summary>
        /// Coordinates of the first and second intersection points; the circle-circle subclass
        /// resets them to NaN on each run.
        /// </summary>
        public double P1X;
        public double P1Y;
        public double P2X;
        public double P2Y;
        public VPCircle circle1;
        public RefItem<VPCircle> RefCircle { get; set; }
        protected string segCircle = "CircleA";

		/// <summary>
		/// Controls whether CreateResultRecord in subclasses draws the input circles; it is kept as
		/// an XML attribute.
		/// </summary>
		public bool ShowInputCircle { get; set; } = true;

		public GeometryIntersectionSetting_CircleWithSomething(AtomAlgoBase atomAlgo,
            AtomAlgoSettingBase atomAlgoSetting) : base(atomAlgo,
            atomAlgoSetting)
        {
            RefCircle = _atomAlgoSetting.CreateRefItem<VPCircle>();
        }

        public override void DoDeserialize(XElement ele)
        {
            base.DoDeserialize(ele);
            // The CircleA element and its RefItem child must be present, because Element on a
            // missing child returns null and the next call then fails.
            var eleCircle = ele.Element(segCircle).Element("RefItem");
            RefCircle.Deserialize(eleCircle);
			ShowInputCircle = ele.GetAttributeValue("ShowInputCircle", true);
		}

        public override XElement DoSerialize()
        {
            var ele = base.DoSerialize();
            ele.Add(new XElement(segCircle, RefCircle.Serialize()));
            ele.SetAttributeValue("ShowInputCircle", ShowInputCircle);
            return ele;
        }
    }
}
