/*
 * View for one pin rectangle. The control is itself a Thumb and turns drags on its child thumbs
 * into calls on the PinRectViewModel in its DataContext. Resize handles become edge flags, the
 * rotation handle becomes an angle change about the control's centre, and a double click calls
 * SetROI. SkewAndScaleConvertor turns the rectangle's angle into skew and flip values for
 * rendering.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using DALMELIO.Presentation.ViewModels.AtomSetting.Connector.SetPin;

namespace DALMELIO.Presentation.Shell.UserControls.AtomSetting.Connector.DLSetPin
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
        /// Defaults to 1.0.
        /// </summary>
        public static readonly DependencyProperty ZoomProperty = DependencyProperty.Register(
            nameof(Zoom),
            typeof(double),
            typeof(PinRectView),
            new PropertyMetadata(1.0));
        public double Zoom
        {
            get => (double)GetValue(ZoomProperty);
            set => SetValue(ZoomProperty, value);
        }

        /// <summary>
        /// Several resize handles share this handler. The sender's alignment gives the edge it
        /// drags: Left plus Top gives the Left|Top corner, and Center or Stretch adds nothing on
        /// that axis.
        /// </summary>
        private void Thumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            Thumb thumb = sender as Thumb;
            PinRectViewModel rect = this.DataContext as PinRectViewModel;
            if (rect != null)
            {
                ResizeDirection direction = ResizeDirection.None;
                switch (thumb.HorizontalAlignment)
                {
                    case HorizontalAlignment.Left:
                        direction |= ResizeDirection.Left;
                        break;
                    case HorizontalAlignment.Right:
                        direction |= ResizeDirection.Right;
                        break;
                }

                switch (thumb.VerticalAlignment)
                {
                    case VerticalAlignment.Top:
                        direction |= ResizeDirection.Top;
                        break;

                    case VerticalAlignment.Bottom:
                        direction |= ResizeDirection.Bottom;
                        break;
                }
                rect.ResizeDragDelta(direction, e.HorizontalChange, e.VerticalChange);
            }

            // Marking the event handled keeps the outer Thumb, this control, from also handling
            // the resize drag.
            e.Handled = true;
        }

        /// <summary>
        /// Last mouse position in this control's coordinates. It is set when the rotation handle is
        /// pressed and advanced after each delta, so every delta is measured from the previous one.
        /// </summary>
        private Point _lastPose;
        private void RotationThumb_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _lastPose = Mouse.GetPosition(this);
        }

        private void RotationThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            Point curPose = Mouse.GetPosition(this);
            PinRectViewModel rect = this.DataContext as PinRectViewModel;
            if (rect != null)
            {
                // Angles in degrees from the control's centre. For a 100×100 control, (100,50)
                // gives 0° and (50,100) gives 90°, so the rectangle is rotated by 90°.
                double angle0 = System.Math.Atan2(_lastPose.Y - this.ActualHeight / 2, _lastPose.X - this.ActualWidth / 2) * 180 / System.Math.PI;
                double angle1 = System.Math.Atan2(curPose.Y - this.ActualHeight / 2, curPose.X - this.ActualWidth / 2) * 180 / System.Math.PI;

                rect.RotateDragDelta(angle1 - angle0);
            }

            // The position advances even with no view model, so a later delta does not include
            // earlier movement.
            _lastPose = curPose;
            e.Handled = true;
        }

        private void Thumb_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            PinRectViewModel rect = this.DataContext as PinRectViewModel;

            if (rect != null)
            {
                rect.SetROI();
            }
        }
    }

    /// <summary>
    /// Converts the rectangle's angle into a transform value chosen by the ConverterParameter.
    /// </summary>
    public class SkewAndScaleConvertor : IValueConverter
    {
        public static SkewAndScaleConvertor Instance { get; } = new SkewAndScaleConvertor();
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (DependencyProperty.UnsetValue.Equals(value))
            {
                return Binding.DoNothing;
            }
            double angle = (double)value;
            string param = parameter as string;

            if (param == "SkewX")
            {
                // For angles in (-90, 90], SkewX returns the negated angle, so 30 gives -30. Other
                // angles fall through and come back unchanged, so 120 gives 120.
                if (angle > -90 && angle <= 90)
                {
                    return (-angle);
                }
            }
            else if (param == "ScaleY")
            {
                // ScaleY gives 1 in (-90, 90] and -1 outside it, which flips the content
                // vertically.
                if (angle > -90 && angle <= 90)
                {
                    return 1d;
                }

                return -1d;
            }
            else
            {
                return Binding.DoNothing;
            }

            return angle;
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Binding.DoNothing means a two-way binding never writes back to the source.
            return Binding.DoNothing;
        }
    }
}
