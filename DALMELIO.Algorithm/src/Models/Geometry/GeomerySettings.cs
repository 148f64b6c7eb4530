/*
 * Three geometry-creation settings, for a point, a line segment and a straight line, turn
 * referenced numeric inputs into a geometry. Each publishes the geometry's values as named outputs
 * of the owning algorithm, draws it in a result record and stores its references in XML. Every
 * class follows the same pattern. The constructor creates its RefItems through the shared setting,
 * Active registers the output names that Create later fills by name, Create resolves the
 * references and builds the geometry, and CreateResultRecord draws whatever Create left in the Gen
 * properties. The Show flags only decide what gets drawn; Create sets the outputs either way.
 */
#region using

using System;
using System.Collections.Generic;
using System.Xml.Linq;
using DALMELIO.Algorithm.Wrapper.Record;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Image;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio;

#endregion

namespace DALMELIO.Algorithm.Models.Geometry
{
    public class GeometryCreationSetting_Point : GeometryCreationSettingBase
    {
        /// <summary>
        /// Holds the point from the last Create call, already passed through the space transform.
        /// It stays null until Create runs, and GetResultInfo and CreateResultRecord both handle
        /// that null.
        /// </summary>
        public VPPoint GenPoint { get; set; }

        /// <summary>
        /// Only controls drawing in CreateResultRecord; Create publishes outputs whether or not it
        /// is set. DoDeserialize falls back to true when the attribute is absent.
        /// </summary>
        public bool ShowPoint { get; set; } = true;

        /// <summary>
        /// References for the X and Y inputs, each resolved to a double in Create. When references
        /// are added or removed, keep this pair in step with RemoveReference, DoSerialize and
        /// DoDeserialize.
        /// </summary>
        public RefItem<double> RefPointX { get; set; }
        public RefItem<double> RefPointY { get; set; }

        /// <summary>
        /// The references are created through the owning setting rather than constructed directly.
        /// They are released through the same object in RemoveReference.
        /// </summary>
        public GeometryCreationSetting_Point(AtomAlgoBase atomAlgo, AtomAlgoSettingBase atomAlgoSetting) : base(atomAlgo, atomAlgoSetting)
        {
            RefPointX = _atomAlgoSetting.CreateRefItem<double>();
            RefPointY = _atomAlgoSetting.CreateRefItem<double>();
        }

        /// <summary>
        /// Counterpart of the constructor: each RefItem created there is handed back here, one call
        /// each.
        /// </summary>
        public override void RemoveReference()
        {
            _atomAlgoSetting.RemoveReference(RefPointX);
            _atomAlgoSetting.RemoveReference(RefPointY);
        }

        /// <summary>
        /// othersResult is always empty for a point. Because of the null-conditional access, a
        /// point that has not been created prints its labels with no number, such as "X : " and a
        /// newline. Otherwise N3 gives three decimals, so 12.34567 shows as 12.346.
        /// </summary>
        public override void GetResultInfo(out string GeometryResult, out string othersResult)
        {
            GeometryResult = "";
            othersResult = "";


            GeometryResult += $"X : {GenPoint?.X:N3}\n";
            GeometryResult += $"Y : {GenPoint?.Y:N3}\n";
        }

        #region 产生Geometry与ResultRecord

        /// <summary>
        /// The point is first built in the space that GetSpaceName gives for the image, then passed
        /// through TransGeometrySpaceName. Only the transformed result is stored and published, so
        /// the X and Y outputs can differ from the raw referenced values. The three SetValueByName
        /// calls use names that Active registered.
        /// </summary>
        public override void Create(VPImage image)
        {
            var genX = _atomAlgoSetting.GetReferencedData<double>(RefPointX);
            var genY = _atomAlgoSetting.GetReferencedData<double>(RefPointY);

            GenPoint = new VPPoint(genX, genY)
            {
                SpaceName = GetSpaceName(image)
            };

            // The helper returns a geometry that is cast back to VPPoint. The outputs below read
            // from this returned object, not from the one built just above.
            GenPoint = GeometryHelper.TransGeometrySpaceName(GenPoint, image) as VPPoint;

            _atomAlgo.OutputItems.SetValueByName(CONST_OUTPUT_NAME_POINT_POINTX, GenPoint.X);
            _atomAlgo.OutputItems.SetValueByName(CONST_OUTPUT_NAME_POINT_POINTY, GenPoint.Y);
            _atomAlgo.OutputItems.SetValueByName(CONST_OUTPUT_NAME_GEOMETRY, GenPoint);
        }
        #endregion


