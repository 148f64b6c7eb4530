/*
 * Draws a point result as a marker with an optional direction arrow on a WPF DrawingContext.
 * OnRender turns fixed pixel sizes for the marker and the arrow into drawing units, using the
 * scale of TransformToPixel and Zoom, and builds a frozen pen from the current brush and
 * thickness. It then hands everything to the static DrawPoint. DrawPoint adds the arrow only when
 * ShowDirection is set, then calls PointResultGraphic.DrawPoint for the marker itself, so both
 * graphics draw the same markers.
 */
using System;
using System.Windows;
using System.Windows.Media;
using DALMELIO.Core.Geometry;

namespace DALMELIO.Presentation.Shell.Common.Graphic.ResultGraphics
{
    internal class PointRResultGraphic : ResultGraphicBase<VPPointR>
    {
        /// <summary>
        /// Sizes in pixels before scaling: the marker half-size, the inner circle radius, and the
        /// arrow barb length, plus the barb angle in degrees off the shaft.
        /// </summary>
        private readonly double _radius = 6.0;
        private readonly double _innerCircleRadius = 3.0;
        private readonly double _arrowLength = 8.0;
        private readonly double _arrowAngle = 30.0;

        /// <summary>
        /// Registered with default 0.0 and the shared PropertyChanged callback, like the other
        /// properties of this graphic.
        /// </summary>
        public static readonly DependencyProperty XProperty =
            DependencyProperty.Register("X", typeof(double), typeof(PointRResultGraphic),
                new PropertyMetadata(0.0, new PropertyChangedCallback(PropertyChanged)));

        public double X
        {
            get { return (double)GetValue(XProperty); }
            set { SetValue(XProperty, value); }
        }

        public static readonly DependencyProperty YProperty =
            DependencyProperty.Register("Y", typeof(double), typeof(PointRResultGraphic),
                new PropertyMetadata(0.0, new PropertyChangedCallback(PropertyChanged)));

        public double Y
        {
            get { return (double)GetValue(YProperty); }
            set { SetValue(YProperty, value); }
        }

        /// <summary>
        /// Like X and Y, Rotation has a change callback, so changing it alone goes
        /// through PropertyChanged.
        /// </summary>
        public static readonly DependencyProperty RotationProperty =
            DependencyProperty.Register("Rotation", typeof(double), typeof(PointRResultGraphic),
                new PropertyMetadata(0.0, new PropertyChangedCallback(PropertyChanged)));

        public double Rotation
        {
            get { return (double)GetValue(RotationProperty); }
            set { SetValue(RotationProperty, value); }
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            // The scale ratio below needs TransformToPixel, so without one nothing is drawn.
            if (TransformToPixel == null)
            {
                return;
            }

            base.OnRender(drawingContext);

            VPPointR geometry = Geometry;

            double thickness = GetThickness();

            // For a transform that scales lengths by s, the vector (Thickness, 0) comes out
            // Thickness times s long, so the ratio is 1/s. Example: Thickness 2 mapped to length 4
            // gives 0.5, and at Zoom 1 the marker radius becomes 6 × 0.5 = 3.
            double thicknessRatio = Thickness / this.TransformToPixel.Transform(new VPVector(Thickness, 0)).GetLength();
            double radius = _radius * thicknessRatio / Zoom;
            double circleRadius = _innerCircleRadius * thicknessRatio / Zoom;

            Brush brush = GetBrush();
            Pen pen = new Pen(brush, thickness);
            // Freezing makes the pen read-only, so WPF can reuse it across all the draw calls
            // below.
            pen.Freeze();

            double arrowLength = _arrowLength * thicknessRatio / Zoom;

            DrawPoint(drawingContext, geometry, pen, brush, radius, circleRadius, thickness, _arrowAngle, arrowLength);
        }

        public static void DrawPoint(DrawingContext drawingContext, VPPointR geometry, Pen pen, Brush brush, double radius, double circleRadius, double thickness, double arrowAngle, double arrowLength)
        {
            if (geometry.ShowDirection)
            {
                VPTransform transform = VPTransform.Identity;
                transform.Rotate(geometry.Rotation);
                // The shaft is three marker radii long and is turned by the geometry's Rotation.
                // With Rotation 0 and radius 3 it runs from (X, Y) to (X + 9, Y).
                VPVector direction = transform.Transform(new VPVector(3.0 * radius, 0));
                drawingContext.DrawLine(pen,
                    new Point(geometry.X, geometry.Y),
                    new Point(geometry.X + direction.X, geometry.Y + direction.Y));

                // Each barb points back from the tip. Its angle is the shaft angle reversed by 180
                // and turned by plus or minus arrowAngle, and the vector is then normalized and
                // scaled to arrowLength. With a shaft angle of 0 and arrowAngle 30, the barbs lie
                // at 150 and 210 degrees.
                VPVector arrowVec1 = new VPVector(direction.Rotation - 180.0 + arrowAngle);
                arrowVec1.Normalize();
                arrowVec1 *= arrowLength;
                VPVector arrowVec2 = new VPVector(direction.Rotation - 180.0 - arrowAngle);
                arrowVec2.Normalize();
                arrowVec2 *= arrowLength;
                drawingContext.DrawLine(pen,
                    new Point(geometry.X + direction.X, geometry.Y + direction.Y),
                    new Point(geometry.X + direction.X + arrowVec1.X, geometry.Y + direction.Y + arrowVec1.Y));
                drawingContext.DrawLine(pen,
                    new Point(geometry.X + direction.X, geometry.Y + direction.Y),
                    new Point(geometry.X + direction.X + arrowVec2.X, geometry.Y + direction.Y + arrowVec2.Y));
            }

            // The marker is drawn last, on top of the start of the shaft.
            PointResultGraphic.DrawPoint(drawingContext, geometry, pen, brush, radius, circleRadius, thickness);
        }
    }
}
