/*
 * Measures the distance from a referenced point to a referenced ellipse and publishes the result
 * as algorithm outputs and display graphics. The constructor creates the ellipse reference.
 * CheckOutReference resolves both references into inputPoint and inputEllipse, and GetDistance
 * must run after it because it reads those fields, moves them into the image's space and calls the
 * shared measuring tool. GetDistance fills Point_forShow_2, DistanceLine_forShow and
 * DistanceNumber, which GetResultInfo and CreateResultRecord then read, so those two belong after
 * a successful GetDistance. Active registers the extra output items, and DoSerialize and
 * DoDeserialize persist the reference and the display switches.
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
    public class GeometryDistancePointToEllipse : GeometryDistancePointToSomthing
    {
        /// <summary>
        /// Name of the child element that wraps the serialized ellipse reference; DoSerialize
        /// writes it and DoDeserialize looks it up, so both must use the same value.
        /// </summary>
        private const string segEllipse = "Ellipse";
        public RefItem<VPEllipse> RefEllipse { get; set; }
        public const string ConstOutput_PointInEllipseX = "PointInEllipseX";
        public const string ConstOutput_PointInEllipseY = "PointInEllipseY";
        public const string ConstOutput_PointInEllipse = "PointInEllipse";

        /// <summary>
        /// Resolved ellipse for the current run: CheckOutReference sets it, GetDistance replaces it
        /// with its space-converted form, and CreateResultRecord draws it.
        /// </summary>
        public VPEllipse inputEllipse = null;
        public bool ShowInputEllipse = true;         //显示原始轮廓
        public bool ShowPointInEllipse = true;       //显示垂足
        public bool ShowDirection = false;           //显示方向

        public GeometryDistancePointToEllipse(AtomAlgoBase atomAlgo, AtomAlgoSettingBase atomAlgoSetting) : base(atomAlgo, atomAlgoSetting)
        {
            // Each instance owns one ellipse reference created from the setting, and
            // RemoveReference hands it back.
            RefEllipse = atomAlgoSetting.CreateRefItem<VPEllipse>();
        }

        public override void RemoveReference()
        {
            base.RemoveReference();
            // The base references are released first, then the ellipse reference this class
            // created in its constructor.
            _atomAlgoSetting.RemoveReference(RefEllipse);
        }

        #region Serialization;
        public override void DoDeserialize(XElement ele)
        {
            base.DoDeserialize(ele);
            // Expects an Ellipse child holding a RefItem element, as DoSerialize writes it; if the
            // Ellipse child is missing, the chained Element call throws NullReferenceException.
            var itemElement = ele.Element(segEllipse).Element("RefItem");
            RefEllipse.Deserialize(itemElement);
            // Missing attributes fall back to true, true and false, the same values as the field
            // initializers.
            ShowInputEllipse = ele.GetAttributeValue("ShowInputEllipse", true);
            ShowPointInEllipse = ele.GetAttributeValue("ShowPointInEllipse", true);
            ShowDirection = ele.GetAttributeValue("ShowDirection", false);
        }

        public override XElement DoSerialize()
        {
            XElement root = base.DoSerialize();
            // The reference goes inside the named child, while the three display flags become
            // attributes on the root element.
            XElement xEle = new XElement(segEllipse, RefEllipse.Serialize());
            root.Add(xEle);
            root.SetAttributeValue("ShowInputEllipse", ShowInputEllipse);
            root.SetAttributeValue("ShowPointInEllipse", ShowPointInEllipse);
            root.SetAttributeValue("ShowDirection", ShowDirection);
            return root;
        }

        #endregion;

        public override void CheckOutReference()
        {
            // Clearing the fields first means that if GetReferencedData throws, they hold null
            // rather than the previous run's objects.
            inputPoint = null;
            inputEllipse = null;
            inputPoint = _atomAlgoSetting.GetReferencedData(RefPoint);
            inputEllipse = _atomAlgoSetting.GetReferencedData(RefEllipse);
            // Both inputs are required; string.Format prints a null argument as an empty string,
            // so the message shows which one failed to resolve.
            if (inputPoint == null || inputEllipse == null)
            {
                throw new Exception(TranslateHelper.Translate("Atom.Algorithm2D.GeometryDistance.InputError") + string.Format(" : inputPoint = {0}, inputEllipse = {1}", inputPoint, inputEllipse));
            }
        }

        public override void GetDistance(VPImage image)
        {
            // Both inputs are replaced by the result of converting them to the image's space; the
            // as cast yields null if that result is of another geometry type.
            inputPoint = GeometryHelper.TransGeometrySpaceName(this.inputPoint, image) as VPPoint;
            inputEllipse = GeometryHelper.TransGeometrySpaceName(this.inputEllipse, image) as VPEllipse;
            string result;
            double distance;
            // Point_forShow_1 and Point_forShow_2 are inherited fields filled by the tool;
            // Point_forShow_2 is what this class publishes as the point on the ellipse.
            mTool.MeasureDistance(image, DalreNo_Enum_FeatureDistanceTool_Type.Point2Ellipse, inputPoint, inputEllipse, out result, out distance, out Point_forShow_1, out Point_forShow_2);
            // The displayed segment joins the two returned points and is tagged with the image's
            // current space, so it draws in the same space as the converted inputs.
            DistanceLine_forShow = new VPLineSegment(Point_forShow_1.X, Point_forShow_1.Y, Point_forShow_2.X, Point_forShow_2.Y) { SpaceName = image.CurrentSpaceName };
            DistanceNumber = distance;
            // double.Equals, unlike ==, treats NaN as equal to NaN, so this test catches a failed
            // measurement, and the tool's result text is translated into the message.
            if (DistanceNumber.Equals(double.NaN))
            {
                throw new Exception(TranslateHelper.Translate("Atom.Algorithm2D.GeometryDistance.MeasureError") + string.Format(" : inputPoint = {0}, inputEllipse = {1}\n{2}", inputPoint, inputEllipse, TranslateHelper.Translate(result)));
            }
            // Outputs are written only after the NaN check, so a failed measurement publishes none
            // of them.
            _atomAlgo.OutputItems.SetValueByName(ConstOutput_PointInEllipse, Point_forShow_2);
            _atomAlgo.OutputItems.SetValueByName(ConstOutput_PointInEllipseX, Point_forShow_2.X);
            _atomAlgo.OutputItems.SetValueByName(ConstOutput_PointInEllipseY, Point_forShow_2.Y);
            _atomAlgo.OutputItems.SetValueByName(ConstOutput_Distance, distance);
        }
        public override void Active()
        {
            base.Active();
            // After base.Active has run, this adds the ellipse point and its X and Y as output
            // items; the string ids are passed through unchanged.
            _atomAlgo.AddOutputItemWithId(ConstOutput_PointInEllipse, false, typeof(VPPoint), "41");
            _atomAlgo.AddOutputItemWithId(ConstOutput_PointInEllipseX, false, typeof(double), "42");
            _atomAlgo.AddOutputItemWithId(ConstOutput_PointInEllipseY, false, typeof(double), "43");
            _atomAlgo.SetOperatorItemEnable_OnlyInputNames(new List<string> { ConstOutput_PointInEllipseX, ConstOutput_PointInEllipseY },
                "PointToEllipse",
                   new List<string> { ConstOutput_Distance, });
        }

        /// <summary>
        /// 获取规则算子结果
        /// </summary>
        public override void GetResultInfo(out string distanceResult, out string othersResult)
        {
            base.GetResultInfo(out distanceResult, out othersResult);
            // Appends the point on the ellipse with three decimals, so X = 12.34567 prints as
            // 12.346; it reads Point_forShow_2 and therefore expects a completed GetDistance.
            othersResult += string.Format("{0} :\r\nX : {1:N3}   Y : {2:N3}", TranslateHelper.Translate("Atom.Algorithm2D.GeometryDistance.Result.PointInEllipse"), Point_forShow_2.X, Point_forShow_2.Y); ;
        }

        public override VPRecord CreateResultRecord(VPImage image)
        {
            var record = base.CreateResultRecord(image);
            var graphicList = new List<VPGeometry>();
            // Each enabled switch adds one graphic, always in this order: input point, ellipse,
            // point on the ellipse, distance segment.
            if (ShowInputPoint)
            {
                graphicList.Add(inputPoint);
            }
            if (ShowInputEllipse)
            {
                graphicList.Add(inputEllipse);
            }
            if (ShowPointInEllipse)
            {
                graphicList.Add(Point_forShow_2);
            }

            if (ShowDistance)
            {
                graphicList.Add(DistanceLine_forShow);
            }
            // If every switch is off, no graphic group is added and the base record is returned as
            // it is.
            if (graphicList.Count > 0)
            {
                record.AddResultGraphic(graphicList);
            }
            return record;
        }
    }
}