        /// <summary>
        /// Starts from the base record and adds the point as a graphic only when Create has
        /// produced it and ShowPoint is set. An empty list is never passed to AddResultGraphic, so
        /// the record may hold only what the base put in.
        /// </summary>
        public override VPRecord CreateResultRecord(VPImage image)
        {
            VPRecord record = base.CreateResultRecord(image);

            List<VPGeometry> geList = new List<VPGeometry>();
            if (GenPoint != null && ShowPoint)
            {
                geList.Add(GenPoint);
            }
            if (geList.Count > 0)
            {
                record.AddResultGraphic(geList);
            }
            return record;
        }
        #region Algo Serialize
        /// <summary>
        /// XML child element names shared by DoSerialize and DoDeserialize. DoDeserialize looks
        /// them up by these exact names, so renaming one stops earlier saved settings from reading
        /// back.
        /// </summary>
        private const string segPointX = "PointX";
        private const string segPointY = "PointY";
        /// <summary>
        /// Output names that Create sets by name; they must match what Active registers. They equal
        /// the XML element names above but serve a different role.
        /// </summary>
        public const string CONST_OUTPUT_NAME_POINT_POINTX = "PointX";
        public const string CONST_OUTPUT_NAME_POINT_POINTY = "PointY";

        /// <summary>
        /// Clears all outputs of the owning algorithm first, so switching to this setting replaces
        /// the outputs of whatever geometry was active before. Each output is added with its own id
        /// string, and the geometry output uses the base constant. Only the two coordinate outputs
        /// are in the enable list; the geometry output is left out of it.
        /// </summary>
        public override void Active()
        {
            _atomAlgo.ClearOutputItems();
            _atomAlgo.AddOutputItemWithId(CONST_OUTPUT_NAME_POINT_POINTX, false, typeof(double), "11");
            _atomAlgo.AddOutputItemWithId(CONST_OUTPUT_NAME_POINT_POINTY, false, typeof(double), "12");
            _atomAlgo.AddOutputItemWithId(CONST_OUTPUT_NAME_GEOMETRY, false, typeof(VPPoint), "13");

            // Set operator item Enable
            _atomAlgo.SetOperatorItemEnable_OnlyInputNames(new List<string>() { CONST_OUTPUT_NAME_POINT_POINTX, CONST_OUTPUT_NAME_POINT_POINTY });
        }

        /// <summary>
        /// Expects the layout written by DoSerialize: a PointX child and a PointY child, each
        /// holding a RefItem element. If either child is missing, ele.Element returns null and the
        /// chained Element call throws NullReferenceException. Only ShowPoint has a default.
        /// </summary>
        public override void DoDeserialize(XElement ele)
        {
            var elementPointX = ele.Element(segPointX).Element("RefItem");
            var elementPointY = ele.Element(segPointY).Element("RefItem");

            RefPointX.Deserialize(elementPointX);
            RefPointY.Deserialize(elementPointY);

            ShowPoint = XmlHelper.GetAttributeValue<bool>(ele, "ShowPoint", true);
        }

        /// <summary>
        /// Extends the base element with one wrapper child per reference plus a ShowPoint
        /// attribute, for example a PointX child around the serialized X reference. The element
        /// names must stay paired with DoDeserialize.
        /// </summary>
        public override XElement DoSerialize()
        {
            XElement ele = base.DoSerialize();
            var elementPointX = new XElement(segPointX, RefPointX.Serialize());
            ele.Add(elementPointX);
            var elementPointY = new XElement(segPointY, RefPointY.Serialize());
            ele.Add(elementPointY);

            ele.SetAttributeValue("ShowPoint", ShowPoint);
            return ele;
        }
        #endregion
    }

