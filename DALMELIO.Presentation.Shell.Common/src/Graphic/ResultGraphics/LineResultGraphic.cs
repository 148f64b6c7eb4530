/*
 * Draws a straight line through the geometry's point at its Rotation, as one segment reaching the
 * same distance on each side of that point. OnRender derives that half-length from
 * TransformToPixel and Zoom. It passes the half-length, a visible pen and a wider transparent pen
 * to the static DrawLine.
 */
using System.Windows;
using System.Windows.Media;
using DALMELIO.Core.Geometry;

namespace DALMELIO.Presentation.Shell.Common.Graphic.ResultGraphics
{
    class LineResultGraphic : ResultGraphicBase<VPLine>
    {
        public static readonly DependencyProperty XProperty = DependencyProperty.
            Register("X", typeof(double), typeof(LineResultGraphic),
            new PropertyMetadata(0.0, PropertyChanged));

        public static readonly DependencyProperty YProperty = DependencyProperty.
            Register("Y", typeof(double), typeof(LineResultGraphic),
            new PropertyMetadata(0.0, PropertyChanged));

        public static readonly DependencyProperty RotationProperty = DependencyProperty.
            Register("Rotation", typeof(double), typeof(LineResultGraphic),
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

        protected override void OnRender(DrawingContext drawingContext)
        {
            if (TransformToPixel == null)
                return;

            var geometry = Geometry;

            base.OnRender(drawingContext);

            var thickness = GetThickness();

            var pen = new Pen(GetBrush(), thickness);
            pen.Freeze();


            // This pen paints nothing visible. In WPF a Transparent brush, unlike a null one,
            // still takes part in hit testing, so the stroke's hit area widens by
            // _backgroundThicknessRatio.
            var backPen = new Pen(Brushes.Transparent, thickness * _backgroundThicknessRatio);
            backPen.Freeze();
            // The half-length is 99999 times the geometry-per-pixel ratio. A transform that
            // doubles lengths with Zoom 1 gives 49999.5 units.
            var length = 99999 * Thickness / TransformToPixel.Transform(new VPVector(Thickness, 0)).GetLength() / Zoom;
            DrawLine(drawingContext, geometry, pen, backPen, length);
        }



        /// <summary>
        /// Rotates (length, 0) by Rotation and steps that far both ways from (X, Y), so the line is
        /// 2 × length long. Example: Rotation 0, length 100 and point (10, 5) draw from (−90, 5) to
        /// (110, 5).
        /// </summary>
        public static void DrawLine(DrawingContext drawingContext, VPLine geometry, Pen pen, Pen penBackground, double length)
        {
            var transform = VPTransform.Identity;
            transform.Rotate(geometry.Rotation);
            var vector = transform.Transform(new VPVector(length, 0));

            var startPt = new Point(geometry.X - vector.X, geometry.Y - vector.Y);
            var endPt = new Point(geometry.X + vector.X, geometry.Y + vector.Y);

            drawingContext.DrawLine(pen, startPt, endPt);
            drawingContext.DrawLine(penBackground, startPt, endPt);
        }
    }
}
