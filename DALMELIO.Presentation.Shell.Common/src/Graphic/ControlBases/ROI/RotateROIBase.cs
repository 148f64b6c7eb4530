using System.Windows;
using System.Windows.Media;

namespace DALMELIO.Presentation.Shell.Common.Graphic.ControlBases.ROI
{
    /// <summary>
    /// A region that can also be turned: RotateAngle (degrees) is its own rotation, kept in
    /// Transform about the region's centre, so the centre stays where it is when the angle
    /// changes.
    /// </summary>
    public abstract class RotateROIBase : ROIBase
    {
        public static readonly DependencyProperty RotateAngleProperty = DependencyProperty.Register(
            nameof(RotateAngle), typeof(double), typeof(RotateROIBase),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnRotateAngleChanged));

        public double RotateAngle
        {
            get { return (double)GetValue(RotateAngleProperty); }
            set { SetValue(RotateAngleProperty, value); }
        }

        private static void OnRotateAngleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((RotateROIBase)d).Rotate((double)e.NewValue - (double)e.OldValue);
        }

        /// <summary>Turns the region by <paramref name="angle"/> degrees about its centre.</summary>
        protected virtual void Rotate(double angle)
        {
            var center = GetCenterPoint();
            Matrix matrix = Transform.Matrix;
            matrix.RotateAt(angle, center.X, center.Y);
            Transform.Matrix = matrix;

            Adorner?.Update();
        }
    }
}
