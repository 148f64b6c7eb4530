/*
 * Measures the distance between two referenced points and the angle of the line joining them. The
 * inherited point reference is the first point, and the reference created here is the second.
 * CheckOutReference resolves both into inputPoint and inputPointB, and GetDistance, which must
 * come after it, converts them into the image's space, calls the measuring tool and derives Angle
 * from the connecting segment. Only the distance and the angle are published as outputs;
 * GetResultInfo and CreateResultRecord reuse the values stored by GetDistance.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Image;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Core.Serialization;
using WelmeFen;
using DALMELIO.Algorithm.Wrapper.Record;
using System.Windows;

namespace DALMELIO.Algorithm.Models.Geometry
{
    /// <summary>
    /// 点到点的距离
    /// </summary>
    public class GeometryDistancePointToPoint : GeometryDistancePointToSomthing
    {
        /// <summary>
        /// Child element name for the second point's reference, used identically by DoSerialize and
        /// DoDeserialize.
        /// </summary>
        private const string segPointB = "PointB";
        public RefItem<VPPoint> RefPointB { get; set; }

        /// <summary>
        /// Second point for the current run; set by CheckOutReference and replaced by its
        /// space-converted form in GetDistance.
        /// </summary>
        public VPPoint inputPointB;

        public const string ConstOutput_Angle = "Angle";

        public bool ShowAngle =false;                   //显示角度

        public bool ShowDirection = false;              //显示方向

        /// <summary>
        /// Holds the rotation of the line through the two measured points from the last
        /// GetDistance; GetResultInfo prints it.
        /// </summary>
        public double Angle = 0;

        public GeometryDistancePointToPoint(AtomAlgoBase atomAlgo, AtomAlgoSettingBase atomAlgoSetting) : base(atomAlgo, atomAlgoSetting)
        {
            // The second point gets its own reference, created here and removed in
            // RemoveReference.
            RefPointB = atomAlgoSetting.CreateRefItem<VPPoint>();
        }

        public override void RemoveReference()
        {
            base.RemoveReference();
            _atomAlgoSetting.RemoveReference(RefPointB);    //RemoveReference
        }
        #region Serialization;
        public override void DoDeserialize(XElement ele)
        {
            base.DoDeserialize(ele);
            // A missing PointB child makes the chained Element call throw NullReferenceException.
            var itemElement = ele.Element(segPointB).Element("RefItem");
            RefPointB.Deserialize(itemElement);
            // Both flags default to false when their attribute is absent.
            ShowAngle = ele.GetAttributeValue("ShowAngle", false);
            ShowDirection = ele.GetAttributeValue("ShowDirection", false);
        }
        public override XElement DoSerialize()
        {
            XElement root = base.DoSerialize();

            // The PointB child holds the reference, and the flags are set as attributes on the
            // root element.
            XElement xEle = new XElement(segPointB, RefPointB.Serialize());
            root.Add(xEle);
            root.SetAttributeValue("ShowAngle", ShowAngle);
            root.SetAttributeValue("ShowDirection", ShowDirection);
            return root;
        }

        #endregion;

        public override void CheckOutReference()
        {
            // Both fields are cleared before resolving, so a throw in GetReferencedData leaves
            // null, not stale points.
            inputPoint = null;
            inputPointB = null;
            inputPoint = _atomAlgoSetting.GetReferencedData(RefPoint);
            inputPointB = _atomAlgoSetting.GetReferencedData(RefPointB);
            // Either point missing aborts the run; a null point appears blank in the formatted
            // message.
            if (inputPoint == null|| inputPointB == null)
            {
                throw new Exception(TranslateHelper.Translate("Atom.Algorithm2D.GeometryDistance.InputError") + string.Format(" : inputPoint = {0}, inputPointB = {1}", inputPoint, inputPointB));
            }
        }


        public override void GetDistance(VPImage image)
        {
            // Both points are replaced by their form in the image's space; a result that is not a
            // VPPoint becomes null through the as cast.
            inputPoint = GeometryHelper.TransGeometrySpaceName(this.inputPoint, image) as VPPoint;
            inputPointB = GeometryHelper.TransGeometrySpaceName(this.inputPointB, image) as VPPoint;
            string result;
            double distance;
            // For two points the tool still returns two display points, and the segment between
            // them is drawn as the distance.
            mTool.MeasureDistance(image, DalreNo_Enum_FeatureDistanceTool_Type.Point2Point, inputPoint, inputPointB, out result, out distance, out Point_forShow_1, out Point_forShow_2);
            DistanceLine_forShow = new VPLineSegment(Point_forShow_1.X, Point_forShow_1.Y, Point_forShow_2.X, Point_forShow_2.Y) { SpaceName = image.CurrentSpaceName };
            // Angle is assigned before the NaN check, so it is updated even on a run that then
            // throws.
            Angle = DistanceLine_forShow.ToLine().Rotation;

            DistanceNumber = distance;
            // Equals catches NaN where == would not; the tool's translated result text is added to
            // the message.
            if (DistanceNumber.Equals(double.NaN))
            {
                throw new Exception(TranslateHelper.Translate("Atom.Algorithm2D.GeometryDistance.MeasureError") + string.Format(" : inputPoint = {0}, inputPointB = {1}\n{2}", inputPoint, inputPointB, TranslateHelper.Translate(result)));
            }

            // Unlike the other point-to-geometry measures, no point coordinates are published
            // here, only the distance and the angle.
            _atomAlgo.OutputItems.SetValueByName(ConstOutput_Distance, distance);
            _atomAlgo.OutputItems.SetValueByName(ConstOutput_Angle, Angle);
        }

        private bool TryGetPoint2PointParameters(string spaceName, out VPPoint pt1, out VPPoint pt2)
        {
            try
            {
                pt1 = _atomAlgoSetting.GetReferencedData(RefPoint);
                pt1.SpaceName = spaceName;
                pt2 = _atomAlgoSetting.GetReferencedData(RefPointB);
                pt2.SpaceName = spaceName;
            }
            catch (Exception)
            {
                pt1 = null;
                pt2 = null;
                return false;
            }
            return true;
        }

        public override void Active()
        {
            base.Active();
            // Adds the angle output item after base.Active; the id is a plain string handed to the
            // algorithm.
            _atomAlgo.AddOutputItemWithId(ConstOutput_Angle, false, typeof(double), "21");
            _atomAlgo.SetOperatorItemEnable_OnlyInputNames(new List<string> { ConstOutput_Angle },
               "PointToPoint",
                  new List<string> { ConstOutput_Distance, });
        }


        /// <summary>
        /// 获取规则算子结果
        /// </summary>
        public override void GetResultInfo(out string distanceResult, out string othersResult)
        {
            base.GetResultInfo(out distanceResult, out othersResult);
            // Appends the angle with three decimals, e.g. 45.0 prints as 45.000.
            othersResult += string.Format("{0} : {1:N3}", TranslateHelper.Translate("Atom.Algorithm2D.GeometryDistance.Result.Angle"), Angle); ;
        }

        public override VPRecord CreateResultRecord(VPImage image)
        {
            var record = base.CreateResultRecord(image);
            var graphicList = new List<VPGeometry>();
            // A single switch controls both input points, so they are always drawn together or not
            // at all.
            if (ShowInputPoint)
            {
                graphicList.Add(inputPoint);
                graphicList.Add(inputPointB);
            }
            if (ShowDistance)
            {
                graphicList.Add(DistanceLine_forShow);
            }
            // Nothing is attached to the record when both switches are off.
            if (graphicList.Count > 0)
            {
                record.AddResultGraphic(graphicList);
            }
            return record;
        }
    }
}
