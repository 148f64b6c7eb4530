/*
 * Represents a mutable three-component vector with double coordinates that plugs into the
 * VPGeometry3D base through the DoSerialize, DoDeserialize and DoClone overrides, storing each
 * coordinate as an XML attribute. The operators and their named twins each build a new vector or
 * point, while Normalize and Negate change the instance itself. AngleBetween relies on Normalize
 * and DotProduct and returns degrees.
 */
using System;
using System.Xml.Linq;

using DALMELIO.Core.Serialization;

namespace DALMELIO.Core.Geometry
{
    public class VPVector3D : VPGeometry3D
    {
        /// <summary>
        /// These attribute names are shared by DoSerialize and DoDeserialize, so renaming one
        /// breaks reading of XML written under the old name.
        /// </summary>
        public const string SegX = "X";
        public const string SegY = "Y";
        public const string SegZ = "Z";

        public VPVector3D()
        {
            this.X = 0;
            this.Y = 0;
            this.Z = 0;
        }

        public VPVector3D(double x, double y, double z)
        {
            this.X = x;
            this.Y = y;
            this.Z = z;
        }

        public double X { get; set; }

        public double Y { get; set; }

        public double Z { get; set; }

        public override string ToString()
        {
            // Each coordinate is printed with three decimals in the current culture, so (1, 2.5,
            // -0.125) becomes (1.000,2.500,-0.125) where the culture uses a dot.
            return string.Format("({0:F3},{1:F3},{2:F3})", this.X, this.Y, this.Z);
        }

        protected override void DoSerialize(ref XElement xml)
        {
            xml.SetAttributeValue(SegX, X);
            xml.SetAttributeValue(SegY, Y);
            xml.SetAttributeValue(SegZ, Z);
        }

        protected override void DoDeserialize(XElement xml)
        {
            X = XmlHelper.GetAttributeValue<double>(xml, SegX, 0d);
            Y = XmlHelper.GetAttributeValue<double>(xml, SegY, 0d);
            Z = XmlHelper.GetAttributeValue<double>(xml, SegZ, 0d);
        }

        public double GetLength()
        {
            return Math.Sqrt(X * X + Y * Y + Z * Z);
        }

        public double GetLengthSquared()
        {
            // This is the same sum as GetLength without the square root, so comparing squared
            // lengths orders vectors the same way.
            return X * X + Y * Y + Z * Z;
        }

        public void Normalize()
        {
            // Dividing in place turns (3,0,4), whose length is 5, into (0.6,0,0.8). A zero-length
            // vector is returned unchanged rather than divided by zero, which would give NaN
            // components.
            double length = this.GetLength();
            if (length == 0)
                return;

            this.X /= length;
            this.Y /= length;
            this.Z /= length;
        }

        public void Negate()
        {
            // Flips the instance in place, unlike unary minus, which leaves its operand untouched
            // and returns a new vector.
            this.X = -X;
            this.Y = -Y;
            this.Z = -Z;
        }

        protected override VPGeometry3D DoClone()
        {
            return new VPVector3D(X, Y, Z);
        }

        public static double AngleBetween(VPVector3D vector1, VPVector3D vector2)
        {
            const double radToDegree = 180 / Math.PI;

            // Both arguments are normalized in place before the angle is taken, so callers see
            // their own vectors rescaled to unit length after the call.
            vector1.Normalize();
            vector2.Normalize();

            // For unit vectors |a-b| = 2 sin(θ/2), so θ = 2 asin(|a-b|/2); for (1,0,0) and
            // (0,1,0), |a-b| = √2 and asin(0.7071) = π/4, which gives 90°. A negative dot product
            // means the angle exceeds 90°, so it is measured against -a instead and subtracted
            // from π.
            if (!(DotProduct(vector1, vector2) < 0))
                return 2.0 * Math.Asin((vector1 - vector2).GetLength() / 2.0) * radToDegree;
            return (Math.PI - 2.0 * Math.Asin(((-vector1) - vector2).GetLength() / 2.0)) * radToDegree;
        }

