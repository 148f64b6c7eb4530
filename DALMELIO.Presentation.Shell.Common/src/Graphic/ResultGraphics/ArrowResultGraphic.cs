/*
 * Result graphic that draws an arrowhead for a VPArrow as two short lines from the arrow's point.
 * The X, Y and Rotation dependency properties all call PropertyChanged on change. The head length
 * is divided by the pixel scale of TransformToPixel and by Zoom before drawing.
 */
using System.Windows;
using System.Windows.Media;
using DALMELIO.Core.Geometry;

namespace DALMELIO.Presentation.Shell.Common.Graphic.ResultGraphics
{
    internal class ArrowResultGraphic : ResultGraphicBase<VPArrow>
    {
        public static readonly DependencyProperty XProperty =
            DependencyProperty.Register("X", typeof(double), typeof(ArrowResultGraphic),
                new PropertyMetadata(0.0, PropertyChanged));

        public double X
        {
            get => (double)GetValue(XProperty);
            set => SetValue(XProperty, value);
        }

        public static readonly DependencyProperty YProperty =
            DependencyProperty.Register("Y", typeof(double), typeof(ArrowResultGraphic),
                new PropertyMetadata(0.0, PropertyChanged));

        public double Y
        {
            get => (double)GetValue(YProperty);
            set => SetValue(YProperty, value);
        }

        public static readonly DependencyProperty RotationProperty =
            DependencyProperty.Register("Rotation", typeof(double), typeof(ArrowResultGraphic),
                new PropertyMetadata(0.0, PropertyChanged));

        public double Rotation
        {
            get => (double)GetValue(RotationProperty);
            set => SetValue(RotationProperty, value);
        }

        

        private readonly double _length = 8;
        /// <summary>
        /// Barb angle, in the same units as Rotation, where 180 is a half-turn.
        /// </summary>
        private readonly double _angle = 30;

        protected override void OnRender(DrawingContext drawingContext)
        {
            // Without a pixel transform nothing is drawn, not even the base rendering.
            if(TransformToPixel == null)
            {
                return;
            }

            base.OnRender(drawingContext);
            var geometry = Geometry;
            var thickness = GetThickness();
            // scale is Thickness over the pixel length of a vector of that size. For example, a
            // transform mapping 1 unit to 2 pixels gives 0.5, so the length is 4 at Zoom 1.
            var scale = Thickness / TransformToPixel.Transform(new VPVector(Thickness, 0)).GetLength();
            var length = _length * scale / Zoom;
            Pen pen = new Pen(GetBrush(), thickness);
            // Freezing makes the pen unmodifiable, which WPF can render more cheaply.
            pen.Freeze();

            DrawArrow(drawingContext, geometry, pen,_angle,length);
        }

        public static void DrawArrow(DrawingContext drawingContext, VPArrow geometry,Pen pen,
           double arrowAngle, double arrowLength)
        {
            // Barbs point back from the tip at Rotation-180 plus and minus arrowAngle, each scaled
            // to arrowLength. For example, Rotation 0 and 30 give -150 and -210, which is the same
            // as 150, symmetric about 180.
            VPVector v1 = new VPVector(geometry.Rotation - 180 + arrowAngle);
            v1.Normalize();
            v1 *= arrowLength;
            VPVector v2 = new VPVector(geometry.Rotation - 180 -arrowAngle);
            v2.Normalize();
            v2 *= arrowLength;
            drawingContext.DrawLine(pen,
                new Point(geometry.X, geometry.Y),
                new Point(geometry.X + v1.X, geometry.Y + v1.Y));
            drawingContext.DrawLine(pen,
                new Point(geometry.X, geometry.Y),
                new Point(geometry.X + v2.X, geometry.Y + v2.Y));
        }
    }
}
