/*
 * Draws a caliper result on a straight segment: the line from start to end, plus Count rectangles
 * centered on equal parts of it. OnRender builds a visible pen and a wider transparent pen from
 * the base class settings and passes them to the public static DrawCaliperLineSegment. All drawing
 * values come from Geometry rather than from the dependency properties, which each register the
 * shared PropertyChanged callback.
 */
using System.Windows;
using System.Windows.Media;

using DALMELIO.Core.Geometry;

namespace DALMELIO.Presentation.Shell.Common.Graphic.ResultGraphics
{
    internal class CaliperLineSegmentResultGraphic : ResultGraphicBase<VPCaliperLineSegment>
    {
        #region dependency property

        public static readonly DependencyProperty CountProperty =
            DependencyProperty.Register(nameof(Count), typeof(int), typeof(CaliperLineSegmentResultGraphic), new PropertyMetadata(0, PropertyChanged));

        public int Count
        {
            get => (int)GetValue(CountProperty);
            set => SetValue(CountProperty, value);
        }

        public static readonly DependencyProperty StartXProperty =
            DependencyProperty.Register(nameof(StartX), typeof(double), typeof(CaliperLineSegmentResultGraphic), new PropertyMetadata(0.0, PropertyChanged));

        public double StartX
        {
            get => (double)GetValue(StartXProperty);
            set => SetValue(StartXProperty, value);
        }

        public static readonly DependencyProperty StartYProperty =
            DependencyProperty.Register(nameof(StartY), typeof(double), typeof(CaliperLineSegmentResultGraphic), new PropertyMetadata(0.0, PropertyChanged));

        public double StartY
        {
            get => (double)GetValue(StartYProperty);
            set => SetValue(StartYProperty, value);
        }

        public static readonly DependencyProperty EndXProperty =
            DependencyProperty.Register(nameof(EndX), typeof(double), typeof(CaliperLineSegmentResultGraphic), new PropertyMetadata(0.0, PropertyChanged));

        public double EndX
        {
            get => (double)GetValue(EndXProperty);
            set => SetValue(EndXProperty, value);
        }

        public static readonly DependencyProperty EndYProperty =
            DependencyProperty.Register(nameof(EndY), typeof(double), typeof(CaliperLineSegmentResultGraphic), new PropertyMetadata(0.0, PropertyChanged));

        public double EndY
        {
            get => (double)GetValue(EndYProperty);
            set => SetValue(EndYProperty, value);
        }

        public static readonly DependencyProperty RectWidthProperty =
            DependencyProperty.Register(nameof(RectWidth), typeof(double), typeof(CaliperLineSegmentResultGraphic), new PropertyMetadata(0.0, PropertyChanged));

        public double RectWidth
        {
            get => (double)GetValue(RectWidthProperty);
            set => SetValue(RectWidthProperty, value);
        }

        public static readonly DependencyProperty RectHeightProperty =
            DependencyProperty.Register(nameof(RectHeight), typeof(double), typeof(CaliperLineSegmentResultGraphic), new PropertyMetadata(0.0, PropertyChanged));

        public double RectHeight
        {
            get => (double)GetValue(RectHeightProperty);
            set => SetValue(RectHeightProperty, value);
        }

        #endregion dependency property

        /// <summary>
        /// Prepares the pens and the view-scaled lengths, then delegates the drawing to
        /// DrawCaliperLineSegment.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            // The length scale below needs the pixel transform, so without one nothing is drawn,
            // including the base rendering.
            if (TransformToPixel is null)
            {
                return;
            }

            base.OnRender(drawingContext);

            var geometry = Geometry;

            var thickness = GetThickness();

            var pen = new Pen(GetBrush(), thickness);
            pen.Freeze();

            // A Transparent brush is invisible but still hit-testable in WPF, so this wider stroke
            // widens the clickable band around the line.
            var penBackground = new Pen(System.Windows.Media.Brushes.Transparent, thickness * _backgroundThicknessRatio);
            penBackground.Freeze();

            // This is the local length per pixel unit; for example, Thickness 2 mapping to 4
            // pixels gives 0.5, and with Zoom 2 the arrow length becomes 0.5 * 8 / 2 = 2.
            var localLength = Thickness / TransformToPixel.Transform(new VPVector(Thickness, 0)).GetLength();
            var arrowLength = localLength * 8 / Zoom;
            var arrowAngle = 30.0;

            DrawCaliperLineSegment(drawingContext, geometry, pen, penBackground, arrowLength, arrowAngle);
        }

        #region helper methods

        /// <summary>
        /// Draws the line twice, visible then transparent, and then one rectangle per caliper along
        /// it. Each rectangle is rotated by delta.Rotation about its own center.
        /// </summary>
        public static void DrawCaliperLineSegment(DrawingContext drawingContext,
                                                  VPCaliperLineSegment geometry,
                                                  Pen pen,
                                                  Pen penBackground,
                                                  double arrowLength,
                                                  double arrowAngle)
        {
            //draw central line
            Point start = new Point(geometry.StartX, geometry.StartY);
            Point end = new Point(geometry.EndX, geometry.EndY);

            // The visible line goes down first; the transparent wider line then covers the same
            // points for hit testing.
            drawingContext.DrawLine(pen, start, end);
            drawingContext.DrawLine(penBackground, start, end);

            //draw caliper rectangle
            var delta = new VPVector(geometry.EndX - geometry.StartX, geometry.EndY - geometry.StartY) / geometry.Count / 2;
            // delta is half of one of Count equal parts of the segment. All rectangles share one
            // rotation because they lie on the same straight line.
            var angle = delta.Rotation;
            // A Count of zero or less runs the loop no times, so only the line is drawn.
            for (int i = 0; i < geometry.Count; i++)
            {
                // Odd multiples of delta place each rectangle at the middle of its part. For
                // example, a start of (0, 0), an end of (60, 0) and Count 3 give delta (10, 0) and
                // centers at x = 10, 30 and 50.
                var x = (float)geometry.StartX + delta.X * (2 * i + 1);
                var y = (float)geometry.StartY + delta.Y * (2 * i + 1);

                // The rotation is about the rectangle's own center, so its position on the line
                // stays fixed. Pop undoes the push before the next rectangle.
                drawingContext.PushTransform(new RotateTransform(angle, x, y));
                drawingContext.DrawRectangle(null,
                    pen,
                    new Rect(x - geometry.RectWidth / 2, y - geometry.RectHeight / 2, geometry.RectWidth, geometry.RectHeight));
                drawingContext.Pop();
            }
        }

        #endregion helper methods
    }
}
