/*
 * A mutable two-dimensional point of doubles, with value equality, text parsing and formatting in
 * an invariant "x,y" form, arithmetic with DVector, and distance and angle helpers. The ==
 * operator compares coordinates with double ==, but the Equals overloads go through double.Equals,
 * so the two can disagree on NaN. GetHashCode combines the same two coordinates that Equals
 * compares. Parse and ToString use the same comma-separated, invariant-culture layout.
 */
using System;

namespace DALMELIO.Core.DataTypes
{ 
    [Serializable]
    public struct DPoint
    {
        //------------------------------------------------------
        //
        //  Operators
        //
        //------------------------------------------------------
        
        #region Operators
   
        public static readonly DPoint Zero = new DPoint();  
     
        public static bool operator == (DPoint point1, DPoint point2)                  
        {
            // Double == treats NaN as unequal to everything, itself included, and treats 0.0 and
            // -0.0 as equal.
            return point1.X == point2.X && point1.Y == point2.Y;
        }
        
        public static bool operator != (DPoint point1, DPoint point2)                  
        {
            return !(point1 == point2);
        }
        
        /// <summary>
        /// double.Equals treats NaN as equal to NaN, so a point with a NaN coordinate equals itself
        /// here but not under ==.
        /// </summary>
        public static bool Equals (DPoint point1, DPoint point2)
        {
            if (point1.X.Equals(point2.X))
            {
                return point1.Y.Equals(point2.Y);
            }

            return false;
        }
        
        override public bool Equals(object o)
        {
            // Null and boxed values of any other type, even ones holding the same numbers, give
            // false rather than being converted.
            if ((null == o) || !(o is DPoint))
            {
                return false;
            }

            DPoint value = (DPoint)o;
            return Equals(this,value);
        }
        
        public bool Equals(DPoint value)
        {
            return Equals(this,value);
        }
        
        override public int GetHashCode()
        {
            // XOR makes swapped coordinates collide: (1,2) and (2,1) get the same hash, and every
            // point with X equal to Y hashes to 0.
            return (X.GetHashCode() ^ Y.GetHashCode());
        }

        public static DPoint Parse(string source)
        { 
            string[] parts = source.Split(new char[] { ',' });

            if (parts.Length != 2)
            {
                throw new System.InvalidOperationException(
                    string.Format("Parse {0} to DPoint failed", source));
            }

            return new DPoint(Convert.ToDouble(parts[0], System.Globalization.CultureInfo.InvariantCulture),
                Convert.ToDouble(parts[1], System.Globalization.CultureInfo.InvariantCulture));
        }

        public static bool TryParse(string source, out DPoint point)
        {
            // The out parameter must be assigned on every path, so a failed parse leaves it as
            // (0,0).
            point = new DPoint();
            try
            {
                point = Parse(source);
                return true;
            }
            catch (System.Exception)
            {
                // Every exception from Parse is turned into false, whether from a null source, a
                // wrong part count or a bad number.
                return false;
            }
        }

        #endregion Operators


        //------------------------------------------------------
        //
        //  Structure exposed properties
        //
        //------------------------------------------------------

        #region Structure exposed properties
        public double X           
        {
            get
            {
                return _x;
            }
            set
            {
                _x = value;
            }
        }
    
        public double Y           
        {
            get
            {
                return _y;
            }
            set
            {
                _y = value;
            }
        }


        public override string ToString()
        {
            // Formats with the invariant culture, as Parse reads it, so the only comma is the one
            // between the coordinates.
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0},{1}", _x, _y);
        }
        #endregion Structure exposed properties


        //------------------------------------------------------
        //
        //  Structure exposed constructor 
        //
        //------------------------------------------------------

        #region Structure exposed constructor
    
        public DPoint(double x, double y)                  
        {
            _x = x;
            _y = y;
        }
        #endregion structure exposed constructor

        //------------------------------------------------------
        //
        //  Structure Exposed Methods
        //
        //------------------------------------------------------

        /// <summary>
        /// offset the points
        /// </summary>
        /// <param name="offsetX"></param>
        /// <param name="offsetY"></param>
        public void Offset(double offsetX, double offsetY)
        {
            // Changes this value in place. Because DPoint is a struct, calling it on a copy, such
            // as one returned by a property getter, changes only that copy.
            _x += offsetX;
            _y += offsetY;
        }

        public static DPoint operator +(DPoint point, DVector vector)
        {
            // Reads DVector's fields directly. Add below does the same computation.
            return new DPoint(point._x + vector._x, point._y + vector._y);
        }

        public static DPoint Add(DPoint point, DVector vector)
        {
            return new DPoint(point._x + vector._x, point._y + vector._y);
        }

        public static DPoint operator -(DPoint point, DVector vector)
        {
            return new DPoint(point._x - vector._x, point._y - vector._y);
        }
        public static DPoint Subtract(DPoint point, DVector vector)
        {
            return new DPoint(point._x - vector._x, point._y - vector._y);
        }

        public static DVector operator -(DPoint point1, DPoint point2)
        {
            // The difference points from point2 to point1: (5,7) minus (2,3) gives the vector
            // (3,4).
            return new DVector(point1._x - point2._x, point1._y - point2._y);
        }
        public static DVector Subtract(DPoint point1, DPoint point2)
        {
            return new DVector(point1._x - point2._x, point1._y - point2._y );
        }

        public static double GetDistance(DPoint p1, DPoint p2)
        {
            double absx = Math.Abs(p1.X - p2.X);
            double absy = Math.Abs(p1.Y - p2.Y);

            // Euclidean distance: (0,0) to (3,4) gives sqrt(9+16) = 5.
            return Math.Sqrt(absx * absx + absy * absy);
        }
        /// <summary>
        /// Get the angle from p1 to p2 in degrees, the angle is (-180,180]
        /// </summary>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        /// <returns></returns>
        public static double GetAngleOfLine(DPoint p1, DPoint p2)
        {
            // Atan2 takes dy before dx and returns radians, which are turned into degrees. From
            // (0,0), the point (0,1) gives 90, (-1,0) gives 180, (0,-1) gives -90, and the same
            // point gives 0.
            double angle = Math.Atan2(p2.Y - p1.Y, p2.X - p1.X) * 180 / Math.PI;
            angle = (angle) % 360;

            return angle;
        }

        //------------------------------------------------------
        //
        //  Structure Data maintenance
        //
        //------------------------------------------------------
        #region Structure Data maintenance
        internal double _x;
        /// <summary>
        /// The coordinates are internal fields behind X and Y, so code in this assembly can read
        /// them directly, as the operators here read DVector's fields.
        /// </summary>
        internal double _y;
        #endregion Structure Data maintenance
    }
}
