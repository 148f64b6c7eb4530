using System;

namespace DALMELIO.Core.DataTypes
{
    /// <summary>
    /// A rectangle: top-left corner (X, Y) and size. Empty contains no point.
    /// </summary>
    [Serializable]
    public struct DRect
    {
        public static readonly DRect Empty = new DRect
        {
            X = double.PositiveInfinity,
            Y = double.PositiveInfinity,
            Width = double.NegativeInfinity,
            Height = double.NegativeInfinity
        };

        public DRect(double x, double y, double width, double height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        /// <summary>
        /// The smallest rectangle holding both points.
        /// </summary>
        public DRect(DPoint point1, DPoint point2)
        {
            X = Math.Min(point1.X, point2.X);
            Y = Math.Min(point1.Y, point2.Y);
            Width = Math.Abs(point2.X - point1.X);
            Height = Math.Abs(point2.Y - point1.Y);
        }

        public double X { get; set; }

        public double Y { get; set; }

        public double Width { get; set; }

        public double Height { get; set; }

        public double Left => X;

        public double Top => Y;

        /// <summary>
        /// Edges count as inside.
        /// </summary>
        public bool Contains(double x, double y)
        {
            return x >= X && x <= X + Width && y >= Y && y <= Y + Height;
        }

        public bool Contains(DPoint point)
        {
            return Contains(point.X, point.Y);
        }

        public override string ToString()
        {
            return string.Format("{0},{1},{2},{3}", X, Y, Width, Height);
        }
    }
}
