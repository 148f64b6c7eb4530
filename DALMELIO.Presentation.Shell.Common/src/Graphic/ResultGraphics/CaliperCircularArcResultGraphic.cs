/*
 * Draws a caliper result on a circular arc: the arc itself, plus Count rectangles spaced evenly
 * along it. The dependency properties each register the shared PropertyChanged callback, but
 * OnRender takes every drawing value from Geometry. OnRender builds a visible pen and a wider
 * transparent pen, then passes both to the public static DrawCaliperCircularArc, which other code
 * can also call with its own pens. GetPoint turns an angle into a point on the circle for both
 * ends of the arc.
 */
using System.Windows;
using System.Windows.Media;

using DALMELIO.Core.Geometry;

namespace DALMELIO.Presentation.Shell.Common.Graphic.ResultGraphics
{
    internal class CaliperCircularArcResultGraphic : ResultGraphicBase<VPCaliperCircularArc>
    {
        #region dependency property

        public static readonly DependencyProperty CountProperty =
            DependencyProperty.Register(
                nameof(Count),
                typeof(int),
                typeof(CaliperCircularArcResultGraphic),
                new PropertyMetadata(0, PropertyChanged));

        public int Count
        {
            get => (int)GetValue(CountProperty);
            set => SetValue(CountProperty, value);
        }

        public static readonly DependencyProperty CenterXProperty =
            DependencyProperty.Register(
                nameof(CenterX),
                typeof(double),
                typeof(CaliperCircularArcResultGraphic),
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
                typeof(CaliperCircularArcResultGraphic),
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
                typeof(CaliperCircularArcResultGraphic),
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
                typeof(CaliperCircularArcResultGraphic),
                new PropertyMetadata(0.0, PropertyChanged));

        public double StartAngle
        {
            get => (double)GetValue(StartAngleProperty);
            set => SetValue(StartAngleProperty, value);
        }

        public static readonly DependencyProperty AngleSpanProperty =
            DependencyProperty.Register(nameof(AngleSpan), 
                typeof(double), 
                typeof(CaliperCircularArcResultGraphic),
                new PropertyMetadata(0.0, PropertyChanged));

        public double AngleSpan
        {
            get => (double)GetValue(AngleSpanProperty);
            set => SetValue(AngleSpanProperty, value);
        }

        public static readonly DependencyProperty RectWidthProperty =
            DependencyProperty.Register(
                nameof(RectWidth),
                typeof(double),
                typeof(CaliperCircularArcResultGraphic),
                new PropertyMetadata(0.0, PropertyChanged));

        public double RectWidth
        {
            get => (double)GetValue(RectWidthProperty);
            set => SetValue(RectWidthProperty, value);
        }

        public static readonly DependencyProperty RectHeightProperty =
            DependencyProperty.Register(
                nameof(RectHeight),
                typeof(double),
                typeof(CaliperCircularArcResultGraphic),
                new PropertyMetadata(0.0, PropertyChanged));

        public double RectHeight
        {
            get => (double)GetValue(RectHeightProperty);
            set => SetValue(RectHeightProperty, value);
        }

        /// <summary>
        /// This property defaults to true, while all the numeric properties above default to zero.
        /// </summary>
        public static readonly DependencyProperty IsInsideOutProperty =
            DependencyProperty.Register(
                nameof(IsInsideOut),
                typeof(bool),
                typeof(CaliperCircularArcResultGraphic),
                new PropertyMetadata(true, PropertyChanged));

        public bool IsInsideOut
        {
            get => (bool)GetValue(IsInsideOutProperty);
            set => SetValue(IsInsideOutProperty, value);
        }

        #endregion dependency property

        /// <summary>
        /// Builds the pens and the length values in the current view's scale, then delegates all
        /// drawing to DrawCaliperCircularArc.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            // Without a pixel transform the length scale below cannot be computed, so nothing is
            // drawn, not even the base rendering.
            if (TransformToPixel is null)
            {
                return;
            }

            base.OnRender(drawingContext);

            var geometry = Geometry;

            var thickness = GetThickness();

            var pen = new Pen(GetBrush(), thickness);
            // A frozen pen cannot be changed, so WPF can render it without tracking changes.
            pen.Freeze();

