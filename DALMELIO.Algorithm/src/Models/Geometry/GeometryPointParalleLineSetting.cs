/*
 * Builds the line through a referenced point that runs parallel to a referenced line. GetLine
 * resolves both references into the image's current space and rejects missing inputs. It then asks
 * mTool for the parallel line, stores it in ResultLine with its rotation in Angle, and uses the
 * input point itself as IntersectionPoint. The point and line references are serialized under
 * elements named LineA and LineB. CreateResultRecord draws the inputs kept from the last GetLine.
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
    public class GeometryPointParalleLineSetting : GeometryGuideLineSettingBase
    {
        /// <summary>
        /// The point is stored under the element named LineA and the line under LineB. DoSerialize
        /// and DoDeserialize share these constants, so the saved layout depends on these exact
        /// strings.
        /// </summary>
        private const string segPoint = "LineA";
        private const string segLine = "LineB";

        /// <summary>
        /// These hold the inputs resolved by the last GetLine, in the image's space, and
        /// CreateResultRecord draws them.
        /// </summary>
        public VPLine line;
        public VPPoint point;

        /// <summary>
        /// 输入点
        /// </summary>
        public RefItem<VPPoint> RefPoint { get; set; }
        /// <summary>
        /// 输入直线
        /// </summary>
        public RefItem<VPLine> RefLine { get; set; }

        public override string LineName
        {
            get => TranslateHelper.Translate("Atom.Algorithm2D.GeometryGuideLineType.PointParalleLine", true, false);
        }

        /// <summary>
        /// 在图像上显示输入点
        /// </summary>
        public bool ShowInputPoint { get; set; } = true;

        /// <summary>
        /// 在图像上显示输入直线
        /// </summary>
        public bool ShowInputLine { get; set; } = true;

        public GeometryPointParalleLineSetting(AtomAlgoBase atomAlgo, AtomAlgoSettingBase atomAlgoSetting) : base(atomAlgo, atomAlgoSetting)
        {
            RefPoint = atomAlgoSetting.CreateRefItem<VPPoint>();
            RefLine = atomAlgoSetting.CreateRefItem<VPLine>();
        }

        public override void RemoveReference()
        {
            _atomAlgoSetting.RemoveReference(RefPoint);
            _atomAlgoSetting.RemoveReference(RefLine);
        }

        public override void DoDeserialize(XElement ele)
        {
            // Both elements must exist in ele, since Element is chained with no null check. A
            // missing one throws before either reference is changed.
            var xmlPoint = ele.Element(segPoint).Element("RefItem");
            var xmlLine = ele.Element(segLine).Element("RefItem");

            RefPoint.Deserialize(xmlPoint);
            RefLine.Deserialize(xmlLine);

            // Absent attributes default to true, the same as the property initializers.
            ShowInputPoint = XmlHelper.GetAttributeValue(ele, "ShowInputPoint", true);
            ShowInputLine = XmlHelper.GetAttributeValue(ele, "ShowInputLine", true);
        }

        public override XElement DoSerialize()
        {
            var ele = base.DoSerialize();

            ele.Add(new XElement(segPoint, RefPoint.Serialize()));
            ele.Add(new XElement(segLine, RefLine.Serialize()));
            ele.SetAttributeValue("ShowInputPoint", ShowInputPoint);
            ele.SetAttributeValue("ShowInputLine", ShowInputLine);
            return ele;
        }
        public override void GetLine(VPImage image)
        {
            point = _atomAlgoSetting.GetReferencedData(RefPoint);
            line = _atomAlgoSetting.GetReferencedData(RefLine);
            // The conversion result is cast with as, so an object of another type becomes null.
            // The checks below then report it like an unset reference.
            point = GeometryHelper.TransGeometrySpaceName(point, image) as VPPoint;
            line = GeometryHelper.TransGeometrySpaceName(line, image) as VPLine;
            if (point == null)
            {
                throw new Exception(string.Format(TranslateHelper.Translate("Atom.Algorithm2D.GeometryGuideLine.Errors.EmptyLineError", true, false), TranslateHelper.Translate("Atom.Algorithm2D.GeometryType.Point", true, false)));
            }
            if (line == null)
            {
                throw new Exception(string.Format(TranslateHelper.Translate("Atom.Algorithm2D.GeometryGuideLine.Errors.EmptyLineError", true, false), TranslateHelper.Translate("Atom.Algorithm2D.GeometryType.Line", true, false)));
            }
            ResultLine = DoPParL(image, point, line);
            // The parallel line passes through the input point, so the point's coordinates serve
            // directly as the anchor. For example, an input of (30, 40) gives an IntersectionPoint
            // of (30, 40) in the current space.
            IntersectionPoint = new VPPoint(point.X, point.Y)
            {
                SpaceName = image.CurrentSpaceName,
            };
            Angle = ResultLine.Rotation;
        }
        private VPLine DoPParL(VPImage image, VPPoint point, VPLine line)
        {
            // A null tLine marks failure. The message key in s is translated and appended to the
            // error together with both inputs.
            mTool.GetGuideLine(image, DalreNo_Enum_ToolLine_LineType.ParallelLine, point, line, out string s, out VPLine tLine);
            if (tLine == null)
                throw new Exception($"{TranslateHelper.Translate("Atom.Algorithm2D.GeometryGuideLine.ResultLineError", true, false)} : inputpoint = {point}, inputline = {line}" + "\n" + TranslateHelper.Translate(s, true, false));
            // GetLine assigns Angle again from ResultLine, which is this same tLine, so both
            // assignments give the same value.
            Angle = tLine.Rotation;
            return tLine;
        }

        public override Algorithm.Wrapper.Record.VPRecord CreateResultRecord(VPImage image)
        {
            // Only the enabled inputs are drawn, and no graphic list is attached when both flags
            // are off.
            var record = base.CreateResultRecord(image);
            List<Core.Geometry.VPGeometry> graphicList = new List<Core.Geometry.VPGeometry>();
            if (ShowInputPoint)
                graphicList.Add(point);
            if (ShowInputLine)
                graphicList.Add(line);
            if (graphicList.Count > 0)
                record.AddResultGraphic(graphicList);
            return record;
        }
    }
}
