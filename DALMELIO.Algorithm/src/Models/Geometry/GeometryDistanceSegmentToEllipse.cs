/*
 * Measures the distance from a referenced line segment to a referenced ellipse and exposes the two
 * closest points and the distance as outputs, result text and drawable geometry. Every override
 * first calls the base class, which handles the segment reference and its flags, then handles the
 * ellipse part. CheckOutReference must run before GetDistance. GetDistance converts both inputs to
 * the image's space and calls the measurement tool with the Segment2Ellipse type. It leaves
 * Point_forShow_1 on the segment and Point_forShow_2 on the ellipse for GetResultInfo and
 * CreateResultRecord.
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
    public class GeometryDistanceSegmentToEllipse : GeometryDistanceSegmentToSomthing
    {
        // 线切椭圆的距离测量
        /// <summary>
        /// 是否显示输入椭圆
        /// </summary>
        public bool ShowInputEllipse = true;

        /// <summary>
        /// 是否显示输出:交叉点
        /// </summary>
        public bool ShowPointInEllipse = true;

        /// <summary>
        /// Stored and restored with the ellipse flags; when the attribute is missing it falls back
        /// to false.
        /// </summary>
        public bool ShowDirection = false;

        /// <summary>
        /// Resolved in CheckOutReference, then overwritten in GetDistance by the space-converted
        /// copy that later gets drawn.
        /// </summary>
        public VPEllipse inputEllipse;
        public RefItem<VPEllipse> RefEllipse { get; set; }

        #region 输出

        /// <summary>
        /// Name of the element that wraps the ellipse reference; DoSerialize writes it and
        /// DoDeserialize reads it back by the same name.
        /// </summary>
        private const string segEllipse = "Ellipse";
        /// <summary>
        /// 输出的垂线交点的X坐标
        /// </summary>
        public const string ConstOutput_PointInEllipseX = "PedalX";

        /// <summary>
        /// 输出的垂线交点的Y坐标
        /// </summary>
        public const string ConstOutput_PointInEllipseY = "PedalY";

        /// <summary>
        /// 输出的垂线交点的点坐标
        /// </summary>
        public const string ConstOutput_PointInEllipse = "PedalPoint";

        /// <summary>
        /// 输出的离直线最近的端点坐标
        /// </summary>
        public const string ConstOutput_PointInSegmentX = "PointInSegmentX";

        /// <summary>
        /// 输出的离直线最近的端点坐标
        /// </summary>
        public const string ConstOutput_PointInSegmentY = "PointInSegmentY";

        /// <summary>
        /// 输出的离直线最近的端点坐标
        /// </summary>
        public const string ConstOutput_PointInSegment = "PointInSegment";
        #endregion

        public GeometryDistanceSegmentToEllipse(AtomAlgoBase atomAlgo, AtomAlgoSettingBase atomAlgoSetting)
            : base(atomAlgo, atomAlgoSetting)
        {
            RefEllipse = atomAlgoSetting.CreateRefItem<VPEllipse>();
        }
        public override void RemoveReference()
        {
            base.RemoveReference();
            // Runs after the base has released the segment reference.
            _atomAlgoSetting.RemoveReference(RefEllipse);
        }

        public override void DoDeserialize(XElement ele)
        {
            base.DoDeserialize(ele);

            // Expects an "Ellipse" child containing a "RefItem" element, the shape DoSerialize
            // writes; if "Ellipse" is missing, Element returns null and the chained call throws
            // NullReferenceException.
            var tempEle = ele.Element(segEllipse).Element("RefItem");
            this.RefEllipse.Deserialize(tempEle);

            // The fallbacks match the field initializers, so a document without these attributes
            // restores the defaults.
            this.ShowInputEllipse = ele.GetAttributeValue<bool>("ShowInputEllipse", true);
            this.ShowPointInEllipse = ele.GetAttributeValue<bool>("ShowPointInEllipse", true);
            this.ShowDirection = ele.GetAttributeValue<bool>("ShowDirection", false);
        }

        public override XElement DoSerialize()
        {
            var ele = base.DoSerialize();

            ele.Add(new XElement(segEllipse, RefEllipse.Serialize()));         // 椭圆


            ele.SetAttributeValue("ShowInputEllipse", this.ShowInputEllipse);
            ele.SetAttributeValue("ShowPointInEllipse", this.ShowPointInEllipse);
            ele.SetAttributeValue("ShowDirection", this.ShowDirection);
            return ele;
        }

        public override void CheckOutReference()
        {
            // Clearing both fields first means a lookup that throws leaves no geometry from an
            // earlier run. If either lookup returns null, a translated input error listing both
            // values is thrown.
            inputSegment = null;
            inputEllipse = null;
            inputSegment = _atomAlgoSetting.GetReferencedData<VPLineSegment>(RefSegment);
            inputEllipse = _atomAlgoSetting.GetReferencedData<VPEllipse>(RefEllipse);
            if (inputSegment == null || inputEllipse == null)
            {
                string error = $" : inputSegment = {inputSegment}, inputEllipse = {inputEllipse}";
                throw new Exception($"{TranslateHelper.Translate("Atom.Algorithm2D.GeometryDistance.InputError")}{error}");
            }
        }

        public override void GetDistance(VPImage image)
        {

            // The converted geometries replace the fields, so the drawn inputs are the converted
            // ones.
            inputSegment = GeometryHelper.TransGeometrySpaceName(inputSegment, image, null) as VPLineSegment;
            inputEllipse = GeometryHelper.TransGeometrySpaceName(inputEllipse, image, null) as VPEllipse;

            mTool.MeasureDistance(image, DalreNo_Enum_FeatureDistanceTool_Type.Segment2Ellipse,
    inputSegment, inputEllipse, out string methodPassResult, out double mDistance, out Point_forShow_1, out Point_forShow_2);    // Point_forShow_1是EO输出给的

            // The connecting segment and DistanceNumber are updated before the NaN test, so they
            // already reflect this run when the exception is raised.
            DistanceLine_forShow = new VPLineSegment(Point_forShow_1.X, Point_forShow_1.Y, Point_forShow_2.X, Point_forShow_2.Y)
            { SpaceName = image.CurrentSpaceName };
            DistanceNumber = mDistance;
            // Unlike ==, double.Equals returns true for NaN against NaN. This catches a NaN result
            // from the tool and adds its translated message to the exception.
            if (DistanceNumber.Equals(double.NaN))
            {
                string error = $" : inputSegment = {inputSegment}, inputEllipse = {inputEllipse}" + "\n" + TranslateHelper.Translate(methodPassResult);
                throw new Exception($"{TranslateHelper.Translate("Atom.Algorithm2D.GeometryDistance.MeasureError")}{error}");
            }
            // Only a valid distance reaches here; point 2 is the ellipse point and point 1 the
            // segment point.
            this._atomAlgo.OutputItems.SetValueByName(ConstOutput_PointInEllipse, Point_forShow_2);
            this._atomAlgo.OutputItems.SetValueByName(ConstOutput_PointInEllipseX, Point_forShow_2.X);
            this._atomAlgo.OutputItems.SetValueByName(ConstOutput_PointInEllipseY, Point_forShow_2.Y);

            this._atomAlgo.OutputItems.SetValueByName(ConstOutput_PointInSegment, Point_forShow_1);
            this._atomAlgo.OutputItems.SetValueByName(ConstOutput_PointInSegmentX, Point_forShow_1.X);
            this._atomAlgo.OutputItems.SetValueByName(ConstOutput_PointInSegmentY, Point_forShow_1.Y);

            this._atomAlgo.OutputItems.SetValueByName(ConstOutput_Distance, mDistance);

        }

        public override void Active()
        {
            base.Active();
            // The names registered here must match those written in GetDistance. The four
            // coordinate names are then passed with the SegmentToEllipse type name and the
            // distance output name to SetOperatorItemEnable_OnlyInputNames.
            _atomAlgo.AddOutputItemWithId(ConstOutput_PointInEllipse, false, typeof(VPPoint), "91", null, false);
            _atomAlgo.AddOutputItemWithId(ConstOutput_PointInEllipseX, false, typeof(double), "92");
            _atomAlgo.AddOutputItemWithId(ConstOutput_PointInEllipseY, false, typeof(double), "93");

            _atomAlgo.AddOutputItemWithId(ConstOutput_PointInSegment, false, typeof(VPPoint), "94", null, false);
            _atomAlgo.AddOutputItemWithId(ConstOutput_PointInSegmentX, false, typeof(double), "95");
            _atomAlgo.AddOutputItemWithId(ConstOutput_PointInSegmentY, false, typeof(double), "96");

            _atomAlgo.SetOperatorItemEnable_OnlyInputNames(new List<string>() {
                ConstOutput_PointInSegmentX,
                ConstOutput_PointInSegmentY,

                ConstOutput_PointInEllipseX,
                ConstOutput_PointInEllipseY,
            }, nameof(GeometryDistanceTypeEnum.SegmentToEllipse),
            new List<string>() { ConstOutput_Distance });
        }

        public override void GetResultInfo(out string distanceResult, out string othersResult)
        {
            // Adds the ellipse point after the base text, with three decimals per coordinate.
            base.GetResultInfo(out distanceResult, out othersResult);
            othersResult = othersResult + $"{TranslateHelper.Translate("Atom.Algorithm2D.GeometryDistance.Result.PointInEllipse")} :\r\n" +
                $"X : {Point_forShow_2.X:N3}   Y : {Point_forShow_2.Y:N3}";
        }

        public override VPRecord CreateResultRecord(VPImage image)
        {

            // One geometry per enabled flag. With the initial ellipse flags both true, the list
            // holds at least the ellipse and the ellipse point, plus the segment, the segment
            // point and the distance line where their flags are set. An empty list adds no graphic
            // to the record.
            var record = base.CreateResultRecord(image);
            List<VPGeometry> geometryResults = new List<VPGeometry>();
            if (this.ShowInputSegment)
                geometryResults.Add(inputSegment);
            if (this.ShowInputEllipse)
                geometryResults.Add(inputEllipse);

            if (this.ShowPointInSegment)
                geometryResults.Add(Point_forShow_1);
            if (this.ShowPointInEllipse)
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
