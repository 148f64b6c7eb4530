/*
 * Measures the distance from a referenced line to a referenced ellipse and publishes it as named
 * outputs, result text and drawable geometry. The abstract base keeps the line reference, the
 * display flags and the XML round-trip. The ellipse subclass adds its own reference and flags, and
 * each of its overrides calls the base first. CheckOutReference must run before GetDistance,
 * because GetDistance reads the inputs that CheckOutReference resolves. GetDistance fills
 * Point_forShow_1 (on the line), Point_forShow_2 (on the ellipse) and the segment between them,
 * which GetResultInfo and CreateResultRecord read afterwards.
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
    /// Shared state for distances measured from a line: the line reference, the resolved line and
    /// the flags that subclasses read when drawing results.
    /// </summary>
    public abstract class GeometryDistanceLineToSomthing : GeometryDistanceSettingBase
    {
        /// <summary>
        /// 是否显示输出:第一根线第二个端点到第二根线之间距离最短的那个线段定位点
        /// </summary>
        public bool ShowPointInLine = false;

        /// <summary>
        /// 是否显示输入直线
        /// </summary>
        public bool ShowInputLine = true;
        public bool ShowDirection = false;
        /// <summary>
        /// Set by a subclass's CheckOutReference, then replaced in GetDistance by its
        /// space-converted copy, which is the version drawn afterwards.
        /// </summary>
        public VPLine inputLine;

        /// <summary>
        /// Element name that wraps the line reference; DoSerialize writes it and DoDeserialize
        /// looks it up, so both depend on this one value.
        /// </summary>
        private const string segSegment = "Line";
        public RefItem<VPLine> RefLine { get; set; }
        public GeometryDistanceLineToSomthing(AtomAlgoBase atomAlgo, AtomAlgoSettingBase atomAlgoSetting)
        : base(atomAlgo, atomAlgoSetting)
        {
            RefLine = atomAlgoSetting.CreateRefItem<VPLine>();
        }
        public override void RemoveReference()
        {
            _atomAlgoSetting.RemoveReference(RefLine);
        }

        public override void DoDeserialize(XElement ele)
        {
            base.DoDeserialize(ele);


            // Expects the layout DoSerialize writes, a "Line" child holding a "RefItem" element;
            // if "Line" is absent, Element returns null and the chained call throws
            // NullReferenceException.
            var tempEle = ele.Element(segSegment).Element("RefItem");
            this.RefLine.Deserialize(tempEle);

            // The fallbacks equal the field initializers, so missing attributes give the same
            // flags as a newly constructed object.
            this.ShowInputLine = ele.GetAttributeValue<bool>("ShowInputLine", true);
            this.ShowPointInLine = ele.GetAttributeValue<bool>("ShowPointInLine", false);
            this.ShowDirection = ele.GetAttributeValue<bool>("ShowDirection", false);
        }

        public override XElement DoSerialize()
        {
            var ele = base.DoSerialize();

            ele.Add(new XElement(segSegment, RefLine.Serialize()));         // 线


            ele.SetAttributeValue("ShowInputLine", this.ShowInputLine);
            ele.SetAttributeValue("ShowPointInLine", this.ShowPointInLine);
            ele.SetAttributeValue("ShowDirection", this.ShowDirection);
            return ele;
        }


        /// <summary>
        /// Appends the line point after the base text, with three decimals per coordinate; a point
        /// (12.5, 3) prints as "X : 12.500   Y : 3.000" where the decimal separator is a period.
        /// The trailing newline separates it from anything a subclass appends next.
        /// </summary>
        public override void GetResultInfo(out string distanceResult, out string othersResult)
        {
            base.GetResultInfo(out distanceResult, out othersResult);
            othersResult = othersResult + $"{TranslateHelper.Translate("Atom.Algorithm2D.GeometryDistance.Result.PointInLine")} :\r\n" +
                  $"X : {Point_forShow_1.X:N3}   Y : {Point_forShow_1.Y:N3}" + "\n";
        }


    }

    /// <summary>
    /// Line-to-ellipse case: adds the ellipse reference and its flags, measures with the
    /// Line2Ellipse tool type and publishes both closest points and the distance.
    /// </summary>
    public class GeometryDistanceLineToEllipse : GeometryDistanceLineToSomthing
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


        public VPEllipse inputEllipse;

        #region 输出
        private const string segEllipse = "Ellipse";
        public RefItem<VPEllipse> RefEllipse { get; set; }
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
        public const string ConstOutput_PointInLineX = "PointInLineX";

        /// <summary>
        /// 输出的离直线最近的端点坐标
        /// </summary>
        public const string ConstOutput_PointInLineY = "PointInLineY";

        /// <summary>
        /// 输出的离直线最近的端点坐标
        /// </summary>
        public const string ConstOutput_PointInLine = "PointInLinet";
        #endregion

        public GeometryDistanceLineToEllipse(AtomAlgoBase atomAlgo, AtomAlgoSettingBase atomAlgoSetting)
            : base(atomAlgo, atomAlgoSetting)
        {
            RefEllipse = atomAlgoSetting.CreateRefItem<VPEllipse>();
        }
        /// <summary>
        /// The base releases the line reference first, then the ellipse reference is released here.
        /// </summary>
        public override void RemoveReference()
        {
            base.RemoveReference();
            _atomAlgoSetting.RemoveReference(RefEllipse);
        }

        public override void DoDeserialize(XElement ele)
        {
            base.DoDeserialize(ele);

            var tempEle = ele.Element(segEllipse).Element("RefItem");
            this.RefEllipse.Deserialize(tempEle);

            this.ShowInputEllipse = ele.GetAttributeValue<bool>("ShowInputEllipse", true);
            this.ShowPointInEllipse = ele.GetAttributeValue<bool>("ShowPointInEllipse", true);
        }

        public override XElement DoSerialize()
        {
            var ele = base.DoSerialize();

            ele.Add(new XElement(segEllipse, RefEllipse.Serialize()));         // 椭圆


            ele.SetAttributeValue("ShowInputEllipse", this.ShowInputEllipse);
            ele.SetAttributeValue("ShowPointInEllipse", this.ShowPointInEllipse);
            return ele;
        }

        /// <summary>
        /// Both fields are cleared first, so a lookup that throws cannot leave an earlier run's
        /// geometry behind. A null from either lookup aborts with a translated input error that
        /// prints both values, which shows which one is missing.
        /// </summary>
        public override void CheckOutReference()
        {
            inputLine = null;
            inputEllipse = null;
            inputLine = _atomAlgoSetting.GetReferencedData<VPLine>(RefLine);
            inputEllipse = _atomAlgoSetting.GetReferencedData<VPEllipse>(RefEllipse);
            if (inputLine == null || inputEllipse == null)
            {
                string error = $" : inputLine = {inputLine}, inputEllipse = {inputEllipse}";
                throw new Exception($"{TranslateHelper.Translate("Atom.Algorithm2D.GeometryDistance.InputError")}{error}");
            }
        }

        public override void GetDistance(VPImage image)
        {

            // The converted objects overwrite the input fields, so CreateResultRecord draws the
            // converted versions rather than the referenced originals.
            inputLine = GeometryHelper.TransGeometrySpaceName(inputLine, image, null) as VPLine;
            inputEllipse = GeometryHelper.TransGeometrySpaceName(inputEllipse, image, null) as VPEllipse;

            mTool.MeasureDistance(image, DalreNo_Enum_FeatureDistanceTool_Type.Line2Ellipse,
    inputLine, inputEllipse, out string methodPassResult, out double mDistance, out Point_forShow_1, out Point_forShow_2);    // Point_forShow_1是EO输出给的

            // This segment, tagged with the image's current space name, is what ShowDistance
            // draws. It and DistanceNumber are set before the NaN test, so they already hold this
            // run's values when the exception is thrown.
            DistanceLine_forShow = new VPLineSegment(Point_forShow_1.X, Point_forShow_1.Y, Point_forShow_2.X, Point_forShow_2.Y)
            { SpaceName = image.CurrentSpaceName };
            DistanceNumber = mDistance;
            // Equals is used because double.NaN.Equals(double.NaN) is true while NaN == NaN is
            // false. A NaN distance marks a failed measurement, and the tool's translated message
            // goes into the exception.
            if (DistanceNumber.Equals(double.NaN))
            {
                string error = $" : inputLine = {inputLine}, inputEllipse = {inputEllipse}" + "\n" + TranslateHelper.Translate(methodPassResult);
                throw new Exception($"{TranslateHelper.Translate("Atom.Algorithm2D.GeometryDistance.MeasureError")}{error}");
            }
            // Outputs are written only after the NaN check, so a failed measurement sets none of
            // them; point 2 is the one on the ellipse and point 1 the one on the line.
            this._atomAlgo.OutputItems.SetValueByName(ConstOutput_PointInEllipse, Point_forShow_2);
            this._atomAlgo.OutputItems.SetValueByName(ConstOutput_PointInEllipseX, Point_forShow_2.X);
            this._atomAlgo.OutputItems.SetValueByName(ConstOutput_PointInEllipseY, Point_forShow_2.Y);

            this._atomAlgo.OutputItems.SetValueByName(ConstOutput_PointInLine, Point_forShow_1);
            this._atomAlgo.OutputItems.SetValueByName(ConstOutput_PointInLineX, Point_forShow_1.X);
            this._atomAlgo.OutputItems.SetValueByName(ConstOutput_PointInLineY, Point_forShow_1.Y);

            this._atomAlgo.OutputItems.SetValueByName(ConstOutput_Distance, mDistance);
        }

        /// <summary>
        /// The names registered here are the ones GetDistance writes through SetValueByName. The
        /// four coordinate names go to SetOperatorItemEnable_OnlyInputNames together with the
        /// LineToEllipse type name and the distance output name.
        /// </summary>
        public override void Active()
        {
            base.Active();
            _atomAlgo.AddOutputItemWithId(ConstOutput_PointInEllipse, false, typeof(VPPoint), "101", null, false);
            _atomAlgo.AddOutputItemWithId(ConstOutput_PointInEllipseX, false, typeof(double), "102");
            _atomAlgo.AddOutputItemWithId(ConstOutput_PointInEllipseY, false, typeof(double), "103");

            _atomAlgo.AddOutputItemWithId(ConstOutput_PointInLine, false, typeof(VPPoint), "104", null, false);
            _atomAlgo.AddOutputItemWithId(ConstOutput_PointInLineX, false, typeof(double), "105");
            _atomAlgo.AddOutputItemWithId(ConstOutput_PointInLineY, false, typeof(double), "106");

            _atomAlgo.SetOperatorItemEnable_OnlyInputNames(new List<string>() {
                ConstOutput_PointInLineX,
                ConstOutput_PointInLineY,

                ConstOutput_PointInEllipseX,
                ConstOutput_PointInEllipseY,
            }, nameof(GeometryDistanceTypeEnum.LineToEllipse),
            new List<string>() { ConstOutput_Distance });
        }

        /// <summary>
        /// The base override runs first, so the text ends with the line point followed by the
        /// ellipse point.
        /// </summary>
        public override void GetResultInfo(out string distanceResult, out string othersResult)
        {
            base.GetResultInfo(out distanceResult, out othersResult);
            othersResult = othersResult + $"{TranslateHelper.Translate("Atom.Algorithm2D.GeometryDistance.Result.PointInEllipse")} :\r\n" +
                $"X : {Point_forShow_2.X:N3}   Y : {Point_forShow_2.Y:N3}";
        }

        /// <summary>
        /// Each enabled flag adds one entry. With the initial flags (ShowInputLine true,
        /// ShowPointInLine false, ShowInputEllipse and ShowPointInEllipse true), the list holds the
        /// line, the ellipse and the ellipse point, plus the distance segment when ShowDistance is
        /// set. An empty list attaches no graphic.
        /// </summary>
        public override VPRecord CreateResultRecord(VPImage image)
        {

            var record = base.CreateResultRecord(image);
            List<VPGeometry> geometryResults = new List<VPGeometry>();
            if (this.ShowInputLine)
                geometryResults.Add(inputLine);
            if (this.ShowInputEllipse)
                geometryResults.Add(inputEllipse);

            if (this.ShowPointInLine)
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
