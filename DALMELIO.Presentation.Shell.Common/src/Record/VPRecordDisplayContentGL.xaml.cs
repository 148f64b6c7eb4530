/*
 * Record view used when the OpenGL setting is on. It shows the image through displayControl,
 * reports the cursor position converted into the selected work space, and offers a menu item that
 * opens the color map editor. For height images in 3D mode the readout adds the stored height as
 * Z; other images get a 2D position plus a pixel value chosen by image type. A blank
 * SelectedSpaceName is reset to "Root" once the current change finishes. Editing the color map
 * raises ColorMapConfigChanged with the values displayControl holds afterward.
 */
using BrasaVik.DisplayControl;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DALMELIO.Core;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Presentation.ViewModels;
using DALMELIO.Presentation.ViewModels.Record;

namespace DALMELIO.Presentation.Shell.Common.Record
{
    /// <summary>
    /// Interaction logic for VPRecordDisplayContentGL.xaml
    /// 参考VPRecordDisplayContent.xaml.cs
    /// 原始图像中，只显示鼠标点的位置和image color值，不显示工件坐标系
    /// 测量图像中，显示鼠标点的坐标值和色彩图标，根据配置的工作空间索引获取左边值
    /// </summary>
    public partial class VPRecordDisplayContentGL : UserControl
    {

        #region 外部通知

        /// <summary>
        /// 配置发生变更需要更新用户配置时触发
        /// </summary>
        public event ColorMapConfigChangedDelegate? ColorMapConfigChanged;

        #endregion

        #region 依赖属性

        public static readonly DependencyProperty IsShowCrossProperty = DependencyProperty.Register(
            nameof(IsShowCross), typeof(bool), typeof(VPRecordDisplayContentGL), new PropertyMetadata(default(bool)));

        public static readonly DependencyProperty IsReadOnlyProperty = DependencyProperty.Register(
            nameof(IsReadOnly), typeof(bool), typeof(VPRecordDisplayContentGL), new PropertyMetadata(default(bool)));

        public static readonly DependencyProperty ZoomModeProperty = DependencyProperty.Register(
            nameof(ZoomMode), typeof(ZoomMode), typeof(VPRecordDisplayContentGL),
            new PropertyMetadata(ZoomMode.Fill));

        /// <summary>
        /// Defaults to "Root", and the change callback keeps the value from staying blank.
        /// </summary>
        public static readonly DependencyProperty SelectedSpaceNameProperty = DependencyProperty.Register(
            nameof(SelectedSpaceName), typeof(string), typeof(VPRecordDisplayContentGL),
            new PropertyMetadata("Root", SelectedSpaceNameChanged));

        public static readonly DependencyProperty ShowSpaceNameProperty = DependencyProperty.Register(
            nameof(ShowSpaceName), typeof(bool), typeof(VPRecordDisplayContentGL), new PropertyMetadata(true));

        public static readonly DependencyProperty MonitoringDetailNotificationProperty = DependencyProperty.Register(
            nameof(MonitoringDetailNotification), typeof(bool), typeof(VPRecordDisplayContentGL), new PropertyMetadata(false));

        #endregion

        public VPRecordDisplayContentGL()
        {
            InitializeComponent();
        }

        #region 依赖属性

        /// <summary>
        /// 是否显示图像坐标系原点的十字
        /// </summary>
        public bool IsShowCross
        {
            get { return (bool)GetValue(IsShowCrossProperty); }
            set
            {
                SetValue(IsShowCrossProperty, value);
            }
        }

        /// <summary>
        /// 是否添加右键菜单
        /// </summary>
        public bool IsReadOnly
        {
            get { return (bool)GetValue(IsReadOnlyProperty); }
            set
            {
                SetValue(IsReadOnlyProperty, value);
            }
        }

        public ZoomMode ZoomMode
        {
            get { return (ZoomMode)GetValue(ZoomModeProperty); }
            set
            {
                SetValue(ZoomModeProperty, value);
            }
        }

        public string SelectedSpaceName
        {
            get { return (string)GetValue(SelectedSpaceNameProperty); }
            set
            {
                SetValue(SelectedSpaceNameProperty, value);
            }
        }

        /// <summary>
        /// 是否显示图像工作空间名称控件
        /// </summary>
        public bool ShowSpaceName
        {
            get { return (bool)GetValue(ShowSpaceNameProperty); }
            set
            {
                SetValue(ShowSpaceNameProperty, value);
            }
        }

        /// <summary>
        /// 是否有监控界面放大图显示
        /// </summary>
        public bool MonitoringDetailNotification
        {
            get { return (bool)GetValue(MonitoringDetailNotificationProperty); }
            set
            {
                SetValue(MonitoringDetailNotificationProperty, value);
            }
        }

