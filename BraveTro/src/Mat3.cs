namespace BraveTro
{
    /// <summary>
    /// 3-vector of doubles for the calibration geometry (camera/projector pixel mapping).
    /// </summary>
    internal class Point3
    {
        double[] v = new double[3];

        public Point3(double x, double y, double z)
        {
            v[0] = x; v[1] = y; v[2] = z;
        }

        public double X { get { return v[0]; } set { v[0] = value; } }
        public double Y { get { return v[1]; } set { v[1] = value; } }
        public double Z { get { return v[2]; } set { v[2] = value; } }

        public double this[int index] { get { return v[index]; } }

        public static Point3 operator +(Point3 a, Point3 b)
        {
            return new Point3(a[0] + b[0], a[1] + b[1], a[2] + b[2]);
        }
    }

    /// <summary>
    /// Row-major 3x3 matrix of doubles; m[row][column].
    /// </summary>
    internal class Mat3
    {
        public double[][] m = { new double[3], new double[3], new double[3] };

        public Mat3(double m00, double m01, double m02, double m10, double m11, double m12, double m20, double m21, double m22)
        {
            m[0][0] = m00; m[0][1] = m01; m[0][2] = m02;
            m[1][0] = m10; m[1][1] = m11; m[1][2] = m12;
            m[2][0] = m20; m[2][1] = m21; m[2][2] = m22;
        }

        public static Mat3 operator *(Mat3 a, Mat3 b)
        {
            Mat3 r = new Mat3(0, 0, 0, 0, 0, 0, 0, 0, 0);
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 3; j++)
                    r.m[i][j] = a.m[i][0] * b.m[0][j] + a.m[i][1] * b.m[1][j] + a.m[i][2] * b.m[2][j];
            return r;
        }

        public static Point3 operator *(Mat3 a, Point3 p)
        {
            return new Point3(a.m[0][0] * p[0] + a.m[0][1] * p[1] + a.m[0][2] * p[2],
                              a.m[1][0] * p[0] + a.m[1][1] * p[1] + a.m[1][2] * p[2],
                              a.m[2][0] * p[0] + a.m[2][1] * p[1] + a.m[2][2] * p[2]);
        }

        /// <summary>Inverse by the adjugate over the determinant.</summary>
        public Mat3 Inverse()
        {
            double det = m[0][0] * (m[1][1] * m[2][2] - m[1][2] * m[2][1])
                       - m[0][1] * (m[1][0] * m[2][2] - m[1][2] * m[2][0])
                       + m[0][2] * (m[1][0] * m[2][1] - m[1][1] * m[2][0]);
            return new Mat3(
                (m[1][1] * m[2][2] - m[1][2] * m[2][1]) / det, (m[0][2] * m[2][1] - m[0][1] * m[2][2]) / det, (m[0][1] * m[1][2] - m[0][2] * m[1][1]) / det,
                (m[1][2] * m[2][0] - m[1][0] * m[2][2]) / det, (m[0][0] * m[2][2] - m[0][2] * m[2][0]) / det, (m[0][2] * m[1][0] - m[0][0] * m[1][2]) / det,
                (m[1][0] * m[2][1] - m[1][1] * m[2][0]) / det, (m[0][1] * m[2][0] - m[0][0] * m[2][1]) / det, (m[0][0] * m[1][1] - m[0][1] * m[1][0]) / det);
        }
    }
}