    /// <summary>
    /// Builds a segment from four referenced coordinates and derives from it an infinite line, a
    /// midpoint and an arrow at the end point, each drawn under its own Show flag.
    /// </summary>
    public class GeometryCreationSetting_LineSegment : GeometryCreationSettingBase
    {
        /// <summary>
        /// Create sets all four together, and all stay null until then. GenSegement supplies every
        /// numeric output except the angle, which comes from GenLine.
        /// </summary>
        public VPLineSegment GenSegement { get; set; }
        public VPLine GenLine { get; set; }
        public VPPoint GenCenter { get; set; }
        public VPArrow GenVector { get; set; }
        /// <summary>
        /// All four start as true, but DoDeserialize reads a missing ShowLine attribute as false. A
        /// loaded setting without that attribute therefore hides the line.
        /// </summary>
        public bool ShowLine { get; set; } = true;
        public bool ShowSegment { get; set; } = true;
        public bool ShowCenter { get; set; } = true;
        public bool ShowVector { get; set; } = true;
        /// <summary>
        /// Start and end coordinates in referenced form. The same four appear in RemoveReference,
        /// DoSerialize and DoDeserialize and must be kept in step.
        /// </summary>
        public RefItem<double> RefStartPointX { get; set; }
        public RefItem<double> RefStartPointY { get; set; }
        public RefItem<double> RefEndPointX { get; set; }
        public RefItem<double> RefEndPointY { get; set; }

        public GeometryCreationSetting_LineSegment(AtomAlgoBase atomAlgo, AtomAlgoSettingBase atomAlgoSetting) : base(atomAlgo, atomAlgoSetting)
        {
            RefStartPointX = _atomAlgoSetting.CreateRefItem<double>();
            RefStartPointY = _atomAlgoSetting.CreateRefItem<double>();
            RefEndPointX = _atomAlgoSetting.CreateRefItem<double>();
            RefEndPointY = _atomAlgoSetting.CreateRefItem<double>();
        }

        /// <summary>
        /// Handles nulls the same way as the point version: before Create, the labels print without
        /// numbers. Angle is read from the line derived from the segment, not from the segment
        /// itself.
        /// </summary>
        public override void GetResultInfo(out string GeometryResult, out string othersResult)
        {
            GeometryResult = "";
            othersResult = "";


            GeometryResult += $"Start X : {GenSegement?.StartX:N3}\n";
            GeometryResult += $"Start Y : {GenSegement?.StartY:N3}\n";
            GeometryResult += $"End   X : {GenSegement?.EndX:N3}\n";
            GeometryResult += $"End   Y : {GenSegement?.EndY:N3}\n";
            GeometryResult += $"Angle   : {GenLine?.Rotation:N3}\n";
        }


        public override void RemoveReference()
        {
            _atomAlgoSetting.RemoveReference(RefStartPointX);
            _atomAlgoSetting.RemoveReference(RefStartPointY);
            _atomAlgoSetting.RemoveReference(RefEndPointX);
            _atomAlgoSetting.RemoveReference(RefEndPointY);
        }

        #region 产生Geometry与ResultRecord