        /// <summary>
        /// Blank or whitespace names are replaced by "Root" through a queued dispatcher call, not
        /// inside the callback. The queued write runs the callback again, but "Root" is not blank,
        /// so it stops there.
        /// </summary>
        private static void SelectedSpaceNameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            VPRecordDisplayContentGL control = (VPRecordDisplayContentGL)d;
            if (string.IsNullOrWhiteSpace(e.NewValue as string))
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    control.SelectedSpaceName = "Root";
                }));
            }
        }

        #endregion

        private void MenuItemGL_Click(object sender, RoutedEventArgs e)
        {
            // The editor window shares this control's DataContext while it is shown.
            var window = new RangeColorMapWindow();
            window.DataContext = this.DataContext;
            
            // 创建一个 window 对象，并使用和 window 弹框显示一样的方法弹出 显示
            ServiceManager.Instance.GetService<IRealTimeInteropService>().ColorMapEditorWindow = window;
            ServiceManager.Instance.GetService<IWindowPopupService>().ShowWindow(Models.Base.Specific.Enums.WindowType.ColorMapEditorWindow);

            // Once ShowWindow returns, the window's DataContext is detached. The current mode and
            // range of displayControl are then reported to subscribers, whether or not they
            // changed.
            window.DataContext = null;

            // 通知外部参数修改
            ColorMapConfigChanged?.Invoke(displayControl.ColorMapMode, displayControl.MinRange, displayControl.MaxRange);
        }

        /// <summary>
        /// Updates the location and pixel-value texts for the cursor. Read-only mode, a missing
        /// view model, or a view model without an image leaves both texts as they were.
        /// </summary>
        private void displayControl_MouseMove(object sender, MouseEventArgs e)
        {
            if (IsReadOnly || DataContext == null)
                return;
            if (DataContext is VPRecordViewModel recordViewModel && recordViewModel.Image == null)
                return;
            if (DataContext is VPRecordViewModel vm && vm.Image is { } image)
            {
                // The position from displayControl is treated as image pixel coordinates, and the
                // transforms below convert from the "Pixel" space into SelectedSpaceName.
                var point = new System.Windows.Point(displayControl.PixelX, displayControl.PixelY);
                // This check is needed even though the property callback resets blank names,
                // because that reset is queued and may not have run yet.
                if (string.IsNullOrWhiteSpace(SelectedSpaceName))
                    return;

                // The 3D readout applies only to VPImage16Range images while spaceNameControlGL
                // reports SpaceMode "3D". Every other case uses the 2D branch.
                if (image is Core.Image.VPImage16Range image16 && this.spaceNameControlGL.SpaceMode == "3D")
                {
                    int x = (int)point.X;
                    int y = (int)point.Y;
                    // Casting truncates toward zero, so a cursor at X -0.4 becomes column 0 and
                    // passes the check. Positions at or past Width and Height are still rejected.
                    if (x >= 0 && x < image16.Width && y >= 0 && y < image16.Height)
                    {
                        ushort z = image16.GetPixel(x, y);
                        // The stored 16-bit value becomes Z of the pixel-space point. For example,
                        // pixel (10, 20) holding 500 is transformed as the point (10, 20, 500).
                        var pt = image16.GetTransform3D("Pixel", SelectedSpaceName).Transform(new Core.Geometry.VPPoint3D(x, y, z));
                        tbMouseLocationGL.Text = string.Format("X: {0:F3}, Y: {1:F3}, Z: {2:F3}", pt.X, pt.Y, pt.Z);
                        tbImageColorGL.Text = string.Empty;
                    }
                    else
                    {
                        // Outside the image only the color text is cleared, so the location text
                        // keeps the last in-bounds position.
                        tbImageColorGL.Text = string.Empty;
                    }
                }
                else
                {
                    // The 2D position is shown even when the cursor is outside the image, because
                    // the transform runs before any bounds check.
                    image.GetTransform("Pixel", SelectedSpaceName).Transform(point.X, point.Y, out double x, out double y);
                    tbMouseLocationGL.Text = string.Format("X: {0:F3}, Y: {1:F3}", x, y);

                    // Pixel values are read per image type. Types not matched below leave the
                    // previous color text in place.
                    if (image is Core.Image.VPImage8Gray image8)
                    {
                        int px = (int)point.X;
                        int py = (int)point.Y;
                        if (px >= 0 && px < image8.Width && py >= 0 && py < image8.Height)
                        {
                            tbImageColorGL.Text = string.Format("Gray: {0}", image8.GetPixel(px, py));
                        }
                        else
                        {
                            tbImageColorGL.Text = string.Empty;
                        }
                    }
                    else if (image is Core.Image.VPImage24Color image24)
                    {
                        int px = (int)point.X;
                        int py = (int)point.Y;
                        if (px >= 0 && px < image24.Width && py >= 0 && py < image24.Height)
                        {
                            (byte b, byte g, byte r) = image24.GetPixel(px, py);
                            // The pixel tuple is read as blue, green, red and shown in that order.
                            tbImageColorGL.Text = string.Format("B: {0}, G: {1}, R: {2}", b, g, r);
                        }
                        else
                        {
                            tbImageColorGL.Text = string.Empty;
                        }
                    }
                    else if (image is Core.Image.VPImage16Gray image16g)
                    {
                        int px = (int)point.X;
                        int py = (int)point.Y;
                        if (px >= 0 && px < image16g.Width && py >= 0 && py < image16g.Height)
                        {
                            tbImageColorGL.Text = string.Format("Gray: {0}", image16g.GetPixel(px, py));
                        }
                        else
                        {
                            tbImageColorGL.Text = string.Empty;
                        }
                    }
                    else if (image is Core.Image.VPImage16Range imageRange)
                    {
                        int px = (int)point.X;
                        int py = (int)point.Y;
                        if (px >= 0 && px < imageRange.Width && py >= 0 && py < imageRange.Height)
                        {
                            // In 2D mode a range image shows its raw 16-bit value under the Gray
                            // label.
                            tbImageColorGL.Text = string.Format("Gray: {0}", imageRange.GetPixel(px, py));
                        }
                        else
                        {
                            tbImageColorGL.Text = string.Empty;
                        }
                    }
                }
            }
        }
    }
}