        public static double DotProduct(VPVector3D vector1, VPVector3D vector2)
        {
            return DotProduct(ref vector1, ref vector2);
        }

        internal static double DotProduct(ref VPVector3D vector1, ref VPVector3D vector2)
        {
            return vector1.X * vector2.X + vector1.Y * vector2.Y + vector1.Z * vector2.Z;
        }

        //Operators
        public static VPVector3D operator -(VPVector3D vector)
        {
            return new VPVector3D(-vector.X, -vector.Y, -vector.Z);
        }

        public static VPVector3D operator +(VPVector3D vector1, VPVector3D vector2)
        {
            return new VPVector3D(vector1.X + vector2.X, vector1.Y + vector2.Y, vector1.Z + vector2.Z);
        }

        public static VPVector3D Add(VPVector3D vector1, VPVector3D vector2)
        {
            return new VPVector3D(vector1.X + vector2.X, vector1.Y + vector2.Y, vector1.Z + vector2.Z);
        }

        public static VPVector3D operator -(VPVector3D vector1, VPVector3D vector2)
        {
            return new VPVector3D(vector1.X - vector2.X, vector1.Y - vector2.Y, vector1.Z - vector2.Z);
        }

        public static VPVector3D Subtract(VPVector3D vector1, VPVector3D vector2)
        {
            return new VPVector3D(vector1.X - vector2.X, vector1.Y - vector2.Y, vector1.Z - vector2.Z);
        }

        public static VPPoint3D operator +(VPVector3D vector, VPPoint3D point)
        {
            return new VPPoint3D(vector.X + point.X, vector.Y + point.Y, vector.Z + point.Z);
        }

        public static VPPoint3D Add(VPVector3D vector, VPPoint3D point)
        {
            return new VPPoint3D(vector.X + point.X, vector.Y + point.Y, vector.Z + point.Z);
        }

        /// <summary>
        /// Subtracting a point from a vector yields a VPPoint3D whose components are vector minus
        /// point, so (5,5,5) minus (1,2,3) gives the point (4,3,2).
        /// </summary>
        public static VPPoint3D operator -(VPVector3D vector, VPPoint3D point)
        {
            return new VPPoint3D(vector.X - point.X, vector.Y - point.Y, vector.Z - point.Z);
        }

        public static VPPoint3D Subtract(VPVector3D vector, VPPoint3D point)
        {
            return new VPPoint3D(vector.X - point.X, vector.Y - point.Y, vector.Z - point.Z);
        }

        public static VPVector3D operator *(VPVector3D vector, double scalar)
        {
            return new VPVector3D(vector.X * scalar, vector.Y * scalar, vector.Z * scalar);
        }

        public static VPVector3D Multiply(VPVector3D vector, double scalar)
        {
            return new VPVector3D(vector.X * scalar, vector.Y * scalar, vector.Z * scalar);
        }

        public static VPVector3D operator *(double scalar, VPVector3D vector)
        {
            return new VPVector3D(vector.X * scalar, vector.Y * scalar, vector.Z * scalar);
        }

        public static VPVector3D Multiply(double scalar, VPVector3D vector)
        {
            return new VPVector3D(vector.X * scalar, vector.Y * scalar, vector.Z * scalar);
        }

        public static VPVector3D operator /(VPVector3D vector, double scalar)
        {
            // Divides by multiplying with the reciprocal. A zero scalar does not throw but makes
            // 1/scalar infinite, so nonzero components become ±Infinity and zero components become
            // NaN.
            return vector * (1 / scalar);
        }

        public static VPVector3D Divide(VPVector3D vector, double scalar)
        {
            return vector * (1 / scalar);
        }

        public static VPVector3D operator *(VPVector3D vector, VPTransform3D matrix)
        {
            return matrix.Transform(vector);
        }

        public static VPVector3D Multiply(VPVector3D vector, VPTransform3D matrix)
        {
            return matrix.Transform(vector);
        }
    }
}
