/*
 * Handles the mouse side of editing one pin row over an image, plus value converters used to draw
 * the row and its pins. Pressing the row's line thumb records the start point and selects the row.
 * Dragging that thumb maps each mouse step back through the inverse of the row's matrix and moves
 * every pin by that amount. Dragging one pin's rectangle moves just that pin by the raw thumb
 * offsets, and clicking a rectangle selects that pin in the row view model. The converters turn a
 * matrix, a selection flag, a zoom level, a size or a pin centre into visibility, brushes, stroke
 * widths, offsets and line coordinates.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using DALMELIO.Presentation.ViewModels;
using DALMELIO.Presentation.ViewModels.AtomSetting.Connector.SetPin;
using DALMELIO.Core.Geometry;

namespace DALMELIO.Presentation.Shell.UserControls.AtomSetting.Connector.DLSetPin
{
    /// <summary>
    /// PinRowView.xaml 的交互逻辑
    /// </summary>
    public partial class PinRowView : UserControl
    {
        /// <summary>
        /// Defaults to 1.0, meaning no zoom.
        /// </summary>
        public static readonly DependencyProperty ZoomProperty
            = DependencyProperty.Register("Zoom", typeof(Double), typeof(PinRowView), new PropertyMetadata(1.0));

        public Double Zoom
        {
            get { return (Double)GetValue(ZoomProperty); }
            set { SetValue(ZoomProperty, value); }
        }

        public PinRowView()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Last mouse point in this control's coordinates. It is set on button press and advanced
        /// on each drag step, so each step measures only the movement since the previous one.
        /// </summary>
        private Point _lastMousePose = new Point();
        /// <summary>
        /// Mouse points are in screen-side coordinates, so both the current and previous points go
        /// through the inverse of vm.Mat. Their difference is the move in the matrix's source
        /// space. For example, if Mat only scales by 2, a 10-unit mouse move translates every pin
        /// by 5.
        /// </summary>
        private void lineThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            if (DataContext is PinRowViewModel vm)
            {
                var pose = Mouse.GetPosition(this);
                VPTransform transform = vm.Mat.Clone();
                transform.Invert();
                transform.Transform(pose.X, pose.Y, out double x, out double y);
                transform.Transform(_lastMousePose.X, _lastMousePose.Y, out double lastX, out double lastY);
                vm.TranslateAll(x - lastX, y - lastY);
                _lastMousePose = pose;
            }
        }
        /// <summary>
        /// Must run before the drag starts. Otherwise the first drag step would be measured from
        /// the previous drag's end point, or from (0,0).
        /// </summary>
        private void lineThumb_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _lastMousePose = Mouse.GetPosition(this);
            if (this.DataContext is PinRowViewModel vm)
            {
                vm.Selected = true;
            }
        }
        /// <summary>
        /// Unlike the line thumb, the thumb's own offsets go to the view model without passing
        /// through the inverse matrix.
        /// </summary>
        private void RoiRect_DragDelta(object sender, DragDeltaEventArgs e)
        {
            if (DataContext is PinRowViewModel vm)
            {
                PinRectViewModel rectVM = (sender as PinRectView).DataContext as PinRectViewModel;
                Double offsetX = e.HorizontalChange;
                Double offsetY = e.VerticalChange;
                vm.Translate(rectVM, offsetX, offsetY);
            }
        }
        private void Rect_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Clicks on a rectangle with no PinRectViewModel behind it are ignored.
            var rectVM = (sender as PinRectView).DataContext as PinRectViewModel;
            if (rectVM == null)
            {
                return;
            }
            if (this.DataContext is PinRowViewModel vm)
            {
                vm.SelectPin(rectVM);
            }
        }
    }

    /// <summary>
    /// Shows the bound element only when a matrix is present: null gives Collapsed, and any other
    /// value gives Visible.
    /// </summary>
    public class MatToVisibilityConvertor : IValueConverter
    {
        public static MatToVisibilityConvertor Instance { get; } = new MatToVisibilityConvertor();
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                return Visibility.Collapsed;
            }
            else
            {
                return Visibility.Visible;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    public class RowColorMultiConvertor : IValueConverter
    {
        /// <summary>
        /// The brushes are built once and frozen. This makes them read-only, so the one shared
        /// instance can be returned to every binding.
        /// </summary>
        private static System.Windows.Media.Brush SelectedBrush;
        private static System.Windows.Media.Brush OKBrush;
        private static System.Windows.Media.Brush NGBrush;
        public static RowColorMultiConvertor Instance { get; }
        static RowColorMultiConvertor()
        {
            Instance = new RowColorMultiConvertor();
            System.Windows.Media.BrushConverter brushConverter = new System.Windows.Media.BrushConverter();

            SelectedBrush = (System.Windows.Media.Brush)brushConverter.ConvertFromString("#0000ff");
            SelectedBrush.Freeze();
            OKBrush = (System.Windows.Media.Brush)brushConverter.ConvertFromString("#0bff5c");
            OKBrush.Freeze();
            NGBrush = (System.Windows.Media.Brush)brushConverter.ConvertFromString("#ff1515");
            NGBrush.Freeze();
        }
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // An unset source leaves the target's current value in place instead of casting
            // UnsetValue to bool.
            if (DependencyProperty.UnsetValue.Equals(value))
            {
                return Binding.DoNothing;
            }
            // True gives the selected brush. False gives the OK brush.
            if ((bool)value)
            {
                return SelectedBrush;
            }
            else
            {
                return OKBrush;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }

    public class ZoomToStrokeThicknessConvertor : IValueConverter
    {
        public static ZoomToStrokeThicknessConvertor Instance { get; } = new ZoomToStrokeThicknessConvertor();
        /// <summary>
        /// Keeps a stroke the same width on screen whatever the zoom. The width given in the string
        /// parameter is divided by the zoom, so a parameter of "2" at zoom 4 gives 0.5. A zoom of 0
        /// gives infinity.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            double param = double.Parse(parameter as string);
            double zoom = (double)value;
            return param / zoom;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Half a pin's size taken back, so a pin placed at its centre is drawn around it. For example,
    /// a width of 20 gives -10.
    /// </summary>
    public class HalfSizeToOffsetConvertor : IValueConverter
    {
        public static HalfSizeToOffsetConvertor Instance { get; } = new HalfSizeToOffsetConvertor();
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return -(double)value / 2;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    public class RowToPinLineMultiConvertor : IMultiValueConverter
    {
        public static RowToPinLineMultiConvertor Instance { get; } = new RowToPinLineMultiConvertor();
        /// <summary>
        /// Returns one screen coordinate of a pin's centre. values[0] must be the pin view model
        /// and values[1] the row matrix. An unset or wrong-typed input gives 0. The centre is
        /// mapped through the matrix, and a parameter containing "X" returns the mapped x; any
        /// other parameter returns y.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (DependencyProperty.UnsetValue.Equals(values[0]) || DependencyProperty.UnsetValue.Equals(values[1]))
            {
                return 0;
            }
            var rectVM = values[0] as PinRectViewModel;
            if (rectVM == null)
            {
                return 0;
            }
            var mat = values[1] as VPTransform;
            if (mat == null)
            {
                return 0;
            }
            var str = parameter as string;
            mat.Transform(rectVM.CenterX, rectVM.CenterY, out double x, out double y);
            if(str.Contains("X"))
            {
                return x;
            }
            else
            {
                return y;
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
