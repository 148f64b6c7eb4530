/*
 * Draws a two-axis coordinate marker: a stroke along each axis from the geometry's origin, a
 * two-stroke arrowhead at each axis tip, and an "X" or "Y" label just past each tip. OnRender
 * turns fixed pixel sizes into geometry units through TransformToPixel and Zoom, then passes them
 * to the static DrawCoordinate. DrawCoordinate reads only the VPCoordinate and its arguments. It
 * places the labels with ExtendLine and draws them through LabelResultGraphic.DrawLabel.
 */
using System.Windows;
using System.Windows.Media;
using DALMELIO.Core.Geometry;

namespace DALMELIO.Presentation.Shell.Common.Graphic.ResultGraphics
{
    class CoordinateResultGraphic : ResultGraphicBase<VPCoordinate>
    {
        /// <summary>
        /// Each property registers a 0.0 default and the PropertyChanged callback. OnRender reads
        /// position and angles from Geometry, not from these properties.
        /// </summary>
        public static readonly DependencyProperty XProperty = DependencyProperty.
            Register("X", typeof(double), typeof(CoordinateResultGraphic),
            new PropertyMetadata(0.0, PropertyChanged));

        public static readonly DependencyProperty YProperty = DependencyProperty.
            Register("Y", typeof(double), typeof(CoordinateResultGraphic),
            new PropertyMetadata(0.0, PropertyChanged));

        public static readonly DependencyProperty RotationProperty = DependencyProperty.
            Register("Rotation", typeof(double), typeof(CoordinateResultGraphic),
            new PropertyMetadata(0.0, PropertyChanged));



        public static readonly DependencyProperty SkewProperty = DependencyProperty.
            Register("Skew", typeof(double), typeof(CoordinateResultGraphic),
            new PropertyMetadata(0.0, PropertyChanged));

        public static readonly DependencyProperty ScaleXProperty = DependencyProperty.
            Register("ScaleX", typeof(double), typeof(CoordinateResultGraphic),
            new PropertyMetadata(0.0, PropertyChanged));

        public static readonly DependencyProperty ScaleYProperty = DependencyProperty.
            Register("ScaleY", typeof(double), typeof(CoordinateResultGraphic),
            new PropertyMetadata(0.0, PropertyChanged));

        public double X
        {
            get { return (double)GetValue(XProperty); }
            set { SetValue(XProperty, value); }
        }

        public double Y
        {
            get { return (double)GetValue(YProperty); }
            set { SetValue(YProperty, value); }
        }

        public double Rotation
        {
            get { return (double)GetValue(RotationProperty); }
            set { SetValue(RotationProperty, value); }
        }

        public double Skew
        {
            get { return (double)GetValue(SkewProperty); }
            set { SetValue(SkewProperty, value); }
        }

        public double ScaleX
        {
            get { return (double)GetValue(ScaleXProperty); }
            set { SetValue(ScaleXProperty, value); }
        }

        public double ScaleY
        {
            get { return (double)GetValue(ScaleYProperty); }
            set { SetValue(ScaleYProperty, value); }
        }

        /// <summary>
        /// These sizes are in screen pixels and OnRender scales them. The arrow angle is in
        /// degrees, the same unit DrawCoordinate mixes with its 180 and 90 offsets.
        /// </summary>
        private readonly double _arrowLength = 8.0;
        private readonly double _arrowAngle = 30.0;
        private readonly double _axisLength = 50.0;

        protected override void OnRender(DrawingContext drawingContext)
        {
            // Without a pixel transform the scale ratio cannot be computed, so nothing is drawn,
            // not even the base rendering.
            if (TransformToPixel == null)
                return;

            base.OnRender(drawingContext);

            var geometry = Geometry;
            var thickness = GetThickness();
            // This is the ratio of geometry units to pixels: Thickness divided by the length of a
            // Thickness-long vector mapped to pixels. For example, if the transform doubles
            // lengths and Zoom is 1, realThickness is 0.5. The arrows are then 4 units, the axes
            // 25, the label distance 29 and the font 6, which show as 8, 50, 58 and 12 pixels.
            var realThickness = Thickness / TransformToPixel.Transform(new VPVector(Thickness, 0)).GetLength();
            var arrowLength = _arrowLength * realThickness / Zoom;
            var axisLength = _axisLength * realThickness / Zoom;
            var brush = GetBrush();

            var pen = new Pen(brush, thickness);
            pen.Freeze();

            var fontSize = 12 * realThickness / Zoom;
            // The label distance is the axis length plus 8 scaled pixels, so each label sits a
            // fixed screen distance beyond its axis tip.
            DrawCoordinate(this, drawingContext, geometry, pen, brush, arrowLength, _arrowAngle, axisLength, axisLength + 8 * realThickness / Zoom, fontSize);

        }

