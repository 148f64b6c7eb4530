/*
 * A circle stored as a center and a radius; the circular arc classes derive from it. The methods
 * here read or write these three values: XML attributes, cloning, fitting to a pixel rectangle
 * through a transform, a bounding box, and a NaN check. Transform keeps the result a circle by
 * taking the radius from one mapped vector. TransformAffine switches to an ellipse so that uneven
 * scaling is kept.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using DALMELIO.Core.Serialization;

namespace DALMELIO.Core.Geometry
{
    /// <summary>
    /// 圆
    /// </summary>
    public class VPCircle : VPGeometry
    {
        public const string SegCenterX = "CenterX";
        public const string SegCenterY = "CenterY";
        public const string SegRadius = "Radius";

        #region - Constructors -

        public VPCircle()
        {
            this.CenterX = 0;
            this.CenterY = 0;
            this.Radius = 0;
        }

        public VPCircle(double centerX, double centerY, double radius)
        {
            this.CenterX = centerX;
            this.CenterY = centerY;
            this.Radius = radius;
        }
        #endregion

        #region - Properties -

        public double CenterX { get; set; }

        public double CenterY { get; set; }

        public double Radius { get; set; }
        #endregion

        #region - Object Overrides -

        public override string ToString()
        {
            return string.Format("({0:F3},{1:F3}),{2:F3}", CenterX, CenterY, Radius);
        }
        #endregion

        #region - Protected Methods -

        protected override void DoSerialize(ref XElement xml)
        {
            xml.SetAttributeValue(SegCenterX, this.CenterX);
            xml.SetAttributeValue(SegCenterY, this.CenterY);
            xml.SetAttributeValue(SegRadius, this.Radius);
        }

        protected override void DoDeserialize(XElement xml)
        {
            // Missing attributes read as 0, which matches the parameterless constructor.
            this.CenterX = XmlHelper.GetAttributeValue<Double>(xml, SegCenterX, 0);
            this.CenterY = XmlHelper.GetAttributeValue<Double>(xml, SegCenterY, 0);
            this.Radius = XmlHelper.GetAttributeValue<Double>(xml, SegRadius, 0);
        }

        protected override VPGeometry DoClone()
        {
            return new VPCircle(this.CenterX, this.CenterY, this.Radius);
        }

        public VPCircle Transform(VPTransform transform)
        {
            var centerX = this.CenterX;
            var centerY = this.CenterY;
            double toX, toY;
            transform.Transform(centerX, centerY, out toX, out toY);

            var transformed = this.Clone() as VPCircle;
            transformed.CenterX = toX;
            transformed.CenterY = toY;
            // Only the x direction sets the new radius. With a scale of 2 in x and 3 in y, radius
            // 5 becomes 10, while a pure rotation keeps it at 5.
            transformed.Radius = transform.Transform(new VPVector(this.Radius, 0)).GetLength();

            return transformed;
        }

        public override VPGeometry TransformAffine(VPTransform transform)
        {
            // Both axes take the radius and the rotation is 0, so uneven scaling produces an
            // ellipse with distinct axes instead of a circle.
            var ellipse = new VPEllipse(this.CenterX, this.CenterY, this.Radius, this.Radius, 0);
            return ellipse.Transform(transform);
        }

        public override void FitToRect(VPRect rect, VPTransform transformFormPixel)
        {
            // The circle is centered in the rect and uses half the shorter side. Rect (0,0,100,60)
            // gives center (50,30) and radius 30 in pixels, and both are then mapped by the
            // transform.
            double centerX = rect.X + rect.Width / 2;
            double centerY = rect.Y + rect.Height / 2;
            double radius = Math.Min(rect.Width, rect.Height) / 2;

            double toX, toY;
            transformFormPixel.Transform(centerX, centerY, out toX, out toY);
            CenterX = toX;
            CenterY = toY;
            Radius = transformFormPixel.Transform(new VPVector(radius, 0)).GetLength();
        }

        public override VPRect GetBoundingBox()
        {
            // The box is a square with side 2 × Radius around the center. For example, center
            // (5,5) with radius 2 gives the box (3,3,4,4).
            double minX = this.CenterX - this.Radius;
            double maxX = this.CenterX + this.Radius;
            double minY = this.CenterY - this.Radius;
            double maxY = this.CenterY + this.Radius;
            return new VPRect(minX, minY, maxX - minX, maxY - minY);
        }

        public override bool CheckIsValid()
        {
            // Only NaN values fail here; derived classes check their own fields and then call
            // this.
            return !double.IsNaN(CenterX) && !double.IsNaN(CenterY) && !double.IsNaN(Radius);
        }
        #endregion
    }
}
