namespace LanlaZa.Algorithm
{
    /// <summary>
    /// Row-major 3x3 matrix of doubles; mat[row][column]. Used for the rotations and the 2D rigid
    /// transforms (homogeneous) of Operator, CorrectPlane and FeatureBasedAlignment.
    /// </summary>
    public class Mat3
    {
        double[][] m = { new double[3], new double[3], new double[3] };

        public Mat3(double m00, double m01, double m02, double m10, double m11, double m12, double m20, double m21, double m22)
        {
            m[0][0] = m00; m[0][1] = m01; m[0][2] = m02;
            m[1][0] = m10; m[1][1] = m11; m[1][2] = m12;
            m[2][0] = m20; m[2][1] = m21; m[2][2] = m22;
        }

        public double[] this[int row]
        {
            get { return m[row]; }
        }

        public static Mat3 operator +(Mat3 a, Mat3 b)
        {
            Mat3 r = new Mat3(0, 0, 0, 0, 0, 0, 0, 0, 0);
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 3; j++)
                    r.m[i][j] = a.m[i][j] + b.m[i][j];
            return r;
        }

        public static Mat3 operator *(Mat3 a, double s)
        {
            Mat3 r = new Mat3(0, 0, 0, 0, 0, 0, 0, 0, 0);
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 3; j++)
                    r.m[i][j] = a.m[i][j] * s;
            return r;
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
    }
}
