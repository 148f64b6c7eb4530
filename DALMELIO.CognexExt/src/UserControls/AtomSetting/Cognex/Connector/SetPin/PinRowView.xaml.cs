/*
 * Lets the user move and select within one pin row. Dragging the row's line thumb moves every pin
 * by the mouse movement, mapped back through the inverse of the row's Mat transform. Dragging one
 * pin rectangle moves that pin alone, and pressing it selects it. The line-thumb press records
 * _lastMousePose and selects the row; each drag delta then measures from it and advances it.
 */
using Cognex.VisionPro;
using System.Windows;
using System.Windows.Input;
using DALMELIO.CognexExt.ViewModels.AtomSetting.Connector.SetPin;

namespace DALMELIO.CognexExt.UserControls.AtomSetting.Cognex.Connector.SetPin
{
    public partial class PinRowView
    {
        /// <summary>
        /// Mouse position in this control's coordinates, set on the line-thumb press and updated
        /// after each drag delta.
        /// </summary>
        private Point _lastMousePose;

        public PinRowView()
        {
            InitializeComponent();
        }

        public static readonly DependencyProperty ZoomProperty = DependencyProperty.Register("Zoom", typeof(double), typeof(PinRowView), new PropertyMetadata(1.0));
        public double Zoom
        {
            set => SetValue(ZoomProperty, value);
            get => (double)GetValue(ZoomProperty);
        }

        #region Drag事件处理器
        private void lineThumb_DragDelta(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e)
        {
            if (DataContext is PinRowViewModel catch_rowCollection && catch_rowCollection != null)
            {
                Point currPose = Mouse.GetPosition(this);
                // The inverse of Mat turns a screen movement back into row coordinates. The
                // as-cast gives null if InvertBase returns another transform type.
                CogTransform2DLinear globalInvertTransform = catch_rowCollection.Mat.InvertBase() as CogTransform2DLinear;

                // MapVector applies only the linear part (no translation). Example: if Mat scales
                // by 2, a 10-pixel drag maps to 5 units.
                globalInvertTransform.MapVector(currPose.X - _lastMousePose.X, currPose.Y - _lastMousePose.Y, out double xTemp, out double yTemp);
                catch_rowCollection.TranslateAll(xTemp, yTemp);

                // Advancing the reference point keeps each delta incremental.
                _lastMousePose = currPose;
            }
        }

        private void lineThumb_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _lastMousePose = Mouse.GetPosition(this);

            if (DataContext is PinRowViewModel catch_row && catch_row != null)
            {
                catch_row.Selected = true;
            }
        }

        private void RoiRect_DragDelta(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e)
        {
            if (DataContext is PinRowViewModel catch_row && catch_row != null)
            {
                // Unlike the line drag, the pin's raw thumb deltas are passed on without mapping
                // through the inverse transform.
                var selVM = (sender as PinRectView).DataContext as PinRectViewModel;
                double horizontalChange = e.HorizontalChange;
                double verticalChange = e.VerticalChange;
                catch_row.Translate(selVM, horizontalChange, verticalChange);
            }
        }

        private void Rect_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var catch_selRoi = (sender as PinRectView).DataContext as PinRectViewModel;
            // The sender must be a PinRectView bound to a PinRectViewModel; otherwise the press is
            // ignored.
            if (catch_selRoi is null) return;

            if (DataContext is PinRowViewModel catch_RoiRow && catch_RoiRow != null)
            {
                catch_RoiRow.SelectPin(catch_selRoi);
            }
        }
        #endregion Drag事件处理器
    }
}
