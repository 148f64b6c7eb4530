/*
 * Turns mouse gestures on one pin rectangle into calls on its PinRectViewModel. Drags on the inner
 * handle thumbs become resize calls, and the direction comes from where each handle is aligned.
 * Drags on the rotation thumb become angle steps measured around the control's centre. A
 * double-click calls SetROI. The rotation handlers share _lastPose: the press must record it
 * before the first drag delta uses it. Zoom is a dependency property with a default of 1.0.
 */
using Cognex.VisionPro;
using Cognex.VisionPro.PMAlign;

using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

using DALMELIO.CognexExt.ViewModels.AtomSetting.Connector.SetPin;
using ResizeDirection = DALMELIO.Presentation.ViewModels.AtomSetting.Connector.SetPin.ResizeDirection;

namespace DALMELIO.CognexExt.UserControls.AtomSetting.Cognex.Connector.SetPin
{
    /// <summary>
    /// PinRectView.xaml 的交互逻辑
    /// </summary>
    public partial class PinRectView : Thumb
    {
        public PinRectView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Registered with a default of 1.0 and no change callback, so setting it only stores the
        /// value for bindings.
        /// </summary>
        public static readonly DependencyProperty ZoomProperty = DependencyProperty.Register("Zoom", typeof(double), typeof(PinRectView), new PropertyMetadata(1.0));
        public double Zoom
        {
            set => SetValue(ZoomProperty, value);
            get => (double)GetValue(ZoomProperty);
        }

        #region Resize事件处理器

        private void Thumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            Thumb thumb = sender as Thumb;
            // If the DataContext is not a PinRectViewModel, nothing is resized, but the event is
            // still marked handled.
            if (DataContext is PinRectViewModel catch_roi && catch_roi != null)
            {
                // Flags are OR-ed from both alignments, so a handle at Left and Top gives
                // Left|Top. A handle centred or stretched on one axis adds nothing for that axis,
                // so a handle on the middle of the right edge gives Right only.
                ResizeDirection dir = ResizeDirection.None;

                switch (thumb!.HorizontalAlignment)
                {
                    case HorizontalAlignment.Left:
                        dir |= ResizeDirection.Left;
                        break;
                    case HorizontalAlignment.Right:
                        dir |= ResizeDirection.Right;
                        break;
                }
                switch (thumb.VerticalAlignment)
                {
                    case VerticalAlignment.Top:
                        dir |= ResizeDirection.Top;
                        break;
                    case VerticalAlignment.Bottom:
                        dir |= ResizeDirection.Bottom;
                        break;
                }
                catch_roi.ResizeDragDelta(dir, e.HorizontalChange, e.VerticalChange);
            }
            // Marking the bubbling DragDelta handled stops ancestor DragDelta handlers from also
            // acting on a resize drag.
            e.Handled = true;
        }
        #endregion Resize事件处理器

        #region Rotate事件处理器

        /// <summary>
        /// Mouse position in this control's coordinates from the previous rotation step; it is
        /// reset on press and advanced after each delta.
        /// </summary>
        private Point _lastPose;
        private void RotationThumb_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _lastPose = Mouse.GetPosition(this);
        }

        private void RotationThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            Point poseTemp = Mouse.GetPosition(this);

            if (DataContext is PinRectViewModel catch_roi && catch_roi != null)
            {
                // Both angles are measured around the control's centre, in degrees, with y
                // pointing down. Example: a point 10 right of centre gives 0°, and a point 10
                // below centre gives 90°, so crossAngle is 90.
                double startAngle = Math.Atan2(_lastPose.Y - ActualHeight / 2, _lastPose.X - ActualWidth / 2) * 180 / Math.PI;
                double endAngle = Math.Atan2(poseTemp.Y - ActualHeight / 2, poseTemp.X - ActualWidth / 2) * 180 / Math.PI;

                double crossAngle = endAngle - startAngle;

                catch_roi.RotateDragDelta(crossAngle);
            }

            // Advancing the reference point makes each delta incremental rather than measured from
            // the press point.
            _lastPose = poseTemp;
            e.Handled = true;
        }
        #endregion Rotate事件处理器

        #region 双击事件处理器

        /// <summary>
        /// A double-click hands the current rectangle to the view model's SetROI.
        /// </summary>
        private void Thumb_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (DataContext is PinRectViewModel catch_roi && catch_roi != null)
            {
                catch_roi.SetROI();
            }
        }
        #endregion 双击事件处理器
    }
}
