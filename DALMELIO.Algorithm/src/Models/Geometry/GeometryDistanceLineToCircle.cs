/*
 * Measures the distance from a referenced line to a referenced circle. It extends the
 * line-to-something base, which supplies RefLine, inputLine and the line display flags, and adds a
 * circle reference, its outputs and display options. RefCircle is persisted under the Circle
 * element. CheckOutReference resolves both inputs, and it must run before GetDistance, which
 * converts them to the image's space and measures them with the tool's Line2Circle mode.
 * GetDistance writes the point on the line and the point on the circle to the outputs that Active
 * registers. GetResultInfo and CreateResultRecord report the values left by the last GetDistance.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;

using DALMELIO.Algorithm.Wrapper.Record;
using DALMELIO.Algorithm.Wrapper.Tool.Geometry;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Image;
using DALMELIO.Core.Serialization;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Windows.Infrastructure;

namespace DALMELIO.Algorithm.Models.Geometry
{
    /// <summary>
    /// 线与圆之间的测量
    /// </summary>
    public class GeometryDistanceLineToCircle : GeometryDistanceLineToSomthing
    {
        #region Properties & Fields

        /// <summary>
        /// XML字段
        /// </summary>
        const string segCircle = "Circle";

        /// <summary>
        /// 参考的圆
        /// </summary>
        public RefItem<VPCircle> RefCircle { get; set; }
        /// <summary>
        /// 对应的输入的圆
        /// </summary>
        public VPCircle inputCircle;

        /// <summary>
        /// 测量点在线上的X输出名称
        /// </summary>
        public const string ConstOutput_PointInLineX = "PointInLineX";
        /// <summary>
        /// 测量点在线上的Y输出名称
        /// </summary>
        public const string ConstOutput_PointInLineY = "PointInLineY";
        /// <summary>
        /// 测量点在直线上的点的输出名称
        /// </summary>
        public const string ConstOutput_PointInLine = "PointInLine";
        /// <summary>
        /// 测量点在圆形上的X输出名称
        /// </summary>
        public const string ConstOutput_PointInCircleX = "PointInCircleX";
        /// <summary>
        /// 测量点在圆形上的Y输出名称
        /// </summary>
        public const string ConstOutput_PointInCircleY = "PointInCircleY";
        /// <summary>
        /// 测量点在圆形上的点的输出名称
        /// </summary>
        public const string ConstOutput_PointInCircle = "PointInCircle";
        /// <summary>
        /// 是否显示参与计算的输入圆
        /// </summary>
        public bool ShowInputCircle = true;
        /// <summary>
        /// 是否显示测量点在圆形上
        /// </summary>
        public bool ShowPointInCircle = true;
#pragma warning restore CS1591 // 缺少对公共可见类型或成员的 XML 注释

        #endregion

        #region Constructors

        /// <summary>
        /// 线和圆之间的测量
        /// </summary>
        public GeometryDistanceLineToCircle(AtomAlgoBase atomAlgo, AtomAlgoSettingBase atomAlgoSetting)
            : base(atomAlgo, atomAlgoSetting)
        {
            // Only the circle reference is created here; the line reference belongs to the base
            // constructor.
            RefCircle = atomAlgoSetting.CreateRefItem<VPCircle>();
        }

        #endregion Constructors

        #region Interface Implementation
#pragma warning disable CS1591 // 缺少对公共可见类型或成员的 XML 注释

        /// <summary>
        /// The base releases its line reference first, then the circle reference is released from
        /// the same setting that created it.
        /// </summary>
        public override void RemoveReference()
        {
            base.RemoveReference();
            _atomAlgoSetting.RemoveReference(RefCircle);
        }

        /// <summary>
        /// 反序列化
        /// </summary>
        /// <param name="ele"></param>
        public override void DoDeserialize(XElement ele)
        {
            // The base reads the line reference and its own fields before the circle part is read
            // from the same element.
            base.DoDeserialize(ele);

            // The element must contain a Circle child holding a RefItem; if Circle is absent,
            // Element returns null and the chained call throws a NullReferenceException.
            XElement eleCircle = ele.Element(segCircle).Element("RefItem");
            RefCircle.Deserialize(eleCircle);

            // The third argument is true, the same value as the field initializers.
            ShowInputCircle = XmlHelper.GetAttributeValue(ele, "ShowInputCircle", true);
            ShowPointInCircle = XmlHelper.GetAttributeValue(ele, "ShowPointInCircle", true);
        }

        /// <summary>
        /// 序列化
        /// </summary>
        /// <returns></returns>
        public override XElement DoSerialize()
        {
            // Adds the circle reference as a Circle child and the two flags as attributes,
            // matching the names DoDeserialize reads.
            XElement ele = base.DoSerialize();
            ele.Add(new XElement(segCircle, RefCircle.Serialize()));
            ele.SetAttributeValue("ShowInputCircle", ShowInputCircle);
            ele.SetAttributeValue("ShowPointInCircle", ShowPointInCircle);
            return ele;
        }

        /// <summary>
        /// 输出对应的值
        /// </summary>
        public override void CheckOutReference()
        {
            // If either lookup throws, both fields stay null instead of holding inputs from an
            // earlier run.
            inputLine = null;
            inputCircle = null;

            inputLine = _atomAlgoSetting.GetReferencedData<VPLine>(RefLine);
            inputCircle = _atomAlgoSetting.GetReferencedData<VPCircle>(RefCircle);

            // Both inputs are required; the message shows both values so the missing one is
            // visible.
            if (inputLine == null || inputCircle == null)
            {
                throw new Exception(TranslateHelper.Translate("Atom.Algorithm2D.GeometryDistance.InputError") +
                    $" : inputLine = {inputLine}, inputCircle = {inputCircle}");
            }

        }

        public override void GetDistance(VPImage image)
        {
            // Both inputs are replaced by their image-space versions, which CreateResultRecord
            // draws later. An `as` cast yields null for a geometry of another type.
            inputLine = GeometryHelper.TransGeometrySpaceName(inputLine, image) as VPLine;
            inputCircle = GeometryHelper.TransGeometrySpaceName(inputCircle, image) as VPCircle;

            string result;
            double distance;
            // The Line2Circle mode is given the line first. Point_forShow_1 is therefore stored as
            // the point on the line and Point_forShow_2 as the point on the circle.
            mTool.MeasureDistance(image,
                WelmeFen.DalreNo_Enum_FeatureDistanceTool_Type.Line2Circle,
                inputLine,
                inputCircle,
                out result,
                out distance,
                out Point_forShow_1,
                out Point_forShow_2);

            // The segment between the two measured points is tagged with the image's current space
            // name so it is drawn with the converted inputs.
            DistanceLine_forShow = new VPLineSegment(Point_forShow_1.X, Point_forShow_1.Y, Point_forShow_2.X,
                Point_forShow_2.Y)
            { SpaceName = image.CurrentSpaceName };
            DistanceNumber = distance;

            // A NaN distance means the measurement failed. The display segment and DistanceNumber
            // are already set, but no output item is written in that case.
            if (double.IsNaN(DistanceNumber))
            {
                throw new Exception(TranslateHelper.Translate("Atom.Algorithm2D.GeometryDistance.MeasureError") +
                                    $" : inputLine = {inputLine}, inputCircle = {inputCircle}\n{TranslateHelper.Translate(result)}");
            }

            //赋值给输出项
            _atomAlgo.OutputItems.SetValueByName(ConstOutput_PointInCircle, Point_forShow_2);
            // The circle point feeds the PointInCircle outputs, and the line point feeds the
            // PointInLine outputs below.
            _atomAlgo.OutputItems.SetValueByName(ConstOutput_PointInCircleX, Point_forShow_2.X);
            _atomAlgo.OutputItems.SetValueByName(ConstOutput_PointInCircleY, Point_forShow_2.Y);
            _atomAlgo.OutputItems.SetValueByName(ConstOutput_PointInLine, Point_forShow_1);
            _atomAlgo.OutputItems.SetValueByName(ConstOutput_PointInLineX, Point_forShow_1.X);
            _atomAlgo.OutputItems.SetValueByName(ConstOutput_PointInLineY, Point_forShow_1.Y);
            _atomAlgo.OutputItems.SetValueByName(ConstOutput_Distance, distance);
        }

        public override void Active()
        {
            base.Active();
            // After the base outputs, six outputs are added with ids 111 to 116: the line point
            // first, then the circle point.
            _atomAlgo.AddOutputItemWithId(ConstOutput_PointInLine, false, typeof(VPPoint), "111");
            _atomAlgo.AddOutputItemWithId(ConstOutput_PointInLineX, false, typeof(double), "112");
            _atomAlgo.AddOutputItemWithId(ConstOutput_PointInLineY, false, typeof(double), "113");
            _atomAlgo.AddOutputItemWithId(ConstOutput_PointInCircle, false, typeof(VPPoint), "114");
            _atomAlgo.AddOutputItemWithId(ConstOutput_PointInCircleX, false, typeof(double), "115");
            _atomAlgo.AddOutputItemWithId(ConstOutput_PointInCircleY, false, typeof(double), "116");
            // Passes the four scalar coordinates and the distance name under the key
            // "LineToCircle"; the VPPoint outputs are in neither list.
            _atomAlgo.SetOperatorItemEnable_OnlyInputNames(
                new List<string>(4) { ConstOutput_PointInLineX , ConstOutput_PointInLineY, ConstOutput_PointInCircleX, ConstOutput_PointInCircleY},
                "LineToCircle", new List<string>(1) { ConstOutput_Distance });
        }

        public override void GetResultInfo(out string distanceResult, out string othersResult)
        {
            // The base builds both texts first; this method appends only the circle point, with
            // three decimals.
            base.GetResultInfo(out distanceResult, out othersResult);

            othersResult += $"{TranslateHelper.Translate("Atom.Algorithm2D.GeometryDistance.Result.PointInCircle")} :\r\n" +
            $"X : {Point_forShow_2.X:N3}   Y : {Point_forShow_2.Y:N3}";
        }

        #region Result Record

        public override VPRecord CreateResultRecord(VPImage image)
        {
            // Graphics are collected in order: line, circle, line point, circle point, distance
            // segment. Each item is controlled by its own flag.
            VPRecord record = base.CreateResultRecord(image);
            List<VPGeometry> tmpGeos = new List<VPGeometry>();

            if (ShowInputLine)
                tmpGeos.Add(inputLine);
            if (ShowInputCircle)
                tmpGeos.Add(inputCircle);
            if (ShowPointInLine)
                tmpGeos.Add(Point_forShow_1);
            if (ShowPointInCircle)
                tmpGeos.Add(Point_forShow_2);
            if (ShowDistance)
                tmpGeos.Add(DistanceLine_forShow);

            // When every flag is false, the base record is returned without an added graphic.
            if (tmpGeos.Count > 0)
            {
                record.AddResultGraphic(tmpGeos);
            }

            return record;
        }

        #endregion Result Record

#pragma warning restore CS1591 // 缺少对公共可见类型或成员的 XML 注释
        #endregion Interface Implementation
    }
}
