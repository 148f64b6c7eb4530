using System;

namespace LanlaZa.Algorithm
{
    public class Point3
    {
        /// <summary>
        /// The array starts as zeros, so the parameterless constructor gives (0,0,0).
        /// </summary>
        double[] v = new double[3];

        public Point3()
        {
        }

        public Point3(double x, double y, double z)
        {
            v[0] = x;
            v[1] = y;
            v[2] = z;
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

        public double Z
        {
            get { return v[2]; }
            set { v[2] = value; }
        }

        /// <summary>
        /// Valid indexes are 0 to 2 only; others throw IndexOutOfRangeException.
        /// </summary>
        public double this[int index]
        {
            get { return v[index]; }
            set { v[index] = value; }
        }

        public double Norm()
        {
            return Math.Sqrt(v[0] * v[0] + v[1] * v[1] + v[2] * v[2]);
        }

        /// <summary>
        /// Dot product, e.g. (1,2,3)*(4,5,6) = 4 + 10 + 18 = 32.
        /// </summary>
        public static double operator *(Point3 v, Point3 p)
        {
            return v[0] * p[0] + v[1] * p[1] + v[2] * p[2];
        }

        public static Point3 operator +(Point3 v, Point3 p)
        {
            Point3 temp = new Point3(v[0] + p[0], v[1] + p[1], v[2] + p[2]);
            return temp;
        }

        public static Point3 operator -(Point3 v, Point3 p)
        {
            Point3 temp = new Point3(v[0] - p[0], v[1] - p[1], v[2] - p[2]);
            return temp;
        }

        public static Point3 operator *(Point3 v, double s)
        {
            Point3 r = new Point3(v[0] * s, v[1] * s, v[2] * s);
            return r;
        }

        /// <summary>
        /// A zero divisor gives infinity or NaN components rather than an exception.
        /// </summary>
        public static Point3 operator /(Point3 v, double s)
        {
            Point3 r = new Point3(v[0] / s, v[1] / s, v[2] / s);
            return r;
        }

        public static Point3 operator -(Point3 v)
        {
            Point3 u = new Point3(-v[0], -v[1], -v[2]);
            return u;
        }

        //Cross product
        public static Point3 operator ^(Point3 v, Point3 p2)
        {
            // Right-handed cross product, e.g. (1,0,0)^(0,1,0) = (0,0,1). ^ has lower precedence
            // than + and -, so a + b ^ c means (a+b)^c.
            Point3 cross = new Point3(v[1] * p2[2] - v[2] * p2[1],
                v[2] * p2[0] - v[0] * p2[2],
                v[0] * p2[1] - v[1] * p2[0]);
            return cross;
        }
    }

    public class Point3p2
    {
        public Point3 Point3 { get; set; }
        public Point2 Point2 { get; set; }
        public bool Valid { get; set; }


        /// <summary>
        /// Point3 and Point2 stay null here; CopyToPointData then writes only Valid.
        /// </summary>
        public Point3p2()
        {
        }

        public Point3p2(Point3 p3, Point2 p2, bool valid)
        {
            this.Point3 = p3;
            this.Point2 = p2;
            this.Valid = valid;
        }

        //輸入則為PPC 或 Substraction
        public Point3p2(LanlaZa.Framework.PointData point)
        {
            // The coordinates are copied into new objects, so later changes to point do not show
            // up here.
            this.Point3 = new Point3(point.X, point.Y, point.Z);
            this.Point2 = new Point2(point.XPixel, point.YPixel);
            this.Valid = point.Valid;
        }

        //輸出則為PPC 或 Substraction
        public void CopyToPointData(LanlaZa.Framework.PointData point)
        {
            // A null part is skipped and leaves the target's coordinates as they were. Valid is
            // always written.
            if (this.Point3 != null)
            {
                point.X = this.Point3.X;
                point.Y = this.Point3.Y;
                point.Z = this.Point3.Z;
            }
            if (this.Point2 != null)
            {
                point.XPixel = this.Point2.X;
                point.YPixel = this.Point2.Y;
            }
            point.Valid = this.Valid;
        }
    }

   
}
