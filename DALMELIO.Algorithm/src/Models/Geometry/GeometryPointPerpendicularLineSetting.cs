/*
 * Builds the line through a referenced point that is perpendicular to a referenced line, measures
 * the point-to-line distance and locates the foot of the perpendicular. GetLine resolves and
 * converts both inputs, then DoPPerL asks mTool for the perpendicular line. DoPPerL also writes
 * the measured distance to the algorithm's Distance output and intersects the input line with the
 * result to get IntersectionPoint. Active registers that Distance output item, which DoPPerL later
 * sets by the same name. Serialization stores the two references under Point and Line elements
 * plus three display flags, and CreateResultRecord draws what the last GetLine left in the fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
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
    public class GeometryPointPerpendicularLineSetting : GeometryGuideLineSettingBase
    {
        private const string segPoint = "Point";
        private const string segLine = "Line";
        /// <summary>
        /// This is the shared name of the output item. Active creates it and DoPPerL writes to it,
        /// so both rely on this constant.
        /// </summary>
        private const string segDistance = "Distance";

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
            get => TranslateHelper.Translate("Atom.Algorithm2D.GeometryGuideLineType.PointPerpendicularLine", true, false);
        }

        /// <summary>
        /// 在图像上显示输入点
        /// </summary>
        public bool ShowInputPoint { get; set; } = true;

        /// <summary>
        /// 在图像上显示输入直线
        /// </summary>
        public bool ShowInputLine { get; set; } = true;

        /// <summary>
        /// 在图像上显示垂足
        /// </summary>
        public bool ShowPerpendicularPoint { get; set; } = true;

        /// <summary>
        /// These per-instance tools handle the distance measurement and the foot-point
        /// intersection, and are reused on each call.
        /// </summary>
        private GeometryDistanceTool distanceTool = new GeometryDistanceTool();
        private GeometryIntersectionTool intersectionTool = new GeometryIntersectionTool();
        public GeometryPointPerpendicularLineSetting(AtomAlgoBase atomAlgo, AtomAlgoSettingBase atomAlgoSetting) : base(atomAlgo, atomAlgoSetting)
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
            // Missing Point or Line elements are tolerated through the null-conditional lookups.
            // The matching reference then keeps whatever state it had.
            var xmlPoint = ele.Element(segPoint)?.Element("RefItem");
            if (xmlPoint != null)
                RefPoint.Deserialize(xmlPoint);
            var xmlLine = ele.Element(segLine)?.Element("RefItem");
            if (xmlLine != null)
                RefLine.Deserialize(xmlLine);

            // Each flag defaults to true when its attribute is absent.
            ShowInputPoint = XmlHelper.GetAttributeValue(ele, "ShowInputPoint", true);
            ShowInputLine = XmlHelper.GetAttributeValue(ele, "ShowInputLine", true);
            ShowPerpendicularPoint = XmlHelper.GetAttributeValue(ele, "ShowPerpendicularPoint", true);
        }

        public override XElement DoSerialize()
        {
            var ele = base.DoSerialize();

            ele.Add(new XElement(segPoint, RefPoint.Serialize()));
            ele.Add(new XElement(segLine, RefLine.Serialize()));
            ele.SetAttributeValue("ShowInputPoint", ShowInputPoint);
            ele.SetAttributeValue("ShowInputLine", ShowInputLine);
            ele.SetAttributeValue("ShowPerpendicularPoint", ShowPerpendicularPoint);
            return ele;
        }
        public override void GetLine(VPImage image)
        {
            point = _atomAlgoSetting.GetReferencedData(RefPoint);
            line = _atomAlgoSetting.GetReferencedData(RefLine);
            // An input that does not convert to the expected type becomes null through as. The
            // checks below then report it.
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
            ResultLine = DoPPerL(image, point, line);
            Angle = ResultLine.Rotation;
        }
        private VPLine DoPPerL(VPImage image, VPPoint point, VPLine line)
        {
            // Both inputs are stamped with the image's current space name before the guide line,
            // distance and intersection calls, so all three calls see the same space.
            point.SpaceName = image.CurrentSpaceName;
            line.SpaceName = image.CurrentSpaceName;
            mTool.GetGuideLine(image, DalreNo_Enum_ToolLine_LineType.PerpendicularLine, point, line, out string s, out VPLine tLine);
            // On failure, s holds a message key, which is translated and appended together with
            // both inputs.
            if (tLine == null)
                throw new Exception($"{TranslateHelper.Translate("Atom.Algorithm2D.GeometryGuideLine.ResultLineError", true, false)} : inputpoint = {point}, inputline = {line}" + "\n" + TranslateHelper.Translate(s, true, false));
            Angle = tLine.Rotation;
            //垂足距离
            distanceTool.MeasureDistance(image, DalreNo_Enum_FeatureDistanceTool_Type.Point2Line, point, line, out string str, out double distance, out _, out _);
            _atomAlgo.OutputItems.SetValueByName(segDistance, distance);
            //垂足交点
            intersectionTool.Intersection(image, DalreNo_Enum_FeatureIntersection_Type.LineLine, line, tLine, out string err, out VPPoint[] vPoint);
            // IntersectionPoint is assigned only when the intersection returns at least one point.
            // Otherwise it keeps whatever value it held before this call.
            if (vPoint.Count() > 0)
            {
                IntersectionPoint = new VPPoint(vPoint[0].X, vPoint[0].Y)
                {
                    SpaceName = image.CurrentSpaceName,
                };
            }
            return tLine;
        }

        public override Algorithm.Wrapper.Record.VPRecord CreateResultRecord(VPImage image)
        {
            // Graphics follow the three flags, and the list is attached only when at least one
            // flag is on.
            var record = base.CreateResultRecord(image);
            List<Core.Geometry.VPGeometry> graphicList = new List<Core.Geometry.VPGeometry>();
            if (ShowInputPoint)
                graphicList.Add(point);
            if (ShowPerpendicularPoint)
                graphicList.Add(IntersectionPoint);
            if (ShowInputLine)
                graphicList.Add(line);
            if (graphicList.Count > 0)
                record.AddResultGraphic(graphicList);
            return record;
        }

        public override void Active()
        {
            base.Active();
            // Registers the double-typed Distance output after the base activation. DoPPerL writes
            // to it by the same name.
            _atomAlgo.AddOutputItemWithId(segDistance, false, typeof(double), "16", null, false);
        }
    }
}
