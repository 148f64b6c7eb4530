/*
 * Builds the angle-bisector guide line of two referenced input lines. GetLine resolves both
 * references and converts them into the image's current coordinate space. It then asks mTool for
 * the bisector, stores it in ResultLine, puts its rotation in Angle and puts an anchor point in
 * IntersectionPoint. DoSerialize and DoDeserialize persist the two references under the LineA and
 * LineB elements, along with three display flags. CreateResultRecord draws the inputs and the
 * point from the fields filled by the last GetLine, so GetLine has to run before it.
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
    public class GeometryLineLineAngleAvgLineSetting : GeometryGuideLineSettingBase
    {
        /// <summary>
        /// These are the XML element names that wrap each serialized reference. DoSerialize and
        /// DoDeserialize both use them, so changing one makes DoDeserialize miss elements written
        /// under the old name.
        /// </summary>
        private const string segLineA = "LineA";
        private const string segLineB = "LineB";

        /// <summary>
        /// These hold the inputs resolved by the last GetLine, already converted to the image's
        /// space. CreateResultRecord draws these fields instead of reading the references again.
        /// </summary>
        public VPLine LineA;
        public VPLine LineB;

        /// <summary>
        /// 输入直线1
        /// </summary>
        public RefItem<VPLine> RefLineA { get; set; }

        /// <summary>
        /// 输入直线2
        /// </summary>
        public RefItem<VPLine> RefLineB { get; set; }


        public override string LineName
        {
            get => TranslateHelper.Translate("Atom.Algorithm2D.GeometryGuideLineType.LineLineAngleAvgLine", true, false);
        }

        /// <summary>
        /// 在图像上显示输入的直线
        /// </summary>
        public bool ShowInputLine { get; set; } = true;

        /// <summary>
        /// 在图像上显示输入的第二条直线
        /// </summary>
        public bool ShowInputLineB { get; set; } = true;

        /// <summary>
        /// 在图像上显示交点
        /// </summary>
        public bool ShowIntersection { get; set; } = true;

        /// <summary>
        /// One intersection tool belongs to each setting instance and is reused on every GetLine
        /// call.
        /// </summary>
        private GeometryIntersectionTool intersectionTool = new GeometryIntersectionTool();
        public GeometryLineLineAngleAvgLineSetting(AtomAlgoBase atomAlgo, AtomAlgoSettingBase atomAlgoSetting) : base(atomAlgo, atomAlgoSetting)
        {
            // Both references are created by the owning setting, which is the same object
            // RemoveReference later hands them back to.
            RefLineA = atomAlgoSetting.CreateRefItem<VPLine>();
            RefLineB = atomAlgoSetting.CreateRefItem<VPLine>();
        }

        public override void RemoveReference()
        {
            _atomAlgoSetting.RemoveReference(RefLineA);
            _atomAlgoSetting.RemoveReference(RefLineB);
        }

        public override void DoDeserialize(XElement ele)
        {
            // Both the LineA and LineB elements must be present, because Element is chained
            // without a null check. A missing one throws here before either reference or flag
            // changes.
            var xmlLineA = ele.Element(segLineA).Element("RefItem");
            var xmlLineB = ele.Element(segLineB).Element("RefItem");

            RefLineA.Deserialize(xmlLineA);
            RefLineB.Deserialize(xmlLineB);

            // Each flag falls back to true when its attribute is absent, which matches the
            // property defaults.
            ShowInputLine = XmlHelper.GetAttributeValue(ele, "ShowInputLine", true);
            ShowInputLineB = XmlHelper.GetAttributeValue(ele, "ShowInputLineB", true);
            ShowIntersection = XmlHelper.GetAttributeValue(ele, "ShowIntersection", true);
        }

        public override XElement DoSerialize()
        {
            // The base element is filled first, and this class appends its reference children and
            // flag attributes to it.
            var ele = base.DoSerialize();

            ele.Add(new XElement(segLineA, RefLineA.Serialize()));
            ele.Add(new XElement(segLineB, RefLineB.Serialize()));
            ele.SetAttributeValue("ShowInputLine", ShowInputLine);
            ele.SetAttributeValue("ShowInputLineB", ShowInputLineB);
            ele.SetAttributeValue("ShowIntersection", ShowIntersection);
            return ele;
        }
        public override void GetLine(VPImage image)
        {
            // Conversion happens before the null checks. A missing reference and a result that is
            // not a VPLine after the as cast both end in the same localized error.
            LineA = _atomAlgoSetting.GetReferencedData(RefLineA);
            LineB = _atomAlgoSetting.GetReferencedData(RefLineB);
            LineA = GeometryHelper.TransGeometrySpaceName(LineA, image) as VPLine;
            LineB = GeometryHelper.TransGeometrySpaceName(LineB, image) as VPLine;
            if (LineA == null)
            {
                throw new Exception(string.Format(TranslateHelper.Translate("Atom.Algorithm2D.GeometryGuideLine.Errors.EmptyLineError", true, false), TranslateHelper.Translate("Atom.Algorithm2D.GeometryIntersectionType.LineLine.Line1", true, false)));
            }
            if (LineB == null)
            {
                throw new Exception(string.Format(TranslateHelper.Translate("Atom.Algorithm2D.GeometryGuideLine.Errors.EmptyLineError", true, false), TranslateHelper.Translate("Atom.Algorithm2D.GeometryIntersectionType.LineLine.Line2", true, false)));
            }
            // Angle is read from the returned line, so it matches the bisector just computed.
            ResultLine = DoLLAAL(image, LineA, LineB);
            Angle = ResultLine.Rotation;
        }

        private VPLine DoLLAAL(VPImage image, VPLine line1, VPLine line2)
        {
            // The bisector tool signals failure with a null tLine plus a message key in s. That
            // key is translated into the exception text below.
            mTool.GetGuideLine(image, DalreNo_Enum_ToolLine_LineType.AngleBisectorLine, line1, line2, out string s, out VPLine tLine);
            if (tLine == null)
                throw new Exception($"{TranslateHelper.Translate("Atom.Algorithm2D.GeometryGuideLine.ResultLineError", true, false)} : inputline1 = {line1}, inputline2 = {line2}" + "\n" + TranslateHelper.Translate(s, true, false));
            //同时计算交点，以便于旋转卡尺 获取垂直距离
            intersectionTool.Intersection(image, DalreNo_Enum_FeatureIntersection_Type.LineLine, line1, line2, out string err, out VPPoint[] vPoint);
            // When the intersection yields a non-null first point, that point is copied into the
            // current image space. Otherwise the anchor falls back to the bisector's own X and Y.
            if (vPoint.Count() > 0 && vPoint[0] != null)
            {
                IntersectionPoint = new VPPoint(vPoint[0].X, vPoint[0].Y)
                {
                    SpaceName = image.CurrentSpaceName,
                };
            }
            else
            {
                IntersectionPoint = new VPPoint(tLine.X, tLine.Y)
                {
                    SpaceName = image.CurrentSpaceName,
                };
            }
            return tLine;
        }

        public override Algorithm.Wrapper.Record.VPRecord CreateResultRecord(VPImage image)
        {
            // Graphics are added only for the enabled flags, and the list is attached only when it
            // is not empty. With all three flags off, the record carries only what the base adds.
            var record = base.CreateResultRecord(image);
            List<Core.Geometry.VPGeometry> graphicList = new List<Core.Geometry.VPGeometry>();
            ///添加输入的直线
            if (ShowInputLine)
                graphicList.Add(LineA);
            if (ShowInputLineB)
                graphicList.Add(LineB);
            if (ShowIntersection)
                graphicList.Add(IntersectionPoint);
            if (graphicList.Count > 0)
                record.AddResultGraphic(graphicList);
            return record;
        }
    }
}
