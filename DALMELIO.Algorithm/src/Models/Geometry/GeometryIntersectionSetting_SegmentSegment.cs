/*
 * Intersects two referenced line segments on an image and publishes the first intersection point,
 * its coordinates and the signed angle between them. GetIntersection resolves segments A and B,
 * converts them to the image's space and runs the intersection tool. It then fills PX, PY and
 * Angle and the outputs that Active registered. CreateResultRecord draws both segments from that
 * run when ShowInputSegment is set. Both references and two flags are written as XML elements and
 * attributes and read back in the same order.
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
    public class GeometryIntersectionSetting_SegmentSegment : GeometryIntersectionSettingBase
    {
        /// <summary>
        /// XML element names that wrap the two segment references.
        /// </summary>
        private const string segSegmentA = "SegmentA";

        private const string segSegmentB = "SegmentB";

        public const string CONST_OUTPUT_NAME_X = "X";
        public const string CONST_OUTPUT_NAME_Y = "Y";

		public const string CONST_OUTPUT_NAME_INCLUDED_ANGLE = "IncludedAngle";

		public const string CONST_OUTPUT_NAME_POINT = "Point";

		/// <summary>
		/// Results of the latest GetIntersection; each is NaN when no point is found.
		/// </summary>
		public double PX;
        public double PY;
		public double Angle;
		public VPLineSegment segment1;
		public VPLineSegment segment2;
		public RefItem<VPLineSegment> RefSegmentA { get; set; }
        public RefItem<VPLineSegment> RefSegmentB { get; set; }

        public override VPRecord CreateResultRecord(VPImage image)
        {
            var result = base.CreateResultRecord(image);
            List<VPGeometry> list = new List<VPGeometry>();
            // One flag controls both segments, so they are drawn together or not at all.
            if (ShowInputSegment)
            {
                list.Add(segment1);
                list.Add(segment2);

			}

			if (list.Count > 0)
            {
                result.AddResultGraphic(list);
            }

            return result;
        }

		public bool ShowInputSegment { get; set; } = true;

		public bool ShowIncludedAngle { get; set; } = true;

		public GeometryIntersectionSetting_SegmentSegment(AtomAlgoBase atomAlgo,
            AtomAlgoSettingBase atomAlgoSetting) : base(atomAlgo,
            atomAlgoSetting)
        {
            // Each setting owns both references, and RemoveReference releases them together.
            RefSegmentA = _atomAlgoSetting.CreateRefItem<VPLineSegment>();
            RefSegmentB = _atomAlgoSetting.CreateRefItem<VPLineSegment>();
        }

        public override void GetResultInfo(out string intersectionResult, out string othersResult)
        {
            base.GetResultInfo(out intersectionResult, out othersResult);

            // The base's secondary text becomes the translated angle label plus Angle with three
            // decimals, so -160.0004 shows as -160.000.
            othersResult = $"{TranslateHelper.Translate("Atom.Algorithm2D.GeometryIntersection.Result.Angle", true, false)} : {Angle:N3}";
        }

		public override void GetIntersection(VPImage image)
        {
			PX = double.NaN;
			PY = double.NaN;
			Angle = double.NaN;
			var refSegmentA = _atomAlgoSetting.GetReferencedData(RefSegmentA);
            segment1 = refSegmentA;
            var refSegmentB = _atomAlgoSetting.GetReferencedData(RefSegmentB);
            segment2 = refSegmentB;
            // Either segment missing throws after the three results are already NaN.
            if (segment2 == null || segment1 == null)
            {
				throw new Exception("line is null or segement is null");
			}

            segment1 = GeometryHelper.TransGeometrySpaceName(segment1, image) as VPLineSegment;
			segment2 = GeometryHelper.TransGeometrySpaceName(segment2, image) as VPLineSegment;

			string peakData;
            // Segment B is passed first and A second. The angle below is computed from A and B by
            // itself and does not depend on this order.
            mTool.Intersection(image, WelmeFen.DalreNo_Enum_FeatureIntersection_Type.SegmentSegment,
                segment2, segment1, out peakData, out VPPoint[] resultPoints);

			// The previous list is emptied before replacement, and null points are dropped before
			// each point is tagged with the image's current space name.
			ResultPoints?.Clear();
			ResultPoints = resultPoints.Where(x => x != null).ToList();
			ResultPoints.Foreach(x => { x.SpaceName = image.CurrentSpaceName; });

			// The count includes every non-null point, while only the first point is published
			// below.
			_atomAlgo.ChangeOutputValueByName(CONST_OUTPUT_NAME_COUNT, ResultPoints.Count);

			if (ResultPoints.Count > 0)
			{
				PX = ResultPoints[0].X;
				PY = ResultPoints[0].Y;
				// This is A's rotation minus B's rotation, folded into about ±180. For example,
				// 200 becomes -160, and -190 becomes 170.
				Angle = segment1.ToLine().Rotation - segment2.ToLine().Rotation;
				if (Angle > 180)
				{
					Angle = Angle - 360;
				}

				if (Angle < -180)
				{
					Angle = Angle + 360;
				}

				// The outputs are set after folding, so IncludedAngle matches the Angle field.
				_atomAlgo.ChangeOutputValueByName(CONST_OUTPUT_NAME_X, PX);
				_atomAlgo.ChangeOutputValueByName(CONST_OUTPUT_NAME_Y, PY);
				_atomAlgo.ChangeOutputValueByName(CONST_OUTPUT_NAME_POINT, ResultPoints[0]);
				_atomAlgo.ChangeOutputValueByName(CONST_OUTPUT_NAME_INCLUDED_ANGLE, Angle);
			}
			else
			{
				// With no point, the NaN values from the start of the run are published, and Point
				// is set to null.
				_atomAlgo.ChangeOutputValueByName(CONST_OUTPUT_NAME_X, PX);
				_atomAlgo.ChangeOutputValueByName(CONST_OUTPUT_NAME_Y, PY);
				_atomAlgo.ChangeOutputValueByName(CONST_OUTPUT_NAME_POINT, null);
				_atomAlgo.ChangeOutputValueByName(CONST_OUTPUT_NAME_INCLUDED_ANGLE, Angle);
			}

		}

		public override void Active()
		{
			// Clearing first replaces slots from any other intersection mode.
			_atomAlgo.ClearOutputItems();
			_atomAlgo.AddOutputItemWithId(CONST_OUTPUT_NAME_COUNT, false, typeof(int), "10");
			_atomAlgo.AddOutputItemWithId(CONST_OUTPUT_NAME_X, false, typeof(double), "31");
			_atomAlgo.AddOutputItemWithId(CONST_OUTPUT_NAME_Y, false, typeof(double), "32");
			_atomAlgo.AddOutputItemWithId(CONST_OUTPUT_NAME_POINT, false, typeof(VPPoint), "14");
			_atomAlgo.AddOutputItemWithId(CONST_OUTPUT_NAME_INCLUDED_ANGLE, false, typeof(double), "34");
			_atomAlgo.SetOperatorItemEnable_OnlyInputNames(new List<string> { CONST_OUTPUT_NAME_X, CONST_OUTPUT_NAME_Y, CONST_OUTPUT_NAME_INCLUDED_ANGLE },
				"SegmentSegment", new List<string> { CONST_OUTPUT_NAME_COUNT });
		}

		public override void DoDeserialize(XElement ele)
        {
            // The base content is read first. SegmentA and SegmentB elements, each with a RefItem
            // child, must exist, or the chained Element call runs on null.
            base.DoDeserialize(ele);
            var eleSegmentA = ele.Element(segSegmentA).Element("RefItem");
            var eleSegmentB = ele.Element(segSegmentB).Element("RefItem");
            RefSegmentA.Deserialize(eleSegmentA);
            RefSegmentB.Deserialize(eleSegmentB);
            ShowIncludedAngle =ele.GetAttributeValue("ShowIncludedAngle", true);
            ShowInputSegment = ele.GetAttributeValue("ShowInputSegment", true);
        }

        public override XElement DoSerialize()
        {
			var ele = base.DoSerialize();

            // Written after the base's content, in the order DoDeserialize reads it.
            ele.Add(new XElement(segSegmentA, RefSegmentA.Serialize()));
            ele.Add(new XElement(segSegmentB, RefSegmentB.Serialize()));
            ele.SetAttributeValue("ShowIncludedAngle", ShowIncludedAngle);
            ele.SetAttributeValue("ShowInputSegment", ShowInputSegment);
			return ele;
        }

        public override void RemoveReference()
        {
            _atomAlgoSetting.RemoveReference(RefSegmentA);
            _atomAlgoSetting.RemoveReference(RefSegmentB);
        }
    }
}
