/*
 * Defines a circular ROI whose size is driven by the Radius dependency property, which defaults to
 * 50 and inherits down the tree. Setting Radius makes the width and height equal to the diameter.
 * The shape is then shifted so that the circle grows or shrinks about its center. Right and bottom
 * edge resizes are turned into a radius, but only while the new size stays above ROIMinimalSize.
 * The shape is one cached Ellipse, and CircleAdorner edits it.
 */
using System.Windows;
using System.Windows.Shapes;
using DALMELIO.Presentation.Shell.Common.Graphic.ControlBases.Adorners;
using DALMELIO.Presentation.Shell.Common.Graphic.ControlBases.ROI;

namespace DALMELIO.Presentation.Shell.Common.Graphic.ROIs
{
    public class CircleROI : ROIBase
    {
        public static readonly DependencyProperty RadiusProperty = DependencyProperty.Register("Radius", typeof(double), typeof(CircleROI),
            new FrameworkPropertyMetadata(50.0, FrameworkPropertyMetadataOptions.Inherits, OnRadiusPropertyChanged));
        
        private Ellipse mPath;

        public double Radius
        {
            get => (double)GetValue(RadiusProperty);
            set => SetValue(RadiusProperty, value);
        }

        private static void OnRadiusPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var roi = (CircleROI)d;
            double radius = (double)e.NewValue;
            // Both sizes are written while moving is disabled. Afterwards the shape is translated
            // by the gap between CenterPoint and the recomputed center. For example, if the
            // computed center moves from (50,50) to (60,60), the shape is shifted by (-10,-10).
            roi.EnableMoveROI(false);
            roi.ShapeWidth = radius * 2;
            roi.ShapeHeight = radius * 2;
            roi.EnableMoveROI(true);
            var newCenter = roi.GetCenterPoint();
            roi.Translate(roi.CenterPoint.X - newCenter.X, roi.CenterPoint.Y - newCenter.Y, false);
        }

        protected override Shape CreateROI()
        {
            // The Ellipse is created on the first call and the same instance is returned after
            // that.
            if (mPath == null)
            {
                mPath = new Ellipse();
            }
            return mPath;
        }
        protected override AdornerBase CreateAdorner()
        {
            return new CircleAdorner(this);
        }

        public override void ResizeROIRight(double deltH)
        {
            // A width of 100 plus a delta of 20 gives Radius 60. A result at or below
            // ROIMinimalSize leaves the radius unchanged.
            if (ShapeWidth + deltH > ROIMinimalSize)
            {
                Radius = (ShapeWidth + deltH) / 2;
            }
        }

        public override void ResizeROIBottom(double deltV)
        {
            if (ShapeHeight + deltV > ROIMinimalSize)
            {
                Radius = (ShapeWidth + deltV) / 2;
            }
        }

        public override void SetInLimitRect()
        {
        }
    }
}
