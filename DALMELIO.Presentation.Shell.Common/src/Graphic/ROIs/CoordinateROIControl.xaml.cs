/*
 * Code-behind for a coordinate ROI control that turns thumb drags into edits of a
 * VPCoordinateViewModel's Rotation, Skew and position. Each drag starts in a mouse-down handler
 * that stores _lastPos in the same element whose coordinates the matching drag handler reads.
 * Every delta handler then moves _lastPos forward, so each step is measured from the previous one.
 * The handlers do nothing when GeometryVM is not a VPCoordinateViewModel.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using DALMELIO.Presentation.ViewModels.Geometry;

namespace DALMELIO.Presentation.Shell.Common.Graphic.ROIs
{
    /// <summary>
    /// CoordinateROIControl.xaml 的交互逻辑
    /// </summary>
    public partial class CoordinateROIControl : VPROIBase
    {
        private Point _lastPos;
        public CoordinateROIControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Measures the angle swept around the view-model's (X, Y) between the previous and current
        /// mouse positions and adds it to Rotation. The % 360 keeps the result within (-360, 360),
        /// so 350 plus 20 becomes 10.
        /// </summary>
        private void RotateThumb_DragDelta(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e)
        {
            var X = Mouse.GetPosition(borderWithRenderTransform);
            var vm = GeometryVM as VPCoordinateViewModel;
            if (vm != null)
            {
                
                var v1 = new DALMELIO.Core.Geometry.VPVector((_lastPos.X- vm.X), (_lastPos.Y - vm.Y));
                var v2 = new DALMELIO.Core.Geometry.VPVector(( X.X-vm.X), (  X.Y - vm.Y));
                var agl = DALMELIO.Core.Geometry.VPVector.AngleBetween(v1, v2);
                vm.Rotation = (vm.Rotation + agl) % 360;
                _lastPos = X;
            }

        }
        /// <summary>
        /// Uses the same angle sweep as the rotate handler, but feeds it into Skew instead of
        /// Rotation.
        /// </summary>
        private void SkewThumb_DragDelta(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e)
        {
            var X = Mouse.GetPosition(borderWithRenderTransform);
            var vm = GeometryVM as VPCoordinateViewModel;
            if (vm != null)
            {
                var v1 = new DALMELIO.Core.Geometry.VPVector((_lastPos.X - vm.X), (_lastPos.Y - vm.Y));
                var v2 = new DALMELIO.Core.Geometry.VPVector((X.X - vm.X), (X.Y - vm.Y));
                var agl = DALMELIO.Core.Geometry.VPVector.AngleBetween(v1, v2);

                vm.Skew = (vm.Skew + agl) % 360;
                _lastPos = X;
            }

        }

        private void TranslateThumb_DragDelta(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e)
        {
            var mousePos = Mouse.GetPosition(pixelGrid);
            var vm = GeometryVM as VPCoordinateViewModel;
            // Translation only happens when EnableEditROI is set.
            if (vm != null && vm.EnableEditROI)
            {

                var v = new Core.Geometry.VPVector((mousePos.X - _lastPos.X), (mousePos.Y - _lastPos.Y));
                // The screen-space delta is mapped back through the inverse of TransformToPixel so
                // X and Y move in the view-model's own units. The clone leaves TransformToPixel
                // itself uninverted. If TransformToPixel doubles sizes, a 10-pixel drag moves the
                // ROI by 5.
                var m = TransformToPixel.Clone();
                m.Invert();
                var v2 = m.Transform(v);
                vm.X += v2.X;
                vm.Y += v2.Y;
                _lastPos = mousePos;
            }

        }

        /// <summary>
        /// Shared by the rotate and skew thumbs; it reads borderWithRenderTransform because their
        /// drag handlers measure positions in that element.
        /// </summary>
        private void RotateSkewThumb_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _lastPos = Mouse.GetPosition(borderWithRenderTransform);
        }
        private void TranslateThumb_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _lastPos = Mouse.GetPosition(pixelGrid);
        }
    }
}
