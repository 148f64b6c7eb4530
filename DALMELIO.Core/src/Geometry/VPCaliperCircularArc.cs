/*
 * A circular arc that also carries caliper settings: a count, a rectangle width and height, and an
 * inside-out flag. The base class handles the arc itself, and each override here calls it first
 * and then adds the caliper fields. Serialization writes or reads the fields as extra attributes.
 * Transform copies the mapped arc onto a clone and maps the rectangle sizes. TransformAffine hands
 * the work to the elliptical caliper, so uneven scaling can turn the circle into an ellipse.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using DALMELIO.Core.Serialization;

namespace DALMELIO.Core.Geometry
{
    /// <summary>
    /// 圆弧形卡尺几何图形
    /// </summary>
    public class VPCaliperCircularArc : VPCircularArc
    {
        /// <summary>
        /// These are the XML attribute names for the caliper fields. The count and rectangle names
        /// match those of the elliptical and line caliper classes.
        /// </summary>
        public const string SegCount = "Count";
        public const string SegRectWidth = "RectWidth";
        public const string SegRectHeight = "RectHeight";
        public const string SegIsInsideOut = "IsInsideOut";

        #region Properties
        /// <summary>
        /// 卡尺数量
        /// </summary>
        public int Count { get; set; } = 3;

        /// <summary>
        /// 是否采用从内部向外部的投影算法
        /// </summary>
        public bool IsInsideOut { get; set; } = true;
        #endregion

        #region - Constructors -
        public VPCaliperCircularArc()
        {
        }

        public VPCaliperCircularArc(double centerX, double centerY,
            double radius, double startAngle, double angleSpan, int count, double rectWidth, double rectHeight, bool isInsideOut)
            : base(centerX, centerY, radius, startAngle, angleSpan)
        {
            Count = count;
            RectWidth = rectWidth;
            RectHeight = rectHeight;
            IsInsideOut = isInsideOut;
        }
        #endregion

        #region IVpCaliperGeometry
        public double RectWidth { get; set; }
        public double RectHeight { get; set; }
        #endregion

        #region Object Overrides
        public override string ToString()
        {
            // Only the arc is printed; Count, the rectangle sizes and IsInsideOut do not appear.
            return string.Format("({0:F3},{1:F3}),{2:F3},{3:F3},{4:F3}", CenterX, CenterY, Radius, StartAngle, AngleSpan);
        }
        #endregion

        #region - Protected Methods -

        protected override void DoSerialize(ref XElement xml)
        {
            base.DoSerialize(ref xml);
            xml.SetAttributeValue(SegCount, Count);
            xml.SetAttributeValue(SegRectWidth, RectWidth);
            xml.SetAttributeValue(SegRectHeight, RectHeight);
            xml.SetAttributeValue(SegIsInsideOut, IsInsideOut);
        }

        protected override void DoDeserialize(XElement xml)
        {
            base.DoDeserialize(xml);
            // A missing Count attribute gives the default of 3.
            Count = XmlHelper.GetAttributeValue<Int32>(xml, SegCount, 3);
            // A missing RectWidth or RectHeight reads as 0, and a missing IsInsideOut reads as
            // true, the same as the property initializer.
            RectWidth = XmlHelper.GetAttributeValue<Double>(xml, SegRectWidth, 0);
            RectHeight = XmlHelper.GetAttributeValue<Double>(xml, SegRectHeight, 0);
            IsInsideOut = XmlHelper.GetAttributeValue<bool>(xml, SegIsInsideOut, true);
        }

        protected override VPGeometry DoClone()
        {
            return new VPCaliperCircularArc(CenterX, CenterY, Radius, StartAngle, AngleSpan, Count, RectWidth, RectHeight, IsInsideOut);
        }
        #endregion

        public VPCaliperCircularArc Transform(VPTransform transform)
        {
            // The base Transform maps the center, radius and angles, and its result is only read.
            // The clone keeps this object's type and caliper fields.
            var boud = base.Transform(transform);
            var clone = this.Clone() as VPCaliperCircularArc;
            clone.CenterX = boud.CenterX;
            clone.CenterY = boud.CenterY;
            clone.Radius = boud.Radius;
            clone.StartAngle = boud.StartAngle;
            clone.AngleSpan = boud.AngleSpan;
            clone.Count = this.Count;
            // Rectangle sizes are mapped as the lengths of a horizontal and a vertical vector, so
            // they stay non-negative. Under a uniform scale of 2, a RectWidth of 10 becomes 20.
            clone.RectWidth = transform.Transform(new VPVector(this.RectWidth, 0)).GetLength();
            clone.RectHeight = transform.Transform(new VPVector(0, this.RectHeight)).GetLength();
            return clone;
        }

        public override VPGeometry TransformAffine(VPTransform transform)
        {
            // Both axes equal Radius and the rotation is 0, so the ellipse starts out identical to
            // this circle. The caliper fields pass through unchanged, and the returned object is
            // an elliptical caliper.
            VPCaliperEllipticalArc ellipticalArc = new VPCaliperEllipticalArc(this.CenterX, this.CenterY, this.Radius, this.Radius, 0, this.StartAngle, this.AngleSpan,
                this.Count, this.RectWidth, this.RectHeight, this.IsInsideOut);

            return ellipticalArc.Transform(transform);
        }

        public override void FitToRect(VPRect rect, VPTransform transformFormPixel)
        {
            base.FitToRect(rect, transformFormPixel);
            // Each caliper gets half of an equal share of the rect width. A rect 120 wide with
            // Count 3 gives 120 / 3 / 2 = 20 pixels, and that is then converted to a length by the
            // transform. RectHeight takes the full rect height.
            RectWidth = transformFormPixel.Transform(new VPVector(rect.Width / Count / 2, 0)).GetLength();
            RectHeight = transformFormPixel.Transform(new VPVector(0, rect.Height)).GetLength();
        }

        public override bool CheckIsValid()
        {
            // For the rectangle sizes only NaN fails; the arc's own checks come from the base.
            return !double.IsNaN(RectWidth) && !double.IsNaN(RectHeight) && base.CheckIsValid();
        }
    }
}
