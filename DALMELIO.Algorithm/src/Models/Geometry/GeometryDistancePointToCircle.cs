/*
 * Measures the distance from a referenced point to a referenced circle and publishes the nearest
 * point on the circle together with the distance as algorithm outputs. The point reference, its
 * flags and the distance output come from the base class, and this class adds the circle reference
 * and three display flags. Those are written as a Circle child element and attributes by
 * DoSerialize, and read back from the same names by DoDeserialize. At run time CheckOutReference
 * must come before GetDistance, because it resolves both references into inputPoint and
 * inputCircle, which GetDistance converts into the image's space and measures. GetResultInfo and
 * CreateResultRecord then read the points stored by GetDistance.
 */
using System;
using System.Collections.Generic;
using DALMELIO.Core;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Image;
using DALMELIO.Core.Serialization;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Algorithm.Wrapper.Record;
using System.Xml.Linq;

namespace DALMELIO.Algorithm.Models.Geometry
{
    public class GeometryDistancePointToCircle : GeometryDistancePointToSomthing
    {
        /// <summary>
        /// 圓型分析設定Element名
        /// </summary>
        const string segCircle = "Circle";
        /// <summary>
        /// Reference to the circle input; created in the constructor and resolved into inputCircle
        /// by CheckOutReference.
        /// </summary>
        public RefItem<VPCircle> RefCircle { get; set; }

        /// <summary>
        /// (AtomWrapOutput)點到圓最近處的點 X 座標
        /// </summary>
        public const string ConstOutput_PointInCircleX = "PointInCircleX";
        /// <summary>
        /// (AtomWrapOutput)點到圓最近處的點 Y 座標
        /// </summary>
        public const string ConstOutput_PointInCircleY = "PointInCircleY";
        /// <summary>
        /// (AtomWrapOutput)點到圓最近處的點
        /// </summary>
        public const string ConstOutput_PointInCircle = "PointInCircle";
        /// <summary>
        /// 顯示輸入圓
        /// </summary>
        public bool ShowInputCircle = true;
        /// <summary>
        /// 顯示圓上的點
        /// </summary>
        public bool ShowPointInCircle = true;
        /// <summary>
        /// 顯示方向性
        /// </summary>
        public bool ShowDirection = false;
        /// <summary>
        /// Circle resolved for the current run: set by CheckOutReference, replaced by its
        /// space-converted form in GetDistance, and drawn by CreateResultRecord when
        /// ShowInputCircle is set.
        /// </summary>
        public VPCircle inputCircle = null;

        /// <summary>
        /// 建構子
        /// </summary>
        /// <param name="atomAlgo"></param>
        /// <param name="atomAlgoSetting"></param>
        public GeometryDistancePointToCircle(AtomAlgoBase atomAlgo, AtomAlgoSettingBase atomAlgoSetting) : base(atomAlgo, atomAlgoSetting)
        {
            // Created through the setting, so the same setting can later resolve it in
            // CheckOutReference and release it in RemoveReference.
            this.RefCircle = atomAlgoSetting.CreateRefItem<VPCircle>();
        }

        public override void RemoveReference()
        {
            base.RemoveReference();
            // The base call releases the point reference first; the circle reference is then
            // released from the same setting.
            this._atomAlgoSetting.RemoveReference(this.RefCircle);
        }

