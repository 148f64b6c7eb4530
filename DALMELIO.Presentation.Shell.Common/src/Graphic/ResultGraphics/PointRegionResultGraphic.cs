/*
 * Draws a point result as a cross with a small circle and, unless its mode is Point, the outline
 * of its region around it. OnRender multiplies the fixed pixel sizes by the inverse of the
 * TransformToPixel scale and divides them by Zoom. It then freezes a pen built from the current
 * brush and thickness and passes both to the static DrawPoint. DrawPoint takes position, size and
 * mode from the geometry itself, not from the dependency properties.
 */
using System.Windows;
using System.Windows.Media;
using DALMELIO.Core.Geometry;

namespace DALMELIO.Presentation.Shell.Common.Graphic.ResultGraphics
{
    internal class PointRegionResultGraphic : ResultGraphicBase<VPPointRegion>
    {
        /// <summary>
        /// Cross half-length and inner circle radius in pixels, converted to drawing units in
        /// OnRender.
        /// </summary>
        private readonly double _radius = 6.0;
        private readonly double _innerCircleRadius = 3.0;

        /// <summary>
        /// Registered with default 0.0 and the shared PropertyChanged callback, as are the other
        /// properties of this graphic.
        /// </summary>
        public static readonly DependencyProperty XProperty =
            DependencyProperty.Register("X", typeof(double), typeof(PointRegionResultGraphic),
                new PropertyMetadata(0.0, new PropertyChangedCallback(PropertyChanged)));

        public double X
        {
            get { return (double)GetValue(XProperty); }
            set { SetValue(XProperty, value); }
        }

        public static readonly DependencyProperty YProperty =
            DependencyProperty.Register("Y", typeof(double), typeof(PointRegionResultGraphic),
                new PropertyMetadata(0.0, new PropertyChangedCallback(PropertyChanged)));

        public double Y
        {
            get { return (double)GetValue(YProperty); }
            set { SetValue(YProperty, value); }
        }

        public static readonly DependencyProperty RegionWidthProperty =
            DependencyProperty.Register("RegionWidth", typeof(double), typeof(PointRegionResultGraphic),
                new PropertyMetadata(0.0, new PropertyChangedCallback(PropertyChanged)));

        public double RegionWidth
        {
            get { return (double)GetValue(RegionWidthProperty); }
            set { SetValue(RegionWidthProperty, value); }
        }

        public static readonly DependencyProperty RegionHeightProperty =
            DependencyProperty.Register("RegionHeight", typeof(double), typeof(PointRegionResultGraphic),
                new PropertyMetadata(0.0, new PropertyChangedCallback(PropertyChanged)));

        public double RegionHeight
        {
            get { return (double)GetValue(RegionHeightProperty); }
            set { SetValue(RegionHeightProperty, value); }
        }

        /// <summary>
        /// The default, PointRegionMode.Point, is the one mode in which DrawPoint leaves out the
        /// region rectangle.
        /// </summary>
        public static readonly DependencyProperty ModeProperty =
            DependencyProperty.Register("Mode", typeof(PointRegionMode), typeof(PointRegionResultGraphic),
                new PropertyMetadata(PointRegionMode.Point, new PropertyChangedCallback(PropertyChanged)));

        public PointRegionMode Mode
        {
            get { return (PointRegionMode)GetValue(ModeProperty); }
            set { SetValue(ModeProperty, value); }
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            // The scale ratio below needs TransformToPixel, so without one nothing is drawn.
            if (TransformToPixel == null)
            {
                return;
            }

            base.OnRender(drawingContext);

            VPPointRegion geometry = Geometry;

            double thickness = GetThickness();

            // The ratio is 1/s for a transform that scales lengths by s. The pixel sizes are
            // multiplied by it and divided by Zoom: with s = 2 and Zoom 1, radius 6 becomes 3 and
            // the inner circle 1.5.
            double thicknessRatio = Thickness / this.TransformToPixel.Transform(new VPVector(Thickness, 0)).GetLength();
            double radius = _radius * thicknessRatio / Zoom;
            double circleRadius = _innerCircleRadius * thicknessRatio / Zoom;

            Brush brush = GetBrush();
            Pen pen = new Pen(brush, thickness);
            pen.Freeze();

            DrawPoint(drawingContext, geometry, pen, brush, radius, circleRadius, thickness);
        }

        public static void DrawPoint(DrawingContext drawingContext, VPPointRegion geometry, Pen pen, Brush brush, double radius, double circleRadius, double thickness)
        {
            // Two lines of half-length radius centred on the point form the cross.
            drawingContext.DrawLine(pen, new Point(geometry.X - radius, geometry.Y), new Point(geometry.X + radius, geometry.Y));
            drawingContext.DrawLine(pen, new Point(geometry.X, geometry.Y - radius), new Point(geometry.X, geometry.Y + radius));

            // The square is filled and stroked with Transparent. Nothing shows, but unlike a null
            // brush the fill makes the whole square around the cross count for WPF hit-testing.
            Pen penRect = new Pen(Brushes.Transparent, thickness);
            penRect.Freeze();
            drawingContext.DrawRectangle(Brushes.Transparent, penRect, new Rect(geometry.X - radius, geometry.Y - radius, 2.0 * radius, 2.0 * radius));
            // The inner circle uses circleRadius, which with the default sizes is half the cross
            // half-length.
            drawingContext.DrawEllipse(Brushes.Transparent, pen, new Point(geometry.X, geometry.Y), circleRadius, circleRadius);

            // Any mode other than Point adds the region outline centred on the point. For example,
            // Width 10 and Height 4 at (20, 20) give a rectangle from (15, 18) to (25, 22). The
            // null fill leaves its inside unpainted.
            if (geometry.Mode != PointRegionMode.Point)
            {
                drawingContext.DrawRectangle(null, pen,
                new Rect(geometry.X - geometry.Width / 2, geometry.Y - geometry.Height / 2, geometry.Width, geometry.Height));
            }
        }
    }
}
