/*
 * A line segment with caliper settings: a count, a rectangle width and height, and a CaliperMirror
 * flag. Unlike the arc calipers, its Transform maps the two endpoints itself rather than going
 * through the base, and then maps the rectangle sizes as vector lengths. CaliperMirror is not a
 * constructor argument. DoClone sets it afterwards, and Transform keeps it because it works from a
 * clone.
 */
using System;
using System.Xml.Linq;
using DALMELIO.Core.Serialization;

namespace DALMELIO.Core.Geometry
{
    /// <summary>
    /// 线段卡尺几何图形
    /// </summary>
    public class VPCaliperLineSegment : VPLineSegment
    {
        public const string SegCount = "Count";
        public const string SegRectWidth = "RectWidth";
        public const string SegRectHeight = "RectHeight";
        /// <summary>
        /// This attribute takes the place of the arc calipers' IsInsideOut attribute.
        /// </summary>
        public const string SegCaliperMirror = "CaliperMirror";

        #region - Properties -
        /// <summary>
        /// 卡尺数量
        /// </summary>
        public int Count { get; set; } = 3;
        #endregion

        #region - Constructors -

        public VPCaliperLineSegment()
        {
        }

        public VPCaliperLineSegment(double startX, double startY, double endX, double endY, int count,
            double rectWidth, double rectHeight)
            : base(startX, startY, endX, endY)
        {
            Count = count;
            RectWidth = rectWidth;
            RectHeight = rectHeight;
        }
        #endregion

        #region - IVpCaliperGeometry
        public double RectWidth { get; set; }
        public double RectHeight { get; set; }
        /// <summary>
        /// This flag is carried through cloning and XML; a missing attribute reads as false.
        /// </summary>
        public bool CaliperMirror { get; set; }
        #endregion

        #region - Object Overrides -
        public override string ToString()
        {
            // Only the endpoints are printed.
            return string.Format("({0:F3},{1:F3}),({2:F3},{3:F3})", StartX, StartY, EndX, EndY);
        }
        #endregion

        #region - Protected Methods -

        protected override void DoSerialize(ref XElement xml)
        {
            base.DoSerialize(ref xml);
            xml.SetAttributeValue(SegCount, Count);
            xml.SetAttributeValue(SegRectWidth, RectWidth);
            xml.SetAttributeValue(SegRectHeight, RectHeight);
            xml.SetAttributeValue(SegCaliperMirror, CaliperMirror);
        }

        protected override void DoDeserialize(XElement xml)
        {
            base.DoDeserialize(xml);
            // A missing Count attribute gives the default of 3.
            Count = XmlHelper.GetAttributeValue<Int32>(xml, SegCount, 3);
            RectWidth = XmlHelper.GetAttributeValue<Double>(xml, SegRectWidth, 0);
            RectHeight = XmlHelper.GetAttributeValue<Double>(xml, SegRectHeight, 0);
            // Missing rectangle sizes read as 0, and a missing CaliperMirror reads as false.
            CaliperMirror = XmlHelper.GetAttributeValue<bool>(xml, SegCaliperMirror, false);
        }

        protected override VPGeometry DoClone()
        {
            // CaliperMirror is set in an initializer because the constructor has no parameter for
            // it. Without this line a clone would lose the flag, and so would every Transform
            // result.
            var obj = new VPCaliperLineSegment(StartX, StartY, EndX, EndY, Count, RectWidth, RectHeight)
            {
                CaliperMirror = this.CaliperMirror,
            };
            return obj;
        }
        #endregion

        public VPCaliperLineSegment Transform(VPTransform transform)
        {
            double toX, toY;
            // Both endpoints are mapped as points, so translation, rotation and scaling all move
            // them. A segment stays a segment under any affine map, which is why TransformAffine
            // simply calls this method.
            transform.Transform(this.StartX, this.StartY, out toX, out toY);
            double toX1, toY1;
            transform.Transform(this.EndX, this.EndY, out toX1, out toY1);

            var rectangle = this.Clone() as VPCaliperLineSegment;
            rectangle.StartX = toX;
            rectangle.StartY = toY;
            rectangle.EndX = toX1;
            rectangle.EndY = toY1;

            rectangle.Count = this.Count;
            // A mirroring transform still gives positive lengths here, and CaliperMirror itself is
            // not touched by the transform.
            rectangle.RectWidth = transform.Transform(new VPVector(this.RectWidth, 0)).GetLength();
            rectangle.RectHeight = transform.Transform(new VPVector(0, this.RectHeight)).GetLength();

            return rectangle;
        }

        public override VPGeometry TransformAffine(VPTransform transform)
        {
            return Transform(transform);
        }

        public override void FitToRect(VPRect rect, VPTransform transformFormPixel)
        {
            base.FitToRect(rect, transformFormPixel);
            // The base places the segment first; then each caliper width is half of rect.Width /
            // Count, and the height is the full rect height, both converted to lengths through the
            // transform.
            RectWidth = transformFormPixel.Transform(new VPVector(rect.Width / Count / 2, 0)).GetLength();
            RectHeight = transformFormPixel.Transform(new VPVector(0, rect.Height)).GetLength();
        }

        public override bool CheckIsValid()
        {
            // Only NaN rectangle sizes fail; the segment checks come from the base.
            return !double.IsNaN(RectWidth) && !double.IsNaN(RectHeight) && base.CheckIsValid();
        }
    }
}
