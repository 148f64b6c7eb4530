/*
 * Measures the distance from a referenced point to a referenced line segment and publishes the
 * point the tool returns on the segment. The constructor creates the segment reference, and
 * CheckOutReference resolves it and the inherited point reference into inputPoint and
 * inputSegment. GetDistance must follow CheckOutReference: it converts both inputs into the
 * image's space, runs the measuring tool, stores the two returned points, the connecting segment
 * and the distance, and writes the outputs. GetResultInfo and CreateResultRecord read that stored
 * state, while Active registers the outputs and the serialization pair saves and restores the
 * reference and display flags.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using WelmeFen;
using DALMELIO.Algorithm.Wrapper.Record;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Image;
using DALMELIO.Core.Serialization;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio;

namespace DALMELIO.Algorithm.Models.Geometry
{
    public class GeometryDistancePointToSegment : GeometryDistancePointToSomthing
    {
        /// <summary>
        /// Child element name for the segment reference; DoSerialize writes it and DoDeserialize
        /// reads it back.
        /// </summary>
        private const string segSegment = "Segment";
        public RefItem<VPLineSegment> RefSegment { get; set; }
        public const string ConstOutput_PointInSegmentX = "PointInSegmentX";
        public const string ConstOutput_PointInSegmentY = "PointInSegmentY";
        public const string ConstOutput_PointInSegment = "PointInSegment";

        /// <summary>
        /// Segment resolved by CheckOutReference, converted into the image's space in GetDistance
        /// and drawn when ShowInputSegment is set.
        /// </summary>
        public VPLineSegment inputSegment = null;
        public bool ShowInputSegment = true;         //显示原始轮廓
        public bool ShowPointInSegment = true;       //显示垂足
        public bool ShowDirection = false;           //显示方向

        public GeometryDistancePointToSegment(AtomAlgoBase atomAlgo, AtomAlgoSettingBase atomAlgoSetting) : base(atomAlgo, atomAlgoSetting)
        {
            // One segment reference per instance, handed back in RemoveReference.
            RefSegment = atomAlgoSetting.CreateRefItem<VPLineSegment>();
        }

        public override void RemoveReference()
        {
            base.RemoveReference();
            // Base references are released before the segment reference.
            _atomAlgoSetting.RemoveReference(RefSegment);
        }

        #region Serialization;
        public override void DoDeserialize(XElement ele)
        {
            base.DoDeserialize(ele);
            // The Segment child with its RefItem must be present; without the child, the chained
            // Element call throws NullReferenceException.
            var itemElement = ele.Element(segSegment).Element("RefItem");
            RefSegment.Deserialize(itemElement);
            // Absent attributes fall back to true, true and false, the same values as the
            // initializers.
            ShowInputSegment = ele.GetAttributeValue("ShowInputSegment", true);
            ShowPointInSegment = ele.GetAttributeValue("ShowPointInSegment", true);
            ShowDirection = ele.GetAttributeValue("ShowDirection", false);
        }

        public override XElement DoSerialize()
        {
            XElement root = base.DoSerialize();
            // The reference nests under the Segment child, and the three flags are stored as root
            // attributes.
            XElement xEle = new XElement(segSegment, RefSegment.Serialize());
            root.Add(xEle);
            root.SetAttributeValue("ShowInputSegment", ShowInputSegment);
            root.SetAttributeValue("ShowPointInSegment", ShowPointInSegment);
            root.SetAttributeValue("ShowDirection", ShowDirection);
            return root;
        }

        #endregion;

        public override void CheckOutReference()
        {
            // Clearing first ensures a failed lookup leaves null instead of the previous run's
            // geometry.
            inputPoint = null;
            inputSegment = null;
            inputPoint = _atomAlgoSetting.GetReferencedData(RefPoint);
            inputSegment = _atomAlgoSetting.GetReferencedData(RefSegment);
            // Both the point and the segment must resolve; a null one appears blank in the
            // formatted message.
            if (inputPoint == null || inputSegment == null)
            {
                throw new Exception(TranslateHelper.Translate("Atom.Algorithm2D.GeometryDistance.InputError") + string.Format(" : inputPoint = {0}, inputSegment = {1}", inputPoint, inputSegment));
            }
        }

        public override void GetDistance(VPImage image)
        {
            // The inputs are replaced by their space-converted forms; the as cast gives null if
            // the conversion returns a different geometry type.
            inputPoint = GeometryHelper.TransGeometrySpaceName(this.inputPoint, image) as VPPoint;
            inputSegment = GeometryHelper.TransGeometrySpaceName(this.inputSegment, image) as VPLineSegment;
            string result;
            double distance;
            // The tool fills the inherited display points; Point_forShow_2 is what this class
            // publishes as the point on the segment.
            mTool.MeasureDistance(image, DalreNo_Enum_FeatureDistanceTool_Type.Point2Segment, inputPoint, inputSegment, out result, out distance, out Point_forShow_1, out Point_forShow_2);
            // The segment drawn for the distance joins the two returned points and is tagged with
            // the image's current space.
            DistanceLine_forShow = new VPLineSegment(Point_forShow_1.X, Point_forShow_1.Y, Point_forShow_2.X, Point_forShow_2.Y) { SpaceName = image.CurrentSpaceName };
            DistanceNumber = distance;
            // Equals is used because it reports NaN equal to NaN, which == does not; the exception
            // carries the translated tool result.
            if (DistanceNumber.Equals(double.NaN))
            {
                throw new Exception(TranslateHelper.Translate("Atom.Algorithm2D.GeometryDistance.MeasureError") + string.Format(" : inputPoint = {0}, inputSegment = {1}\n{2}", inputPoint, inputSegment, TranslateHelper.Translate(result)));
            }
            // Outputs are written only for a numeric distance, so a failed measurement publishes
            // none of them.
            _atomAlgo.OutputItems.SetValueByName(ConstOutput_PointInSegment, Point_forShow_2);
            _atomAlgo.OutputItems.SetValueByName(ConstOutput_PointInSegmentX, Point_forShow_2.X);
            _atomAlgo.OutputItems.SetValueByName(ConstOutput_PointInSegmentY, Point_forShow_2.Y);
            _atomAlgo.OutputItems.SetValueByName(ConstOutput_Distance, distance);
        }
        public override void Active()
        {
            base.Active();
            // Registers the point on the segment and its X and Y after base.Active; the ids are
            // passed as plain strings.
            _atomAlgo.AddOutputItemWithId(ConstOutput_PointInSegment, false, typeof(VPPoint), "51");
            _atomAlgo.AddOutputItemWithId(ConstOutput_PointInSegmentX, false, typeof(double), "52");
            _atomAlgo.AddOutputItemWithId(ConstOutput_PointInSegmentY, false, typeof(double), "53");
            _atomAlgo.SetOperatorItemEnable_OnlyInputNames(new List<string> { ConstOutput_PointInSegmentX, ConstOutput_PointInSegmentY },
                "PointToSegment",
                   new List<string> { ConstOutput_Distance, });
        }

        /// <summary>
        /// 获取规则算子结果
        /// </summary>
        public override void GetResultInfo(out string distanceResult, out string othersResult)
        {
            base.GetResultInfo(out distanceResult, out othersResult);
            // Appends the point on the segment with three decimals, e.g. X = 3.14159 prints as
            // 3.142; it expects Point_forShow_2 from a completed GetDistance.
            othersResult += string.Format("{0} :\r\nX : {1:N3}   Y : {2:N3}", TranslateHelper.Translate("Atom.Algorithm2D.GeometryDistance.Result.PointInSegment"), Point_forShow_2.X, Point_forShow_2.Y); ;
        }

        public override VPRecord CreateResultRecord(VPImage image)
        {
            var record = base.CreateResultRecord(image);
            var graphicList = new List<VPGeometry>();
            // Graphics are added in a fixed order: input point, segment, point on the segment,
            // distance segment, each under its own switch.
            if (ShowInputPoint)
            {
                graphicList.Add(inputPoint);
            }
            if (ShowInputSegment)
            {
                graphicList.Add(inputSegment);
            }
            if (ShowPointInSegment)
            {
                graphicList.Add(Point_forShow_2);
            }

            if (ShowDistance)
            {
                graphicList.Add(DistanceLine_forShow);
            }
            // An empty selection leaves the base record without a graphic group.
            if (graphicList.Count > 0)
            {
                record.AddResultGraphic(graphicList);
            }
            return record;
        }
    }
}
