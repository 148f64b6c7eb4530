/*
 * Code-behind for a WPF user control that shows a record image with ROI and result-graphic
 * overlays bound to an MPARecordViewModel. It exposes dependency properties that set read-only
 * mode, zoom mode, title and button visibility. Mouse handlers over the zoom area fill an info
 * panel with the pointer's transformed coordinates and the pixel value beneath it. Other handlers
 * pass ROI and result-graphic selection to the view model, delete the selected ROI on the Delete
 * key, refresh its label on mouse release, and start or stop the live indicator's blink animation.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using DALMELIO.Core.Image;
using DALMELIO.Models.Base;
using DALMELIO.Presentation.Controls;
using DALMELIO.Presentation.ViewModels;
using DALMELIO.Presentation.ViewModels.Geometry;
using DALMELIO.Presentation.ViewModels.Record;
using Color = System.Drawing.Color;
using Line = System.Windows.Shapes.Line;

namespace DALMELIO.Presentation.Shell.Common.Record
{
    /// <summary>
    /// MPARecordDisplay.xaml 的交互逻辑
    /// </summary>
    public partial class MPARecordDisplay : UserControl
    {
        /// <summary>
        /// Set on each press of the live button from the LiveIndicator's BlinkStoryboard resource,
        /// so it always holds the storyboard that was last started or stopped.
        /// </summary>
        Storyboard? _blinkStoryboard = null;

        /// <summary>
        /// 是否为只读模式
        /// </summary>
        public static readonly DependencyProperty IsReadOnlyProperty =
            DependencyProperty.Register(
                "IsReadOnly",
                typeof(bool),
                typeof(MPARecordDisplay),
                new PropertyMetadata(false)
            );

        /// <summary>
        /// 缩放模式
        /// </summary>
        public static readonly DependencyProperty ZoomModeProperty =
            DependencyProperty.Register(
                "ZoomMode",
                typeof(ZoomMode),
                typeof(MPARecordDisplay),
                new PropertyMetadata(ZoomMode.Fill)
            );

        /// <summary>
        /// 图像标题
        /// </summary>
        public static readonly DependencyProperty ImageTitleProperty =
            DependencyProperty.Register(
                "ImageTitle",
                typeof(string),
                typeof(MPARecordDisplay),
                new PropertyMetadata(string.Empty)
            );

        /// <summary>
        /// 是否显示屏幕适应的按钮
        /// </summary>
        public static readonly DependencyProperty ShowFitScreenButtonProperty =
            DependencyProperty.Register(
                "ShowFitScreenButton",
                typeof(bool),
                typeof(MPARecordDisplay),
                new PropertyMetadata(true)
            );

        /// <summary>
        /// 是否显示操作按钮
        /// </summary>
        public static readonly DependencyProperty ShowOperationButtonProperty =
            DependencyProperty.Register(
                "ShowOperationButton",
                typeof(bool),
                typeof(MPARecordDisplay),
                new PropertyMetadata(true)
            );

        /// <summary>
        /// 构造函数
        /// </summary>
        public MPARecordDisplay()
        {
            // Loads the XAML and creates the named elements (zoom, imageControl, pannelInfo and
            // the text blocks) that every handler below uses directly.
            InitializeComponent();
        }

        /// <summary>
        /// 是否为只读模式
        /// </summary>
        public bool IsReadOnly
        {
            // These CLR wrappers only forward to GetValue/SetValue; bindings and XAML set the
            // value directly through the dependency property, so logic placed here would not run
            // for them.
            get { return (bool)GetValue(IsReadOnlyProperty); }
            set { SetValue(IsReadOnlyProperty, value); }
        }

        /// <summary>
        /// 缩放模式
        /// </summary>
        public ZoomMode ZoomMode
        {
            
            // Defaults to ZoomMode.Fill from the registered metadata when nothing sets it.
            get { return (ZoomMode)GetValue(ZoomModeProperty); }
            set { SetValue(ZoomModeProperty, value); }
        }

        /// <summary>
        /// 图像标题
        /// </summary>
        public string ImageTitle
        {
            get { return (string)GetValue(ImageTitleProperty); }
            set { SetValue(ImageTitleProperty, value); }
        }

        /// <summary>
        /// 是否显示屏幕适应的按钮
        /// </summary>
        public bool ShowFitScreenButton
        {
            get { return (bool)GetValue(ShowFitScreenButtonProperty); }
            set { SetValue(ShowFitScreenButtonProperty, value); }
        }

        /// <summary>
        /// 是否显示操作按钮
        /// </summary>
        public bool ShowOperationButton
        {
            get { return (bool)GetValue(ShowOperationButtonProperty); }
            set { SetValue(ShowOperationButtonProperty, value); }
        }

        private void ZoomControl_MouseEnter(object sender, MouseEventArgs e)
        {
            // The panel shows only in editable mode with a DataContext set; a DataContext of
            // another type passes, but an MPARecordViewModel with no Image hides the panel.
            if (!IsReadOnly && DataContext is not null && !(DataContext is MPARecordViewModel vm && vm.Image is null))
                pannelInfo.Visibility = Visibility.Visible;
            else
                pannelInfo.Visibility = Visibility.Collapsed;

        }

        private void ZoomControl_MouseLeave(object sender, MouseEventArgs e)
        {
            if (!IsReadOnly && DataContext is not null && !(DataContext is MPARecordViewModel vm && vm.Image is null))
            {
                // The pointer is re-read relative to zoom, and the panel is collapsed only when it
                // lies outside zoom's bounds; edges count as inside, so X equal to ActualWidth
                // keeps the panel.
                var position = Mouse.GetPosition(zoom);
                if (position.X < 0 || position.X > zoom.ActualWidth ||
                    position.Y < 0 || position.Y > zoom.ActualHeight)
                {
                    pannelInfo.Visibility = Visibility.Collapsed;

                }
            }
            else
                pannelInfo.Visibility = Visibility.Collapsed;
        }

        private void ZoomControl_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (!IsReadOnly && DataContext is not null && !(DataContext is MPARecordViewModel vm && vm.Image is null))
            {
                // A DataContext that passed the check above but is not an MPARecordViewModel
                // becomes null here, and then nothing in the panel changes.
                var viewModel = this.DataContext as MPARecordViewModel;
                if (viewModel is not null)
                {
                    var image = viewModel.Image;
                    if (image is not null)
                    {
                        // The position relative to imageControl is used as pixel coordinates; the
                        // "Pixel" to "Root" transform maps it into root space for the
                        // three-decimal readout.
                        var pos = e.GetPosition(imageControl);
                        image.GetTransform("Pixel", "Root")
                            .Transform(pos.X, pos.Y, out var gridPosX, out var gridPosY);

                        //显示鼠标下指定位置的图像数据
                        tbMouseLocation.Text = $"X: {gridPosX:F3}, Y: {gridPosY:F3}";
                        pannelInfo.Visibility = Visibility.Visible;

                        if (image is VPImage8Gray grayImage)
                        {
                            // The casts truncate toward zero, so a pointer at -0.4 still maps to
                            // pixel 0 and reads the first row or column.
                            int x = (int)pos.X;
                            int y = (int)pos.Y;

                            // The bounds check keeps GetPixel within the image; outside it the
                            // value text is cleared but the coordinate text stays.
                            if (x >= 0 && x < grayImage.Width && y >= 0 && y < grayImage.Height)
                            {
                                tbImageColor.Text = $"Gray: {grayImage.GetPixel(x, y)}";
                            }
                            else
                            {
                                tbImageColor.Text = string.Empty;
                            }
                        }
                        else if (image is VPImage24Color colorImage)
                        {
                            int x = (int)pos.X;
                            int y = (int)pos.Y;

                            if (x >= 0 && x < colorImage.Width && y >= 0 && y < colorImage.Height)
                            {
                                var pixel = colorImage.GetPixel(x, y);
                                // The tuple's three items are shown in the order B, G, R.
                                tbImageColor.Text = $"B: {pixel.Item1}, G: {pixel.Item2}, R: {pixel.Item3}";
                            }
                            else
                            {
                                tbImageColor.Text = string.Empty;
                            }
                        }
                        else if(image is VPImage16Gray uint16Image)
                        {
                            // 16-bit images use the same truncation and bounds rules and share the
                            // "Gray:" label with 8-bit images.
                            int x = (int)pos.X;
                            int y = (int)pos.Y;

                            if (x >= 0 && x < uint16Image.Width && y >= 0 && y < uint16Image.Height)
                            {
                                tbImageColor.Text = $"Gray: {uint16Image.GetPixel(x, y)}";
                            }
                            else
                            {
                                tbImageColor.Text = string.Empty;
                            }
                        }
                    }
                    else
                    {
                        pannelInfo.Visibility = Visibility.Collapsed;
                    }
                }
            }
            else
                pannelInfo.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// A left press on the image clears selection on every result graphic and every ROI in the
        /// view model.
        /// </summary>
        private void Image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var vm = this.DataContext as MPARecordViewModel;
            if (vm is not null)
            {
                foreach (var item in vm.ResultGraphicsVMs)
                {
                    item.IsSelected = false;
                }
                foreach (var item in vm.ROIVMs)
                {
                    item.IsSelected = false;
                }
            }
        }

        /// <summary>
        /// The bool is the new selection state; only a change to selected is passed on, and
        /// deselection is ignored here.
        /// </summary>
        private void ROI_OnSelectedChanged(object sender, bool e)
        {
            if (e == true)
            {
                var roi = sender as FrameworkElement;
                if (roi != null)
                {
                    // The ROI element's DataContext must be a VPGeometryViewModel, and the
                    // control's DataContext an MPARecordViewModel, or the selection is dropped.
                    var vm = roi.DataContext as VPGeometryViewModel;
                    if (vm != null)
                    {
                        var rvm = this.DataContext as MPARecordViewModel;
                        if (rvm != null)
                        {
                            rvm.SelectROI(vm);

                        }
                    }
                }
            }
        }


        /// <summary>
        /// The clicked element's geometry view model goes to SelectResultGraphic; the view model
        /// decides how selection is applied.
        /// </summary>
        private void ResultGraphic_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var rvm = this.DataContext as MPARecordViewModel;
            if (rvm is not null)
            {
                var gvm = sender as FrameworkElement;
                if (gvm is not null)
                {
                    var vm = gvm.DataContext as VPGeometryViewModel;
                    if (vm is not null)
                    {
                        rvm.SelectResultGraphic(vm);
                    }
                }

            }
        }


        private void Button_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // If the LiveIndicator element or its BlinkStoryboard resource cannot be found, the
            // press leaves the animation untouched.
            if (FindName("LiveIndicator") is Ellipse liveIndicator && liveIndicator.FindResource("BlinkStoryboard") is Storyboard storyboard)
            {
                if (this.DataContext is MPARecordViewModel rvm)
                {
                    _blinkStoryboard = storyboard;
                    // IsVideoOn is read as it stands at mouse-down, so blinking stops when video
                    // is already on and starts when it is off.
                    if (rvm.IsVideoOn)
                        _blinkStoryboard?.Stop(liveIndicator);
                    else
                        _blinkStoryboard?.Begin(liveIndicator);
                }
            }
        }

        private void canvas_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Only Delete is handled and e.Handled is never set, so every key, Delete included,
            // keeps routing to other handlers.
            if (e.Key == Key.Delete)
            {
                var rvm = this.DataContext as MPARecordViewModel;
                if (rvm is not null)
                {
                    // If several ROIs are selected, only the first in ROIVMs order is removed.
                    var selectedROI = rvm.ROIVMs.FirstOrDefault(p => p.IsSelected);
                    if (selectedROI is not null)
                    {
                        rvm.RemoveROI(selectedROI);
                    }
                }
            }
        }

        private void zoom_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (DataContext is MPARecordViewModel rvm)
            {
                // After any mouse release over zoom, such as the end of a drag, the first selected
                // ROI's label is refreshed; nothing happens when no ROI is selected.
                var selectedROI = rvm.ROIVMs.FirstOrDefault(p => p.IsSelected);
                if (selectedROI is not null)
                {
                    rvm.RefreshLabel(selectedROI);
                }
            }
        }
    }
}
