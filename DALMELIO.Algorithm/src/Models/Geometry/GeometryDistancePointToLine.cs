/*
 * Measures the distance from a referenced point to a referenced line and exposes the point the
 * tool returns on the line as the pedal point. Line references are created in the constructor,
 * resolved by CheckOutReference and consumed by GetDistance, which must follow it because it reads
 * inputPoint and inputLine. GetDistance stores the returned points, the connecting segment and the
 * distance in inherited fields, then writes the pedal point, its X and Y, and the distance to the
 * output items. GetResultInfo and CreateResultRecord only read that state, and Active and the
 * serialization pair handle registration and persistence.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using WelmeFen;
using DALMELIO.Algorithm.Wrapper.Record;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Image;
using DALMELIO.Core.Serialization;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio;

namespace DALMELIO.Algorithm.Models.Geometry
{
    public class GeometryDistancePointToLine : GeometryDistancePointToSomthing
    {
        /// <summary>
        /// Element name shared by DoSerialize and DoDeserialize for the line reference; changing it
        /// on one side only breaks loading.
        /// </summary>
        private const string segLine = "Line";
        public RefItem<VPLine> RefLine { get; set; }
        public const string ConstOutput_PedalX = "PedalX";
        public const string ConstOutput_PedalY = "PedalY";
        public const string ConstOutput_PedalPoint = "PedalPoint";

        /// <summary>
        /// Line resolved by CheckOutReference and converted into the image's space by GetDistance;
        /// CreateResultRecord draws it when ShowInputLine is set.
        /// </summary>
        public VPLine inputLine = null;
        public bool ShowInputLine = true;            //显示原始轮廓
        public bool ShowPedalPoint = true;           //显示垂足

        public GeometryDistancePointToLine(AtomAlgoBase atomAlgo, AtomAlgoSettingBase atomAlgoSetting) : base(atomAlgo, atomAlgoSetting)
        {
            // One line reference per instance, released again in RemoveReference.
            RefLine = atomAlgoSetting.CreateRefItem<VPLine>();
        }

        public override void RemoveReference()
        {
            base.RemoveReference();
            // Runs after the base release so that both the point reference and the line reference
            // are handed back.
            _atomAlgoSetting.RemoveReference(RefLine);
        }

        #region Serialization;
        public override void DoDeserialize(XElement ele)
        {
            base.DoDeserialize(ele);
            // A document without the Line child makes the chained Element call throw
            // NullReferenceException before any flag is read.
            var itemElement = ele.Element(segLine).Element("RefItem");
            RefLine.Deserialize(itemElement);
            // Missing attributes fall back to true for the line and false for the pedal point.
            ShowInputLine = ele.GetAttributeValue("ShowInputLine", true);
            ShowPedalPoint = ele.GetAttributeValue("ShowPedalPoint", false);
        }

        public override XElement DoSerialize()
        {
            XElement root = base.DoSerialize();
            // The reference is nested under the Line child, and the two flags become root
            // attributes.
            XElement xEle = new XElement(segLine, RefLine.Serialize());
            root.Add(xEle);
            root.SetAttributeValue("ShowInputLine", ShowInputLine);
            root.SetAttributeValue("ShowPedalPoint", ShowPedalPoint);
            return root;
        }

        #endregion;

        public override void CheckOutReference()
        {
            // Resetting both fields first keeps a throwing GetReferencedData from leaving the
            // previous run's geometry in place.
            inputPoint = null;
            inputLine = null;
            inputPoint = _atomAlgoSetting.GetReferencedData(RefPoint);
            inputLine =  _atomAlgoSetting.GetReferencedData(RefLine);
            // Either reference resolving to null stops the run; the formatted message leaves the
            // null value blank.
            if (inputPoint == null||inputLine == null)
            {
                throw new Exception(TranslateHelper.Translate("Atom.Algorithm2D.GeometryDistance.InputError") + string.Format(" : inputPoint = {0}, inputLine = {1}", inputPoint, inputLine));
            }
        }

        public override void GetDistance(VPImage image)
        {
            // The as cast turns a conversion result of another type into null, and that null then
            // reaches the tool.
            inputPoint = GeometryHelper.TransGeometrySpaceName(this.inputPoint, image) as VPPoint;
            inputLine = GeometryHelper.TransGeometrySpaceName(this.inputLine, image) as VPLine;
            string result;
            double distance;
            // The tool fills Point_forShow_1 and Point_forShow_2; the second one is published
            // below as the pedal point.
            mTool.MeasureDistance(image, DalreNo_Enum_FeatureDistanceTool_Type.Point2Line, inputPoint, inputLine, out result, out distance, out Point_forShow_1, out Point_forShow_2);
            // The drawn distance segment joins the two returned points in the image's current
            // space.
            DistanceLine_forShow = new VPLineSegment(Point_forShow_1.X, Point_forShow_1.Y, Point_forShow_2.X, Point_forShow_2.Y) { SpaceName = image.CurrentSpaceName };
            DistanceNumber = distance;
            // Equals, not ==, is used because only Equals reports NaN as equal to NaN; a NaN
            // distance becomes an exception carrying the translated tool result.
            if (DistanceNumber.Equals(double.NaN))
            {
                throw new Exception(TranslateHelper.Translate("Atom.Algorithm2D.GeometryDistance.MeasureError") + string.Format(" : inputPoint = {0}, inputLine = {1}\n{2}", inputPoint, inputLine, TranslateHelper.Translate(result)));
            }
            // These outputs are reached only when the distance is a number.
            _atomAlgo.OutputItems.SetValueByName(ConstOutput_PedalPoint, Point_forShow_2);
            _atomAlgo.OutputItems.SetValueByName(ConstOutput_PedalX, Point_forShow_2.X);
            _atomAlgo.OutputItems.SetValueByName(ConstOutput_PedalY, Point_forShow_2.Y);
            _atomAlgo.OutputItems.SetValueByName(ConstOutput_Distance, distance);
        }

        public override void Active()
        {
            base.Active();
            // Registers the pedal X, Y and point output items after base.Active; the ids are plain
            // strings passed to the algorithm.
            _atomAlgo.AddOutputItemWithId(ConstOutput_PedalX, false, typeof(double), "31");
            _atomAlgo.AddOutputItemWithId(ConstOutput_PedalY, false, typeof(double), "32");
            _atomAlgo.AddOutputItemWithId(ConstOutput_PedalPoint, false, typeof(VPPoint), "33");
            _atomAlgo.SetOperatorItemEnable_OnlyInputNames(new List<string> { ConstOutput_PedalX, ConstOutput_PedalY },
                "PointToLine",
                   new List<string> { ConstOutput_Distance, });
        }

        /// <summary>
        /// 获取规则算子结果
        /// </summary>
        public override void GetResultInfo(out string distanceResult, out string othersResult)
        {
            base.GetResultInfo(out distanceResult, out othersResult);
            // Without a stored pedal point, only the base text is returned.
            if (Point_forShow_2 != null)
            {
                // Adds the pedal point on its own line, indented, with three decimals, e.g. Y =
                // 7.0 prints as 7.000.
                othersResult += string.Format("{0} :\r\n    X : {1:N3}   Y : {2:N3}", TranslateHelper.Translate("Atom.Algorithm2D.GeometryDistance.Result.PedalPoint"), Point_forShow_2.X, Point_forShow_2.Y); ;
            }
        }

        public override VPRecord CreateResultRecord(VPImage image)
        {
            var record = base.CreateResultRecord(image);
            var graphicList = new List<VPGeometry>();
            // Graphics are collected in this order: point, line, pedal point, distance segment,
            // each under its own switch.
            if (ShowInputPoint)
            {
                graphicList.Add(inputPoint);
            }
            if (ShowInputLine)
            {
                graphicList.Add(inputLine);
            }
            if (ShowPedalPoint)
            {
                graphicList.Add(Point_forShow_2);
            }

            if (ShowDistance)
            {
                graphicList.Add(DistanceLine_forShow);
            }
            // The record gets a graphic group only when at least one switch added something.
            if (graphicList.Count > 0)
            {
                record.AddResultGraphic(graphicList);
            }
            return record;
        }
    }
}
