/*
 * Intersects two referenced circles on an image and publishes up to two intersection points as
 * named outputs of the owning algorithm. Active registers the output slots. GetIntersection
 * resolves both circle references, converts them to the image's space, runs the intersection tool,
 * and fills the slots and the P1/P2 fields. CreateResultRecord later draws the circles stored by
 * that run. The first circle's reference, the coordinate fields and the show flag come from the
 * circle base class, while this class adds the second circle and its XML element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DALMELIO.Algorithm.Wrapper.Record;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Image;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Algorithm.Models.Geometry
{
    public class GeometryIntersectionSetting_CircleCircle : GeometryIntersectionSetting_CircleWithSomething
    {
        /// <summary>
        /// Second circle from the latest GetIntersection call, in the image's space;
        /// CreateResultRecord draws it.
        /// </summary>
        public VPCircle circle2;
        public RefItem<VPCircle> RefCircleB { get; set; }
        public override VPRecord CreateResultRecord(VPImage image)
        {
            var result = base.CreateResultRecord(image);
            // The input circles are added as one graphic group only when ShowInputCircle is true;
            // with the flag off the list stays empty and no graphic is added.
            List<VPGeometry> list = new List<VPGeometry>();
            if (ShowInputCircle)
            {
                list.Add(circle1);
                list.Add(circle2);
            }

            if (list.Count > 0)
            {
                result.AddResultGraphic(list);
            }

            return result;
        }

        private string segCircleB = "CircleB";

        public GeometryIntersectionSetting_CircleCircle(AtomAlgoBase atomAlgo,
            AtomAlgoSettingBase atomAlgoSetting) : base(atomAlgo,
            atomAlgoSetting)
        {
            // Created beside the base's RefCircle, so each setting owns two circle references, and
            // RemoveReference releases both.
            RefCircleB = _atomAlgoSetting.CreateRefItem<VPCircle>();
        }

        public override void GetResultInfo(out string intersectionResult, out string othersResult)
        {
            base.GetResultInfo(out intersectionResult, out othersResult);
            // Two circles give no included angle, so the base's secondary text is replaced with an
            // empty string.
            othersResult = "";
        }

        /// <summary>
        /// All four coordinates reset to NaN each run. The published outputs of a missing point
        /// are reset when fewer than two points are found.
        /// </summary>
        public override void GetIntersection(VPImage image)
        {
            P1X = double.NaN;
            P1Y = double.NaN;
            P2X = double.NaN;
            P2Y = double.NaN;
            // Both references are resolved before the null check, so a missing circle ends the run
            // with an exception after the four coordinates are already NaN.
            var refCircle = _atomAlgoSetting.GetReferencedData(RefCircle);
            circle1 = refCircle;
            var refCircleB = _atomAlgoSetting.GetReferencedData(RefCircleB);
            circle2 = refCircleB;
            if (circle1 == null || circle2 == null)
            {
                throw new Exception("line is null or segement is null");
            }

            circle1 = GeometryHelper.TransGeometrySpaceName(circle1, image) as VPCircle;
            circle2 = GeometryHelper.TransGeometrySpaceName(circle2, image) as VPCircle;

            string msg;
            VPPoint[] resultPoints;
            mTool.Intersection(image, WelmeFen.DalreNo_Enum_FeatureIntersection_Type.CircleCircle,
                circle1, circle2,  out msg, out resultPoints);
            // The old list object is emptied before it is replaced, so any holder of it sees no
            // points. Null entries from the tool are dropped, and each remaining point is tagged
            // with the image's current space name.
            ResultPoints?.Clear();
            ResultPoints = resultPoints.Where(x => x != null).ToList();
            ResultPoints.Foreach(x => { x.SpaceName = image.CurrentSpaceName; });

            // The count is published before the points, so a tool result of [p, null] gives a
            // count of 1.
            _atomAlgo.ChangeOutputValueByName(CONST_OUTPUT_NAME_COUNT, ResultPoints.Count);

            if (ResultPoints.Count > 0)
            {
                var resultPoint = ResultPoints[0];
                P1X = resultPoint.X;
                P1Y = resultPoint.Y;
                _atomAlgo.ChangeOutputValueByName(CONST_OUTPUT_NAME_INTERSECTION1, resultPoint);
                _atomAlgo.ChangeOutputValueByName(CONST_OUTPUT_NAME_INTERSECTION1X, resultPoint.X);
                _atomAlgo.ChangeOutputValueByName(CONST_OUTPUT_NAME_INTERSECTION1Y, resultPoint.Y);
            }
            else
            {
                // With no points, slot one is set to null and NaN so values from an earlier run
                // are not left behind.
                _atomAlgo.ChangeOutputValueByName(CONST_OUTPUT_NAME_INTERSECTION1, null);
                _atomAlgo.ChangeOutputValueByName(CONST_OUTPUT_NAME_INTERSECTION1X, double.NaN);
                _atomAlgo.ChangeOutputValueByName(CONST_OUTPUT_NAME_INTERSECTION1Y, double.NaN);
            }

            // Slot two is filled only from a second non-null point; with exactly one point, slot
            // one is filled while slot two gets null and NaN.
            if (ResultPoints.Count > 1)
            {
                var resultPoint2 = ResultPoints[1];
                P2X = resultPoint2.X;
                P2Y = resultPoint2.Y;
                _atomAlgo.ChangeOutputValueByName(CONST_OUTPUT_NAME_INTERSECTION2, resultPoint2);
                _atomAlgo.ChangeOutputValueByName(CONST_OUTPUT_NAME_INTERSECTION2X, resultPoint2.X);
                _atomAlgo.ChangeOutputValueByName(CONST_OUTPUT_NAME_INTERSECTION2Y, resultPoint2.Y);
            }
            else
            {
                _atomAlgo.ChangeOutputValueByName(CONST_OUTPUT_NAME_INTERSECTION2, null);
                _atomAlgo.ChangeOutputValueByName(CONST_OUTPUT_NAME_INTERSECTION2X, double.NaN);
                _atomAlgo.ChangeOutputValueByName(CONST_OUTPUT_NAME_INTERSECTION2Y, double.NaN);
            }
        }

		public override void Active()
		{
            // Clearing first means this mode replaces any slots left by another intersection type.
            _atomAlgo.ClearOutputItems();
			_atomAlgo.AddOutputItemWithId(CONST_OUTPUT_NAME_COUNT, false, typeof(int), "10");
			_atomAlgo.AddOutputItemWithId(CONST_OUTPUT_NAME_INTERSECTION1, false, typeof(VPPoint), "42");
			_atomAlgo.AddOutputItemWithId(CONST_OUTPUT_NAME_INTERSECTION2, false, typeof(VPPoint), "43");
			_atomAlgo.AddOutputItemWithId(CONST_OUTPUT_NAME_INTERSECTION1X, false, typeof(double), "44");
			_atomAlgo.AddOutputItemWithId(CONST_OUTPUT_NAME_INTERSECTION1Y, false, typeof(double), "45");
			_atomAlgo.AddOutputItemWithId(CONST_OUTPUT_NAME_INTERSECTION2X, false, typeof(double), "46");
			_atomAlgo.AddOutputItemWithId(CONST_OUTPUT_NAME_INTERSECTION2Y, false, typeof(double), "47");

			_atomAlgo.SetOperatorItemEnable_OnlyInputNames(new List<string> { CONST_OUTPUT_NAME_INTERSECTION1X, CONST_OUTPUT_NAME_INTERSECTION1Y,
				CONST_OUTPUT_NAME_INTERSECTION2X, CONST_OUTPUT_NAME_INTERSECTION2Y },
				"CircleCircle", new List<string> { CONST_OUTPUT_NAME_COUNT });
		}

		public override void DoDeserialize(XElement ele)
        {
            // The base reads CircleA and ShowInputCircle first. A CircleB element with a RefItem
            // child must then exist, since a missing one makes the chained Element call run on
            // null.
            base.DoDeserialize(ele);
            var eleCircleB = ele.Element(segCircleB).Element("RefItem");
            RefCircleB.Deserialize(eleCircleB);
        }

        public override XElement DoSerialize()
        {
            var ele = base.DoSerialize();
            ele.Add(new XElement(segCircleB, RefCircleB.Serialize()));
            return ele;
        }

        public override void RemoveReference()
        {
            _atomAlgoSetting.RemoveReference(RefCircle);
			_atomAlgoSetting.RemoveReference(RefCircleB);
		}
    }
}
