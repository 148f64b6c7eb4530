using System;

namespace LanlaZa.Algorithm
{
    public class Point2
    {
        double[] v = new double[2];

        public Point2()
        {
        }

        public Point2(double x, double y)
        {
            v[0] = x;
            v[1] = y;
        }

        public double X
        {
            get { return v[0]; }
            set { v[0] = value; }
        }

        public double Y
        {
            get { return v[1]; }
            set { v[1] = value; }
        }

        /// <summary>
        /// Only indexes 0 (X) and 1 (Y) exist; any other index throws IndexOutOfRangeException.
        /// </summary>
        public double this[int index]
        {
            get { return v[index]; }
            set { v[index] = value; }
        }

        public double Norm()
        {
            return Math.Sqrt(v[0] * v[0] + v[1] * v[1]);
        }

        /// <summary>
        /// Dot product, e.g. (1,2)*(3,4) = 3 + 8 = 11.
        /// </summary>
        public static double operator *(Point2 v, Point2 p)
        {
            return v[0] * p[0] + v[1] * p[1];
        }

        public static Point2 operator +(Point2 v, Point2 p)
        {
            Point2 temp = new Point2(v[0] + p[0], v[1] + p[1]);
            return temp;
        }

        public static Point2 operator -(Point2 v, Point2 p)
        {
            Point2 temp = new Point2(v[0] - p[0], v[1] - p[1]);
            return temp;
        }

        public static Point2 operator *(Point2 v, double s)
        {
            Point2 r = new Point2(v[0] * s, v[1] * s);
            return r;
        }

        /// <summary>
        /// Division by zero does not throw for doubles; it yields infinity or NaN components.
        /// </summary>
        public static Point2 operator /(Point2 v, double s)
        {
            Point2 r = new Point2(v[0] / s, v[1] / s);
            return r;
        }

        public static Point2 operator -(Point2 v)
        {
            Point2 u = new Point2(-v[0], -v[1]);
            return u;
        }

        //Cross product
        public static double operator ^(Point2 v, Point2 p)
        {
            // This is the z part of the 3D cross product, e.g. (1,0)^(0,1) = 1. In C#, ^ binds
            // looser than + - *, so parenthesize it.
            double cross = v[0] * p[1] - v[1] * p[0];
            return cross;
        }
    }
}
