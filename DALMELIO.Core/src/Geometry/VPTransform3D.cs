using System;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace DALMELIO.Core.Geometry
{
    /// <summary>
    /// 3D transform as a 4x4 matrix in the row-vector convention: a point (x, y, z, 1) times the
    /// matrix, with the translation (OffsetX, OffsetY, OffsetZ) in the last row. A * B applies A
    /// first, then B; Append(B) does the same in place.
    /// </summary>
    public class VPTransform3D
    {
        public const string SegVPTransform3D = "VPTransform3D";

        // Row-major: rows (M11..M14), (M21..M24), (M31..M34), (OffsetX, OffsetY, OffsetZ, M44).
        private readonly double[] _m = new double[16];

        public VPTransform3D()
        {
            _m[0] = _m[5] = _m[10] = _m[15] = 1;
        }

        public VPTransform3D(double m11, double m12, double m13, double m14,
            double m21, double m22, double m23, double m24,
            double m31, double m32, double m33, double m34,
            double offsetX, double offsetY, double offsetZ, double m44)
        {
            Parse(new[] { m11, m12, m13, m14, m21, m22, m23, m24, m31, m32, m33, m34, offsetX, offsetY, offsetZ, m44 });
        }

        /// <summary>
        /// A new identity on each read, so callers may change the result in place.
        /// </summary>
        public static VPTransform3D Identity => new VPTransform3D();

        public double M11 => _m[0];
        public double M12 => _m[1];
        public double M13 => _m[2];
        public double M14 => _m[3];
        public double M21 => _m[4];
        public double M22 => _m[5];
        public double M23 => _m[6];
        public double M24 => _m[7];
        public double M31 => _m[8];
        public double M32 => _m[9];
        public double M33 => _m[10];
        public double M34 => _m[11];
        public double OffsetX => _m[12];
        public double OffsetY => _m[13];
        public double OffsetZ => _m[14];
        public double M44 => _m[15];

        /// <summary>
        /// Lengths of the mapped x, y and z axes.
        /// </summary>
        public double ScaleX => Math.Sqrt(M11 * M11 + M12 * M12 + M13 * M13);
        public double ScaleY => Math.Sqrt(M21 * M21 + M22 * M22 + M23 * M23);
        public double ScaleZ => Math.Sqrt(M31 * M31 + M32 * M32 + M33 * M33);

        public VPTransform3D Clone()
        {
            var clone = new VPTransform3D();
            clone.Parse(_m);
            return clone;
        }

        public VPPoint3D Transform(VPPoint3D point)
        {
            double x = point.X, y = point.Y, z = point.Z;
            double w = x * M14 + y * M24 + z * M34 + M44;
            return new VPPoint3D(
                (x * M11 + y * M21 + z * M31 + OffsetX) / w,
                (x * M12 + y * M22 + z * M32 + OffsetY) / w,
                (x * M13 + y * M23 + z * M33 + OffsetZ) / w);
        }

        /// <summary>
        /// A vector is a direction and a length: only the linear part applies, no translation.
        /// </summary>
        public VPVector3D Transform(VPVector3D vector)
        {
            double x = vector.X, y = vector.Y, z = vector.Z;
            return new VPVector3D(
                x * M11 + y * M21 + z * M31,
                x * M12 + y * M22 + z * M32,
                x * M13 + y * M23 + z * M33);
        }

        /// <summary>
        /// Appends a translation.
        /// </summary>
        public void Translate(VPVector3D offset)
        {
            var t = new VPTransform3D();
            t._m[12] = offset.X;
            t._m[13] = offset.Y;
            t._m[14] = offset.Z;
            Append(t);
        }

        /// <summary>
        /// This transform followed by the given one.
        /// </summary>
        public void Append(VPTransform3D transform)
        {
            Parse((this * transform)._m);
        }

        /// <summary>
        /// Inverts in place (Gauss-Jordan with partial pivoting); a singular matrix throws.
        /// </summary>
        public void Invert()
        {
            double[] a = (double[])_m.Clone();
            double[] inv = Identity._m;
            for (int col = 0; col < 4; col++)
            {
                int pivot = col;
                for (int r = col + 1; r < 4; r++)
                {
                    if (Math.Abs(a[r * 4 + col]) > Math.Abs(a[pivot * 4 + col]))
                    {
                        pivot = r;
                    }
                }
                if (a[pivot * 4 + col] == 0 || double.IsNaN(a[pivot * 4 + col]))
                {
                    throw new InvalidOperationException("Transform is not invertible.");
                }
                if (pivot != col)
                {
                    for (int c = 0; c < 4; c++)
                    {
                        Swap(a, pivot * 4 + c, col * 4 + c);
                        Swap(inv, pivot * 4 + c, col * 4 + c);
                    }
                }
                double d = a[col * 4 + col];
                for (int c = 0; c < 4; c++)
                {
                    a[col * 4 + c] /= d;
                    inv[col * 4 + c] /= d;
                }
                for (int r = 0; r < 4; r++)
                {
                    if (r == col)
                    {
                        continue;
                    }
                    double f = a[r * 4 + col];
                    for (int c = 0; c < 4; c++)
                    {
                        a[r * 4 + c] -= f * a[col * 4 + c];
                        inv[r * 4 + c] -= f * inv[col * 4 + c];
                    }
                }
            }
            Parse(inv);
        }

        public static VPTransform3D operator *(VPTransform3D first, VPTransform3D second)
        {
            var result = new VPTransform3D();
            for (int r = 0; r < 4; r++)
            {
                for (int c = 0; c < 4; c++)
                {
                    double sum = 0;
                    for (int k = 0; k < 4; k++)
                    {
                        sum += first._m[r * 4 + k] * second._m[k * 4 + c];
                    }
                    result._m[r * 4 + c] = sum;
                }
            }
            return result;
        }

        /// <summary>
        /// The 16 values in constructor order; Parse reads the same order.
        /// </summary>
        public double[] ToArray()
        {
            return (double[])_m.Clone();
        }

        public void Parse(double[] values)
        {
            if (values == null || values.Length < 16)
            {
                throw new ArgumentException("Sixteen values are expected.", nameof(values));
            }
            Array.Copy(values, _m, 16);
        }

        public XElement Serialize()
        {
            return new XElement(SegVPTransform3D, string.Join(",", _m.Select(v => v.ToString(CultureInfo.InvariantCulture))));
        }

        public void Deserialize(XElement xml)
        {
            Parse(xml.Value.Split(',').Select(s => double.Parse(s, CultureInfo.InvariantCulture)).ToArray());
        }

        private static void Swap(double[] values, int i, int j)
        {
            double t = values[i];
            values[i] = values[j];
            values[j] = t;
        }

        public override string ToString()
        {
            return string.Join(",", _m);
        }
    }
}
