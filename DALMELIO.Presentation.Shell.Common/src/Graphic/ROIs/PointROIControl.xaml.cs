/*
 * Code-behind for a point control whose translate thumb moves the point. The pointer's change on
 * pixelGrid is converted to geometry units through the inverse of TransformToPixel and added to X
 * and Y. With 2 pixels per unit, a pixel change of (4,-2) becomes (2,-1). Nothing changes if the
 * view model is not a point or editing is disabled.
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
    /// Interaction logic for PointROIControl.xaml
    /// </summary>
    public partial class PointROIControl : VPROIBase
    {
        private Point _lastPos;
        public PointROIControl()
        {
            InitializeComponent();
        }

        private void TranslateThumb_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The baseline is set on mouse down, before any drag delta arrives.
            _lastPos = Mouse.GetPosition(pixelGrid);
        }

        private void TranslateThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            var newPos = Mouse.GetPosition(pixelGrid);
            if (GeometryVM is VPPointViewModel c && c.EnableEditROI)
            {
                var deltPos = new VPVector(newPos.X - _lastPos.X, newPos.Y - _lastPos.Y);
                // A copy is inverted, so TransformToPixel itself stays unchanged.
                var trans = TransformToPixel.Clone();
                trans.Invert();
                var deltGeo = trans.Transform(deltPos);
                c.X += deltGeo.X;
                c.Y += deltGeo.Y;
                // The baseline advances only after an applied move, so the next delta is measured
                // from here.
                _lastPos = newPos;
            }
        }
    }
}