        /// <summary>
        /// Each arrowhead stroke is its axis direction reversed and turned by plus or minus
        /// arrowAngle, so the two strokes open back from the tip. For the Y axis, which starts from
        /// (0, axisLength), the reversed direction is RotationY − 90.
        /// </summary>
        public static void DrawCoordinate(Visual control, DrawingContext drawingContext, VPCoordinate geometry, Pen pen, Brush brush,
            double arrowLength, double arrowAngle, double axisLength, double labelPoseToOriginPoint, double fontSize)
        {
            // With RotationX 0 and arrowAngle 30, the X-axis strokes run at −150 and −210 degrees,
            // 30 degrees either side of straight back.
            var vectorArrow0a =
                new VPVector(geometry.RotationX - 180.0 + arrowAngle);
            vectorArrow0a.Normalize();
            vectorArrow0a *= arrowLength;

            var vectorArrow0b =
                new VPVector(geometry.RotationX - 180.0 - arrowAngle);
            vectorArrow0b.Normalize();
            vectorArrow0b *= arrowLength;


            var vectorArrow1a =
                new VPVector(geometry.RotationY - 90.0 + arrowAngle);
            vectorArrow1a.Normalize();
            vectorArrow1a *= arrowLength;

            var vectorArrow1b =
                new VPVector(geometry.RotationY - 90.0 - arrowAngle);
            vectorArrow1b.Normalize();
            vectorArrow1b *= arrowLength;


            // Transform is reset to identity before each rotation, so RotationY is not stacked on
            // RotationX.
            var transform = VPTransform.Identity;
            transform.Rotate(geometry.RotationX);
            var axis0 = new VPVector(axisLength, 0).Transform(transform);
            axis0.Normalize();
            axis0 *= axisLength;

            transform = VPTransform.Identity;
            transform.Rotate(geometry.RotationY);
            var axis1 = new VPVector(0, axisLength).Transform(transform);
            axis1.Normalize();
            axis1 *= axisLength;


            drawingContext.DrawLine(pen, new Point(geometry.X, geometry.Y), new Point(geometry.X + axis0.X, geometry.Y + axis0.Y));
            drawingContext.DrawLine(pen, new Point(geometry.X, geometry.Y), new Point(geometry.X + axis1.X, geometry.Y + axis1.Y));

            drawingContext.DrawLine(pen, new Point(geometry.X + axis0.X, geometry.Y + axis0.Y),
                new Point(geometry.X + axis0.X + vectorArrow0a.X, geometry.Y + axis0.Y + vectorArrow0a.Y));
            drawingContext.DrawLine(pen, new Point(geometry.X + axis0.X, geometry.Y + axis0.Y),
                new Point(geometry.X + axis0.X + vectorArrow0b.X, geometry.Y + axis0.Y + vectorArrow0b.Y));

            drawingContext.DrawLine(pen, new Point(geometry.X + axis1.X, geometry.Y + axis1.Y),
                new Point(geometry.X + axis1.X + vectorArrow1a.X, geometry.Y + axis1.Y + vectorArrow1a.Y));
            drawingContext.DrawLine(pen, new Point(geometry.X + axis1.X, geometry.Y + axis1.Y),
                new Point(geometry.X + axis1.X + vectorArrow1b.X, geometry.Y + axis1.Y + vectorArrow1b.Y));

            // Each label point lies labelPoseToOriginPoint from the origin along its axis. Middle
            // alignment centres the text on that point.
            ExtendLine(geometry.X, geometry.Y, geometry.X + axis0.X, geometry.Y + axis0.Y, labelPoseToOriginPoint, out var resX, out var resY);
            LabelResultGraphic.DrawLabel(control, drawingContext, "X", resX, resY, 0,LabelAlignment.Middle, fontSize, brush, Brushes.Transparent);

            ExtendLine(geometry.X, geometry.Y, geometry.X + axis1.X, geometry.Y + axis1.Y, labelPoseToOriginPoint, out resX, out resY);
            LabelResultGraphic.DrawLabel(control, drawingContext, "Y", resX, resY, 0, LabelAlignment.Middle, fontSize, brush, Brushes.Transparent);
        }

        /// <summary>
        /// Returns the point at distance length from (ox, oy) toward (x1, y1), scaling the offset
        /// by t = length / leng. Example: origin (0,0), tip (30,40), length 10 gives leng 50, t 0.2
        /// and result (6,8). If the two points coincide, leng is 0 and the result is not a finite
        /// point.
        /// </summary>
        private static void ExtendLine(double ox, double oy, double x1, double  y1,  double length, out double x, out double y) {
            var d = x1 - ox;
            var e = y1 - oy;
            var leng = System.Math.Sqrt(d * d + e * e);
            var t = length / leng;

            x = d * t + ox;
            y = e * t + oy;
        }
    }
}
