/*
 * Abstract base for guide-line settings. It holds the owning algorithm and setting, its own
 * GeometryGuideLineTool, and the result line, intersection point and angle that a subclass's
 * GetLine fills. Active clears all outputs of the algorithm and registers the line, angle and
 * point outputs. GetResultInfo formats ResultLine, and CreateResultRecord draws it. Serialization
 * here writes only an empty GeometryGuideLineSetting element and reads nothing, so any persisted
 * state belongs to overrides.
 */
using System.Xml.Linq;

using WelmeFen;

using DALMELIO.Algorithm.Wrapper.Record;
using DALMELIO.Algorithm.Wrapper.Tool.Geometry;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Image;
using DALMELIO.Core.Serialization;
using DALMELIO.Infrastructure.Utilities;

namespace DALMELIO.Algorithm.Models.Geometry
{
    public abstract class GeometryGuideLineSettingBase
    {
        public AtomAlgoSettingBase _atomAlgoSetting;
        public AtomAlgoBase _atomAlgo;

        /// <summary>
        /// Each setting instance creates its own tool.
        /// </summary>
        public GeometryGuideLineTool mTool = new GeometryGuideLineTool();

        public GeometryGuideLineSettingBase(AtomAlgoBase atomAlgo, AtomAlgoSettingBase atomAlgoSetting)
        {
            _atomAlgoSetting = atomAlgoSetting;
            _atomAlgo = atomAlgo;
        }

        /// <summary>
        /// Output name of the result line; Active registers it with id 11.
        /// </summary>
        public const string CONST_OUTPUT_NAME_Line = "Line";
        
        /// <summary>
        /// 名称
        /// </summary>
        public abstract string LineName { get; }

        /// <summary>
        /// 交点的X输出名称
        /// </summary>
        public const string CONST_OUTPUT_NAME_PointX = "PointX";

        /// <summary>
        /// 交点的Y输出名称
        /// </summary>
        public const string CONST_OUTPUT_NAME_PointY = "PointY";

        /// <summary>
        /// 交点的名称
        /// </summary>
        public const string CONST_OUTPUT_NAME_Point = "Point";

        /// <summary>
        /// 交角的输出名称的
        /// </summary>
        public const string CONST_OUTPUT_NAME_Angle = "Angle";

        /// <summary>
        /// 输出结果的位置
        /// </summary>
        public VPLine ResultLine { get; set; }

        /// <summary>
        /// 相交点的位置
        /// </summary>
        public VPPoint IntersectionPoint { get; set; }

        /// <summary>
        /// 是否显示结果
        /// </summary>
        public bool ShowResultLine { get; set; } = true;

        /// <summary>
        /// 相关线之间的交角
        /// </summary>
        public double Angle { get; set; }


        /// <summary>
        /// XML头部段落
        /// </summary>
        public const string SegGeometrySetting = "GeometryGuideLineSetting";


        /// <summary>
        /// Reads nothing, so an override that stores fields must read them itself.
        /// </summary>
        public virtual void DoDeserialize(XElement ele)
        {
        }

        /// <summary>
        /// Returns a new, empty element named by SegGeometrySetting, which an override can extend.
        /// </summary>
        public virtual XElement DoSerialize()
        {
            return new XElement(SegGeometrySetting);
        }

        public abstract void GetLine(VPImage image);
        /// <summary>
        /// guideLineResult becomes "LineName : ResultLine" using ResultLine's string form, and
        /// othersResult is returned empty.
        /// </summary>
        public virtual void GetResultInfo(out string guideLineResult, out string othersResult)
        {
            guideLineResult = $"";
            othersResult = "";

            guideLineResult += $"{LineName} : {ResultLine}";
        }

        /// <summary>
        /// 获取用于显示的记录
        /// </summary>
        /// <returns></returns>
        public virtual VPRecord CreateResultRecord(VPImage image)
        {
            // The record is named "Result" and carries the given image.
            VPRecord bradaDexRecord_ForShow = new VPRecord
            {
                Name = "Result"
            };

            bradaDexRecord_ForShow.SetImage(image);

            // ResultLine's Color is overwritten on every call, so a color set elsewhere is
            // replaced here. With the flag false or no line, the record holds only the image.
            if (ShowResultLine && ResultLine != null)
            {
                ResultLine.Color = "#ffd9b611";
                bradaDexRecord_ForShow.AddResultGraphic(new System.Collections.Generic.List<VPGeometry>(1) { ResultLine});
            }
            return bradaDexRecord_ForShow;
        }
        public virtual void Active()
        {
            //输出项添加和初始化
            _atomAlgo.ClearOutputItems();
            // ClearOutputItems runs first and drops every existing output. The five outputs with
            // ids 11 to 15 are then registered in this order.
            _atomAlgo.AddOutputItemWithId(CONST_OUTPUT_NAME_Line, false, typeof(VPLine),
                "11");
            //交角
            _atomAlgo.AddOutputItemWithId(CONST_OUTPUT_NAME_Angle, false, typeof(double), "12");
            //交点
            _atomAlgo.AddOutputItemWithId(CONST_OUTPUT_NAME_Point, false, typeof(VPPoint), "13");
            _atomAlgo.AddOutputItemWithId(CONST_OUTPUT_NAME_PointX, false, typeof(double), "14");
            _atomAlgo.AddOutputItemWithId(CONST_OUTPUT_NAME_PointY, false, typeof(double), "15");
        }
        /// <summary>
        /// Each subclass decides which references it releases.
        /// </summary>
        public abstract void RemoveReference();
    }

}
