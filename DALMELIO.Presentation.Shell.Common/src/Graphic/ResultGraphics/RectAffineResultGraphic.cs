/*
 * Draws an affine rectangle result: a rectangle of given width and height placed at a centre,
 * turned by a rotation and skew, with an optional fill. OnRender builds a frozen visible pen, a
 * transparent pen whose width is the thickness times _backgroundThicknessRatio, and a fill brush
 * from FillColor. The static DrawRectAffine then composes one matrix that maps a rectangle at the
 * origin onto the result and draws both outlines through it.
 */
using System;
using System.Windows;
using System.Windows.Media;
using DALMELIO.Core.Geometry;

namespace DALMELIO.Presentation.Shell.Common.Graphic.ResultGraphics
{
    internal class RectAffineResultGraphic : ResultGraphicBase<VPRectAffine>
    {
        /// <summary>
        /// Registered with default 0.0 and the shared PropertyChanged callback, as are the other
        /// five properties of this graphic.
        /// </summary>
        public static readonly DependencyProperty CenterXProperty =
            DependencyProperty.Register("CenterX", typeof(double), typeof(RectAffineResultGraphic),
                new PropertyMetadata(0.0, new PropertyChangedCallback(PropertyChanged)));

        public double CenterX
        {
            get { return (double)GetValue(CenterXProperty); }
            set { SetValue(CenterXProperty, value); }
        }

        public static readonly DependencyProperty CenterYProperty =
            DependencyProperty.Register("CenterY", typeof(double), typeof(RectAffineResultGraphic),
                new PropertyMetadata(0.0, new PropertyChangedCallback(PropertyChanged)));

        public double CenterY
        {
            get { return (double)GetValue(CenterYProperty); }
            set { SetValue(CenterYProperty, value); }
        }

        public static readonly DependencyProperty RectWidthProperty =
            DependencyProperty.Register("RectWidth", typeof(double), typeof(RectAffineResultGraphic),
                new PropertyMetadata(0.0, new PropertyChangedCallback(PropertyChanged)));

        public double RectWidth
        {
            get { return (double)GetValue(RectWidthProperty); }
            set { SetValue(RectWidthProperty, value); }
        }

        public static readonly DependencyProperty RectHeightProperty =
            DependencyProperty.Register("RectHeight", typeof(double), typeof(RectAffineResultGraphic),
                new PropertyMetadata(0.0, new PropertyChangedCallback(PropertyChanged)));

        public double RectHeight
        {
            get { return (double)GetValue(RectHeightProperty); }
            set { SetValue(RectHeightProperty, value); }
        }

        public static readonly DependencyProperty RotationProperty =
            DependencyProperty.Register("Rotation", typeof(double), typeof(RectAffineResultGraphic),
                new PropertyMetadata(0.0, new PropertyChangedCallback(PropertyChanged)));

        public double Rotation
        {
            get { return (double)GetValue(RotationProperty); }
            set { SetValue(RotationProperty, value); }
        }


        public static readonly DependencyProperty SkewProperty =
            DependencyProperty.Register("Skew", typeof(double), typeof(RectAffineResultGraphic),
                new PropertyMetadata(0.0, new PropertyChangedCallback(PropertyChanged)));

        public double Skew
        {
            get { return (double)GetValue(SkewProperty); }
            set { SetValue(SkewProperty, value); }
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            // Unlike the point graphics, this one also stops when Geometry is null, because
            // FillColor and the shape are read from it.
            if (TransformToPixel == null || Geometry == null)
            {
                return;
            }

            base.OnRender(drawingContext);

            VPRectAffine geometry = Geometry;

            double thickness = GetThickness();

            Pen pen = new Pen(GetBrush(), thickness);
            pen.Freeze();

            // A transparent stroke paints nothing, but WPF still counts it for hit-testing across
            // its full width.
            Pen penBackground = new Pen(Brushes.Transparent, thickness * _backgroundThicknessRatio);
            penBackground.Freeze();

            Brush backBrush = null;
            // A 9-character string starting with #00 is an #AARRGGBB colour with zero alpha, so it
            // leaves backBrush null. For example, #00FF0000 gives no fill while #80FF0000 is
            // converted. A null FillColor also means no fill.
            if (Geometry.FillColor != null && !(Geometry.FillColor.Length == 9 && Geometry.FillColor.StartsWith("#00")))
            {
                // The converted brush is cast to Brush and frozen before it is used for drawing.
                backBrush = (Brush)Convertor.ConvertFromString(Geometry.FillColor);
                backBrush.Freeze();
            }

            DrawRectAffine(drawingContext, geometry, pen, penBackground, backBrush);
        }

        public static void DrawRectAffine(DrawingContext drawingContext, VPRectAffine geometry, Pen pen, Pen penBackground, Brush backBrush)
        {
            // As composed here, the rectangle's centre (Width/2, Height/2) moves to the origin and
            // is turned by rotation and skew around it. It is then shifted by (CenterX − Width/2,
            // CenterY − Height/2) and by (Width/2, Height/2), landing on (CenterX, CenterY).
            // Example: Width 10, Height 4 and centre (50, 30) take (5, 2) to (0, 0), then to (45,
            // 28), then to (50, 30).
            VPTransform tr0 = VPTransform.Identity;
            tr0.Translate(-geometry.Width / 2, -geometry.Height / 2);

            VPTransform trRect = VPTransform.Identity;
            // Scale is fixed at 1. Rotation and Rotation plus Skew are passed as the last two
            // components, and these are equal when Skew is 0.
            trRect.SetMatrixByComponents(geometry.CenterX - geometry.Width / 2, geometry.CenterY - geometry.Height / 2, 1.0, 1.0, geometry.Rotation, geometry.Rotation + geometry.Skew);
            tr0.Append(trRect);
            tr0.Translate(geometry.Width / 2, geometry.Height / 2);
            
            // The six components are copied into a WPF MatrixTransform so the DrawingContext can
            // apply them.
            MatrixTransform matrixTransform = new MatrixTransform(tr0.M11, tr0.M12, tr0.M21, tr0.M22, tr0.OffsetX, tr0.OffsetY);
            // Everything drawn until Pop goes through this transform, so the rectangles are given
            // in local coordinates from (0, 0) to (Width, Height).
            drawingContext.PushTransform(matrixTransform);
            drawingContext.DrawRectangle(backBrush, pen, new Rect(0, 0, geometry.Width, geometry.Height));
            // The transparent hit-test outline goes through the same transform, so its band
            // follows the rotated and skewed edges.
            drawingContext.DrawRectangle(null, penBackground, new Rect(0, 0, geometry.Width, geometry.Height));
            // Pop undoes PushTransform; without it, every later drawing in this context would be
            // transformed as well.
            drawingContext.Pop();
        }
    }
}
