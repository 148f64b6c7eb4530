/*
 * Draws a VPEllipse result in WPF. OnRender builds frozen pens and an optional fill brush from
 * Geometry, then hands them to the static DrawEllipse. DrawEllipse rotates about the ellipse
 * center and strokes the outline twice. Five double dependency properties, each defaulting to 0.0,
 * send changes to the PropertyChanged callback. Nothing is rendered until TransformToPixel is set.
 */
using System.Windows;
using System.Windows.Media;
using DALMELIO.Core.Geometry;

namespace DALMELIO.Presentation.Shell.Common.Graphic.ResultGraphics
{
    /// <summary>
    /// Renders a VPEllipse, rotated about its center, with an optional fill.
    /// </summary>
    class EllipseResultGraphic : ResultGraphicBase<VPEllipse>
    {
        /// <summary>
        /// Each registration passes PropertyChanged as its change callback, so setting any of these
        /// five values invokes it.
        /// </summary>
        public static readonly DependencyProperty CenterXProperty = DependencyProperty.
             Register("CenterX", typeof(double), typeof(EllipseResultGraphic),
             new PropertyMetadata(0.0, PropertyChanged));

        public static readonly DependencyProperty CenterYProperty = DependencyProperty.
            Register("CenterY", typeof(double), typeof(EllipseResultGraphic),
            new PropertyMetadata(0.0, PropertyChanged));

        public static readonly DependencyProperty MajorAxisProperty = DependencyProperty.
            Register("MajorAxis", typeof(double), typeof(EllipseResultGraphic),
            new PropertyMetadata(0.0, PropertyChanged));

        public static readonly DependencyProperty MinorAxisProperty = DependencyProperty.
            Register("MinorAxis", typeof(double), typeof(EllipseResultGraphic),
            new PropertyMetadata(0.0, PropertyChanged));

        public static readonly DependencyProperty RotationProperty = DependencyProperty.
            Register("Rotation", typeof(double), typeof(EllipseResultGraphic),
            new PropertyMetadata(0.0, PropertyChanged));

        public double CenterX
        {
            get { return (double)GetValue(CenterXProperty); }
            set { SetValue(CenterXProperty, value); }
        }

        public double CenterY
        {
            get { return (double)GetValue(CenterYProperty); }
            set { SetValue(CenterYProperty, value); }
        }

        public double MajorAxis
        {
            get { return (double)GetValue(MajorAxisProperty); }
            set { SetValue(MajorAxisProperty, value); }
        }

        public double MinorAxis
        {
            get { return (double)GetValue(MinorAxisProperty); }
            set { SetValue(MinorAxisProperty, value); }
        }

        public double Rotation
        {
            get { return (double)GetValue(RotationProperty); }
            set { SetValue(RotationProperty, value); }
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            // Without a pixel transform the method returns at once, so not even the base content
            // is drawn.
            if (TransformToPixel == null)
                return;

            // Base rendering runs first, so the ellipse is drawn over whatever the base draws.
            base.OnRender(drawingContext);

            var geometry = Geometry;

            var thickness = GetThickness();

            var pen = new Pen(GetBrush(), thickness);
            // Freezing makes the pen unmodifiable, so WPF need not track changes to it.
            pen.Freeze();


            // The background stroke is the outline thickness scaled by _backgroundThicknessRatio;
            // with thickness 2 and a ratio of 3 it would be 6 wide.
            var backPen = new Pen(Brushes.Transparent, thickness * _backgroundThicknessRatio);
            backPen.Freeze();

            // Stays null when no fill is wanted, and DrawEllipse then draws only the outline with
            // an empty interior.
            Brush backBrush = null;
            // A null fill color, or one whose alpha starts with "#00", skips the fill, so a fully
            // transparent fill costs no brush parsing.
            if (Geometry.FillColor != null && !(Geometry.FillColor.Length == 9 && Geometry.FillColor.StartsWith("#00")))
            {
                // Any other string, such as "#80FF0000", is converted and cast to Brush.
                backBrush = (Brush)Convertor.ConvertFromString(Geometry.FillColor);
                backBrush.Freeze();
            }

            DrawEllipse(drawingContext, geometry, pen, backPen, backBrush
                );
        }

        /// <summary>
        /// The rotation is pushed about the center, so MajorAxis and MinorAxis act as x and y radii
        /// before rotating. The Pop pairs with that single push.
        /// </summary>
        public static void DrawEllipse(DrawingContext drawingContext, VPEllipse geometry, Pen pen, Pen penBackground, Brush backBrush)
        {
            // RotateTransform takes degrees; with Rotation 90 and MajorAxis 5, the 5-unit radius
            // that lay along x ends up along y, turning around the same center.
            drawingContext.PushTransform(new RotateTransform(geometry.Rotation, geometry.CenterX, geometry.CenterY));
            drawingContext.DrawEllipse(backBrush, pen, new Point(geometry.CenterX, geometry.CenterY), geometry.MajorAxis, geometry.MinorAxis);
            // A wider transparent stroke over the same outline, drawn after the visible one.
            drawingContext.DrawEllipse(null, penBackground, new Point(geometry.CenterX, geometry.CenterY), geometry.MajorAxis, geometry.MinorAxis);
            // Without this Pop the rotation would stay on the context and apply to anything drawn
            // afterwards.
            drawingContext.Pop();
        }
    }
}
