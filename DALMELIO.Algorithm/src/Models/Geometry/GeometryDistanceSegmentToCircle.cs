/*
 * Measures the distance from a referenced line segment to a referenced circle and publishes the
 * closest points and the distance as outputs, result text and drawable geometry. Each override
 * first calls the base class, which handles the segment reference and its flags, and then handles
 * the circle reference and flags. CheckOutReference must run before GetDistance. GetDistance
 * converts both inputs to the image's space and calls the measurement tool with the Segment2Circle
 * type. It fills Point_forShow_1 (on the segment) and Point_forShow_2 (on the circle) for
 * GetResultInfo and CreateResultRecord.
 */
using WelmeFen;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Xml.Linq;
using DALMELIO.Algorithm.Wrapper.Record;
using DALMELIO.Core;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Image;
using DALMELIO.Core.Log;
using DALMELIO.Core.Serialization;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio;


namespace DALMELIO.Algorithm.Models.Geometry
{
    /// <summary>
    /// 线切圆或者椭圆的距离
    /// </summary>
    public class GeometryDistanceSegmentToCircle : GeometryDistanceSegmentToSomthing
    {
        // 线切圆的距离测量
        /// <summary>
        /// 是否显示输入圆形
        /// </summary>
        public bool ShowInputCircle = true;

        /// <summary>
        /// 是否显示输出:直线交线的顶端位置定位点
        /// </summary>
        public bool ShowPointInCircle = true;
        /// <summary>
        /// Saved and loaded alongside the circle flags; when the attribute is absent it falls back
        /// to false.
        /// </summary>
        public bool ShowDirection = false;

        /// <summary>
        /// Resolved in CheckOutReference, then replaced in GetDistance by its space-converted copy,
        /// which is the one CreateResultRecord draws.
        /// </summary>
        public VPCircle inputCircle;
        public RefItem<VPCircle> RefCircle { get; set; }

        #region 输出


        /// <summary>
        /// Element name that wraps the circle reference; DoSerialize writes it and DoDeserialize
        /// reads it, so changing it stops earlier saved data from loading.
        /// </summary>
        private const string segCircle = "Circle";
        /// <summary>
        /// Each output name must match between Active, which registers it, and GetDistance, which
        /// writes to it.
        /// </summary>
        public const string ConstOutput_PointInSegmentX = "PointInSegmentX";
        public const string ConstOutput_PointInSegmentY = "PointInSegmentY";
        public const string ConstOutput_PointInSegment = "PointInSegment";

        public const string ConstOutput_PointInCircleX = "PointInCircleX";
        public const string ConstOutput_PointInCircleY = "PointInCircleY";

        public const string ConstOutput_PointInCircle = "PointInCircle";


        #endregion

        public GeometryDistanceSegmentToCircle(AtomAlgoBase atomAlgo, AtomAlgoSettingBase atomAlgoSetting)
            : base(atomAlgo, atomAlgoSetting)
        {
            RefCircle = atomAlgoSetting.CreateRefItem<VPCircle>();
        }
        public override void RemoveReference()
        {
            base.RemoveReference();
            // Runs after the base has released the segment reference.
            _atomAlgoSetting.RemoveReference(RefCircle);
        }

        public override void DoDeserialize(XElement ele)
        {
            base.DoDeserialize(ele);


            // Expects a "Circle" child holding a "RefItem" element, as DoSerialize writes; without
            // the "Circle" child, Element returns null and the chained call throws
            // NullReferenceException.
            var tempEle = ele.Element(segCircle).Element("RefItem");
            this.RefCircle.Deserialize(tempEle);

            this.ShowInputCircle = ele.GetAttributeValue<bool>("ShowInputCircle", true);
            this.ShowPointInCircle = ele.GetAttributeValue<bool>("ShowPointInCircle", true);
            this.ShowDirection = ele.GetAttributeValue<bool>("ShowDirection", false);
        }

        public override XElement DoSerialize()
        {
            var ele = base.DoSerialize();

            ele.Add(new XElement(segCircle, RefCircle.Serialize()));         // 圆


            ele.SetAttributeValue("ShowInputCircle", this.ShowInputCircle);
            ele.SetAttributeValue("ShowPointInCircle", this.ShowPointInCircle);
            ele.SetAttributeValue("ShowDirection", this.ShowDirection);
            return ele;
        }

        public override void CheckOutReference()
        {
            // The fields are cleared before the lookups, so a lookup that throws cannot leave a
            // stale geometry. A null from either lookup aborts with a translated input error that
            // prints both values.
            inputSegment = null;
            inputCircle = null;
            inputSegment = _atomAlgoSetting.GetReferencedData<VPLineSegment>(RefSegment);
            inputCircle = _atomAlgoSetting.GetReferencedData<VPCircle>(RefCircle);
            if (inputSegment == null || inputCircle == null)
            {
                string error = $" : inputSegment = {inputSegment}, inputCircle = {inputCircle}";
                throw new Exception($"{TranslateHelper.Translate("Atom.Algorithm2D.GeometryDistance.InputError")}{error}");
            }
        }

