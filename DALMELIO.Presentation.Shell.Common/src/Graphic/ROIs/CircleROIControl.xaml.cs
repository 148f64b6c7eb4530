/*
 * Code-behind for a XAML control that edits a circle view model. Dragging the right thumb changes
 * Radius by the horizontal change, limited so the radius never drops below the length that 3
 * pixels map to in geometry units. Dragging the translate thumb moves the center by the pointer's
 * movement on pixelGrid, converted to geometry units through the inverse of TransformToPixel.
 * _lastPos is set on mouse down and advanced after each applied move.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using DALMELIO.Core.Geometry;
using DALMELIO.Presentation.ViewModels.Geometry;

namespace DALMELIO.Presentation.Shell.Common.Graphic.ROIs
{
    /// <summary>
    /// Interaction logic for CircleROIControl.xaml
    /// </summary>
    public partial class CircleROIControl : VPROIBase
    {
        private Point _lastPos;
        private double _minSizeInPixel = 3.0;
        public CircleROIControl()
        {
            InitializeComponent();
        }

        private void RightThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            if (GeometryVM is VPCircleViewModel circle)
            {
                // A copy is inverted, so TransformToPixel itself stays unchanged.
                var trans = TransformToPixel.Clone();
                trans.Invert();
                // minDelt is the smallest change that keeps the radius at the 3-pixel length. If 3
                // px maps to 0.3 units and the radius is 2, then minDelt is -1.7. A drag of -5 is
                // raised to -1.7, which leaves the radius at 0.3.
                var minDelt = trans.Transform(new VPVector(_minSizeInPixel, 0)).GetLength() - circle.Radius;
                var deltH = System.Math.Max(minDelt, e.HorizontalChange);
                circle.Radius += deltH;
            }
        }

        private void TranslateThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            // The pointer is read relative to pixelGrid, the same element used for the baseline in
            // the mouse-down handler.
            var newPos = Mouse.GetPosition(pixelGrid);
            if(GeometryVM is VPCircleViewModel c && c.EnableEditROI)
            {
                var deltPos = new VPVector(newPos.X - _lastPos.X, newPos.Y - _lastPos.Y);
                var trans = TransformToPixel.Clone();
                trans.Invert();
                var deltGeo = trans.Transform(deltPos);
                c.CenterX += deltGeo.X;
                c.CenterY += deltGeo.Y;
                // The baseline moves only when an edit was applied, so each delta is measured from
                // the last applied position.
                _lastPos = newPos;
            }
        }

        private void TranslateThumb_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The baseline is set on preview mouse down, before any drag delta arrives.
            _lastPos = Mouse.GetPosition(pixelGrid);
        }
    }
}