        /// <summary>
        /// Example with start (0, 0) and end (4, 2), before the space transform. The segment joins
        /// those points, GenLine comes from the segment, and the arrow sits at (4, 2) with the
        /// line's rotation. The center is ((0 + 4) / 2, (0 + 2) / 2) = (2, 1). All four geometries
        /// are then transformed one by one, and the outputs are read from the transformed segment
        /// and line.
        /// </summary>
        public override void Create(VPImage image)
        {
            var startX = _atomAlgoSetting.GetReferencedData<double>(RefStartPointX);
            var startY = _atomAlgoSetting.GetReferencedData<double>(RefStartPointY);
            var endX = _atomAlgoSetting.GetReferencedData<double>(RefEndPointX);
            var endY = _atomAlgoSetting.GetReferencedData<double>(RefEndPointY);
            GenSegement = new VPLineSegment(startX, startY, endX, endY)
            {
                SpaceName = GetSpaceName(image)
            };
            GenLine = GenSegement.ToLine();
            // The line returned by ToLine gets its space name set separately, before the transform
            // below, so it is transformed from the same space as the other three geometries.
            GenLine.SpaceName = GetSpaceName(image);
            GenVector = new VPArrow(endX, endY, GenLine.Rotation)
            {
                SpaceName = GetSpaceName(image)
            };
            // Built from the raw inputs, unlike the center outputs further down, which read MidX
            // and MidY from the transformed segment. GenCenter is used only for drawing.
            GenCenter = new VPPoint((startX + endX) / 2, (startY + endY) / 2)
            {
                SpaceName = GetSpaceName(image)
            };

            // Each geometry is transformed on its own and reassigned. The output calls must come
            // after these lines so they report transformed values.
            GenSegement = GeometryHelper.TransGeometrySpaceName(GenSegement, image) as VPLineSegment;
            GenLine = GeometryHelper.TransGeometrySpaceName(GenLine, image) as VPLine;
            GenVector = GeometryHelper.TransGeometrySpaceName(GenVector, image) as VPArrow;
            GenCenter = GeometryHelper.TransGeometrySpaceName(GenCenter, image) as VPPoint;
            _atomAlgo.OutputItems.SetValueByName(CONST_OUTPUT_NAME_LINESEGMENT_STARTPOINTX, GenSegement.StartX);
            _atomAlgo.OutputItems.SetValueByName(CONST_OUTPUT_NAME_LINESEGMENT_STARTPOINTY, GenSegement.StartY);
            _atomAlgo.OutputItems.SetValueByName(CONST_OUTPUT_NAME_LINESEGMENT_ENDPOINTX, GenSegement.EndX);
            _atomAlgo.OutputItems.SetValueByName(CONST_OUTPUT_NAME_LINESEGMENT_ENDPOINTY, GenSegement.EndY);
            // The length is measured between the transformed ends, in the space of the published ends.
            _atomAlgo.OutputItems.SetValueByName(CONST_OUTPUT_NAME_LINESEGMENT_LENGTH, GenSegement.GetLength());
            // The angle output is the rotation of the transformed line, the same value
            // GetResultInfo shows as Angle.
            _atomAlgo.OutputItems.SetValueByName(CONST_OUTPUT_NAME_LINESEGMENT_ANGLE, GenLine.Rotation);
            _atomAlgo.OutputItems.SetValueByName(CONST_OUTPUT_NAME_LINESEGMENT_CENTERPOINTX, GenSegement.MidX);
            _atomAlgo.OutputItems.SetValueByName(CONST_OUTPUT_NAME_LINESEGMENT_CENTERPOINTY, GenSegement.MidY);
            // The base geometry output carries the infinite line and the second geometry output
            // carries the segment, matching the types Active registers for them.
            _atomAlgo.OutputItems.SetValueByName(CONST_OUTPUT_NAME_GEOMETRY, GenLine);
            _atomAlgo.OutputItems.SetValueByName(CONST_OUTPUT_NAME_GEOMETRY2, GenSegement);
        }
        #endregion

        /// <summary>
        /// Adds graphics in a fixed order: segment, line, center, then arrow, skipping any that is
        /// null or hidden. If all four are skipped, AddResultGraphic is not called.
        /// </summary>
        public override VPRecord CreateResultRecord(VPImage image)
        {
            VPRecord record = base.CreateResultRecord(image);

            List<VPGeometry> geList = new List<VPGeometry>();
            if (GenSegement != null && ShowSegment)
            {
                geList.Add(GenSegement);
            }
            if (GenLine != null && ShowLine)
            {
                geList.Add(GenLine);
            }
            if (GenCenter != null && ShowCenter)
            {
                geList.Add(GenCenter);
            }
            if (GenVector != null && ShowVector)
            {
                geList.Add(GenVector);
            }
            if (geList.Count > 0)
            {
                record.AddResultGraphic(geList);
            }
            return record;
        }

        #region Algo Serialize
        /// <summary>
        /// XML child names for the four references; DoDeserialize looks each one up by exactly this
        /// name.
        /// </summary>
        private const string segStartPointX = "StartPointX";
        private const string segStartPointY = "StartPointY";
        private const string segEndPointX = "EndPointX";
        private const string segEndPointY = "EndPointY";