        public override void GetDistance(VPImage image)
        {

            // The converted objects overwrite the fields, so the result graphics show the
            // converted geometry.
            inputSegment = GeometryHelper.TransGeometrySpaceName(inputSegment, image, null) as VPLineSegment;
            inputCircle = GeometryHelper.TransGeometrySpaceName(inputCircle, image, null) as VPCircle;

            mTool.MeasureDistance(image, DalreNo_Enum_FeatureDistanceTool_Type.Segment2Circle,
    inputSegment, inputCircle, out string methodPassResult, out double mDistance, out Point_forShow_1, out Point_forShow_2);    // Point_forShow_1是EO输出给的

            // Built and assigned, together with DistanceNumber, before the NaN test, so both carry
            // this run's values even when the exception is thrown.
            DistanceLine_forShow = new VPLineSegment(Point_forShow_1.X, Point_forShow_1.Y, Point_forShow_2.X, Point_forShow_2.Y)
            { SpaceName = image.CurrentSpaceName };
            DistanceNumber = mDistance;
            // double.Equals treats NaN as equal to NaN, unlike ==. This detects a NaN result from
            // the tool and reports its translated message.
            if (DistanceNumber.Equals(double.NaN))
            {
                string error = $" : inputSegment = {inputSegment}, inputCircle = {inputCircle}" + "\n" + TranslateHelper.Translate(methodPassResult);
                throw new Exception($"{TranslateHelper.Translate("Atom.Algorithm2D.GeometryDistance.MeasureError")}{error}");
            }
            // Reached only for a valid distance; point 2 lies on the circle and point 1 on the
            // segment.
            this._atomAlgo.OutputItems.SetValueByName(ConstOutput_PointInCircle, Point_forShow_2);
            this._atomAlgo.OutputItems.SetValueByName(ConstOutput_PointInCircleX, Point_forShow_2.X);
            this._atomAlgo.OutputItems.SetValueByName(ConstOutput_PointInCircleY, Point_forShow_2.Y);

            this._atomAlgo.OutputItems.SetValueByName(ConstOutput_PointInSegment, Point_forShow_1);
            this._atomAlgo.OutputItems.SetValueByName(ConstOutput_PointInSegmentX, Point_forShow_1.X);
            this._atomAlgo.OutputItems.SetValueByName(ConstOutput_PointInSegmentY, Point_forShow_1.Y);

            this._atomAlgo.OutputItems.SetValueByName(ConstOutput_Distance, mDistance);
        }

        public override void Active()
        {
            base.Active();
            // Registers the point and coordinate outputs, then passes the four coordinate names
            // with the SegmentToCircle type name and the distance output name to
            // SetOperatorItemEnable_OnlyInputNames.
            _atomAlgo.AddOutputItemWithId(ConstOutput_PointInCircle, false, typeof(VPPoint), "81", null, false);
            _atomAlgo.AddOutputItemWithId(ConstOutput_PointInCircleX, false, typeof(double), "82");
            _atomAlgo.AddOutputItemWithId(ConstOutput_PointInCircleY, false, typeof(double), "83");

            _atomAlgo.AddOutputItemWithId(ConstOutput_PointInSegment, false, typeof(VPPoint), "84", null, false);
            _atomAlgo.AddOutputItemWithId(ConstOutput_PointInSegmentX, false, typeof(double), "85");
            _atomAlgo.AddOutputItemWithId(ConstOutput_PointInSegmentY, false, typeof(double), "86");

            _atomAlgo.SetOperatorItemEnable_OnlyInputNames(new List<string>() {
                ConstOutput_PointInSegmentX,
                ConstOutput_PointInSegmentY,

                ConstOutput_PointInCircleX,
                ConstOutput_PointInCircleY,
            }, nameof(GeometryDistanceTypeEnum.SegmentToCircle),
            new List<string>() { ConstOutput_Distance });
        }

        public override void GetResultInfo(out string distanceResult, out string othersResult)
        {
            // Appends the circle point after the base text, with three decimals per coordinate.
            base.GetResultInfo(out distanceResult, out othersResult);
            othersResult = othersResult + $"{TranslateHelper.Translate("Atom.Algorithm2D.GeometryDistance.Result.PointInCircle")} :\r\n" +
                $"X : {Point_forShow_2.X:N3}   Y : {Point_forShow_2.Y:N3}";
        }

        public override VPRecord CreateResultRecord(VPImage image)
        {

            // Each enabled flag adds one geometry. With the initial circle flags both true, the
            // list holds at least the circle and the circle point, plus the segment, the segment
            // point and the distance line as their flags allow. An empty list attaches no graphic.
            var record = base.CreateResultRecord(image);
            List<VPGeometry> geometryResults = new List<VPGeometry>();
            if (this.ShowInputSegment)
                geometryResults.Add(inputSegment);
            if (this.ShowInputCircle)
                geometryResults.Add(inputCircle);

            if (this.ShowPointInSegment)
                geometryResults.Add(Point_forShow_1);
            if (this.ShowPointInCircle)
                geometryResults.Add(Point_forShow_2);
            if (this.ShowDistance)
                geometryResults.Add(DistanceLine_forShow);
            if (geometryResults.Count > 0)
            {
                record.AddResultGraphic(geometryResults);
            }
            return record;
        }
    }
}
