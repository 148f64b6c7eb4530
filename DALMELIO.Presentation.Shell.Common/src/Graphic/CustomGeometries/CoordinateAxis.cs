using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using DALMELIO.Presentation.Shell.Common.Graphic.Helpers;

namespace DALMELIO.Presentation.Shell.Common.Graphic.CustomGeometries
{
    /// <summary>
    /// A coordinate system drawn from OriginPoint: an X axis of XAxisLength at XAxisRotationAngle
    /// and a Y axis of YAxisLength at YAxisRotationAngle (degrees, clockwise on screen), each with
    /// an arrow head and its letter past the tip, in FontSize.
    /// </summary>
    public class CoordinateAxis : Shape
    {
        public static readonly DependencyProperty FontSizeProperty = Register(nameof(FontSize), 12.0);
        public static readonly DependencyProperty XAxisLengthProperty = Register(nameof(XAxisLength), 95.0);
        public static readonly DependencyProperty YAxisLengthProperty = Register(nameof(YAxisLength), 95.0);
        public static readonly DependencyProperty XAxisRotationAngleProperty = Register(nameof(XAxisRotationAngle), 0.0);
        public static readonly DependencyProperty YAxisRotationAngleProperty = Register(nameof(YAxisRotationAngle), 90.0);

        private static DependencyProperty Register(string name, double defaultValue)
        {
            return DependencyProperty.Register(name, typeof(double), typeof(CoordinateAxis),
                new FrameworkPropertyMetadata(defaultValue, FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsRender));
        }

        public double FontSize
        {
            get { return (double)GetValue(FontSizeProperty); }
            set { SetValue(FontSizeProperty, value); }
        }

        public double XAxisLength
        {
            get { return (double)GetValue(XAxisLengthProperty); }
            set { SetValue(XAxisLengthProperty, value); }
        }

        public double YAxisLength
        {
            get { return (double)GetValue(YAxisLengthProperty); }
            set { SetValue(YAxisLengthProperty, value); }
        }

        public double XAxisRotationAngle
        {
            get { return (double)GetValue(XAxisRotationAngleProperty); }
            set { SetValue(XAxisRotationAngleProperty, value); }
        }

        public double YAxisRotationAngle
        {
            get { return (double)GetValue(YAxisRotationAngleProperty); }
            set { SetValue(YAxisRotationAngleProperty, value); }
        }

        /// <summary>Where both axes start, in the shape's own coordinates.</summary>
        public Point OriginPoint => new Point(0, 0);

        protected override Geometry DefiningGeometry
        {
            get
            {
                var geometry = new GeometryGroup();
                AddAxis(geometry, "X", XAxisLength, XAxisRotationAngle);
                AddAxis(geometry, "Y", YAxisLength, YAxisRotationAngle);
                return geometry;
            }
        }

        private void AddAxis(GeometryGroup geometry, string name, double length, double angle)
        {
            var tip = GeometryHelper.GetPointOnCircle(OriginPoint, length, angle);
            geometry.Children.Add(CaliperShapes.CreateArrow(OriginPoint, tip, FontSize / 2));
            var label = GeometryHelper.GetPointOnCircle(OriginPoint, length + FontSize, angle);
            var pixelsPerDip = VisualTreeHelper.GetDpi(this).PixelsPerDip;
            geometry.Children.Add(DrawingHelper.CreateGeometryFromText(name, new Point(label.X - FontSize / 2, label.Y - FontSize / 2), pixelsPerDip, FontSize));
        }
    }
}
