/*
 * Measures distances from a line segment either to a second segment or to a line, with the
 * segment-side setup shared through an abstract base. The base holds the first segment reference
 * and its display flags, stores them under a Segment element, and writes the point on the first
 * segment into the result text. Each concrete class adds its second reference, its flags and its
 * outputs. In each class, CheckOutReference resolves both inputs, and GetDistance then converts
 * them to the image's space, measures them, stores the two nearest points and the line joining
 * them, and writes the outputs. CheckOutReference must run before GetDistance, and GetDistance
 * before GetResultInfo or CreateResultRecord, since those read the stored points.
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
    /// <summary>
    /// 線段去量測點
    /// </summary>
    public abstract class GeometryDistanceSegmentToSomthing : GeometryDistanceSettingBase
    {
        /// <summary>
        /// 線段元素名稱
        /// </summary>
        const string segSegment = "Segment";
        /// <summary>
        /// Reference to the first segment; the subclasses resolve it into inputSegment in their
        /// CheckOutReference.
        /// </summary>
        public RefItem<VPLineSegment> RefSegment { get; set; }

        /// <summary>
        /// 顯示輸入線段
        /// </summary>
        public bool ShowInputSegment = true;
        /// <summary>
        /// 顯示線段上的點
        /// </summary>
        public bool ShowPointInSegment = false;
        /// <summary>
        /// 顯示線段方向性
        /// </summary>
        public bool ShowSegmentDirection = false;
        /// <summary>
        /// First segment for the current run: set by a subclass's CheckOutReference and replaced by
        /// its space-converted form in GetDistance.
        /// </summary>
        public VPLineSegment inputSegment = null;

        public GeometryDistanceSegmentToSomthing(AtomAlgoBase atomAlgo, AtomAlgoSettingBase atomAlgoSetting) : base(atomAlgo, atomAlgoSetting)
        {
            // Created from the setting so that the same setting can later resolve and release it.
            this.RefSegment = atomAlgoSetting.CreateRefItem<VPLineSegment>();
        }

        public override void RemoveReference()
        {
            // Releases the segment reference; the subclasses call this first and then release
            // their own second reference.
            this._atomAlgoSetting.RemoveReference(this.RefSegment);
        }

        public override void DoDeserialize(XElement ele)
        {
            base.DoDeserialize(ele);
            // Requires a Segment child holding a RefItem, as DoSerialize writes it; a missing
            // element makes the chained Element call throw NullReferenceException.
            var refITemEle = ele.Element(segSegment).Element("RefItem");
            this.RefSegment.Deserialize(refITemEle);
            // When an attribute is absent the value falls back to true, false and false, the same
            // as the field initializers.
            this.ShowInputSegment = XmlHelper.GetAttributeValue<bool>(ele, "ShowInputSegment", true);
            this.ShowPointInSegment = XmlHelper.GetAttributeValue<bool>(ele, "ShowPointInSegment", false);
            this.ShowSegmentDirection = XmlHelper.GetAttributeValue<bool>(ele, "ShowSegmentDirection", false);
        }

        public override XElement DoSerialize()
        {
            XElement ele = base.DoSerialize();
            // The Segment child follows the base content, and the subclasses add their own child
            // after it.
            ele.Add(new XElement(segSegment, this.RefSegment.Serialize()));
            ele.SetAttributeValue("ShowInputSegment", this.ShowInputSegment);
            ele.SetAttributeValue("ShowPointInSegment", this.ShowPointInSegment);
            ele.SetAttributeValue("ShowSegmentDirection", this.ShowSegmentDirection);
            return ele;
        }

        #region - 顯示相關 -

        public override void GetResultInfo(out string distanceResult, out string othersResult)
        {
            // Adds Point_forShow_1, the point on the first segment, with three decimals and a
            // trailing newline so that a subclass's second point starts on the next line.
            base.GetResultInfo(out distanceResult, out othersResult);
            // 線段上最短距離的點
            othersResult += string.Format("{0} :\r\nX : {1:N3}   Y : {2:N3}", TranslateHelper.Translate("Atom.Algorithm2D.GeometryDistance.Result.PointInSegment"), this.Point_forShow_1.X, this.Point_forShow_1.Y) + "\n";
        }

        #endregion
    }

    /// <summary>
    /// 線段與線段之透視
    /// </summary>
    public class GeometryDistanceSegmentToSegment : GeometryDistanceSegmentToSomthing
    {
        /// <summary>
        /// 線段2元素名稱
        /// </summary>
        const string segSegment2 = "Segment2";
        /// <summary>
        /// Reference to the second segment; resolved into inputSegmentB by CheckOutReference.
        /// </summary>
        public RefItem<VPLineSegment> RefSegmentB { get; set; }

        /// <summary>
        /// (AtomWrapOutput)線段1點到線段2最近處的點 X 座標
        /// </summary>
        public const string ConstOutput_PointInSegmentX = "PointInSegment1X";
        /// <summary>
        /// (AtomWrapOutput)線段1點到線段2最近處的點 Y 座標
        /// </summary>
        public const string ConstOutput_PointInSegmentY = "PointInSegment1Y";
        /// <summary>
        /// (AtomWrapOutput)線段1點到線段2最近處的點
        /// </summary>
        public const string ConstOutput_PointInSegment = "PointInSegment1";
        /// <summary>
        /// (AtomWrapOutput)線段2點到線段1最近處的點 X 座標
        /// </summary>
        public const string ConstOutput_PointInSegmentBX = "PointInSegment2X";
        /// <summary>
        /// (AtomWrapOutput)線段2點到線段1最近處的點 Y 座標
        /// </summary>
        public const string ConstOutput_PointInSegmentBY = "PointInSegment2Y";
        /// <summary>
        /// (AtomWrapOutput)線段2點到線段1最近處的點
        /// </summary>
        public const string ConstOutput_PointInSegmentB = "PointInSegment2";

        /// <summary>
        /// 顯示輸入線段2
        /// </summary>
        public bool ShowInputSegmentB = true;
        /// <summary>
        /// 顯示線段2上的點
        /// </summary>
        public bool ShowPointInSegmentB = false;
        /// <summary>
        /// 顯示方向性
        /// </summary>
        public bool ShowDirection = false;
        /// <summary>
        /// Second segment for the current run; used by GetDistance and drawn when ShowInputSegmentB
        /// is set.
        /// </summary>
        public VPLineSegment inputSegmentB = null;

        public GeometryDistanceSegmentToSegment(AtomAlgoBase atomAlgo, AtomAlgoSettingBase atomAlgoSetting) : base(atomAlgo, atomAlgoSetting)
        {
            // RefSegment has already been created by the base constructor, so both references come
            // from the same setting.
            this.RefSegmentB = atomAlgoSetting.CreateRefItem<VPLineSegment>();
        }

        public override void RemoveReference()
        {
            // The base call releases RefSegment, and the second segment reference is released
            // after it.
            base.RemoveReference();
            this._atomAlgoSetting.RemoveReference(this.RefSegmentB);
        }

        public override void DoDeserialize(XElement ele)
        {
            //線段分析設定反序列化ele
            base.DoDeserialize(ele);
            //線段2分析設定反序列化ele
            var refItemBeleB = ele.Element(segSegment2).Element("RefItem");
            // Reads the Segment2 child after the base has read Segment, so both children must be
            // present.
            this.RefSegmentB.Deserialize(refItemBeleB);
            // When an attribute is absent the value falls back to true, true and false.
            this.ShowInputSegmentB = XmlHelper.GetAttributeValue<bool>(ele, "ShowInputSegmentB", true);
            this.ShowPointInSegmentB = XmlHelper.GetAttributeValue<bool>(ele, "ShowPointInSegmentB", true);
            this.ShowDirection = XmlHelper.GetAttributeValue<bool>(ele, "ShowDirection", false);
        }

        public override XElement DoSerialize()
        {
            //線段分析設定序列化ele
            XElement ele = base.DoSerialize();
            //線段2分析設定序列化ele
            ele.Add(new XElement(segSegment2, this.RefSegmentB.Serialize()));
            // These attribute names must match the ones read in DoDeserialize.
            ele.SetAttributeValue("ShowInputSegmentB", this.ShowInputSegmentB);
            ele.SetAttributeValue("ShowPointInSegmentB", this.ShowPointInSegmentB);
            ele.SetAttributeValue("ShowDirection", this.ShowDirection);

            return ele;
        }

        public override void CheckOutReference()
        {
            // Both inputs are cleared before the lookup so that values from an earlier run are not
            // left in place if a lookup fails.
            this.inputSegment = null;
            this.inputSegmentB = null;
            this.inputSegment = this._atomAlgoSetting.GetReferencedData<VPLineSegment>(this.RefSegment);
            this.inputSegmentB = this._atomAlgoSetting.GetReferencedData<VPLineSegment>(this.RefSegmentB);
            // Either unresolved input stops the run, and the message shows both values.
            if (this.inputSegment == null || this.inputSegmentB == null)
                throw new Exception(TranslateHelper.Translate("Atom.Algorithm2D.GeometryDistance.InputError") + $" : inputSegment = {this.inputSegment}, inputSegmentB = {this.inputSegmentB}");
        }

        public override void GetDistance(VPImage image)
        {
            // Both segments are converted into the image's space before measuring.
            this.inputSegment = GeometryHelper.TransGeometrySpaceName(this.inputSegment, image) as VPLineSegment;
            this.inputSegmentB = GeometryHelper.TransGeometrySpaceName(this.inputSegmentB, image) as VPLineSegment;
            // Point_forShow_1 is published as the point on the first segment and Point_forShow_2
            // as the point on the second.
            mTool.MeasureDistance(image,
                WelmeFen.DalreNo_Enum_FeatureDistanceTool_Type.Segment2Segment,
                this.inputSegment, this.inputSegmentB,
                out string distanceResult, out double distance,
                out this.Point_forShow_1, out this.Point_forShow_2);
            // The displayed distance line joins the two returned points and is tagged with the
            // image's current space.
            this.DistanceLine_forShow = new VPLineSegment(this.Point_forShow_1.X, this.Point_forShow_1.Y, this.Point_forShow_2.X, this.Point_forShow_2.Y) { SpaceName = image.CurrentSpaceName};
            this.DistanceNumber = distance;
            // A NaN distance counts as a failed measurement, and the tool's translated text is
            // added to the message; no outputs are written for that run.
            if (double.IsNaN(this.DistanceNumber))
                throw new Exception(TranslateHelper.Translate("Atom.Algorithm2D.GeometryDistance.MeasureError") + $" : inputSegment = {this.inputSegment}, inputSegmentB = {this.inputSegmentB}\n{TranslateHelper.Translate(distanceResult)}");

            // These names must match the ones registered in Active; the second segment's point is
            // written first, then the first segment's point, then the distance.
            this._atomAlgo.OutputItems.SetValueByName(ConstOutput_PointInSegmentB, this.Point_forShow_2);
            this._atomAlgo.OutputItems.SetValueByName(ConstOutput_PointInSegmentBX, this.Point_forShow_2.X);
            this._atomAlgo.OutputItems.SetValueByName(ConstOutput_PointInSegmentBY, this.Point_forShow_2.Y);

            this._atomAlgo.OutputItems.SetValueByName(ConstOutput_PointInSegment, this.Point_forShow_1);
            this._atomAlgo.OutputItems.SetValueByName(ConstOutput_PointInSegmentX, this.Point_forShow_1.X);
            this._atomAlgo.OutputItems.SetValueByName(ConstOutput_PointInSegmentY, this.Point_forShow_1.Y);
            this._atomAlgo.OutputItems.SetValueByName(ConstOutput_Distance, distance);
        }

        public override void Active()
        {
            // After the base outputs, six outputs are added: one point and its X and Y for each
            // segment.
            base.Active();
            // 線段與線段之透視
            this._atomAlgo.AddOutputItemWithId(ConstOutput_PointInSegmentB, false, typeof(VPPoint), "71");
            this._atomAlgo.AddOutputItemWithId(ConstOutput_PointInSegmentBX, false, typeof(double), "72");
            this._atomAlgo.AddOutputItemWithId(ConstOutput_PointInSegmentBY, false, typeof(double), "73");
            this._atomAlgo.AddOutputItemWithId(ConstOutput_PointInSegment, false, typeof(VPPoint), "74");
            this._atomAlgo.AddOutputItemWithId(ConstOutput_PointInSegmentX, false, typeof(double), "75");
            this._atomAlgo.AddOutputItemWithId(ConstOutput_PointInSegmentY, false, typeof(double), "76");
            // Enables operator items for the four coordinate outputs under the SegmentToSegment
            // group, passing ConstOutput_Distance as the other listed name.
            this._atomAlgo.SetOperatorItemEnable_OnlyInputNames(
                new List<string>() { ConstOutput_PointInSegmentX, ConstOutput_PointInSegmentY, ConstOutput_PointInSegmentBX, ConstOutput_PointInSegmentBY },
                "SegmentToSegment",
                new List<string>() { ConstOutput_Distance });
        }

        #region - 顯示相關 -

        public override void GetResultInfo(out string distanceResult, out string othersResult)
        {
            // Adds the point on the second segment after the first-segment point written by the
            // base; both use the same translated label.
            base.GetResultInfo(out distanceResult, out othersResult);
            // 線段與線段之透視
            othersResult += string.Format("{0} :\r\nX : {1:N3}   Y : {2:N3}", TranslateHelper.Translate("Atom.Algorithm2D.GeometryDistance.Result.PointInSegment"), this.Point_forShow_2.X, this.Point_forShow_2.Y);
        }

        public override VPRecord CreateResultRecord(VPImage image)
        {
            VPRecord record = base.CreateResultRecord(image);

            // Only graphics whose flags are set are collected, and an empty list leaves the record
            // without a result graphic.
            var showGraphics = new List<VPGeometry>();
            if (this.ShowInputSegment)
                showGraphics.Add(this.inputSegment);
            if (this.ShowInputSegmentB)
                showGraphics.Add(this.inputSegmentB);
            if (this.ShowPointInSegment)
                showGraphics.Add(this.Point_forShow_1);
            if (this.ShowPointInSegmentB)
                showGraphics.Add(this.Point_forShow_2);
            if (this.ShowDistance)
                showGraphics.Add(this.DistanceLine_forShow);

            if (showGraphics.Count > 0)
                record.AddResultGraphic(showGraphics);

            return record;
        }

        #endregion
    }
    /// <summary>
    /// 線段與直線之透視
    /// </summary>
    public class GeometryDistanceSegmentToLine : GeometryDistanceSegmentToSomthing
    {
        /// <summary>
        /// 直線元素名稱
        /// </summary>
        const string segLine = "Line";
        /// <summary>
        /// Reference to the line input; resolved into inputLine by CheckOutReference.
        /// </summary>
        public RefItem<VPLine> RefLine { get; set; }

        /// <summary>
        /// (AtomWrapOutput)線段點到直線最近處的點 X 座標
        /// </summary>
        public const string ConstOutput_PointInSegmentX = "PointInSegmentX";
        /// <summary>
        /// (AtomWrapOutput)線段點到直線最近處的點 Y 座標
        /// </summary>
        public const string ConstOutput_PointInSegmentY = "PointInSegmentY";
        /// <summary>
        /// (AtomWrapOutput)線段點到直線最近處的點
        /// </summary>
        public const string ConstOutput_PointInSegment = "PointInSegment";
        /// <summary>
        /// (AtomWrapOutput)直線點到線段最近處的點 X 座標
        /// </summary>
        public const string ConstOutput_PointInLineX = "PointInLineX";
        /// <summary>
        /// (AtomWrapOutput)直線點到線段最近處的點 Y 座標
        /// </summary>
        public const string ConstOutput_PointInLineY = "PointInLineY";
        /// <summary>
        /// (AtomWrapOutput)直線點到線段最近處的點
        /// </summary>
        public const string ConstOutput_PointInLine = "PointInLine";

        /// <summary>
        /// 顯示輸入直線
        /// </summary>
        public bool ShowInputLine = true;
        /// <summary>
        /// 顯示直線上的點
        /// </summary>
        public bool ShowPointInLine = false;
        /// <summary>
        /// 顯示方向性
        /// </summary>
        public bool ShowDirection = false;
        /// <summary>
        /// Line for the current run; used by GetDistance and drawn when ShowInputLine is set.
        /// </summary>
        public VPLine inputLine = null;

        public GeometryDistanceSegmentToLine(AtomAlgoBase atomAlgo, AtomAlgoSettingBase atomAlgoSetting) : base(atomAlgo, atomAlgoSetting)
        {
            // Created from the same setting that created RefSegment in the base constructor.
            this.RefLine = atomAlgoSetting.CreateRefItem<VPLine>();
        }

        public override void RemoveReference()
        {
            base.RemoveReference();
            // The base call releases RefSegment, and the line reference is released after it.
            this._atomAlgoSetting.RemoveReference(this.RefLine);
        }

        public override void DoDeserialize(XElement ele)
        {
            base.DoDeserialize(ele);
            var refItemLine = ele.Element(segLine).Element("RefItem");
            // Reads the Line child after the base has read Segment, so both children must be
            // present.
            this.RefLine.Deserialize(refItemLine);
            // When an attribute is absent the value falls back to true, true and false.
            this.ShowInputLine = XmlHelper.GetAttributeValue<bool>(ele, "ShowInputLine", true);
            this.ShowPointInLine = XmlHelper.GetAttributeValue<bool>(ele, "ShowPointInLine", true);
            this.ShowDirection = XmlHelper.GetAttributeValue<bool>(ele, "ShowDirection", false);
        }

        public override XElement DoSerialize()
        {
            XElement ele = base.DoSerialize();
            ele.Add(new XElement(segLine, this.RefLine.Serialize()));
            // These attribute names must match the ones read in DoDeserialize.
            ele.SetAttributeValue("ShowInputLine", this.ShowInputLine);
            ele.SetAttributeValue("ShowPointInLine", this.ShowPointInLine);
            ele.SetAttributeValue("ShowDirection", this.ShowDirection);
            return ele;
        }

        public override void CheckOutReference()
        {
            // Both inputs are cleared before the lookup so that values from an earlier run are not
            // left in place if a lookup fails.
            this.inputSegment = null;
            this.inputLine = null;
            this.inputSegment = this._atomAlgoSetting.GetReferencedData<VPLineSegment>(this.RefSegment);
            this.inputLine = this._atomAlgoSetting.GetReferencedData<VPLine>(this.RefLine);
            // Either unresolved input stops the run, and the message shows both values.
            if (this.inputSegment == null || this.inputLine == null)
                throw new Exception(TranslateHelper.Translate("Atom.Algorithm2D.GeometryDistance.InputError") + $" : inputSegment = {this.inputSegment}, inputLine = {this.inputLine}");
        }

        public override void GetDistance(VPImage image)
        {
            // The segment and the line are converted into the image's space before measuring.
            this.inputSegment = GeometryHelper.TransGeometrySpaceName(this.inputSegment, image) as VPLineSegment;
            this.inputLine = GeometryHelper.TransGeometrySpaceName(this.inputLine, image) as VPLine;
            // Point_forShow_1 is published as the point on the segment and Point_forShow_2 as the
            // point on the line.
            mTool.MeasureDistance(image,
                WelmeFen.DalreNo_Enum_FeatureDistanceTool_Type.Segment2Line,
                this.inputSegment, this.inputLine,
                out string distanceResult, out double distance,
                out this.Point_forShow_1, out this.Point_forShow_2);
            // The displayed distance line joins the two returned points and is tagged with the
            // image's current space.
            this.DistanceLine_forShow = new VPLineSegment(this.Point_forShow_1.X, this.Point_forShow_1.Y, this.Point_forShow_2.X, this.Point_forShow_2.Y) { SpaceName = image.CurrentSpaceName};
            this.DistanceNumber = distance;
            // A NaN distance counts as a failed measurement, and the tool's translated text is
            // added to the message; no outputs are written for that run.
            if (double.IsNaN(this.DistanceNumber))
                throw new Exception(TranslateHelper.Translate("Atom.Algorithm2D.GeometryDistance.MeasureError") + $" : inputSegment = {this.inputSegment}, inputLine = {this.inputLine}\n{TranslateHelper.Translate(distanceResult)}");

            // These names must match the ones registered in Active; the line point is written
            // first, then the segment point, then the distance.
            this._atomAlgo.OutputItems.SetValueByName(ConstOutput_PointInLine, this.Point_forShow_2);
            this._atomAlgo.OutputItems.SetValueByName(ConstOutput_PointInLineX, this.Point_forShow_2.X);
            this._atomAlgo.OutputItems.SetValueByName(ConstOutput_PointInLineY, this.Point_forShow_2.Y);

            this._atomAlgo.OutputItems.SetValueByName(ConstOutput_PointInSegment, this.Point_forShow_1);
            this._atomAlgo.OutputItems.SetValueByName(ConstOutput_PointInSegmentX, this.Point_forShow_1.X);
            this._atomAlgo.OutputItems.SetValueByName(ConstOutput_PointInSegmentY, this.Point_forShow_1.Y);
            this._atomAlgo.OutputItems.SetValueByName(ConstOutput_Distance, distance);
        }

        public override void Active()
        {
            // After the base outputs, six outputs are added: one point and its X and Y for the
            // line and for the segment.
            base.Active();
            // 線段與直線之透視
            this._atomAlgo.AddOutputItemWithId(ConstOutput_PointInLine, false, typeof(VPPoint), "71");
            this._atomAlgo.AddOutputItemWithId(ConstOutput_PointInLineX, false, typeof(double), "72");
            this._atomAlgo.AddOutputItemWithId(ConstOutput_PointInLineY, false, typeof(double), "73");
            this._atomAlgo.AddOutputItemWithId(ConstOutput_PointInSegment, false, typeof(VPPoint), "74");
            this._atomAlgo.AddOutputItemWithId(ConstOutput_PointInSegmentX, false, typeof(double), "75");
            this._atomAlgo.AddOutputItemWithId(ConstOutput_PointInSegmentY, false, typeof(double), "76");
            // Enables operator items for the four coordinate outputs under the SegmentToLine
            // group, passing ConstOutput_Distance as the other listed name.
            this._atomAlgo.SetOperatorItemEnable_OnlyInputNames(
                new List<string>() { ConstOutput_PointInSegmentX, ConstOutput_PointInSegmentY, ConstOutput_PointInLineX, ConstOutput_PointInLineY },
                "SegmentToLine",
                new List<string>() { ConstOutput_Distance });
        }

        #region - 顯示相關 -

        public override void GetResultInfo(out string distanceResult, out string othersResult)
        {
            // Adds the point on the line after the segment point written by the base.
            base.GetResultInfo(out distanceResult, out othersResult);
            // 線段與直線之透視
            othersResult += string.Format("{0} :\r\nX : {1:N3}   Y : {2:N3}", TranslateHelper.Translate("Atom.Algorithm2D.GeometryDistance.Result.PointInLine"), this.Point_forShow_2.X, this.Point_forShow_2.Y);
        }

        public override VPRecord CreateResultRecord(VPImage image)
        {
            VPRecord record = base.CreateResultRecord(image);

            // Only graphics whose flags are set are collected, and an empty list leaves the record
            // without a result graphic.
            var showGraphics = new List<VPGeometry>();
            if (this.ShowInputSegment)
                showGraphics.Add(this.inputSegment);
            if (this.ShowInputLine)
                showGraphics.Add(this.inputLine);
            if (this.ShowPointInSegment)
                showGraphics.Add(this.Point_forShow_1);
            if (this.ShowPointInLine)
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