        /// <summary>
        /// These output names are independent of the XML names above: the start and end points are
        /// published as Point0 and Point1. They must match the names Active registers.
        /// </summary>
        public const string CONST_OUTPUT_NAME_LINESEGMENT_STARTPOINTX = "LineSegmentPoint0X";
        public const string CONST_OUTPUT_NAME_LINESEGMENT_STARTPOINTY = "LineSegmentPoint0Y";
        public const string CONST_OUTPUT_NAME_LINESEGMENT_ENDPOINTX = "LineSegmentPoint1X";
        public const string CONST_OUTPUT_NAME_LINESEGMENT_ENDPOINTY = "LineSegmentPoint1Y";
        public const string CONST_OUTPUT_NAME_LINESEGMENT_LENGTH = "LineSegmentLength";
        public const string CONST_OUTPUT_NAME_LINESEGMENT_ANGLE = "LineSegmentAngle";
        public const string CONST_OUTPUT_NAME_LINESEGMENT_CENTERPOINTX = "LineSegmentCenterX";
        public const string CONST_OUTPUT_NAME_LINESEGMENT_CENTERPOINTY = "LineSegmentCenterY";
        /// <summary>
        /// Unlike the other output names this one is private; it is registered and set only inside
        /// this class, for the segment geometry.
        /// </summary>
        private const string CONST_OUTPUT_NAME_GEOMETRY2 = "LineSegment";

        /// <summary>
        /// Registers ten outputs: eight doubles, then the line under the base geometry name and the
        /// segment under GEOMETRY2. The enable list names the eight numeric outputs and leaves both
        /// geometry outputs out.
        /// </summary>
        public override void Active()
        {
            _atomAlgo.ClearOutputItems();
            _atomAlgo.AddOutputItemWithId(CONST_OUTPUT_NAME_LINESEGMENT_STARTPOINTX, false, typeof(double), "21");
            _atomAlgo.AddOutputItemWithId(CONST_OUTPUT_NAME_LINESEGMENT_STARTPOINTY, false, typeof(double), "22");
            _atomAlgo.AddOutputItemWithId(CONST_OUTPUT_NAME_LINESEGMENT_ENDPOINTX, false, typeof(double), "23");
            _atomAlgo.AddOutputItemWithId(CONST_OUTPUT_NAME_LINESEGMENT_ENDPOINTY, false, typeof(double), "24");

            _atomAlgo.AddOutputItemWithId(CONST_OUTPUT_NAME_LINESEGMENT_LENGTH, false, typeof(double), "25");
            _atomAlgo.AddOutputItemWithId(CONST_OUTPUT_NAME_LINESEGMENT_ANGLE, false, typeof(double), "26");
            _atomAlgo.AddOutputItemWithId(CONST_OUTPUT_NAME_LINESEGMENT_CENTERPOINTX, false, typeof(double), "27");
            _atomAlgo.AddOutputItemWithId(CONST_OUTPUT_NAME_LINESEGMENT_CENTERPOINTY, false, typeof(double), "28");

            _atomAlgo.AddOutputItemWithId(CONST_OUTPUT_NAME_GEOMETRY, false, typeof(VPLine), "29");
            _atomAlgo.AddOutputItemWithId(CONST_OUTPUT_NAME_GEOMETRY2, false, typeof(VPLineSegment), "30");

            // Set operator item Enable
            _atomAlgo.SetOperatorItemEnable_OnlyInputNames(new List<string>() { CONST_OUTPUT_NAME_LINESEGMENT_STARTPOINTX, CONST_OUTPUT_NAME_LINESEGMENT_STARTPOINTY, CONST_OUTPUT_NAME_LINESEGMENT_ENDPOINTX, CONST_OUTPUT_NAME_LINESEGMENT_ENDPOINTY, CONST_OUTPUT_NAME_LINESEGMENT_LENGTH, CONST_OUTPUT_NAME_LINESEGMENT_ANGLE, CONST_OUTPUT_NAME_LINESEGMENT_CENTERPOINTX, CONST_OUTPUT_NAME_LINESEGMENT_CENTERPOINTY });
        }

        /// <summary>
        /// As in the point version, all four wrapper children are required, each with a RefItem
        /// inside; a missing one makes the chained Element call throw. Each Show flag falls back to
        /// its default when its attribute is absent, and ShowLine's default here is false.
        /// </summary>
        public override void DoDeserialize(XElement ele)
        {
            var elementStartX = ele.Element(segStartPointX).Element("RefItem");
            var elementStartY = ele.Element(segStartPointY).Element("RefItem");
            var elementEndX = ele.Element(segEndPointX).Element("RefItem");
            var elementEndY = ele.Element(segEndPointY).Element("RefItem");

            RefStartPointX.Deserialize(elementStartX);
            RefStartPointY.Deserialize(elementStartY);
            RefEndPointX.Deserialize(elementEndX);
            RefEndPointY.Deserialize(elementEndY);

            ShowLine = XmlHelper.GetAttributeValue<bool>(ele, "ShowLine", false);
            ShowSegment = XmlHelper.GetAttributeValue<bool>(ele, "ShowSegment", true);
            ShowCenter = XmlHelper.GetAttributeValue<bool>(ele, "ShowCenter", true);
            ShowVector = XmlHelper.GetAttributeValue<bool>(ele, "ShowVector", true);
        }

