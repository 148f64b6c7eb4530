using System;

namespace DALMELIO.Core.Geometry
{
    /// <summary>
    /// 2D affine transform in the row-vector convention: a point (x, y) maps to
    /// (x*M11 + y*M21 + OffsetX, x*M12 + y*M22 + OffsetY). Angles are in degrees. A * B applies A
    /// first, then B; Append(B) does the same in place.
    /// </summary>
    public class VPTransform
    {
        public VPTransform()
            : this(1, 0, 0, 1, 0, 0)
        {
        }

        public VPTransform(double m11, double m12, double m21, double m22, double offsetX, double offsetY)
        {
            M11 = m11;
            M12 = m12;
            M21 = m21;
            M22 = m22;
            OffsetX = offsetX;
            OffsetY = offsetY;
        }

        /// <summary>
        /// A new identity on each read, so callers may change the result in place.
        /// </summary>
        public static VPTransform Identity => new VPTransform();

        public double M11 { get; set; }
        public double M12 { get; set; }
        public double M21 { get; set; }
        public double M22 { get; set; }
        public double OffsetX { get; set; }
        public double OffsetY { get; set; }

        /// <summary>
        /// Length of the mapped x axis.
        /// </summary>
        public double ScaleX => Math.Sqrt(M11 * M11 + M12 * M12);

        /// <summary>
        /// Length of the mapped y axis.
        /// </summary>
        public double ScaleY => Math.Sqrt(M21 * M21 + M22 * M22);

        /// <summary>
        /// Angle of the mapped x axis, in degrees.
        /// </summary>
        public double RotationX => Math.Atan2(M12, M11) * 180 / Math.PI;

        /// <summary>
        /// Angle of the mapped y axis less 90, in degrees; equals RotationX when there is no skew.
        /// </summary>
        public double RotationY => Math.Atan2(-M21, M22) * 180 / Math.PI;

        /// <summary>
        /// The angle of the mapped x axis, in degrees (the same as RotationX).
        /// </summary>
        public double Rotation => RotationX;

        public VPTransform Clone()
        {
            return new VPTransform(M11, M12, M21, M22, OffsetX, OffsetY);
        }

        /// <summary>
        /// Sets the matrix from a translation, a scale per axis and the angle (degrees) of each
        /// axis: the x axis points at rotationX and the y axis at rotationY + 90.
        /// </summary>
        public void SetMatrixByComponents(double translationX, double translationY, double scaleX, double scaleY, double rotationX, double rotationY)
        {
            double rx = rotationX * Math.PI / 180;
            double ry = rotationY * Math.PI / 180;
            M11 = scaleX * Math.Cos(rx);
            M12 = scaleX * Math.Sin(rx);
            M21 = -scaleY * Math.Sin(ry);
            M22 = scaleY * Math.Cos(ry);
            OffsetX = translationX;
            OffsetY = translationY;
        }

        public void Transform(double x, double y, out double toX, out double toY)
        {
            toX = x * M11 + y * M21 + OffsetX;
            toY = x * M12 + y * M22 + OffsetY;
        }

        /// <summary>
        /// Maps the point in place.
        /// </summary>
        public void MultiplyPoint(ref double x, ref double y)
        {
            Transform(x, y, out double toX, out double toY);
            x = toX;
            y = toY;
        }

        public VPPoint Transform(double x, double y)
        {
            Transform(x, y, out double toX, out double toY);
            return new VPPoint(toX, toY);
        }

        /// <summary>
        /// A vector is a direction and a length: only the linear part applies, no translation.
        /// </summary>
        public VPVector Transform(VPVector vector)
        {
            return new VPVector(vector.X * M11 + vector.Y * M21, vector.X * M12 + vector.Y * M22);
        }

        public VPPoint Transform(VPPoint point)
        {
            return point.Transform(this);
        }

        public VPRectAffine Transform(VPRectAffine rect)
        {
            return rect.Transform(this);
        }

        public VPGeometry TransformGeometry(VPGeometry geometry)
        {
            return geometry.TransformAffine(this);
        }

        /// <summary>
        /// Inverts in place; a singular matrix throws.
        /// </summary>
        public void Invert()
        {
            double det = M11 * M22 - M12 * M21;
            if (det == 0 || double.IsNaN(det))
            {
                throw new InvalidOperationException("Transform is not invertible.");
            }
            double m11 = M22 / det, m12 = -M12 / det, m21 = -M21 / det, m22 = M11 / det;
            double ox = -(OffsetX * m11 + OffsetY * m21);
            double oy = -(OffsetX * m12 + OffsetY * m22);
            M11 = m11; M12 = m12; M21 = m21; M22 = m22; OffsetX = ox; OffsetY = oy;
        }

        /// <summary>
        /// This transform followed by the given one.
        /// </summary>
        public void Append(VPTransform transform)
        {
            Set(this * transform);
        }

        /// <summary>
        /// Appends a rotation about the origin, in degrees.
        /// </summary>
        public void Rotate(double angle)
        {
            double r = angle * Math.PI / 180;
            double c = Math.Cos(r), s = Math.Sin(r);
            Append(new VPTransform(c, s, -s, c, 0, 0));
        }

        /// <summary>
        /// Appends a translation.
        /// </summary>
        public void Translate(double offsetX, double offsetY)
        {
            OffsetX += offsetX;
            OffsetY += offsetY;
        }

        public static VPTransform operator *(VPTransform first, VPTransform second)
        {
            return new VPTransform(
                first.M11 * second.M11 + first.M12 * second.M21,
                first.M11 * second.M12 + first.M12 * second.M22,
                first.M21 * second.M11 + first.M22 * second.M21,
                first.M21 * second.M12 + first.M22 * second.M22,
                first.OffsetX * second.M11 + first.OffsetY * second.M21 + second.OffsetX,
                first.OffsetX * second.M12 + first.OffsetY * second.M22 + second.OffsetY);
        }

        /// <summary>
        /// M11, M12, M21, M22, OffsetX, OffsetY; Parse reads the same order.
        /// </summary>
        public double[] ToArray()
        {
            return new[] { M11, M12, M21, M22, OffsetX, OffsetY };
        }

        public void Parse(double[] values)
        {
            if (values == null || values.Length < 6)
            {
                throw new ArgumentException("Six values are expected.", nameof(values));
            }
            M11 = values[0]; M12 = values[1]; M21 = values[2]; M22 = values[3]; OffsetX = values[4]; OffsetY = values[5];
        }

        private void Set(VPTransform t)
        {
            M11 = t.M11; M12 = t.M12; M21 = t.M21; M22 = t.M22; OffsetX = t.OffsetX; OffsetY = t.OffsetY;
        }

        public override string ToString()
        {
            return string.Join(",", ToArray());
        }
    }
}
