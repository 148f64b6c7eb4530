/*
 * Measures the distance between two referenced circles for a 2D algorithm step, then publishes the
 * two measured points and the distance as named outputs and as display graphics. The constructor
 * creates both circle references. DoSerialize and DoDeserialize persist them under the Circle and
 * Circle2 elements. CheckOutReference resolves them into inputCircle and inputCircle2, and it must
 * run before GetDistance, which reads those fields and overwrites them with copies moved into the
 * image's space. GetDistance also fills the shared point and line fields that GetResultInfo and
 * CreateResultRecord read afterward, so those two report the state left by the last GetDistance.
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

namespace DALMELIO.Algorithm.Models.Geometry
{
    /// <summary>
    /// 圆与圆之间的测量
    /// </summary>
    public class GeometryDistanceCircleToCircle : GeometryDistanceSettingBase
    {
        #region Properties & Fields

        /// <summary>
        /// XML字段
        /// </summary>
        const string segCircle = "Circle";
        /// <summary>
        /// Element name for the second circle reference; DoSerialize writes it and DoDeserialize
        /// reads it back, so both must use the same constant.
        /// </summary>
        const string segCircle2 = "Circle2";

        /// <summary>
        /// 参考圆1
        /// </summary>
        public RefItem<VPCircle> RefCircle { get; set; }
        /// <summary>
        /// 对应的输入圆1
        /// </summary>
        public VPCircle inputCircle;
        /// <summary>
        /// 参考圆2
        /// </summary>
        public RefItem<VPCircle> RefCircle2 { get; set; }
        /// <summary>
        /// 对应的输入圆2
        /// </summary>
        public VPCircle inputCircle2;

        /// <summary>
        /// 测量点在第1个圆形上的X输出名称
        /// </summary>
        public const string ConstOutput_PointInCircleX = "PointInCircleX";
        /// <summary>
        /// 测量点在第1个圆形上Y输出名称
        /// </summary>
        public const string ConstOutput_PointInCircleY = "PointInCircleY";
        /// <summary>
        /// 测量点在第1个圆形上的点输出名称
        /// </summary>
        public const string ConstOutput_PointInCircle = "PointInCircle";

        /// <summary>
        /// 测量点在第2个圆形上X输出名称
        /// </summary>
        public const string ConstOutput_PointInCircle2X = "PointInCircle2X";
        /// <summary>
        /// 测量点在第2个圆形上Y输出名称
        /// </summary>
        public const string ConstOutput_PointInCircle2Y = "PointInCircle2Y";
        /// <summary>
        /// 测量点在第2个圆形上的点输出名称
        /// </summary>
        public const string ConstOutput_PointInCircle2 = "PointInCircle2";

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
        /// 圆和圆之间的测量
        /// </summary>
        public GeometryDistanceCircleToCircle(AtomAlgoBase atomAlgo, AtomAlgoSettingBase atomAlgoSetting)
            : base(atomAlgo, atomAlgoSetting)
        {
            // Both references are created through the owning setting, the same object that
            // RemoveReference later asks to release them.
            RefCircle = atomAlgoSetting.CreateRefItem<VPCircle>();
            RefCircle2 = atomAlgoSetting.CreateRefItem<VPCircle>();
        }

        #endregion Constructors

        #region Interface Implementation
#pragma warning disable CS1591 // 缺少对公共可见类型或成员的 XML 注释

        /// <summary>
        /// Releases both circle references from the setting that created them in the constructor.
        /// </summary>
        public override void RemoveReference()
        {
            _atomAlgoSetting.RemoveReference(RefCircle);
            _atomAlgoSetting.RemoveReference(RefCircle2);
        }

        /// <summary>
        /// 反序列化
        /// </summary>
        /// <param name="ele"></param>
        public override void DoDeserialize(XElement ele)
        {
            // The base reads its own part of the element first; the circle references and the two
            // flags are then read from the same element.
            base.DoDeserialize(ele);

            // The element must contain a Circle child holding a RefItem; if Circle is missing,
            // Element returns null and the chained Element call throws a NullReferenceException.
            XElement eleCircle = ele.Element(segCircle).Element("RefItem");
            RefCircle.Deserialize(eleCircle);

            XElement eleCircle2 = ele.Element(segCircle2).Element("RefItem");
            RefCircle2.Deserialize(eleCircle2);

            // The third argument is true, the same value as the field initializers for these
            // flags.
            ShowInputCircle = XmlHelper.GetAttributeValue(ele, "ShowInputCircle", true);
            ShowPointInCircle = XmlHelper.GetAttributeValue(ele, "ShowPointInCircle", true);
        }

        /// <summary>
        /// 序列化
        /// </summary>
        /// <returns></returns>
        public override XElement DoSerialize()
        {
            // The circle references are added as child elements named by segCircle and segCircle2,
            // and the flags as attributes, matching what DoDeserialize reads.
            XElement ele = base.DoSerialize();
            ele.Add(new XElement(segCircle, RefCircle.Serialize()));
            ele.Add(new XElement(segCircle2, RefCircle2.Serialize()));
            ele.SetAttributeValue("ShowInputCircle", ShowInputCircle);
            ele.SetAttributeValue("ShowPointInCircle", ShowPointInCircle);
            return ele;
        }

        /// <summary>
        /// 输出对应的值
        /// </summary>
        public override void CheckOutReference()
        {
            // If either lookup below throws, these fields stay null instead of keeping circles
            // from an earlier run.
            inputCircle = null;
            inputCircle2 = null;

            inputCircle = _atomAlgoSetting.GetReferencedData<VPCircle>(RefCircle);
            inputCircle2 = _atomAlgoSetting.GetReferencedData<VPCircle>(RefCircle2);

            // Both circles are required. The message prints both values so it shows which lookup
            // came back null.
            if (inputCircle == null || inputCircle2 == null)
            {
                throw new Exception(TranslateHelper.Translate("Atom.Algorithm2D.GeometryDistance.InputError") +
                    $" : inputCircle = {inputCircle}, inputCircle2 = {inputCircle2}");
            }

        }

        public override void GetDistance(VPImage image)
        {
            // The fields are replaced by their image-space versions, so CreateResultRecord later
            // draws the converted circles. The `as` cast yields null if the converted geometry is
            // not a VPCircle.
            inputCircle = (GeometryHelper.TransGeometrySpaceName(inputCircle, image) as VPCircle);
            inputCircle2 = (GeometryHelper.TransGeometrySpaceName(inputCircle2, image) as VPCircle);

            string result;
            double distance;
            // With the Circle2Circle mode the tool returns a result text, the distance and two
            // points. Point_forShow_1 is stored as the point on the first circle and
            // Point_forShow_2 as the point on the second, following the order the circles are
            // passed in.
            mTool.MeasureDistance(image,
                WelmeFen.DalreNo_Enum_FeatureDistanceTool_Type.Circle2Circle,
                inputCircle,
                inputCircle2,
                out result,
                out distance,
                out Point_forShow_1,
                out Point_forShow_2);

            // The segment joins the two measured points and is tagged with the image's current
            // space name, so it is drawn in the same space as the converted circles.
            DistanceLine_forShow = new VPLineSegment(Point_forShow_1.X, Point_forShow_1.Y, Point_forShow_2.X,
                Point_forShow_2.Y)
            { SpaceName = image.CurrentSpaceName };
            DistanceNumber = distance;


            // A NaN distance is the failure signal. DistanceNumber and the display segment are
            // already set by then, but this method writes no output items in that case. The
            // message appends the tool's translated result text.
            if (double.IsNaN(DistanceNumber))
            {
                throw new Exception(TranslateHelper.Translate("Atom.Algorithm2D.GeometryDistance.MeasureError") +
                                    $" : InputCircle = {inputCircle}, InputCircle = {inputCircle2}\n{TranslateHelper.Translate(result)}");
            }

            //赋值给输出项
            _atomAlgo.OutputItems.SetValueByName(ConstOutput_PointInCircle2, Point_forShow_2);
            // The second point feeds the Circle2 outputs, and the first point feeds the Circle
            // outputs below.
            _atomAlgo.OutputItems.SetValueByName(ConstOutput_PointInCircle2X, Point_forShow_2.X);
            _atomAlgo.OutputItems.SetValueByName(ConstOutput_PointInCircle2Y, Point_forShow_2.Y);
            _atomAlgo.OutputItems.SetValueByName(ConstOutput_PointInCircle, Point_forShow_1);
            _atomAlgo.OutputItems.SetValueByName(ConstOutput_PointInCircleX, Point_forShow_1.X);
            _atomAlgo.OutputItems.SetValueByName(ConstOutput_PointInCircleY, Point_forShow_1.Y);
            // The distance output receives the raw value from the tool.
            _atomAlgo.OutputItems.SetValueByName(ConstOutput_Distance, distance);
        }

        public override void Active()
        {
            // The base registers its own outputs first; this class then adds six more with the ids
            // 121 to 126.
            base.Active();

            _atomAlgo.AddOutputItemWithId(ConstOutput_PointInCircle, false, typeof(VPPoint), "121");
            _atomAlgo.AddOutputItemWithId(ConstOutput_PointInCircleX, false, typeof(double), "122");
            _atomAlgo.AddOutputItemWithId(ConstOutput_PointInCircleY, false, typeof(double), "123");
            _atomAlgo.AddOutputItemWithId(ConstOutput_PointInCircle2, false, typeof(VPPoint), "124");
            _atomAlgo.AddOutputItemWithId(ConstOutput_PointInCircle2X, false, typeof(double), "125");
            _atomAlgo.AddOutputItemWithId(ConstOutput_PointInCircle2Y, false, typeof(double), "126");
            // Passes the four scalar coordinate names plus the distance name under the key
            // "CircleToCircle". The two VPPoint outputs appear in neither list.
            _atomAlgo.SetOperatorItemEnable_OnlyInputNames(
                new List<string>(4) { ConstOutput_PointInCircle2X , ConstOutput_PointInCircle2Y, ConstOutput_PointInCircleX, ConstOutput_PointInCircleY},
                "CircleToCircle", new List<string>(1) { ConstOutput_Distance });
        }



        public override void GetResultInfo(out string distanceResult, out string othersResult)
        {
            // The base fills both texts first, and the point lines are appended to othersResult.
            // N3 gives three decimals, so X = 12.3456 prints as 12.346, with group separators from
            // the current culture.
            base.GetResultInfo(out distanceResult, out othersResult);

            othersResult += $"{TranslateHelper.Translate("Atom.Algorithm2D.GeometryDistance.Result.PointInCircle")} :\r\n" +
            $"X : {Point_forShow_1.X:N3}   Y : {Point_forShow_1.Y:N3}" + "\n";

            // The second block uses the same translation key as the first. The first block holds
            // the point on the first circle and the second block the point on the second circle.
            othersResult += $"{TranslateHelper.Translate("Atom.Algorithm2D.GeometryDistance.Result.PointInCircle")} :\r\n" +
            $"X : {Point_forShow_2.X:N3}   Y : {Point_forShow_2.Y:N3}" + "\n";
        }

        #region Result Record

        public override VPRecord CreateResultRecord(VPImage image)
        {
            // Starts from the base record and collects this class's graphics in a fixed order:
            // circles, points, then the distance segment.
            VPRecord record = base.CreateResultRecord(image);
            List<VPGeometry> tmpGeos = new List<VPGeometry>();

            if (ShowInputCircle)
            {
                tmpGeos.Add(inputCircle);
                tmpGeos.Add(inputCircle2);
            }
            if (ShowPointInCircle)
            {
                tmpGeos.Add(Point_forShow_1);
                tmpGeos.Add(Point_forShow_2);
            }
            if (ShowDistance)
                tmpGeos.Add(DistanceLine_forShow);

            // With all three display flags false, nothing is added and the base record is returned
            // as it is.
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