        /// <summary>
        /// Writes the four reference wrappers in start-then-end order and all four Show flags as
        /// attributes. A saved setting therefore always carries ShowLine and never falls back to
        /// its false default on reload.
        /// </summary>
        public override XElement DoSerialize()
        {
            XElement ele = base.DoSerialize();
            var elementStartX = new XElement(segStartPointX, RefStartPointX.Serialize());
            ele.Add(elementStartX);
            var elementStartY = new XElement(segStartPointY, RefStartPointY.Serialize());
            ele.Add(elementStartY);

            var elementEndX = new XElement(segEndPointX, RefEndPointX.Serialize());
            ele.Add(elementEndX);
            var elementEndY = new XElement(segEndPointY, RefEndPointY.Serialize());
            ele.Add(elementEndY);

            ele.SetAttributeValue("ShowLine", ShowLine);
            ele.SetAttributeValue("ShowSegment", ShowSegment);
            ele.SetAttributeValue("ShowCenter", ShowCenter);
            ele.SetAttributeValue("ShowVector", ShowVector);
            return ele;
        }
        #endregion
    }

    /// <summary>
    /// Builds a line from a referenced point and angle, with one output per value and one drawable
    /// geometry.
    /// </summary>
    public class GeometryCreationSetting_StraightLine : GeometryCreationSettingBase
    {
        /// <summary>
        /// Null until Create runs. After that it holds the transformed line, whose X, Y and
        /// Rotation feed the outputs and GetResultInfo.
        /// </summary>
        public VPLine GenLine { get; set; }
        public bool ShowLine { get; set; } = true;
        public RefItem<double> RefStartPointX { get; set; }
        public RefItem<double> RefStartPointY { get; set; }
        public RefItem<double> RefAngle { get; set; }

        public GeometryCreationSetting_StraightLine(AtomAlgoBase atomAlgo, AtomAlgoSettingBase atomAlgoSetting) : base(atomAlgo, atomAlgoSetting)
        {
            RefStartPointX = _atomAlgoSetting.CreateRefItem<double>();
            RefStartPointY = _atomAlgoSetting.CreateRefItem<double>();
            RefAngle = _atomAlgoSetting.CreateRefItem<double>();
        }

        /// <summary>
        /// Before Create, all three values print blank. After it they come from the transformed
        /// line, so they need not equal the referenced inputs.
        /// </summary>
        public override void GetResultInfo(out string GeometryResult, out string othersResult)
        {
            GeometryResult = "";
            othersResult = "";


            GeometryResult += $"X     : {GenLine?.X:N3}\n";
            GeometryResult += $"Y     : {GenLine?.Y:N3}\n";
            GeometryResult += $"Angle : {GenLine?.Rotation:N3}\n";
        }


        public override void RemoveReference()
        {
            _atomAlgoSetting.RemoveReference(RefStartPointX);
            _atomAlgoSetting.RemoveReference(RefStartPointY);
            _atomAlgoSetting.RemoveReference(RefAngle);
        }

        #region 产生Geometry与ResultRecord

        /// <summary>
        /// The referenced angle goes straight into the VPLine constructor with no unit conversion,
        /// so the line receives it in whatever unit the referenced value uses. After the space
        /// transform, the published point and angle are read back from the line rather than from
        /// the inputs.
        /// </summary>
        public override void Create(VPImage image)
        {
            var startX = _atomAlgoSetting.GetReferencedData<double>(RefStartPointX);
            var startY = _atomAlgoSetting.GetReferencedData<double>(RefStartPointY);
            var angle = _atomAlgoSetting.GetReferencedData<double>(RefAngle);
            GenLine = new VPLine(startX, startY, angle)
            {
                SpaceName = GetSpaceName(image)
            };

            GenLine = GeometryHelper.TransGeometrySpaceName(GenLine, image) as VPLine;

            _atomAlgo.OutputItems.SetValueByName(CONST_OUTPUT_NAME_STRAIGHTLINE_POINTX, GenLine.X);
            _atomAlgo.OutputItems.SetValueByName(CONST_OUTPUT_NAME_STRAIGHTLINE_POINTY, GenLine.Y);
            _atomAlgo.OutputItems.SetValueByName(CONST_OUTPUT_NAME_STRAIGHTLINE_ANGLE, GenLine.Rotation);
            _atomAlgo.OutputItems.SetValueByName(CONST_OUTPUT_NAME_GEOMETRY, GenLine);
        }
        #endregion

