using System;
using System.Windows;
using System.Windows.Media;

namespace DALMELIO.Presentation.Shell.Common.Graphic.CustomGeometries
{
    /// <summary>Geometry pieces the caliper shapes share: a turned box and an arrow.</summary>
    internal static class CaliperShapes
    {
        public static Geometry CreateBox(CaliperInfo info)
        {
            var figure = new PathFigure { StartPoint = info.TopLeft, IsClosed = true };
            figure.Segments.Add(new PolyLineSegment(new[] { info.TopRight, info.BottomRight, info.BottomLeft }, true));
            return new PathGeometry(new[] { figure });
        }

        /// <summary>A shaft from start to tip with two 30 degree barbs of the given length at the tip.</summary>
        public static Geometry CreateArrow(Point start, Point tip, double barbLength)
        {
            var geometry = new GeometryGroup();
            geometry.Children.Add(new LineGeometry(start, tip));
            var back = start - tip;
            if (back.Length > 0)
            {
                back.Normalize();
                back *= barbLength;
                foreach (var angle in new[] { 30.0, -30.0 })
                {
                    var matrix = Matrix.Identity;
                    matrix.Rotate(angle);
                    geometry.Children.Add(new LineGeometry(tip, tip + matrix.Transform(back)));
                }
            }
            return geometry;
        }
    }
}
