/*
 * A circular arc: a circle from the base class plus a start angle and a span, both in degrees.
 * Each override runs the circle's version first and then handles the angles. Transform maps the
 * circle, takes the new start as the mapped start direction, and gets the new span by summing the
 * angles between mapped directions at the start, one third, two thirds and the end.
 * TransformAffine instead builds an elliptical arc with equal axes and transforms that.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using DALMELIO.Core.Serialization;

namespace DALMELIO.Core.Geometry
{
    /// <summary>
    /// 圆形
    /// </summary>
    public class VPCircularArc : VPCircle
    {
        public const string SegStartAngle = "StartAngle";
        public const string SegAngleSpan = "AngleSpan";

        #region - Constructors -

        public VPCircularArc()
        {
            this.StartAngle = 0;
            this.AngleSpan = 0;
        }

        public VPCircularArc(double centerX, double centerY,
            double radius, double startAngle, double angleSpan)
            : base(centerX, centerY, radius)
        {
            this.StartAngle = startAngle;
            this.AngleSpan = angleSpan;
        }
        #endregion

        #region - Properties -

        public double StartAngle { get; set; }

        public double AngleSpan { get; set; }
        #endregion

        #region - Object Overrides -

        public override string ToString()
        {
            return string.Format("({0:F3},{1:F3}),{2:F3},{3:F3},{4:F3}", CenterX, CenterY, Radius, StartAngle, AngleSpan);
        }
        #endregion

        #region - Protected Methods -

        /// <summary>
        /// The center and radius are written by the base class; the angles are written here.
        /// </summary>
        protected override void DoSerialize(ref XElement xml)
        {
            base.DoSerialize(ref xml);
            xml.SetAttributeValue(SegStartAngle, this.StartAngle);
            xml.SetAttributeValue(SegAngleSpan, this.AngleSpan);
        }

        protected override void DoDeserialize(XElement xml)
        {
            base.DoDeserialize(xml);
            this.StartAngle = XmlHelper.GetAttributeValue<Double>(xml, SegStartAngle, 0);
            this.AngleSpan = XmlHelper.GetAttributeValue<Double>(xml, SegAngleSpan, 0);
        }

        protected override VPGeometry DoClone()
        {
            return new VPCircularArc(CenterX, CenterY, Radius, StartAngle, AngleSpan);
        }

        public VPCircularArc Transform(VPTransform transform)
        {
            var transformRadius = base.Transform(transform);

            // Angles become direction vectors so the transform can rotate or mirror them; reading
            // Rotation back gives the new angle.
            var newStatAngle = transform.Transform(new VPVector(this.StartAngle));
            var newAngle1 = transform.Transform(new VPVector(this.StartAngle + this.AngleSpan / 3));
            var newAngle2 = transform.Transform(new VPVector(this.StartAngle + (this.AngleSpan * 2) / 3));
            // The span is measured in three steps and summed. With an identity transform, start 0
            // and span 270, the directions lie at 0, 90, 180 and 270 degrees; each step gives 90,
            // for a total of 270.
            double newEndAngle = VPVector.AngleBetween(newStatAngle, newAngle1) + VPVector.AngleBetween(newAngle1, newAngle2) + VPVector.AngleBetween(newAngle2, transform.Transform(new VPVector(this.StartAngle + this.AngleSpan)));

            var circleArc = this.Clone() as VPCircularArc;
            // The center and radius come from the circle's Transform above, and the angles from
            // the mapped directions.
            circleArc.CenterX = transformRadius.CenterX;
            circleArc.CenterY = transformRadius.CenterY;
            circleArc.Radius = transformRadius.Radius;
            circleArc.StartAngle = newStatAngle.Rotation;
            circleArc.AngleSpan = newEndAngle;

            return circleArc;
        }

        public override VPGeometry TransformAffine(VPTransform transform)
        {
            //椭圆的长轴和短轴设置成相同值
            var ellipticalArc = new VPEllipticalArc(this.CenterX, this.CenterY, this.Radius, this.Radius, 0, this.StartAngle, this.AngleSpan);
            // The result is an elliptical arc, not a circular one, because uneven scaling can
            // stretch it.
            return ellipticalArc.Transform(transform);
        }

        public override void FitToRect(VPRect rect, VPTransform transformFormPixel)
        {
            base.FitToRect(rect, transformFormPixel);
            //PyQt中应保证起始角在下，终止角在上，以统一代码
            StartAngle = transformFormPixel.Transform(new VPVector(1, 0)).Rotation;
            AngleSpan = 180;
        }

        public override VPRect GetBoundingBox()
        {
            // Angles are in degrees and are converted to radians for Cos and Sin. For example,
            // center (0,0), radius 10 and start 90 give an endpoint of about (0,10).
            double sa = this.StartAngle * Math.PI / 180;
            double ea = (this.StartAngle + this.AngleSpan) * Math.PI / 180;
            double x1 = this.CenterX + this.Radius * Math.Cos(sa);
            double y1 = this.CenterY + this.Radius * Math.Sin(sa);
            double x2 = this.CenterX + this.Radius * Math.Cos(ea);
            double y2 = this.CenterY + this.Radius * Math.Sin(ea);
            double minX = this.CenterX - this.Radius;
            double maxX = this.CenterX + this.Radius;
            double minY = this.CenterY - this.Radius;
            double maxY = this.CenterY + this.Radius;
            // The circle's full box is widened to include the two arc endpoints.
            minX = Math.Min(minX, Math.Min(x1, x2));
            maxX = Math.Max(maxX, Math.Max(x1, x2));
            minY = Math.Min(minY, Math.Min(y1, y2));
            maxY = Math.Max(maxY, Math.Max(y1, y2));
            return new VPRect(minX, minY, maxX - minX, maxY - minY);
        }

        public override bool CheckIsValid()
        {
            // NaN angles fail; the center and radius are checked by the circle.
            return !double.IsNaN(StartAngle) && !double.IsNaN(AngleSpan) && base.CheckIsValid();
        }
        #endregion
    }
}
