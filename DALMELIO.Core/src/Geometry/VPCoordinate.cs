/*
 * A coordinate frame: an origin and an x-axis angle from the base point class, plus a skew and x
 * and y scales. The y axis is held as an offset. Its direction is RotationY + 90 degrees, where
 * RotationY is Rotation plus Skew, so zero skew means the y axis is at right angles to x.
 * FitToRect and Transform both rebuild Skew from a mapped y direction, and Transform also maps the
 * origin and the x direction. ScaleX and ScaleY are stored, cloned and serialized, but Transform
 * does not change them.
 */
using System;
using System.Xml.Linq;
using DALMELIO.Core.Serialization;

namespace DALMELIO.Core.Geometry
{
    public class VPCoordinate : VPPointR
    {
        public const string SegScaleX = "ScaleX";
        public const string SegScaleY = "ScaleY";
        public const string SegSkew = "Skew";

        #region - Constructors -
        public VPCoordinate()
        {
            ScaleX = 1d;
            ScaleY = 1d;
            _skew = 0;
        }

        public VPCoordinate(double x, double y, double rotation, double skew, double scaleX, double scaleY)
            : base(x, y, rotation)
        {
            ScaleX = scaleX;
            ScaleY = scaleY;
            _skew = skew;
        }
        #endregion

        #region - Properties -
        /// <summary>
        /// Skew is the amount in degrees by which the y axis departs from being at right angles to
        /// the x axis.
        /// </summary>
        private double _skew;

        public virtual double ScaleX { get; set; }

        public virtual double ScaleY { get; set; }

        public override double Rotation
        {
            get
            {
                return (base.Rotation);
            }
            set
            {
                base.Rotation = value;
            }
        }

        public double RotationX
        {
            get { return Rotation; }
        }

        public double RotationY
        {
            // For example, Rotation 30 and Skew 10 give RotationY 40, which means a y axis
            // pointing at 130 degrees.
            get { return _skew + RotationX; }
        }

        public double Skew
        {
            get { return _skew; }
            set { _skew = value; }
        }
        #endregion

        #region - Protected Methods -

        protected override VPGeometry DoClone()
        {
            return new VPCoordinate(this.X, this.Y, this.Rotation, this.Skew, this.ScaleX, this.ScaleY);
        }

        public override void FitToRect(VPRect rect, VPTransform transformFormPixel)
        {
            base.FitToRect(rect, transformFormPixel);

            // The transform's image of the pixel y axis gives the y direction. Subtracting 90
            // turns it into a RotationY, and subtracting the x angle leaves the skew. If the
            // mapped y axis points at 120 degrees and Rotation is 30, Skew is 0.
            var newNormal = transformFormPixel.Transform(new VPVector(0, 1));
            var rotation = newNormal.Rotation - 90;
            Skew = rotation - RotationX;
        }

        protected override void DoDeserialize(XElement xml)
        {
            base.DoDeserialize(xml);

            // Missing attributes read as 0 for all three values, including the scales, which the
            // parameterless constructor sets to 1.
            this.ScaleX = XmlHelper.GetAttributeValue<double>(xml, SegScaleX, 0);
            this.ScaleY = XmlHelper.GetAttributeValue<double>(xml, SegScaleY, 0);
            this.Skew = XmlHelper.GetAttributeValue<double>(xml, SegSkew, 0);
        }

        protected override void DoSerialize(ref XElement xml)
        {
            base.DoSerialize(ref xml);

            xml.SetAttributeValue(SegScaleX, this.ScaleX);
            xml.SetAttributeValue(SegScaleY, this.ScaleY);
            xml.SetAttributeValue(SegSkew, this.Skew);
        }
        #endregion

        #region - Object Overrides -

        public override string ToString()
        {
            // RotationY is printed in place of Skew.
            return string.Format("({0:F3},{1:F3},{2:F3},{3:F3},{4:F3},{5:F3})", X, Y, Rotation, RotationY, ScaleX, ScaleY);
        }

        #endregion

        public VPCoordinate Transform(VPTransform transform)
        {
            double toX, toY;
            transform.Transform(this.X, this.Y, out toX, out toY);
            var coordinate = this.Clone() as VPCoordinate;
            coordinate.X = toX;
            coordinate.Y = toY;
            // The x axis is mapped as a direction vector and read back as an angle.
            coordinate.Rotation = transform.Transform(new VPVector(this.Rotation)).Rotation;

            // The y direction (RotationY + 90) is mapped the same way and 90 is taken off. Skew is
            // set last because it is measured from the new RotationX. Rotations and uniform
            // scaling leave Skew unchanged.
            var newY = transform.Transform(new VPVector(this.RotationY + 90)).Rotation - 90;
            coordinate.Skew = newY - coordinate.RotationX;

            return coordinate;
        }

        public override VPGeometry TransformAffine(VPTransform transform)
        {
            return Transform(transform);
        }

        public override bool CheckIsValid()
        {
            // NaN in a scale, the rotation or the skew fails the check.
            return !double.IsNaN(ScaleX) && !double.IsNaN(ScaleY) && !double.IsNaN(Rotation) && !double.IsNaN(Skew);
        }
    }
}
