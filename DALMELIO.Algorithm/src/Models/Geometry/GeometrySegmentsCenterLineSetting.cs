/*
 * Builds a centre line from two referenced line segments. GetLine resolves both segments, passes
 * them through GeometryHelper.TransGeometrySpaceName for the image, and has the inherited tool
 * compute a segment-average line. It then fills the inherited ResultLine, Angle and
 * IntersectionPoint from that line. CreateResultRecord appends the input segments chosen by two
 * flags to the base record. The references are saved under SegmentA and SegmentB child elements.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using DALMELIO.Algorithm.Wrapper.Record;
using DALMELIO.Algorithm.Wrapper.Tool;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Image;
using DALMELIO.Core.Serialization;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio;

namespace DALMELIO.Algorithm.Models.Geometry
{
    public class GeometrySegmentsCenterLineSetting : GeometryGuideLineSettingBase
    {
        /// <summary>
        /// These hold the last resolved segments, which CreateResultRecord reuses for drawing.
        /// </summary>
        public VPLineSegment segmentA;
        public VPLineSegment segmentB;

        private const string segSegmentA = "SegmentA";
        private const string segSegmentB = "SegmentB";
        public bool ShowInputSegmentA { get; set; } = true;
        public bool ShowInputSegmentB { get; set; } = true;

        public RefItem<VPLineSegment> RefSegmentA { get; set; }
        public RefItem<VPLineSegment> RefSegmentB { get; set; }

        public override string LineName
        {
            // Translated again on every read.
            get { return TranslateHelper.Translate("Atom.Algorithm2D.GeometryGuideLineType.SegmentsCenterLine"); }
        }

        public GeometrySegmentsCenterLineSetting(AtomAlgoBase atomAlgo, AtomAlgoSettingBase atomAlgoSetting) : base(atomAlgo, atomAlgoSetting)
        {
            // Created through the owning setting so that RemoveReference can release them.
            RefSegmentA = _atomAlgoSetting.CreateRefItem<VPLineSegment>();
            RefSegmentB = _atomAlgoSetting.CreateRefItem<VPLineSegment>();
        }

        public override void RemoveReference()
        {
            _atomAlgoSetting.RemoveReference(RefSegmentA);
            _atomAlgoSetting.RemoveReference(RefSegmentB);
        }

        public override void DoDeserialize(XElement ele)
        {
            // A missing SegmentA or SegmentB child makes this chain throw, because Element returns
            // null.
            XElement eleRefSegmentA = ele.Element(segSegmentA).Element("RefItem");
            XElement eleRefSegmentB = ele.Element(segSegmentB).Element("RefItem");

            RefSegmentA.Deserialize(eleRefSegmentA);
            RefSegmentB.Deserialize(eleRefSegmentB);
            // Both flags default to true when the attribute is missing.
            ShowInputSegmentA = XmlHelper.GetAttributeValue(ele, "ShowInputSegmentA", true);
            ShowInputSegmentB = XmlHelper.GetAttributeValue(ele, "ShowInputSegmentB", true);
        }

        public override XElement DoSerialize()
        {
            // The base element is built first, and the references and flags are then added to it.
            XElement ele = base.DoSerialize();

            ele.Add(new XElement(segSegmentA, RefSegmentA.Serialize()));
            ele.Add(new XElement(segSegmentB, RefSegmentB.Serialize()));
            ele.SetAttributeValue("ShowInputSegmentA", ShowInputSegmentA);
            ele.SetAttributeValue("ShowInputSegmentB", ShowInputSegmentB);
            return ele;
        }

        public override void GetLine(VPImage image)
        {
            segmentA = _atomAlgoSetting.GetReferencedData<VPLineSegment>(RefSegmentA);
            segmentB = _atomAlgoSetting.GetReferencedData<VPLineSegment>(RefSegmentB);

            // The null checks run after conversion, so a result that the as-cast cannot turn into
            // a VPLineSegment also ends in the error below.
            segmentA = GeometryHelper.TransGeometrySpaceName(segmentA, image) as VPLineSegment;
            segmentB = GeometryHelper.TransGeometrySpaceName(segmentB, image) as VPLineSegment;

            if(segmentA == null)
            {
                // The message is a translated template filled with the translated label of the
                // missing segment.
                throw (new Exception(string.Format(TranslateHelper.Translate("Atom.Algorithm2D.GeometryGuideLine.Errors.EmptyLineError"), TranslateHelper.Translate("Atom.Algorithm2D.GeometryIntersectionType.SegmentSegment.Segment1"))));
            }
            if(segmentB == null)
            {
                throw (new Exception(string.Format(TranslateHelper.Translate("Atom.Algorithm2D.GeometryGuideLine.Errors.EmptyLineError"), TranslateHelper.Translate("Atom.Algorithm2D.GeometryIntersectionType.SegmentSegment.Segment2"))));
            }

            // Angle is the centre line's rotation, and IntersectionPoint is the line's X, Y anchor
            // in the image's current space.
            ResultLine = DoSSA(image, segmentA, segmentB);
            Angle = ResultLine.Rotation;
            IntersectionPoint = new VPPoint(ResultLine.X, ResultLine.Y) { SpaceName = image.CurrentSpaceName };
        }

        private VPLine DoSSA(VPImage image, VPLineSegment segmentA, VPLineSegment segmentB)
        {
            // Assigns SpaceName directly on the segment objects passed in, before the tool call.
            // The tool's message output is discarded.
            segmentA.SpaceName = image.CurrentSpaceName;
            segmentB.SpaceName = image.CurrentSpaceName;
            mTool.GetGuideLine(image, WelmeFen.DalreNo_Enum_ToolLine_LineType.SegmentSegmentAverage, segmentA, segmentB, out _, out VPLine mLine);
            return mLine;
        }
        public override VPRecord CreateResultRecord(VPImage image)
        {
            VPRecord mRecord = base.CreateResultRecord(image);

            List<VPGeometry> mGeometries = new List<VPGeometry>();
            // The segments are added after the base record's graphics, and each flag controls its
            // own segment.
            if (ShowInputSegmentA)
            {
                mGeometries.Add(segmentA);
            }
            if (ShowInputSegmentB)
            {
                mGeometries.Add(segmentB);
            }
            if (mGeometries.Count > 0)
            {
                mRecord.AddResultGraphic(mGeometries);
            }
            return mRecord;
        }
    }
}