        /// <summary>
        /// Draws the line only if Create produced one and ShowLine is set; otherwise the base
        /// record is returned unchanged.
        /// </summary>
        public override VPRecord CreateResultRecord(VPImage image)
        {
            VPRecord record = base.CreateResultRecord(image);

            List<VPGeometry> geList = new List<VPGeometry>();
            if (GenLine != null && ShowLine)
            {
                geList.Add(GenLine);
            }
            if (geList.Count > 0)
            {
                record.AddResultGraphic(geList);
            }
            return record;
        }
        #region Algo Serialize
        /// <summary>
        /// XML names. StartPointX and StartPointY match the segment class's element names for its
        /// start point.
        /// </summary>
        private const string segStartPointX = "StartPointX";
        private const string segStartPointY = "StartPointY";
        private const string segAngle = "Angle";

        public const string CONST_OUTPUT_NAME_STRAIGHTLINE_POINTX = "StraightLinePointX";
        public const string CONST_OUTPUT_NAME_STRAIGHTLINE_POINTY = "StraightLinePointY";
        public const string CONST_OUTPUT_NAME_STRAIGHTLINE_ANGLE = "StraightLineAngle";

        /// <summary>
        /// Clears the previous outputs and registers three doubles plus the line geometry; the
        /// enable list covers only the three doubles.
        /// </summary>
        public override void Active()
        {
            _atomAlgo.ClearOutputItems();
            _atomAlgo.AddOutputItemWithId(CONST_OUTPUT_NAME_STRAIGHTLINE_POINTX, false, typeof(double), "31");
            _atomAlgo.AddOutputItemWithId(CONST_OUTPUT_NAME_STRAIGHTLINE_POINTY, false, typeof(double), "32");
            _atomAlgo.AddOutputItemWithId(CONST_OUTPUT_NAME_STRAIGHTLINE_ANGLE, false, typeof(double), "33");
            _atomAlgo.AddOutputItemWithId(CONST_OUTPUT_NAME_GEOMETRY, false, typeof(VPLine), "34");

            // Set operator item Enable
            _atomAlgo.SetOperatorItemEnable_OnlyInputNames(new List<string>() { CONST_OUTPUT_NAME_STRAIGHTLINE_POINTX, CONST_OUTPUT_NAME_STRAIGHTLINE_POINTY, CONST_OUTPUT_NAME_STRAIGHTLINE_ANGLE });
        }

        /// <summary>
        /// Requires all three wrapper children, each with a RefItem inside. ShowLine defaults to
        /// true here, unlike in the segment class.
        /// </summary>
        public override void DoDeserialize(XElement ele)
        {
            var elementPointX = ele.Element(segStartPointX).Element("RefItem");
            var elementPointY = ele.Element(segStartPointY).Element("RefItem");
            var elementAngle = ele.Element(segAngle).Element("RefItem");

            RefStartPointX.Deserialize(elementPointX);
            RefStartPointY.Deserialize(elementPointY);
            RefAngle.Deserialize(elementAngle);

            ShowLine = XmlHelper.GetAttributeValue<bool>(ele, "ShowLine", true);
        }

        /// <summary>
        /// Writes the point and angle wrappers plus the ShowLine attribute, the exact layout
        /// DoDeserialize reads.
        /// </summary>
        public override XElement DoSerialize()
        {
            XElement ele = base.DoSerialize();
            var elementPointX = new XElement(segStartPointX, RefStartPointX.Serialize());
            ele.Add(elementPointX);
            var elementPointY = new XElement(segStartPointY, RefStartPointY.Serialize());
            ele.Add(elementPointY);
            var elementAngle = new XElement(segAngle, RefAngle.Serialize());
            ele.Add(elementAngle);

            ele.SetAttributeValue("ShowLine", ShowLine);
            return ele;
        }
        #endregion
    }
}
