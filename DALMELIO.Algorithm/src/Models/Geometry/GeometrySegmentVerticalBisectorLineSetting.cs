/*
 * Builds the perpendicular bisector of a referenced line segment. GetLine resolves the segment
 * into the image's current space and rejects a missing one. It then asks mTool for the bisector,
 * sets IntersectionPoint to the segment's midpoint and sets Angle to the bisector's rotation. The
 * reference is serialized under a Segment element with two display flags. CreateResultRecord draws
 * the segment and midpoint left by the last GetLine.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using WelmeFen;
using DALMELIO.Algorithm.Wrapper.Tool.Geometry;
using DALMELIO.Core;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Image;
using DALMELIO.Core.Serialization;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio;

namespace DALMELIO.Algorithm.Models.Geometry
{
    public class GeometrySegmentVerticalBisectorLineSetting : GeometryGuideLineSettingBase
    {
        private const string segSegment = "Segment";

        /// <summary>
        /// This holds the segment resolved by the last GetLine, which CreateResultRecord draws.
        /// </summary>
        public VPLineSegment segment;

        /// <summary>
        /// 输入线段
        /// </summary>
        public RefItem<VPLineSegment> RefSegment { get; set; }

        public override string LineName
        {
            get => TranslateHelper.Translate("Atom.Algorithm2D.GeometryGuideLineType.SegmentPerpendicularBisector", true, false);
        }
        /// <summary>
        /// 在图像上显示输入线段
        /// </summary>
        public bool ShowInputSegment { get; set; } = true;

        /// <summary>
        /// 在图像上显示中垂线的中点
        /// </summary>
        public bool ShowCenterPoint { get; set; } = true;

        public GeometrySegmentVerticalBisectorLineSetting(AtomAlgoBase atomAlgo, AtomAlgoSettingBase atomAlgoSetting) : base(atomAlgo, atomAlgoSetting)
        {
            RefSegment = atomAlgoSetting.CreateRefItem<VPLineSegment>();
        }

        public override void RemoveReference()
        {
            _atomAlgoSetting.RemoveReference(RefSegment);
        }

        public override void DoDeserialize(XElement ele)
        {
            // The Segment element must exist, because the chained Element call has no null check
            // and throws when it is missing.
            var xmlSegment = ele.Element(segSegment).Element("RefItem");

            RefSegment.Deserialize(xmlSegment);

            // Both flags default to true when their attributes are absent.
            ShowInputSegment = XmlHelper.GetAttributeValue(ele, "ShowInputSegment", true);
            ShowCenterPoint = XmlHelper.GetAttributeValue(ele, "ShowCenterPoint", true);
        }

        public override XElement DoSerialize()
        {
            var ele = base.DoSerialize();

            ele.Add(new XElement(segSegment, RefSegment.Serialize()));
            ele.SetAttributeValue("ShowInputSegment", ShowInputSegment);
            ele.SetAttributeValue("ShowCenterPoint", ShowCenterPoint);
            return ele;
        }
        public override void GetLine(VPImage image)
        {
            segment = _atomAlgoSetting.GetReferencedData(RefSegment);
            // A result that is not a VPLineSegment becomes null through as and is reported below
            // like an unset reference.
            segment = GeometryHelper.TransGeometrySpaceName(segment, image) as VPLineSegment;
            if (segment == null)
            {
                throw new Exception(string.Format(TranslateHelper.Translate("Atom.Algorithm2D.GeometryGuideLine.Errors.EmptyLineError", true, false), TranslateHelper.Translate("Atom.Algorithm2D.GeometryType.Segment", true, false)));
            }
            ResultLine = DoSVB(image, segment);
            // This is the midpoint of the two ends. A segment from (2, 4) to (10, 8) gives (6, 6),
            // which is where the bisector crosses it.
            var x = (segment.EndX + segment.StartX) / 2;
            var y = (segment.EndY + segment.StartY) / 2;
            IntersectionPoint = new VPPoint(x, y)
            {
                SpaceName = image.CurrentSpaceName,
            };
            Angle = ResultLine.Rotation;
        }
        private VPLine DoSVB(VPImage image, VPLineSegment segment)
        {
            // The segment is stamped with the current space name before the tool call. The second
            // operand is null because the bisector needs only the segment.
            segment.SpaceName = image.CurrentSpaceName;
            mTool.GetGuideLine(image, DalreNo_Enum_ToolLine_LineType.VerticalBisectorLine, segment, null, out string s, out VPLine tLine);
            // A null tLine means the tool failed, and its message key s is translated into the
            // exception text.
            if (tLine == null)
                throw new Exception($"{TranslateHelper.Translate("Atom.Algorithm2D.GeometryGuideLine.ResultLineError", true, false)} : inputsegment = {segment}" + "\n" + TranslateHelper.Translate(s, true, false));
            Angle = tLine.Rotation;
            return tLine;
        }

        public override Algorithm.Wrapper.Record.VPRecord CreateResultRecord(VPImage image)
        {
            // Only the enabled items are drawn, and no list is attached when both flags are off.
            var record = base.CreateResultRecord(image);
            List<Core.Geometry.VPGeometry> graphicList = new List<Core.Geometry.VPGeometry>();
            ///添加输入的线段
            if (ShowInputSegment)
                graphicList.Add(segment);
            if (ShowCenterPoint)
                graphicList.Add(IntersectionPoint);
            if (graphicList.Count > 0)
                record.AddResultGraphic(graphicList);
            return record;
        }
    }
}
