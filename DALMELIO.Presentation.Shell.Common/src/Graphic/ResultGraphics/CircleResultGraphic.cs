/*
 * Draws a circle result from Geometry's center and radius, filled when Geometry.FillColor gives a
 * non-transparent color. OnRender builds the pens and the optional fill brush, then calls the
 * public static DrawCircle. DrawCircle strokes the circle with the visible pen and then again with
 * a wider transparent pen.
 */
using System.Windows;
using System.Windows.Media;

using DALMELIO.Core.Geometry;

namespace DALMELIO.Presentation.Shell.Common.Graphic.ResultGraphics
{
    internal class CircleResultGraphic : ResultGraphicBase<VPCircle>
    {
        #region dependency property

        public static readonly DependencyProperty CenterXProperty =
            DependencyProperty.Register(
                nameof(CenterX),
                typeof(double),
                typeof(CircleResultGraphic),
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
                typeof(CircleResultGraphic),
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
                typeof(CircleResultGraphic),
                new PropertyMetadata(0.0, PropertyChanged));

        public double Radius
        {
            get => (double)GetValue(RadiusProperty);
            set => SetValue(RadiusProperty, value);
        }

        #endregion dependency property

        /// <summary>
        /// Prepares the stroke pens and the optional fill brush, then draws through DrawCircle.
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

            // A Transparent brush is invisible but hit-testable in WPF, so this wider ring
            // enlarges the clickable band around the circle.
            var penBackground = new Pen(System.Windows.Media.Brushes.Transparent, thickness * _backgroundThicknessRatio);
            penBackground.Freeze();
            // The brush stays null unless a visible fill color is given. A null brush in
            // DrawEllipse leaves the interior unfilled.
            System.Windows.Media.Brush backBrush = null;
            // A 9-character string beginning with "#00" is an #AARRGGBB color with zero alpha, so
            // it is skipped. For example, "#00FF0000" gives no fill, while "#80FF0000" is
            // converted.
            if (Geometry.FillColor != null && !(Geometry.FillColor.Length == 9 && Geometry.FillColor.StartsWith("#00")))
            {
                // The string is converted by Convertor and cast to Brush, then frozen so it cannot
                // change while in use.
                backBrush = (System.Windows.Media.Brush)Convertor.ConvertFromString(Geometry.FillColor);
                backBrush.Freeze();
            }

            DrawCircle(drawingContext, geometry, pen, penBackground, backBrush);
        }

        #region helper methods

        /// <summary>
        /// The filled and visible ellipse is drawn first, then the unfilled transparent ring on
        /// top, both with the same center and radius.
        /// </summary>
        public static void DrawCircle(DrawingContext drawingContext, VPCircle geometry, Pen pen, Pen penBackground, System.Windows.Media.Brush backBrush)
        {
            drawingContext.DrawEllipse(backBrush, pen, new Point(geometry.CenterX, geometry.CenterY), geometry.Radius, geometry.Radius);

            drawingContext.DrawEllipse(null, penBackground, new Point(geometry.CenterX, geometry.CenterY), geometry.Radius, geometry.Radius);
        }

        #endregion helper methods
    }
}
