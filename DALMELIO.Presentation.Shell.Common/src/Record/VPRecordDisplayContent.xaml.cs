/*
 * Code-behind for the record display. It forwards clicks on ROI and result graphics to the
 * VPRecordViewModel in DataContext as selections, and a click on the bare image clears all of
 * them. While the pointer is over the zoom area, an info panel shows the pointer position in the
 * selected space and the pixel value. The panel is hidden when the control is read-only, has no
 * DataContext, or the record has no image. SelectedSpaceName is kept non-blank by resetting it to
 * "Root", and the colour-map menu opens an editor window through the service locator and reports
 * the resulting settings through ColorMapConfigChanged.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using DALMELIO.Algorithm.Wrapper;
using DALMELIO.Core;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Image;
using DALMELIO.Core.Render;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Presentation.ViewModels;
using DALMELIO.Presentation.ViewModels.Common;
using DALMELIO.Presentation.ViewModels.Common.Reference.RefGeometry;
using DALMELIO.Presentation.ViewModels.Geometry;
using DALMELIO.Presentation.ViewModels.Record;

namespace DALMELIO.Presentation.Shell.Common.Record
{
    /// <summary>
    /// VPRecordDisplayContent.xaml 的交互逻辑
    /// </summary>
    public partial class VPRecordDisplayContent : UserControl
    {
        /// <summary>
        /// 构造方法
        /// </summary>
        public VPRecordDisplayContent()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 是否显示十字架属性
        /// </summary>
        public static readonly DependencyProperty IsShowCrossProperty = DependencyProperty.Register(nameof(IsShowCross), typeof(bool), typeof(VPRecordDisplayContent), new FrameworkPropertyMetadata(false));

        /// <summary>
        /// 获取或设置是否显示十字架
        /// </summary>
        public bool IsShowCross
        {
            get { return (bool)GetValue(IsShowCrossProperty); }
            set { SetValue(IsShowCrossProperty, value); }
        }

        /// <summary>
        /// 是否禁用选择属性
        /// </summary>
        public static readonly DependencyProperty IsReadOnlyProperty = DependencyProperty.Register(nameof(IsReadOnly), typeof(bool), typeof(VPRecordDisplayContent), new FrameworkPropertyMetadata(false));

        /// <summary>
        /// 获取或设置是否禁用选择
        /// </summary>
        public bool IsReadOnly
        {
            // When true, every pointer handler below hides the mouse info panel.
            get { return (bool)GetValue(IsReadOnlyProperty); }
            set { SetValue(IsReadOnlyProperty, value); }
        }

        /// <summary>
        /// 缩放模式属性
        /// </summary>
        public static readonly DependencyProperty ZoomModeProperty = DependencyProperty.Register(nameof(ZoomMode), typeof(ZoomMode), typeof(VPRecordDisplayContent), new FrameworkPropertyMetadata(ZoomMode.Fill));

        /// <summary>
        /// 获取或设置缩放模式
        /// </summary>
        public ZoomMode ZoomMode
        {
            get { return (ZoomMode)GetValue(ZoomModeProperty); }
            set { SetValue(ZoomModeProperty, value); }
        }

        /// <summary>
        /// 选中变换属性
        /// </summary>
        public static readonly DependencyProperty SelectedSpaceNameProperty = DependencyProperty.Register(nameof(SelectedSpaceName), typeof(string), typeof(VPRecordDisplayContent), new FrameworkPropertyMetadata("Root", SelectedSpaceNameChanged));

        /// <summary>
        /// 获取或设置选中变换
        /// </summary>
        public string SelectedSpaceName
        {
            // Read by ZoomControl_PreviewMouseMove as the target space of the Pixel transform; the
            // default is "Root".
            get { return (string)GetValue(SelectedSpaceNameProperty); }
            set { SetValue(SelectedSpaceNameProperty, value); }
        }

        /// <summary>
        /// 是否显示空间名称属性
        /// </summary>
        public static readonly DependencyProperty ShowSpaceNameProperty = DependencyProperty.Register(nameof(ShowSpaceName), typeof(bool), typeof(VPRecordDisplayContent), new FrameworkPropertyMetadata(true));

        /// <summary>
        /// 获取或设置是否显示空间名称
        /// </summary>
        public bool ShowSpaceName
        {
            get { return (bool)GetValue(ShowSpaceNameProperty); }
            set { SetValue(ShowSpaceNameProperty, value); }
        }

        /// <summary>
        /// 指示显示鼠标信息栏的布尔值
        /// </summary>
        public static readonly DependencyProperty MonitoringDetailNotificationProperty = DependencyProperty.Register(nameof(MonitoringDetailNotification), typeof(bool), typeof(VPRecordDisplayContent), new FrameworkPropertyMetadata(false));

        /// <summary>
        /// 获取或设置指示显示鼠标信息栏的布尔值
        /// </summary>
        public bool MonitoringDetailNotification
        {
            get { return (bool)GetValue(MonitoringDetailNotificationProperty); }
            set { SetValue(MonitoringDetailNotificationProperty, value); }
        }

        /// <summary>
        /// string.Empty修改为Root, 值不允许为空
        /// </summary>
        private static void SelectedSpaceNameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (VPRecordDisplayContent)d;


            if (string.IsNullOrWhiteSpace(e.NewValue as string))
            {
                // The reset is queued with BeginInvoke rather than set inside this callback, so it
                // runs after the current change finishes. A null, empty or whitespace value
                // therefore stays in place until the dispatcher runs the action. The resulting
                // change to "Root" passes the check and queues nothing.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    control.SelectedSpaceName = "Root";
                }));
            }
        }


        /// <summary>
        /// Acts only when the ROI becomes selected (e is true); deselection is not forwarded.
        /// Nothing happens unless the ROI element's DataContext is a RefGeometryViewModel and this
        /// control's is a VPRecordViewModel.
        /// </summary>
        private void ROI_OnSelectedChanged(object sender, bool e)
        {
            if (e && sender is FrameworkElement frameworkElement)
            {
                if (frameworkElement.DataContext is RefGeometryViewModel refGeometryViewModel)
                {
                    if (DataContext is VPRecordViewModel algorithmInstanceViewModel)
                    {
                        algorithmInstanceViewModel.SelectROI(refGeometryViewModel);
                    }
                }
            }
        }

        /// <summary>
        /// Same forwarding as ROI_OnSelectedChanged but on the tunnelling press, so SelectROI is
        /// called whenever the ROI is pressed, regardless of its selected state.
        /// </summary>
        private void ROI_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is FrameworkElement frameworkElement)
            {
                if (frameworkElement.DataContext is RefGeometryViewModel refGeometryViewModel)
                {
                    if (DataContext is VPRecordViewModel algorithmInstanceViewModel)
                    {
                        algorithmInstanceViewModel.SelectROI(refGeometryViewModel);
                    }
                }
            }
        }

        /// <summary>
        /// Forwards a click on a result graphic whose DataContext is a VPGeometryViewModel to
        /// SelectResultGraphic.
        /// </summary>
        private void ResultGraphic_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (DataContext is VPRecordViewModel recordViewModel)
            {
                if (sender is FrameworkElement frameworkElement)
                {
                    if (frameworkElement.DataContext is VPGeometryViewModel geometryViewModel)
                    {
                        recordViewModel.SelectResultGraphic(geometryViewModel);
                    }
                }
            }
        }

        /// <summary>
        /// Clears the selection of every result graphic and every ROI geometry, so a click on the
        /// image itself deselects everything.
        /// </summary>
        private void Image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (DataContext is VPRecordViewModel recordViewModel)
            {
                foreach (var resultGraphic in recordViewModel.ResultGraphicsVMs)
                {
                    resultGraphic.IsSelected = false;
                }
                foreach (var rALEvaluateROI in recordViewModel.ROIVMs)
                {
                    rALEvaluateROI.GeometryVM.IsSelected = false;
                }
            }
        }

        /// <summary>
        /// This guard, shared with MouseLeave and PreviewMouseMove, hides the panel when the
        /// control is read-only, DataContext is null, or a VPRecordViewModel has no Image. A
        /// non-null DataContext of another type passes the guard, and the panel is shown.
        /// </summary>
        private void ZoomControl_MouseEnter(object sender, MouseEventArgs e)
        {
            if (!this.IsReadOnly && DataContext != null)
            {
                if (DataContext is VPRecordViewModel recordViewModel && recordViewModel.Image == null)
                {
                    pannelInfo.Visibility = Visibility.Hidden;
                    return;
                }
            }
            else
            {
                pannelInfo.Visibility = Visibility.Hidden;
                return;
            }

            pannelInfo.Visibility = Visibility.Visible;

        }
        /// <summary>
        /// After the guard, the panel stays visible if the pointer has moved onto spaceNameControl,
        /// so the space selector remains usable; otherwise the panel is hidden.
        /// </summary>
        private void ZoomControl_MouseLeave(object sender, MouseEventArgs e)
        {
            if (!this.IsReadOnly && DataContext != null)
            {
                if (DataContext is VPRecordViewModel recordViewModel && recordViewModel.Image == null)
                {
                    pannelInfo.Visibility = Visibility.Hidden;
                    return;
                }
            }
            else
            {
                pannelInfo.Visibility = Visibility.Hidden;
                return;
            }

            Mouse.GetPosition(spaceNameControl);
            if (!spaceNameControl.IsMouseOver)
            {
                pannelInfo.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Covers the case where the pointer left while the selector's drop-down was open: once it
        /// closes with the pointer away from spaceNameControl, the panel is hidden.
        /// </summary>
        private void spaceNameControl_DropDownClosed(object sender, EventArgs e)
        {
            if (!spaceNameControl.IsMouseOver)
            {
                pannelInfo.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Updates the info panel on each move. The position relative to imageControl is treated as
        /// pixel coordinates. It is cast to int for pixel reads, truncating toward zero so X = 12.7
        /// reads column 12, and passed unrounded to the Pixel-to-selected-space transform.
        /// </summary>
        private void ZoomControl_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (!this.IsReadOnly && DataContext != null)
            {
                if (DataContext is VPRecordViewModel recordViewModel && recordViewModel.Image == null)
                {
                    pannelInfo.Visibility = Visibility.Hidden;
                    return;
                }
            }
            else
            {
                pannelInfo.Visibility = Visibility.Hidden;
                return;
            }

            if (DataContext is VPRecordViewModel recordVM && recordVM.Image is IVPImage vPImage)
            {
                Point mousePos = e.GetPosition(imageControl);

                // With a blank space name the update is skipped, and the texts keep their previous
                // values until SelectedSpaceNameChanged restores "Root".
                if (string.IsNullOrWhiteSpace(SelectedSpaceName))
                {
                    return;
                }

                // The 3D readout applies only to a VPImage16Range while the selector is in Seg3D
                // mode. In this branch the panel visibility is not changed, and an out-of-bounds
                // position leaves the last coordinate text in place.
                if (vPImage is VPImage16Range rangeImage && spaceNameControl.SpaceMode == SpaceNameControl.Seg3D)
                {
                    int imageX = (int)mousePos.X;
                    int imageY = (int)mousePos.Y;
                    if (imageX >= 0 && imageX < rangeImage.Width &&
                        imageY >= 0 && imageY < rangeImage.Height)
                    {
                        ushort grayValue = rangeImage.GetPixel(imageX, imageY);
                        // The stored 16-bit value becomes Z of the pixel point before the 3D
                        // transform; for example, pixel (10, 20) holding 500 is transformed from
                        // (10, 20, 500).
                        VPPoint3D imagePoint3D = rangeImage.GetTransform3D("Pixel", SelectedSpaceName).Transform(new VPPoint3D(imageX, imageY, grayValue));

                        tbMouseLocation.Text = $"X: {imagePoint3D.X:F3}, Y: {imagePoint3D.Y:F3}, Z: {imagePoint3D.Z:F3}";
                        tbImageColor.Text = string.Empty;
                        return;
                    }
                    else
                    {
                        tbImageColor.Text = string.Empty;
                        return;
                    }
                }

                // The 2D coordinate is computed for any position, including positions outside the
                // image; only the pixel-value reads below need the bounds check.
                VPTransform pixelToSelectedSpaceTransform = vPImage.GetTransform("Pixel", SelectedSpaceName);
                pixelToSelectedSpaceTransform.Transform(mousePos.X, mousePos.Y, out double imagePointX, out double imagePointY);

                tbMouseLocation.Text = $"X: {imagePointX:F3}, Y: {imagePointY:F3}";
                pannelInfo.Visibility = Visibility.Visible;

                // The type checks run in this order and each one returns. An image of none of
                // these types leaves tbImageColor with its previous text.
                if (vPImage is VPImage8Gray vpImage8)
                {
                    int imageX = (int)mousePos.X;
                    int imageY = (int)mousePos.Y;
                    if (imageX >= 0 && imageX < vpImage8.Width &&
                        imageY >= 0 && imageY < vpImage8.Height)
                    {
                        byte greyValue = vpImage8.GetPixel(imageX, imageY);
                        tbImageColor.Text = $"Gray: {greyValue}";
                        return;
                    }
                    else
                    {
                        tbImageColor.Text = string.Empty;
                        return;
                    }
                }

                if (vPImage is VPImage24Color vpImage24)
                {
                    int imageX = (int)mousePos.X;
                    int imageY = (int)mousePos.Y;
                    if (imageX >= 0 && imageX < vpImage24.Width &&
                        imageY >= 0 && imageY < vpImage24.Height)
                    {
                        var color = vpImage24.GetPixel(imageX, imageY);
                        // The colour tuple is read in B, G, R order.
                        tbImageColor.Text = $"B: {color.Item1}, G: {color.Item2}, R: {color.Item3}";
                        return;
                    }
                    else
                    {
                        tbImageColor.Text = string.Empty;
                        return;
                    }
                }

                if (vPImage is VPImage16Gray vpImage16)
                {
                    int imageX = (int)mousePos.X;
                    int imageY = (int)mousePos.Y;
                    if (imageX >= 0 && imageX < vpImage16.Width &&
                        imageY >= 0 && imageY < vpImage16.Height)
                    {
                        ushort greyValue = vpImage16.GetPixel(imageX, imageY);
                        tbImageColor.Text = $"Gray: {greyValue}";
                        return;
                    }
                    else
                    {
                        tbImageColor.Text = string.Empty;
                        return;
                    }
                }

                // Reached for a range image when the selector is not in Seg3D mode, so it shows
                // the raw 16-bit value the same way as a gray image.
                if (vPImage is VPImage16Range vpImage16Range)
                {
                    int imageX = (int)mousePos.X;
                    int imageY = (int)mousePos.Y;
                    if (imageX >= 0 && imageX < vpImage16Range.Width &&
                        imageY >= 0 && imageY < vpImage16Range.Height)
                    {
                        ushort greyValue = vpImage16Range.GetPixel(imageX, imageY);
                        tbImageColor.Text = $"Gray: {greyValue}";
                        return;
                    }
                    else
                    {
                        tbImageColor.Text = string.Empty;
                        return;
                    }
                }
            }
            else if (DataContext is VPRecordViewModel)
            {
                pannelInfo.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Opens the colour-map editor. A new RangeColorMapWindow shares this control's
        /// DataContext, is registered with the real-time interop service as its
        /// ColorMapEditorWindow, and is shown through the popup service. Afterwards its DataContext
        /// is cleared, and ColorMapConfigChanged reports imageControl's ColorMapMode, MinRange and
        /// MaxRange as they are once ShowWindow has returned.
        /// </summary>
        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            RangeColorMapWindow rangeColorMapWindow = new RangeColorMapWindow();
            rangeColorMapWindow.DataContext = DataContext;
            IRealTimeInteropService realTimeInteropService = ServiceManager.Instance.GetService<IRealTimeInteropService>();
            realTimeInteropService.ColorMapEditorWindow = rangeColorMapWindow;

            IWindowPopupService windowPopupService = ServiceManager.Instance.GetService<IWindowPopupService>();
            windowPopupService.ShowWindow(WindowType.RangeColorMap);

            rangeColorMapWindow.DataContext = null;

            ColorMapConfigChanged?.Invoke(imageControl.ColorMapMode, imageControl.MinRange, imageControl.MaxRange);
        }

        /// <summary>
        /// 伪彩色配置变更事件
        /// </summary>
        public event ColorMapConfigChangedDelegate ColorMapConfigChanged;
    }
}
