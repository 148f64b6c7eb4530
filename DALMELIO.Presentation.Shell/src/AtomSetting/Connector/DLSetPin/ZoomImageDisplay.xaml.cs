/*
 * Shows a record's image in a zoom control and, while the pointer is over it, displays the
 * pointer's image coordinates and the pixel value beneath it. All handlers work on an
 * MPARecordViewModel data context. Entering and moving show the info panel only when an image is
 * present. Leaving hides the panel once the pointer is outside the zoom control. A mouse release
 * refreshes the label of the selected region, and a left click on the image clears the selection
 * of every result graphic and region.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using DALMELIO.Core;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Image;
using DALMELIO.Presentation.Shell.Common.Record;
using DALMELIO.Presentation.ViewModels;
using DALMELIO.Presentation.ViewModels.Geometry;
using DALMELIO.Presentation.ViewModels.Record;

namespace DALMELIO.Presentation.Shell.UserControls.AtomSetting.Connector.DLSetPin
{
    /// <summary>
    /// ZoomImageDisplay.xaml 的交互逻辑
    /// </summary>
    public partial class ZoomImageDisplay : UserControl
    {
        /// <summary>
        /// Defaults to Fill.
        /// </summary>
        public static readonly DependencyProperty ZoomModeProperty
           = DependencyProperty.Register("ZoomMode", typeof(ZoomMode), typeof(MPARecordDisplay), new PropertyMetadata(ZoomMode.Fill));

        public ZoomMode ZoomMode
        {
            get { return (ZoomMode)GetValue(ZoomModeProperty); }
            set { SetValue(ZoomModeProperty, value); }
        }
        public ZoomImageDisplay()
        {
            InitializeComponent();
        }
        private void ZoomControl_MouseEnter(object sender, MouseEventArgs e)
        {
            if (this.DataContext == null || (this.DataContext is MPARecordViewModel recordVM && recordVM.Image == null))
            {
                this.pannelInfo.Visibility = Visibility.Hidden;
                return;
            }
            this.pannelInfo.Visibility = Visibility.Visible;
        }
        private void ZoomControl_MouseLeave(object sender, MouseEventArgs e)
        {
            if (this.DataContext == null || (this.DataContext is MPARecordViewModel recordVM && recordVM.Image == null))
            {
                this.pannelInfo.Visibility = Visibility.Hidden;
                return;
            }
            // The panel is hidden only when the pointer really lies outside the zoom control's
            // bounds. A leave event reported while the pointer is still inside keeps it visible.
            Point position = Mouse.GetPosition(zoom);
            if (position.X < 0 || position.X > zoom.ActualWidth
                || position.Y < 0 || position.Y > zoom.ActualHeight)
            {
                this.pannelInfo.Visibility = Visibility.Hidden;
            }
        }

        private void ZoomControl_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            // A data context that is non-null but not an MPARecordViewModel passes this check and
            // then changes nothing.
            if (this.DataContext == null || (this.DataContext is MPARecordViewModel recordVM && recordVM.Image == null))
            {
                this.pannelInfo.Visibility = Visibility.Hidden;
                return;
            }
            //显示图像坐标

            MPARecordViewModel vm = this.DataContext as MPARecordViewModel;
            if (vm != null)
            {
                IVPImage img = vm.Image;
                if (img != null)
                {
                    // The position relative to the image control is used as pixel coordinates. It
                    // is mapped to the image's "Root" space for display with three decimals. For
                    // example, under an identity transform, (12.5, 3) shows as "X: 12.500, Y:
                    // 3.000".
                    Point sp = e.GetPosition(imageControl);
                    VPTransform transform = img.GetTransform("Pixel", "Root");
                    transform.Transform(sp.X, sp.Y, out double x, out double y);
                    tbMouseLocation.Text = string.Format("X: {0:F3}, Y: {1:F3}", x, y);

                    pannelInfo.Visibility = Visibility.Visible;

                    //显示图像颜色
                    if (img is VPImage8Gray img8USingle)
                    {
                        // The cast truncates toward zero, so a position of -0.5 becomes 0 and
                        // still passes the bounds check. Out-of-range points clear the text rather
                        // than read outside the image.
                        int ix = (int)sp.X;
                        int iy = (int)sp.Y;
                        if(ix >= 0 && ix < img8USingle.Width && iy >= 0 && iy < img8USingle.Height)
                        {
                            tbImageColor.Text = $"Gray: {img8USingle.GetPixel(ix, iy)}";
                        }
                        else
                        {
                            tbImageColor.Text = string.Empty;
                        }
                    }
                    else if (img is VPImage24Color img24UC3)
                    {
                        int ix = (int)sp.X;
                        int iy = (int)sp.Y;
                        // Channels come back in blue, green, red order and are shown in that
                        // order.
                        if(ix >= 0 && ix < img24UC3.Width && iy >= 0 && iy < img24UC3.Height)
                        {
                            (byte b, byte g, byte r) = img24UC3.GetPixel(ix, iy);
                            tbImageColor.Text = $"B: {b}, G: {g}, R: {r}";
                        }
                        else
                        {
                            tbImageColor.Text = string.Empty;
                        }
                    }
                    else if (img is VPImage16Gray img16USingle)
                    {
                        int ix = (int)sp.X;
                        int iy = (int)sp.Y;
                        if(ix >= 0 && ix < img16USingle.Width && iy >= 0 && iy < img16USingle.Height)
                        {
                            // Image types other than these three leave the previous colour text
                            // unchanged.
                            tbImageColor.Text = $"Gray: {img16USingle.GetPixel(ix, iy)}";
                        }
                        else
                        {
                            tbImageColor.Text = string.Empty;
                        }
                    }
                }
                else
                {
                    pannelInfo.Visibility = Visibility.Hidden;
                }
            }
        }

        private void zoom_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            var vm = this.DataContext as MPARecordViewModel;
            if (vm != null)
            {
                // Only the first selected region is refreshed, after a press and release ends any
                // drag on it.
                var selected = vm.ROIVMs.FirstOrDefault(p => p.IsSelected);
                if (selected != null)
                {
                    vm.RefreshLabel(selected);
                }
            }
        }

        /// <summary>
        /// Clicking the bare image deselects everything, both result graphics and regions.
        /// </summary>
        private void Image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (this.DataContext is MPARecordViewModel vm)
            {
                foreach (var result in vm.ResultGraphicsVMs)
                {
                    result.IsSelected = false;
                }
                foreach (var roi in vm.ROIVMs)
                {
                    roi.IsSelected = false;
                }
            }
        }
    }
}
