/*
 * Intersects a referenced line with a referenced line segment on an image and publishes the first
 * intersection point, its coordinates and the included angle between them. GetIntersection
 * resolves both references, converts them to the image's space and runs the intersection tool. It
 * then writes PX, PY and Angle and the named outputs that Active registered. CreateResultRecord
 * draws the stored inputs under separate flags, and GetResultInfo reports the angle as text. Both
 * references and three display flags are kept in XML.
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
    public class GeometryIntersectionSetting_LineSegment : GeometryIntersectionSettingBase
    {
        public const string CONST_OUTPUT_NAME_X = "X";
        public const string CONST_OUTPUT_NAME_Y = "Y";
        public const string CONST_OUTPUT_NAME_INCLUDED_ANGLE = "IncludedAngle";
        public const string CONST_OUTPUT_NAME_POINT = "Point";
        /// <summary>
        /// XML element names that wrap the line and segment references.
        /// </summary>
        private const string segLine = "Line";
        private const string segSegment = "Segment";
        /// <summary>
        /// Results of the latest GetIntersection; all three stay NaN unless a point is found.
        /// </summary>
        public double PX;
        public double PY;
        public double Angle;
        public VPLine line;
        public VPLineSegment segment;
        public RefItem<VPLine> RefLine { get; set; }
        public RefItem<VPLineSegment> RefSegment { get; set; }

        public override VPRecord CreateResultRecord(VPImage image)
        {
            var result = base.CreateResultRecord(image);
            List<VPGeometry> list = new List<VPGeometry>();
            // Each input has its own flag, so the line alone, the segment alone, both, or neither
            // can be drawn.
            if (ShowInputLine)
            {
                list.Add(line);
            }

            if (ShowInputSegment)
            {
                list.Add(segment);
            }

            if (list.Count > 0)
            {
                result.AddResultGraphic(list);
            }

            return result;
        }

        public bool ShowIncludedAngle { get; set; } = true;

        public bool ShowInputLine { get; set; } = true;

        public bool ShowInputSegment { get; set; } = true;

        public GeometryIntersectionSetting_LineSegment(AtomAlgoBase atomAlgo,
            AtomAlgoSettingBase atomAlgoSetting) :
            base(atomAlgo, atomAlgoSetting)
        {
            // Each setting owns both references, and RemoveReference releases them together.
            RefLine = _atomAlgoSetting.CreateRefItem<VPLine>();
            RefSegment = _atomAlgoSetting.CreateRefItem<VPLineSegment>();
        }

        public override void GetResultInfo(out string intersectionResult, out string othersResult)
        {
            base.GetResultInfo(out intersectionResult,out othersResult);

            // The base's secondary text is replaced by the translated angle label and Angle with
            // three decimals, so 12.3456 shows as 12.346; after a run with no point it shows NaN.
            othersResult = $"{TranslateHelper.Translate("Atom.Algorithm2D.GeometryIntersection.Result.Angle",true,false)} : {Angle:N3}";
        }

        public override void GetIntersection(VPImage image)
        {
            PX = double.NaN;
            PY = double.NaN;
            Angle = double.NaN;
            var refLine = _atomAlgoSetting.GetReferencedData(RefLine);
            line = refLine;
            var refSegment = _atomAlgoSetting.GetReferencedData(RefSegment);
            segment = refSegment;
            // A missing line or segment throws after PX, PY and Angle are already NaN, so the
            // fields never keep an earlier run's values.
            if (segment == null || line == null)
            {
                throw new Exception("line is null or segement is null");
            }

            segment = GeometryHelper.TransGeometrySpaceName(segment, image) as VPLineSegment;
            line = GeometryHelper.TransGeometrySpaceName(line, image) as VPLine;

            string msg;
            VPPoint[] resultPoints;
            // The segment is passed first and the line second under the SegmentLine type.
            mTool.Intersection(image, WelmeFen.DalreNo_Enum_FeatureIntersection_Type.SegmentLine,
                 segment, line,  out msg, out resultPoints);

            // The old list is emptied before it is replaced. Null points from the tool are
            // removed, and the rest are tagged with the image's current space name.
            ResultPoints?.Clear();
            ResultPoints = resultPoints.Where(x => x != null).ToList();
            ResultPoints.Foreach(x => { x.SpaceName = image.CurrentSpaceName; });

            // The count covers every non-null point, but only the first point feeds X, Y, Point
            // and the angle below.
            _atomAlgo.ChangeOutputValueByName(CONST_OUTPUT_NAME_COUNT, ResultPoints.Count);

            if (ResultPoints.Count > 0)
            {
                PX = ResultPoints[0].X;
                PY = ResultPoints[0].Y;
                // The angle is the segment's rotation minus the line's, so swapping the inputs
                // flips its sign; rotations 30 and 10 give 20.
                Angle = segment.ToLine().Rotation - line.Rotation;
                // This folds differences beyond ±180 back. For example, 350 becomes -10, and -300
                // becomes 60.
                if (Angle > 180)
                {
                    Angle = Angle - 360;
                }

                if (Angle < -180)
                {
                    Angle = Angle + 360;
                }

                // The outputs are published after folding, so IncludedAngle matches the Angle
                // field.
                _atomAlgo.ChangeOutputValueByName(CONST_OUTPUT_NAME_X, PX);
                _atomAlgo.ChangeOutputValueByName(CONST_OUTPUT_NAME_Y, PY);
                _atomAlgo.ChangeOutputValueByName(CONST_OUTPUT_NAME_POINT, ResultPoints[0]);
                _atomAlgo.ChangeOutputValueByName(CONST_OUTPUT_NAME_INCLUDED_ANGLE, Angle);
            }
            else
            {
                // With no point, X, Y and the angle still hold the NaN set at the start, and Point
                // is published as null.
                _atomAlgo.ChangeOutputValueByName(CONST_OUTPUT_NAME_X, PX);
                _atomAlgo.ChangeOutputValueByName(CONST_OUTPUT_NAME_Y, PY);
                _atomAlgo.ChangeOutputValueByName(CONST_OUTPUT_NAME_POINT, null);
                _atomAlgo.ChangeOutputValueByName(CONST_OUTPUT_NAME_INCLUDED_ANGLE, Angle);
            }
            
        }

        public override void Active()
        {
            // Clearing first replaces slots from any other intersection mode, and each slot gets a
            // fixed id string.
            _atomAlgo.ClearOutputItems();
            _atomAlgo.AddOutputItemWithId(CONST_OUTPUT_NAME_COUNT, false, typeof(int),"10");
            _atomAlgo.AddOutputItemWithId(CONST_OUTPUT_NAME_X, false, typeof(double),"21");
            _atomAlgo.AddOutputItemWithId(CONST_OUTPUT_NAME_Y, false, typeof(double),"22");
            _atomAlgo.AddOutputItemWithId(CONST_OUTPUT_NAME_POINT, false, typeof(VPPoint),"14");
            _atomAlgo.AddOutputItemWithId(CONST_OUTPUT_NAME_INCLUDED_ANGLE, false, typeof(double),"24");
            _atomAlgo.SetOperatorItemEnable_OnlyInputNames(new List<string> {CONST_OUTPUT_NAME_X,CONST_OUTPUT_NAME_Y,CONST_OUTPUT_NAME_INCLUDED_ANGLE},
                "LineSegment", new List<string> {CONST_OUTPUT_NAME_COUNT});
        }

        public override void DoDeserialize(XElement ele)
        {
            // The base content is read first. Line and Segment elements, each with a RefItem
            // child, must exist, or the chained Element call runs on null.
            base.DoDeserialize(ele);
            var eleLine = ele.Element(segLine).Element("RefItem");
            var eleSegment = ele.Element(segSegment).Element("RefItem");
            RefLine.Deserialize(eleLine);
            RefSegment.Deserialize(eleSegment);
            ShowIncludedAngle = ele.GetAttributeValue("ShowIncludedAngle", true);
            ShowInputLine = ele.GetAttributeValue("ShowInputLine", true);
            ShowInputSegment = ele.GetAttributeValue("ShowInputSegment", true);
        }

        public override XElement DoSerialize()
        {
            var ele = base.DoSerialize();
            // Written after the base's content in the same order DoDeserialize reads it.
            ele.Add(new XElement(segLine, RefLine.Serialize()));
            ele.Add(new XElement(segSegment, RefSegment.Serialize()));
            ele.SetAttributeValue("ShowIncludedAngle", ShowIncludedAngle);
            ele.SetAttributeValue("ShowInputLine", ShowInputLine);
            ele.SetAttributeValue("ShowInputSegment", ShowInputSegment);
            return ele;
        }

        public override void RemoveReference()
        {
            _atomAlgoSetting.RemoveReference(RefLine);
            _atomAlgoSetting.RemoveReference(RefSegment);
        }
    }
}
