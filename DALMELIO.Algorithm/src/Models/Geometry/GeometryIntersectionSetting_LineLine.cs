/*
 * Intersects two referenced lines. It resolves both references, passes each through
 * GeometryHelper.TransGeometrySpaceName for the image, asks the tool for their intersection, and
 * publishes the count, point, X, Y, included angle and bisector angle as step outputs. Active must
 * register those outputs with ids "10" to "15" before GetIntersection changes their values by
 * name. CreateResultRecord draws whatever GetIntersection last left in the fields. The two
 * references are saved under LineA and LineB child elements, next to three display flags.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml.Linq;
using DALMELIO.Algorithm.Wrapper.Record;
using DALMELIO.Algorithm.Wrapper.Tool;
using DALMELIO.Core.Collections;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Image;
using DALMELIO.Core.Serialization;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio;

namespace DALMELIO.Algorithm.Models.Geometry
{
    public class GeometryIntersectionSetting_LineLine : GeometryIntersectionSettingBase
    {
        /// <summary>
        /// Set by GetIntersection to the converted inputs and read later by CreateResultRecord.
        /// </summary>
        public VPLine line1;
        public VPLine line2;
        /// <summary>
        /// Rebuilt only when an intersection is found, so after a run with no point it still holds
        /// an older line.
        /// </summary>
        public VPLine Line_AngleOfBisector;

        public const string CONST_OUTPUT_NAME_X = "X";
        public const string CONST_OUTPUT_NAME_Y = "Y";
        public const string CONST_OUTPUT_NAME_ANGLE_OF_BISECTOR = "AngleOfBisector";
        public const string CONST_OUTPUT_NAME_INCLUDED_ANGLE = "IncludedAngle";
        public const string CONST_OUTPUT_NAME_POINT = "Point";

        public double PX; //交点X
        public double PY; //交点Y
        public double Angle; //夹角
        public double Angle_of_bisector; //角平线角度

        private const string segLineA = "LineA";
        private const string segLineB = "LineB";

        public RefItem<VPLine> RefLineA { get; set; }
        public RefItem<VPLine> RefLineB { get; set; }

        public bool ShowInputLine { get; set; } = true;
        public bool ShowAngularBisector { get; set; } = false;
        public bool ShowIncludedAngle { get; set; } = true;

        public GeometryIntersectionSetting_LineLine(AtomAlgoBase atomAlgo, AtomAlgoSettingBase atomAlgoSetting) : base(atomAlgo, atomAlgoSetting)
        {
            // The references are created through the owning setting so that RemoveReference can
            // release them later.
            RefLineA = _atomAlgoSetting.CreateRefItem<VPLine>();
            RefLineB = _atomAlgoSetting.CreateRefItem<VPLine>();
        }

        public override void GetResultInfo(out string intersectionResult, out string othersResult)
        {
            base.GetResultInfo(out intersectionResult, out othersResult);

            // Replaces the base's empty othersResult. After a run with no intersection both values
            // are NaN, and the text shows NaN.
            othersResult = string.Format("{0} : {1:N3}\r\n{2} : {3:N3}",
                TranslateHelper.Translate("Atom.Algorithm2D.GeometryIntersection.Result.Angle"), Angle,
                TranslateHelper.Translate("Atom.Algorithm2D.GeometryIntersection.Result.BSC"), Angle_of_bisector);
        }

        public override VPRecord CreateResultRecord(VPImage image)
        {
            VPRecord mRecord = base.CreateResultRecord(image);

            List<VPGeometry> mGeometries = new List<VPGeometry>();
            if (ShowAngularBisector)
            {
                // The bisector is added only when a point exists, because otherwise
                // Line_AngleOfBisector may be left over from an earlier run.
                if (ResultPoints.Count > 0) mGeometries.Add(Line_AngleOfBisector);
            }
            if (ShowInputLine)
            {
                mGeometries.Add(line1);
                mGeometries.Add(line2);
            }
            if (mGeometries.Count > 0)
            {
                mRecord.AddResultGraphic(mGeometries);
            }
            return mRecord;
        }

        public override void GetIntersection(VPImage image)
        {
            // The results are reset first, so a run that finds no point publishes NaN instead of
            // the previous values.
            PX = double.NaN;
            PY = double.NaN;
            Angle = double.NaN;
            Angle_of_bisector = double.NaN;
            line1 = null;
            line2 = null;

            line1 = _atomAlgoSetting.GetReferencedData<VPLine>(RefLineA);
            line2 = _atomAlgoSetting.GetReferencedData<VPLine>(RefLineB);

            // Throws before anything is published, so the outputs keep the values from the
            // previous run.
            if (line1 is null || line2 is null)
                throw (new System.Exception("line1 is null or line2 is null"));

            // The as-cast yields null if the helper returns something other than a VPLine.
            line1 = GeometryHelper.TransGeometrySpaceName(line1, image) as VPLine;
            line2 = GeometryHelper.TransGeometrySpaceName(line2, image) as VPLine;

            // The tool's message output is discarded, and only the point array is used.
            mTool.Intersection(image, WelmeFen.DalreNo_Enum_FeatureIntersection_Type.LineLine, line1, line2, out string _, out VPPoint[] _intersection);

            ResultPoints?.Clear();
            // Null entries are dropped so that Count reflects real points, and each point is then
            // stamped with the image's current space.
            ResultPoints = _intersection.Where(x => (x is not null)).ToList();
            ResultPoints.Foreach(x => x.SpaceName = image.CurrentSpaceName);

            // The count is published in both branches, including 0.
            _atomAlgo.ChangeOutputValueByName(CONST_OUTPUT_NAME_COUNT, ResultPoints.Count);

            if (ResultPoints.Count > 0)
            {
                PX = ResultPoints[0].X;
                PY = ResultPoints[0].Y;

                //---------------------------------包含角度 Start---------------------------------
                Angle = line2.Rotation - line1.Rotation;
                // The rotation difference is folded by one turn. For example, line1 at 170 and
                // line2 at -170 give -340, which becomes 20.
                if (Angle > 180)
                {
                    Angle = Angle - 360;
                }
                if (Angle < -180)
                {
                    Angle = Angle + 360;
                }


                // The bisector angle is the mean of the two rotations, folded the same way. For
                // example, 30 and 90 give 60.
                Angle_of_bisector = (line2.Rotation + line1.Rotation) / 2;

                if (Angle_of_bisector > 180)
                {
                    Angle_of_bisector = Angle_of_bisector - 360;
                }
                if (Angle_of_bisector < -180)
                {
                    Angle_of_bisector = Angle_of_bisector + 360;
                }

                //------------------角平线-----------------------
                VPLine mLine = new VPLine(PX, PY, Angle_of_bisector);
                // A new line is built from mLine's X, Y and Rotation after the helper call, so the
                // stored bisector carries only those three values.
                DALRENOHelper.VPLineToStructure(mLine);
                Line_AngleOfBisector = new VPLine(mLine.X, mLine.Y, mLine.Rotation);
                Line_AngleOfBisector.Color = "#ffd9b611"; ;
                Line_AngleOfBisector.SpaceName = image.CurrentSpaceName;

                // These names must match the ones registered in Active.
                _atomAlgo.ChangeOutputValueByName(CONST_OUTPUT_NAME_X, PX);
                _atomAlgo.ChangeOutputValueByName(CONST_OUTPUT_NAME_Y, PY);
                _atomAlgo.ChangeOutputValueByName(CONST_OUTPUT_NAME_ANGLE_OF_BISECTOR, Angle_of_bisector);
                _atomAlgo.ChangeOutputValueByName(CONST_OUTPUT_NAME_POINT, ResultPoints[0]);
                _atomAlgo.ChangeOutputValueByName(CONST_OUTPUT_NAME_INCLUDED_ANGLE, Angle);

                //---------------------------------包含角度 End---------------------------------
            }
            else
            {
                _atomAlgo.ChangeOutputValueByName(CONST_OUTPUT_NAME_X, PX);
                _atomAlgo.ChangeOutputValueByName(CONST_OUTPUT_NAME_Y, PY);
                _atomAlgo.ChangeOutputValueByName(CONST_OUTPUT_NAME_ANGLE_OF_BISECTOR, Angle_of_bisector);
                // When there is no intersection, Point is published as null and the numeric
                // outputs as NaN.
                _atomAlgo.ChangeOutputValueByName(CONST_OUTPUT_NAME_POINT, null);
                _atomAlgo.ChangeOutputValueByName(CONST_OUTPUT_NAME_INCLUDED_ANGLE, Angle);
            }
        }

        public override void Active()
        {
            // Clearing first removes any outputs registered by a different setting before this
            // setting's own outputs are added.
            _atomAlgo.ClearOutputItems();
            _atomAlgo.AddOutputItemWithId(CONST_OUTPUT_NAME_COUNT, false, typeof(int), "10", null, false);
            _atomAlgo.AddOutputItemWithId(CONST_OUTPUT_NAME_X, false, typeof(double), "11", null, false);
            _atomAlgo.AddOutputItemWithId(CONST_OUTPUT_NAME_Y, false, typeof(double), "12", null, false);
            _atomAlgo.AddOutputItemWithId(CONST_OUTPUT_NAME_ANGLE_OF_BISECTOR, false, typeof(double), "13", null, false);
            _atomAlgo.AddOutputItemWithId(CONST_OUTPUT_NAME_POINT, false, typeof(VPPoint), "14", null, false);
            _atomAlgo.AddOutputItemWithId(CONST_OUTPUT_NAME_INCLUDED_ANGLE, false, typeof(double), "15", null, false);
            // The four numeric output names, the "LineLine" tag and the Count name are passed as
            // given to the step.
            _atomAlgo.SetOperatorItemEnable_OnlyInputNames(new List<string>() { CONST_OUTPUT_NAME_X, CONST_OUTPUT_NAME_Y, CONST_OUTPUT_NAME_ANGLE_OF_BISECTOR, CONST_OUTPUT_NAME_INCLUDED_ANGLE }, "LineLine", new List<string>() { CONST_OUTPUT_NAME_COUNT });
        }

        public override void DoDeserialize(XElement ele)
        {
            // The base reads ShowIntersection first.
            base.DoDeserialize(ele);

            // Element returns null when a child is missing, so a saved element without LineA or
            // LineB makes this chain throw.
            XElement eleRefLineA = ele.Element(segLineA).Element("RefItem");
            XElement eleRefLineB = ele.Element(segLineB).Element("RefItem");

            RefLineA.Deserialize(eleRefLineA);
            RefLineB.Deserialize(eleRefLineB);
            // All three flags default to true when the attribute is missing, even though
            // ShowAngularBisector starts as false on a new instance.
            ShowAngularBisector = XmlHelper.GetAttributeValue(ele, "ShowAngularBisector", true);
            ShowIncludedAngle = XmlHelper.GetAttributeValue(ele, "ShowIncludedAngle", true);
            ShowInputLine = XmlHelper.GetAttributeValue(ele, "ShowInputLine", true);
        }

        public override XElement DoSerialize()
        {
            XElement ele = base.DoSerialize();

            // Each reference is wrapped in its own named child, and DoDeserialize looks for a
            // RefItem element inside it.
            ele.Add(new XElement(segLineA, RefLineA.Serialize()));
            ele.Add(new XElement(segLineB, RefLineB.Serialize()));
            ele.SetAttributeValue("ShowAngularBisector", ShowAngularBisector);
            ele.SetAttributeValue("ShowIncludedAngle", ShowIncludedAngle);
            ele.SetAttributeValue("ShowInputLine", ShowInputLine);
            return ele;
        }

        public override void RemoveReference()
        {
            // Releases the two references created in the constructor.
            _atomAlgoSetting.RemoveReference(RefLineA);
            _atomAlgoSetting.RemoveReference(RefLineB);
        }
    }
}