        /// <summary>
        /// 反序列化
        /// </summary>
        /// <param name="ele"></param>
        public override void DoDeserialize(XElement ele)
        {
            //點到某個物件設定反序列化
            base.DoDeserialize(ele);
            //圓型分析設定反序列化ele
            var circleEle = ele.Element(segCircle).Element("RefItem");
            // Expects a Circle child holding a RefItem element, as DoSerialize writes it; if
            // either is absent, Element returns null and the chained call throws
            // NullReferenceException.
            this.RefCircle.Deserialize(circleEle);
            // When an attribute is absent the value falls back to true, true and false, the same
            // as the field initializers.
            this.ShowInputCircle = XmlHelper.GetAttributeValue<bool>(ele, "ShowInputCircle", true);
            this.ShowPointInCircle = XmlHelper.GetAttributeValue<bool>(ele, "ShowPointInCircle", true);
            this.ShowDirection = XmlHelper.GetAttributeValue<bool>(ele, "ShowDirection", false);
        }
        /// <summary>
        /// 序列化
        /// </summary>
        /// <returns></returns>
        public override XElement DoSerialize()
        {
            //點到某個物件設定序列化ele
            XElement ele = base.DoSerialize();
            //圓型分析設定序列化ele
            ele.Add(new XElement(segCircle, this.RefCircle.Serialize()));

            // These attribute names must match the ones read in DoDeserialize.
            ele.SetAttributeValue("ShowInputCircle", this.ShowInputCircle);
            ele.SetAttributeValue("ShowPointInCircle", this.ShowPointInCircle);
            ele.SetAttributeValue("ShowDirection", this.ShowDirection);

            return ele;
        }
        /// <summary>
        /// Check錯誤
        /// </summary>
        public override void CheckOutReference()
        {
            // Both inputs are cleared before the lookup so that values from an earlier run are not
            // left in place if a lookup fails.
            this.inputPoint = null;
            this.inputCircle = null;
            this.inputPoint = this._atomAlgoSetting.GetReferencedData<VPPoint>(this.RefPoint);
            this.inputCircle = this._atomAlgoSetting.GetReferencedData<VPCircle>(this.RefCircle);
            // Either unresolved input stops the run, and the message shows both values so the
            // missing one can be seen.
            if (this.inputPoint == null || this.inputCircle == null)
                throw new Exception(TranslateHelper.Translate("Atom.Algorithm2D.GeometryDistance.InputError") + $" : inputPoint = {this.inputPoint}, inputCircle = {this.inputCircle}");
        }
        /// <summary>
        /// 量測點到圓的距離
        /// </summary>
        /// <param name="image"></param>
        public override void GetDistance(VPImage image)
        {
            // Both inputs are converted into the space of the given image before measuring; a
            // result that is not of the expected type becomes null through the as cast.
            this.inputPoint = GeometryHelper.TransGeometrySpaceName(this.inputPoint, image) as VPPoint;
            this.inputCircle = GeometryHelper.TransGeometrySpaceName(this.inputCircle, image) as VPCircle;

            // The tool returns a result text, the distance and two points; Point_forShow_2 is the
            // one this class publishes as the point on the circle.
            mTool.MeasureDistance(image,
                WelmeFen.DalreNo_Enum_FeatureDistanceTool_Type.Point2Circle,
                this.inputPoint, this.inputCircle,
                out string distanceResult, out double distance,
                out this.Point_forShow_1, out this.Point_forShow_2);
            // The displayed distance line joins the two returned points and is tagged with the
            // image's current space.
            this.DistanceLine_forShow = new VPLineSegment(this.Point_forShow_1.X, this.Point_forShow_1.Y, this.Point_forShow_2.X, this.Point_forShow_2.Y) { SpaceName = image.CurrentSpaceName};
            this.DistanceNumber = distance;
            // A NaN distance counts as a failed measurement, and the tool's translated result text
            // is added to the message. Because the outputs are written only after this check, a
            // failed run sets none of them.
            if (double.IsNaN(this.DistanceNumber))
                throw new Exception(TranslateHelper.Translate("Atom.Algorithm2D.GeometryDistance.MeasureError") + $" : inputPoint = {this.inputPoint}, inputCircle = {this.inputCircle}\n{TranslateHelper.Translate(distanceResult)}");

            // These output names must match the ones registered in Active.
            this._atomAlgo.OutputItems.SetValueByName(ConstOutput_PointInCircle, this.Point_forShow_2);
            this._atomAlgo.OutputItems.SetValueByName(ConstOutput_PointInCircleX, this.Point_forShow_2.X);
            this._atomAlgo.OutputItems.SetValueByName(ConstOutput_PointInCircleY, this.Point_forShow_2.Y);
            this._atomAlgo.OutputItems.SetValueByName(ConstOutput_Distance, distance);
        }

        public override void Active()
        {
            // The base outputs are registered first, and the three circle-point outputs are then
            // added after them.
            base.Active();
            // 點到圓
            this._atomAlgo.AddOutputItemWithId(ConstOutput_PointInCircle, false, typeof(VPPoint), "61");
            this._atomAlgo.AddOutputItemWithId(ConstOutput_PointInCircleX, false, typeof(double), "62");
            this._atomAlgo.AddOutputItemWithId(ConstOutput_PointInCircleY, false, typeof(double), "63");
            // Enables operator items for the X and Y outputs under the PointToCircle group,
            // passing ConstOutput_Distance as the other listed name.
            this._atomAlgo.SetOperatorItemEnable_OnlyInputNames(
                new List<string>() { ConstOutput_PointInCircleX, ConstOutput_PointInCircleY },
                "PointToCircle",
                new List<string>() { ConstOutput_Distance });
        }

        #region - 顯示相關 -

        public override void GetResultInfo(out string distanceResult, out string othersResult)
        {
            // Adds the circle point after the base text using N3 formatting; for example, an X of
            // 12.34567 is shown as 12.346.
            base.GetResultInfo(out distanceResult, out othersResult);
            // 點到圓
            othersResult += string.Format("{0} :\r\nX : {1:N3}   Y : {2:N3}", TranslateHelper.Translate("Atom.Algorithm2D.GeometryDistance.Result.PointInCircle"), this.Point_forShow_2.X, this.Point_forShow_2.Y);
        }

        public override VPRecord CreateResultRecord(VPImage image)
        {
            VPRecord record = base.CreateResultRecord(image);

            // Only graphics whose Show flag is set are collected, and an empty list adds no
            // graphic to the record.
            var showGraphics = new List<VPGeometry>();
            if (this.ShowInputPoint)
                showGraphics.Add(this.inputPoint);
            if (this.ShowInputCircle)
                showGraphics.Add(this.inputCircle);
            if (this.ShowPointInCircle)
                showGraphics.Add(this.Point_forShow_2);
            if (this.ShowDistance)
                showGraphics.Add(this.DistanceLine_forShow);
            if (showGraphics.Count > 0)
                record.AddResultGraphic(showGraphics);

            return record;
        }

        #endregion
    }
}