            // A Transparent brush draws nothing visible, but in WPF it still takes part in hit
            // testing, so this wider stroke enlarges the area around the arc that responds to the
            // mouse.
            var penBackground = new Pen(System.Windows.Media.Brushes.Transparent, thickness * _backgroundThicknessRatio);
            penBackground.Freeze();

            // This is the local length that maps to one unit in pixels; for example, Thickness 2
            // transforming to a pixel length of 4 gives 0.5.
            var localLength = Thickness / TransformToPixel.Transform(new VPVector(Thickness, 0)).GetLength();
            // Continuing the example, 0.5 * 8 with Zoom 2 gives an arrow length of 2.
            var arrowLength = localLength * 8 / Zoom;
            var arrowAngle = 30.0;

            DrawCaliperCircularArc(drawingContext, geometry, pen, penBackground, arrowLength, arrowAngle);
        }

        #region helper methods

        /// <summary>
        /// Draws the arc as a single ArcSegment, then one rotated rectangle per caliper. Angles are
        /// in degrees, because the same angle values feed RotateTransform.
        /// </summary>
        public static void DrawCaliperCircularArc(DrawingContext drawingContext,
                                                  VPCaliperCircularArc geometry,
                                                  Pen pen,
                                                  Pen penBackground,
                                                  double arrowLength,
                                                  double arrowAngle)
        {
            //draw central curve
            var curve = new PathGeometry();
            var path = new PathFigure();
            // The figure starts on the circle at StartAngle and ends at StartAngle + AngleSpan, so
            // a negative span runs backwards from the start.
            path.StartPoint = GetPoint(geometry, geometry.StartAngle);
            var arc = new ArcSegment
            {
                Size = new Size(geometry.Radius, geometry.Radius),
                Point = GetPoint(geometry, geometry.StartAngle + geometry.AngleSpan),
            };
            // Two circular arcs of one radius join any two points, and this flag picks the longer
            // one. A span of 270 needs it; a span of 90 does not.
            arc.IsLargeArc = System.Math.Abs(geometry.AngleSpan) > 180;
            // A positive span sweeps clockwise; zero or negative spans sweep counterclockwise.
            arc.SweepDirection = geometry.AngleSpan > 0 ? SweepDirection.Clockwise : SweepDirection.Counterclockwise;
            path.Segments.Add(arc);
            curve.Figures.Add(path);

            // The visible stroke is drawn first and the transparent hit-test stroke second, over
            // the same curve.
            drawingContext.DrawGeometry(null, pen, curve);
            drawingContext.DrawGeometry(null, penBackground, curve);

            //draw caliper rectangle
            var centerDelta = geometry.AngleSpan / geometry.Count / 2;
            // The arc is split into Count equal parts, and centerDelta is half of one part. For
            // example, StartAngle 0, AngleSpan 90 and Count 3 give 15, with rectangle centers at
            // 15, 45 and 75. A Count of zero or less skips the loop, so no rectangles are drawn.
            for (int i = 0; i < geometry.Count; i++)
            {
                // The odd multiples 1, 3, 5, … of centerDelta land on the middle of part i.
                var angle = geometry.StartAngle + centerDelta * (2 * i + 1);
                var delta = new VPVector(angle);
                // Normalizing before scaling makes the offset exactly Radius long, whatever length
                // the angle constructor produces.
                delta.Normalize();
                delta *= geometry.Radius;

                // This is the rectangle's center on the arc: the circle center plus the radial
                // offset.
                var x = (float)geometry.CenterX + delta.X;
                var y = (float)geometry.CenterY + delta.Y;

                // The rectangle turns about its own center by angle - 90, so at angle 90 it stays
                // axis-aligned. Pop must follow each Push, or the rotations pile up on later
                // drawing.
                drawingContext.PushTransform(new RotateTransform(angle - 90, x, y));
                drawingContext.DrawRectangle(null,
                    pen,
                    new Rect(x - geometry.RectWidth / 2, y - geometry.RectHeight / 2, geometry.RectWidth, geometry.RectHeight));
                drawingContext.Pop();
            }
        }

        #endregion helper methods

        /// <summary>
        /// Rotates the vector (Radius, 0) by angle and adds the center; for example, center (5, 5),
        /// radius 10 and angle 0 give (15, 5). The arc geometry is passed in as a VPCircle.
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
