using System;
using System.Windows;

namespace DALMELIO.Presentation.Shell.Common.Graphic.CustomGeometries
{
    /// <summary>
    /// Where one caliper box of a caliper shape lies: its centre and four corners, in the shape's
    /// own coordinates. Left and right run along the box's width, top and bottom along its height;
    /// the box is turned by Angle degrees about its centre.
    /// </summary>
    public class CaliperInfo
    {
        public CaliperInfo(Point centerPoint, double angle, double width, double height)
        {
            CenterPoint = centerPoint;
            Angle = angle;
            TopLeft = Corner(-width / 2, -height / 2);
            TopRight = Corner(width / 2, -height / 2);
            BottomLeft = Corner(-width / 2, height / 2);
            BottomRight = Corner(width / 2, height / 2);
        }

        public Point CenterPoint { get; }

        public double Angle { get; }

        public Point TopLeft { get; }

        public Point TopRight { get; }

        public Point BottomLeft { get; }

        public Point BottomRight { get; }

        private Point Corner(double x, double y)
        {
            double radian = Angle * Math.PI / 180;
            double cos = Math.Cos(radian);
            double sin = Math.Sin(radian);
            return new Point(CenterPoint.X + x * cos - y * sin, CenterPoint.Y + x * sin + y * cos);
        }
    }
}
