/*
 * Code-behind for the HMI designer's scroll viewer. With Ctrl held, the mouse wheel changes the
 * window view model's Scale in steps of 0.1 between 0.1 and 5 and shifts the offsets by the mouse
 * position. Shift with the wheel scrolls horizontally, and the bare wheel scrolls vertically.
 * Ctrl+0 resets the scale to 1. The viewer takes focus when loaded so those keys reach it, and a
 * mouse press on the blank border deselects the window. WindowViewModel is read through
 * DataContext on every access.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Presentation.ViewModels.HMI;

namespace DALMELIO.Presentation.Shell.UserControls.HMI.Designer
{
    /// <summary>
    /// HMIDesigner.xaml 的交互逻辑
    /// </summary>
    public partial class HMIDesigner : UserControl
    {
        IRealTimeInteropService _realTimeInteropService;
        public HMIDesigner()
        {
            this.InitializeComponent();

            _realTimeInteropService = Core.ServiceManager.Instance.GetService<IRealTimeInteropService>();
        }
        /// <summary>
        /// With Ctrl held, the scale changes and the normal scroll below is skipped.
        /// </summary>
        private void ScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // A sender that is not a ScrollViewer leaves the event unhandled.
            var scrollViewer = sender as ScrollViewer;
            if (scrollViewer is not null)
            {
                // 滚动缩放功能  调节缩放比
                if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                {
                    //缩放前的缩放比
                    var oldScale = WindowViewModel.Scale;
                    //获取鼠标坐标位置 
                    var mousePoint = e.GetPosition(sender as ScrollViewer);

                    double newScale = 0;
                    //鼠标向上滚动--放大
                    if (e.Delta > 0)
                    {
                        // Each wheel event moves the scale by 0.1 whatever the Delta size.
                        // Example: 4.95 + 0.1 is capped to 5.
                        newScale = WindowViewModel.Scale + 0.1;
                        newScale = newScale > 5 ? 5 : newScale;
                    }
                    //向下滚动--缩小
                    else if (e.Delta < 0)
                    {
                        newScale = WindowViewModel.Scale - 0.1;
                        // Example: 0.15 - 0.1 = 0.05, which is raised to the floor of 0.1.
                        newScale = newScale < 0.1 ? 0.1 : newScale;
                    }
                    //在画布位置不动的情况下，缩放画布，同时调整水平和垂直的偏移量，是的鼠标位置不变
                    WindowViewModel.Scale = newScale;
                    // The offsets move by the mouse position times the scale change. Example:
                    // mouse X 200 and scale 1.0 to 1.1 add 20 to the horizontal offset.
                    var scaleChange = newScale - oldScale;
                    scrollViewer.ScrollToHorizontalOffset(scrollViewer.HorizontalOffset + mousePoint.X * scaleChange);
                    scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset + mousePoint.Y * scaleChange);
                }

                //滚轮与shift一起使用控制横向滚动
                else if (Keyboard.Modifiers == ModifierKeys.Shift)
                {
                    scrollViewer.ScrollToHorizontalOffset(scrollViewer.HorizontalOffset + e.Delta);
                }
                else
                {
                    // Subtracting Delta makes wheel-up (positive Delta) scroll toward the top.
                    scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - e.Delta);
                }

                // Handled in every branch, so the ScrollViewer's own wheel scrolling does not run
                // as well.
                e.Handled = true;
            }
        }

        private void ScrollViewer_Loaded(object sender, RoutedEventArgs e)
        {
            (sender as ScrollViewer).Focus();
        }

        private HMIWindowViewModel WindowViewModel { get => DesignerViewModel.HMIWindowViewModel; }

        private HMIDesignerViewModel DesignerViewModel => DataContext as HMIDesignerViewModel;


        #region Refresh
        //视觉树查询，查找指定类型的子元素
        private T FindVisualChild<T>(DependencyObject obj) where T : Visual
        {
            // Depth-first search in child order. It returns the first element of type T below obj,
            // or null when there is none or obj is null.
            if (obj is not null)
            {
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(obj, i);
                    if (child is T)
                    {
                        return (T)child;
                    }
                    else
                    {
                        T childOfChild = FindVisualChild<T>(child);
                        if (childOfChild != null)
                        {
                            return childOfChild;
                        }
                    }
                }
            }
            return null;
        }
        #endregion
        //空白处鼠标按下时取消窗体选中
        private void Border_MouseDown(object sender, MouseButtonEventArgs e)
        {
            WindowViewModel.IsSelected = false;
        }

        private void ScrollViewer_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Needs Control alone and the main-row 0 key; Key.D0 does not match the numeric-keypad
            // 0.
            if (Keyboard.Modifiers == ModifierKeys.Control && e.Key == Key.D0)
            {
                WindowViewModel.Scale = 1;
                e.Handled = true;
            }
        }
    }
}
