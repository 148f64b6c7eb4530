/*
 * Draws a point result as one of several marker shapes chosen by the geometry's PointMode.
 * OnRender multiplies the fixed pixel sizes by the inverse of the TransformToPixel scale and
 * divides them by Zoom. It then freezes a pen and calls the static DrawPoint. PointRResultGraphic
 * calls this same DrawPoint for its marker, so changing it changes both graphics.
 */
using System.Windows;
using System.Windows.Media;
using DALMELIO.Core.Geometry;

namespace DALMELIO.Presentation.Shell.Common.Graphic.ResultGraphics
{
    internal class PointResultGraphic : ResultGraphicBase<VPPoint>
    {
        /// <summary>
        /// Marker half-size and inner circle radius in pixels before scaling.
        /// </summary>
        private readonly double _radius = 6.0;
        private readonly double _innerCircleRadius = 3.0;

        /// <summary>
        /// Registered with default 0.0 and the shared PropertyChanged callback, as Y is too.
        /// </summary>
        public static readonly DependencyProperty XProperty =
            DependencyProperty.Register("X", typeof(double), typeof(PointResultGraphic),
                new PropertyMetadata(0.0, new PropertyChangedCallback(PropertyChanged)));

        public double X
        {
            get { return (double)GetValue(XProperty); }
            set { SetValue(XProperty, value); }
        }

        public static readonly DependencyProperty YProperty =
            DependencyProperty.Register("Y", typeof(double), typeof(PointResultGraphic),
                new PropertyMetadata(0.0, new PropertyChangedCallback(PropertyChanged)));

        public double Y
        {
            get { return (double)GetValue(YProperty); }
            set { SetValue(YProperty, value); }
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            // The ratio below needs TransformToPixel; when it is missing nothing is drawn.
            if (TransformToPixel == null)
            {
                return;
            }

            base.OnRender(drawingContext);

            VPPoint geometry = Geometry;

            double thickness = GetThickness();

            // The ratio is 1/s for a transform scaling lengths by s. With s = 2 at Zoom 1, radius
            // 6 becomes 3 and the inner circle 3 becomes 1.5.
            double thicknessRatio = Thickness / this.TransformToPixel.Transform(new VPVector(Thickness, 0)).GetLength();
            double radius = _radius * thicknessRatio / Zoom;
            double circleRadius = _innerCircleRadius * thicknessRatio / Zoom;

            Brush brush = GetBrush();
            Pen pen = new Pen(brush, thickness);
            pen.Freeze();

            DrawPoint(drawingContext, geometry, pen, brush, radius, circleRadius, thickness);
        }

        public static void DrawPoint(DrawingContext drawingContext, VPPoint geometry, Pen pen, Brush brush, double radius, double circleRadius, double thickness)
        {
            // Cross mode draws two lines of half-length radius plus an invisible square. Unlike
            // the fallback branch at the end, it has no inner circle.
            if (geometry.Mode == PointMode.Cross)
            {
                drawingContext.DrawLine(pen, new Point(geometry.X - radius, geometry.Y), new Point(geometry.X + radius, geometry.Y));
                drawingContext.DrawLine(pen, new Point(geometry.X, geometry.Y - radius), new Point(geometry.X, geometry.Y + radius));

                // The transparent fill and stroke draw nothing visible. They still make the whole
                // square around the cross hit-testable, where the lines alone would count only
                // along their strokes.
                Pen penRect = new Pen(Brushes.Transparent, thickness);
                penRect.Freeze();
                drawingContext.DrawRectangle(Brushes.Transparent, penRect, new Rect(geometry.X - radius, geometry.Y - radius, 2.0 * radius, 2.0 * radius));
            }
            else if (geometry.Mode == PointMode.PlusCircle)
            {
                // A Transparent fill gives an unfilled circle whose inside still counts for
                // hit-testing. The Filled variants below use the point's brush instead.
                drawingContext.DrawEllipse(Brushes.Transparent, pen, new Point(geometry.X, geometry.Y), radius, radius);
            }
            else if (geometry.Mode == PointMode.PlusFilledCircle)
            {
                drawingContext.DrawEllipse(brush, pen, new Point(geometry.X, geometry.Y), radius, radius);
            }
            else if (geometry.Mode == PointMode.PlusSquare)
            {
                // The square spans 2 × radius on each side, centred on the point.
                drawingContext.DrawRectangle(Brushes.Transparent, pen, new Rect(geometry.X - radius, geometry.Y - radius, 2.0 * radius, 2.0 * radius));
            }
            else if (geometry.Mode == PointMode.PlusFilledSquare)
            {
                drawingContext.DrawRectangle(brush, pen, new Rect(geometry.X - radius, geometry.Y - radius, 2.0 * radius, 2.0 * radius));
            }
            else
            {
                // Every mode not matched above falls here: a cross, the invisible hit-test square,
                // and an inner circle of circleRadius.
                drawingContext.DrawLine(pen, new Point(geometry.X - radius, geometry.Y), new Point(geometry.X + radius, geometry.Y));
                drawingContext.DrawLine(pen, new Point(geometry.X, geometry.Y - radius), new Point(geometry.X, geometry.Y + radius));

                Pen penRect = new Pen(Brushes.Transparent, thickness);
                penRect.Freeze();
                drawingContext.DrawRectangle(Brushes.Transparent, penRect, new Rect(geometry.X - radius, geometry.Y - radius, 2.0 * radius, 2.0 * radius));
                drawingContext.DrawEllipse(Brushes.Transparent, pen, new Point(geometry.X, geometry.Y), circleRadius, circleRadius);
            }
        }
    }
}
