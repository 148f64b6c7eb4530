/*
 * Draws a circular-arc result from Geometry's center, radius, start angle and span. OnRender
 * builds a visible pen and a wider transparent pen and passes them to the public static
 * DrawCircularArc. DrawCircularArc builds one path figure from four arc segments, each covering a
 * quarter of the span. GetPoint turns an angle into a point on the circle for each quarter's end.
 */
using System.Windows;
using System.Windows.Media;

using DALMELIO.Core.Geometry;

namespace DALMELIO.Presentation.Shell.Common.Graphic.ResultGraphics
{
    internal class CircularArcResultGraphic : ResultGraphicBase<VPCircularArc>
    {
        #region dependency property

        public static readonly DependencyProperty CenterXProperty =
            DependencyProperty.Register(
                nameof(CenterX),
                typeof(double),
                typeof(CircularArcResultGraphic),
                new PropertyMetadata(0.0, PropertyChanged));

        public double CenterX
        {
            get => (double)GetValue(CenterXProperty);
            set => SetValue(CenterXProperty, value);
        }

        public static readonly DependencyProperty CenterYProperty =
            DependencyProperty.Register(
                nameof(CenterY),
                typeof(double),
                typeof(CircularArcResultGraphic),
                new PropertyMetadata(0.0, PropertyChanged));

        public double CenterY
        {
            get => (double)GetValue(CenterYProperty);
            set => SetValue(CenterYProperty, value);
        }

        public static readonly DependencyProperty RadiusProperty =
            DependencyProperty.Register(
                nameof(Radius),
                typeof(double),
                typeof(CircularArcResultGraphic),
                new PropertyMetadata(0.0, PropertyChanged));

        public double Radius
        {
            get => (double)GetValue(RadiusProperty);
            set => SetValue(RadiusProperty, value);
        }

        public static readonly DependencyProperty StartAngleProperty =
            DependencyProperty.Register(
                nameof(StartAngle),
                typeof(double),
                typeof(CircularArcResultGraphic),
                new PropertyMetadata(0.0, PropertyChanged));

        public double StartAngle
        {
            get => (double)GetValue(StartAngleProperty);
            set => SetValue(StartAngleProperty, value);
        }

        public static readonly DependencyProperty AngleSpanProperty =
            DependencyProperty.Register(
                nameof(AngleSpan),
                typeof(double),
                typeof(CircularArcResultGraphic),
                new PropertyMetadata(0.0, PropertyChanged));

        public double AngleSpan
        {
            get => (double)GetValue(AngleSpanProperty);
            set => SetValue(AngleSpanProperty, value);
        }

        #endregion dependency property

        /// <summary>
        /// Builds the two pens and delegates all drawing to DrawCircularArc.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            // Without a pixel transform nothing is drawn, not even the base rendering.
            if (TransformToPixel is null)
            {
                return;
            }

            base.OnRender(drawingContext);

            var geometry = Geometry;
            var thickness = GetThickness();

            var pen = new Pen(GetBrush(), thickness);
            pen.Freeze();
            // A Transparent brush is invisible but hit-testable in WPF, so this wider stroke
            // enlarges the clickable area along the arc.
            var penBackground = new Pen(System.Windows.Media.Brushes.Transparent, thickness * _backgroundThicknessRatio);
            penBackground.Freeze();

            DrawCircularArc(drawingContext, geometry, pen, penBackground);
        }

        #region helper methods

        /// <summary>
        /// Splits the arc into four equal ArcSegments in one PathFigure. For example, StartAngle 0
        /// and AngleSpan 360 give segment ends at 90, 180, 270 and 360. Both pens then stroke the
        /// same geometry.
        /// </summary>
        public static void DrawCircularArc(DrawingContext drawingContext, VPCircularArc geometry, Pen pen, Pen penBackground)
        {
            //draw central curve
            var curve = new PathGeometry();
            var path = new PathFigure();
            // The figure begins on the circle at StartAngle; each segment then continues from
            // where the last one ended.
            path.StartPoint = GetPoint(geometry, geometry.StartAngle);
            // The first segment ends a quarter of the span past the start.
            var arc = new ArcSegment
            {
                Size = new Size(geometry.Radius, geometry.Radius),
                Point = GetPoint(geometry, geometry.StartAngle + geometry.AngleSpan / 4),
            };
            // Each piece covers a quarter of the span, so for spans up to 360 degrees it is at
            // most 90, and the shorter of the two possible arcs is the right one. Splitting also
            // keeps a full circle's endpoints apart.
            arc.IsLargeArc = false;
            // A positive span sweeps clockwise; zero or negative spans sweep counterclockwise.
            // Every segment uses the same rule so they run in one direction.
            arc.SweepDirection = geometry.AngleSpan > 0 ? SweepDirection.Clockwise : SweepDirection.Counterclockwise;
            path.Segments.Add(arc);

            // The second segment ends at half the span.
            arc = new ArcSegment
            {
                Size = new Size(geometry.Radius, geometry.Radius),
                Point = GetPoint(geometry, geometry.StartAngle + geometry.AngleSpan * 2 / 4),
            };
            arc.IsLargeArc = false;
            arc.SweepDirection = geometry.AngleSpan > 0 ? SweepDirection.Clockwise : SweepDirection.Counterclockwise;
            path.Segments.Add(arc);
            curve.Figures.Add(path);

            // The third segment ends at three quarters of the span.
            arc = new ArcSegment
            {
                Size = new Size(geometry.Radius, geometry.Radius),
                Point = GetPoint(geometry, geometry.StartAngle + geometry.AngleSpan * 3 / 4),
            };
            arc.IsLargeArc = false;
            arc.SweepDirection = geometry.AngleSpan > 0 ? SweepDirection.Clockwise : SweepDirection.Counterclockwise;
            path.Segments.Add(arc);
            curve.Figures.Add(path);

            // The last segment ends at StartAngle + AngleSpan, the arc's end point.
            arc = new ArcSegment
            {
                Size = new Size(geometry.Radius, geometry.Radius),
                Point = GetPoint(geometry, geometry.StartAngle + geometry.AngleSpan),
            };
            arc.IsLargeArc = false;
            arc.SweepDirection = geometry.AngleSpan > 0 ? SweepDirection.Clockwise : SweepDirection.Counterclockwise;
            path.Segments.Add(arc);
            curve.Figures.Add(path);

            // The visible stroke goes first, then the transparent hit-test stroke over the same
            // curve.
            drawingContext.DrawGeometry(null, pen, curve);
            drawingContext.DrawGeometry(null, penBackground, curve);
        }

        #endregion helper methods

        /// <summary>
        /// Rotates the vector (Radius, 0) by angle and offsets it by the center; for example,
        /// center (5, 5), radius 10 and angle 0 give (15, 5).
        /// </summary>
        private static Point GetPoint(VPCircle circle, double angle)
        {
            var transform = VPTransform.Identity;
            transform.Rotate(angle);
            var delta = transform.Transform(new VPVector(circle.Radius, 0));

            return new Point(circle.CenterX + delta.X, circle.CenterY + delta.Y);
        }
    }
}
