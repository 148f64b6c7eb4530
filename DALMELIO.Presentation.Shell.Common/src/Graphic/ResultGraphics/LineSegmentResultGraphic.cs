/*
 * Draws a line segment between its start and end points, plus an arrowhead at the end when the
 * geometry's ShowArrow is set. OnRender converts the fixed 8-pixel arrow length into geometry
 * units through TransformToPixel and Zoom. It then calls the static DrawLineSegment with a visible
 * pen and a wider transparent one. Nothing renders until TransformToPixel is set.
 */
using System.Windows;
using System.Windows.Media;
using DALMELIO.Core.Geometry;

namespace DALMELIO.Presentation.Shell.Common.Graphic.ResultGraphics
{
    class LineSegmentResultGraphic : ResultGraphicBase<VPLineSegment>
    {
        public static readonly DependencyProperty StartXProperty = DependencyProperty.
            Register("StartX", typeof(double), typeof(LineSegmentResultGraphic),
            new PropertyMetadata(0.0, PropertyChanged));

        public static readonly DependencyProperty StartYProperty = DependencyProperty.
            Register("StartY", typeof(double), typeof(LineSegmentResultGraphic),
            new PropertyMetadata(0.0, PropertyChanged));

        public static readonly DependencyProperty EndXProperty = DependencyProperty.
            Register("EndX", typeof(double), typeof(LineSegmentResultGraphic),
            new PropertyMetadata(0.0, PropertyChanged));

        public static readonly DependencyProperty EndYProperty = DependencyProperty.
            Register("EndY", typeof(double), typeof(LineSegmentResultGraphic),
            new PropertyMetadata(0.0, PropertyChanged));

        public double StartX
        {
            get { return (double)GetValue(StartXProperty); }
            set { SetValue(StartXProperty, value); }
        }

        public double StartY
        {
            get { return (double)GetValue(StartYProperty); }
            set { SetValue(StartYProperty, value); }
        }

        public double EndX
        {
            get { return (double)GetValue(EndXProperty); }
            set { SetValue(EndXProperty, value); }
        }

        public double EndY
        {
            get { return (double)GetValue(EndYProperty); }
            set { SetValue(EndYProperty, value); }
        }

        /// <summary>
        /// The arrow length is in pixels and OnRender scales it. The angle is in degrees and sets
        /// how far each arrowhead stroke turns from the reversed segment direction.
        /// </summary>
        private readonly double _arrowLength = 8.0;
        private readonly double _arrowAngle = 30.0;

        protected override void OnRender(DrawingContext drawingContext)
        {
            if (TransformToPixel == null)
                return;

            base.OnRender(drawingContext);

            var geometry = Geometry;
            var thickness = GetThickness();

            var pen = new Pen(GetBrush(), thickness);
            pen.Freeze();

            // This pen is transparent and wider than the visible one. It adds no visible ink, but
            // as a non-null WPF brush it widens the area hit testing sees.
            var backPen = new Pen(Brushes.Transparent, thickness * _backgroundThicknessRatio);
            backPen.Freeze();

            // This is geometry units per pixel. A transform that doubles lengths with Zoom 1 gives
            // 0.5, so the arrow is 4 units, or 8 pixels on screen.
            var realThickness = Thickness / TransformToPixel.Transform(new VPVector(Thickness, 0)).GetLength();
            var arrowLength = _arrowLength * realThickness / Zoom;

            DrawLineSegment(drawingContext, geometry, pen, backPen, _arrowAngle, arrowLength);
        }

        public static void DrawLineSegment(DrawingContext drawingContext, VPLineSegment geometry, Pen pen, Pen penBackground,
            double arrowAngle, double arrowLength)
        {
            var startPt = new Point(geometry.StartX, geometry.StartY);
            var endPt = new Point(geometry.EndX, geometry.EndY);

            drawingContext.DrawLine(pen, startPt, endPt);
            // Both pens stroke the same path. Because the transparent stroke is drawn second, the
            // visible line does not change.
            drawingContext.DrawLine(penBackground, startPt, endPt);

            if (geometry.ShowArrow)
            {
                // The arrow direction comes from start to end, so the head sits at the end point
                // and opens back toward the start.
                var vector = new VPVector(endPt.X - startPt.X, endPt.Y - startPt.Y);
                var angle = vector.Rotation;

                // Each stroke is the segment direction reversed and turned by plus or minus
                // arrowAngle. With angle 0 and arrowAngle 30 the strokes run at −150 and −210
                // degrees. Normalizing and scaling makes each one arrowLength long.
                var vectorArrowA = new VPVector(angle - 180.0 + arrowAngle);
                vectorArrowA.Normalize();
                vectorArrowA *= arrowLength;

                var vectorArrowB = new VPVector(angle - 180.0 - arrowAngle);
                vectorArrowB.Normalize();
                vectorArrowB *= arrowLength;

                drawingContext.DrawLine(pen, new Point(endPt.X, endPt.Y), new Point(endPt.X + vectorArrowA.X, endPt.Y + vectorArrowA.Y));
                drawingContext.DrawLine(pen, new Point(endPt.X, endPt.Y), new Point(endPt.X + vectorArrowB.X, endPt.Y + vectorArrowB.Y));
            }
        }
    }
}
