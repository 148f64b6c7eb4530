using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.Wpf;

namespace AIHelper
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml.
    /// </summary>
    public partial class MainWindow : Window, INotifyPropertyChanged
    {
        #region Resize Border 指令
        // Window messages
        private const int
            WM_NCHITTEST = 0x84;

        // Window hit-test codes
        private const int
            HTLEFT = 10,
            HTRIGHT = 11,
            HTTOP = 12,
            HTTOPLEFT = 13,
            HTTOPRIGHT = 14,
            HTBOTTOM = 15,
            HTBOTTOMLEFT = 16,
            HTBOTTOMRIGHT = 17;

        // Resize border thickness
        private const int RESIZE_BORDER_THICKNESS = 5;
        #endregion

        /// <summary>
        /// Marks that the next NavigationCompleted comes from the reload this class issued, so the
        /// page is reloaded only once per navigation.
        /// </summary>
        private bool _skipCompletedEvent = false;

        #region 属性
        private string _titleName = "ZhiKu AI Knowledge Base";
        /// <summary>
        /// 窗口标题
        /// </summary>
        public string TitleName
        {
            get => _titleName;
            set
            {
                if (_titleName != value)
                {
                    _titleName = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(TitleName)));
                }
            }
        }
        #endregion

        /// <summary>
        /// 网页地址。
        /// </summary>
        public string Url { get; set; } = "https://agent.example/";

        /// <summary>
        /// 构造函数，初始化窗口和 WebView2 组件。
        /// </summary>
        public MainWindow()
        {
            this.InitializeComponent();

            // 设置数据上下文
            DataContext = this;

            // 初始化WebView2控件
            _ = InitializeWebView2Async();

            // 窗口显示时移动到屏幕中央
            CenterWindowOnScreen();

            // 当窗口句柄初始化完成后添加消息钩子
            SourceInitialized += (s, e) =>
            {
                // The window handle exists only from SourceInitialized on, so the hook for edge
                // resizing cannot be added earlier.
                HwndSource source = HwndSource.FromHwnd(new WindowInteropHelper(this).Handle);
                // 追加消息钩子
                source.AddHook(WndProc);
            };
        }

        /// <summary>
        /// 实现 INotifyPropertyChanged 接口的事件
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 初始化 WebView2 控件，并设置环境选项。
        /// </summary>
        private async Task InitializeWebView2Async()
        {
            try
            {
            string tempFolder = Path.Combine(Path.GetTempPath(), "WebView2Data");
            var options = new CoreWebView2EnvironmentOptions();
            // The user data folder sits under the user's temp path and is shared by every instance
            // of this program.
            var environment = await CoreWebView2Environment.CreateAsync(null, tempFolder, options);

            await this.webView.EnsureCoreWebView2Async(environment);

            // Url is read here, after two awaits, so a value set right after construction, as in
            // App.OnStartup, is the one used.
            this.webView.CoreWebView2.Navigate(Url);

            // 插件里用到了setTimeout，浏览器环境不会自动触发，但页面首次加载完成后，手动刷新`webView`有助于解决第一次进入界面或者视图切换后`setTimeout`无效用的问题
            this.webView.CoreWebView2.NavigationCompleted += CoreWebView2_NavigationCompleted;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// CoreWebView2 控件的 NavigationCompleted 事件处理程序。
        /// </summary>
        private void CoreWebView2_NavigationCompleted(object sender, CoreWebView2NavigationCompletedEventArgs e)
        {
            // 跳转成功后刷新一次，刷新自身完成时不再刷新
            if (e.IsSuccess && !_skipCompletedEvent)
            {
                // Each successful navigation costs two loads: the first completion sets the flag
                // and reloads, and the reload's completion clears it. A failed navigation also
                // clears it.
                this.webView.CoreWebView2.Reload();
                _skipCompletedEvent = true;
            }
            // 刷新后重置标志位，确保下一次导航能再次触发刷新
            else
            {
                _skipCompletedEvent = false;
            }
        }

        /// <summary>
        /// 将窗口居中显示
        /// </summary>
        private void CenterWindowOnScreen()
        {
            // 获取主屏幕分辨率
            double screenWidth = SystemParameters.PrimaryScreenWidth;
            // Centering uses the primary screen only, in device-independent units; if Width or
            // Height is unset (NaN) the position becomes NaN.
            double screenHeight = SystemParameters.PrimaryScreenHeight;

            // 获取窗口大小
            double windowWidth = this.Width;
            double windowHeight = this.Height;

            // 计算窗口位置
            double left = (screenWidth - windowWidth) / 2;
            double top = (screenHeight - windowHeight) / 2;

            // 设置窗口位置
            this.Left = left;
            this.Top = top;
        }

        /// <summary>
        /// 窗口的最大化/还原切换按钮处理逻辑
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MaximizeButton_Click(object sender, RoutedEventArgs e)
        {
            if (this.WindowState == WindowState.Maximized)
            {
                this.WindowState = WindowState.Normal;
            }
            else
            {
                this.WindowState = WindowState.Maximized;
            }
        }

        /// <summary>
        /// 窗口的关闭按钮处理逻辑
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// 自定义头部鼠标左键按下事件处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TitleBar_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount == 1)
            {
                // DragMove returns only after the drag ends, so a single click never goes on to
                // the double-click branch.
                this.DragMove();
                return;
            }

            if (e.ClickCount > 1)
            {
                if (this.WindowState == WindowState.Maximized)
                {
                    this.WindowState = WindowState.Normal;
                }
                else
                {
                    this.WindowState = WindowState.Maximized;
                }
            }
        }

        #region 窗口大小调整的边界处理
        private nint WndProc(nint hwnd, int msg, nint wParam, nint lParam, ref bool handled)
        {
            if (msg == WM_NCHITTEST)
            {
                // lParam holds screen coordinates in physical pixels, while RestoreBounds is in
                // device-independent units, so the point is converted before comparing.
                Point mousePoint = PointFromLParam(lParam);
                HwndSource hwndSource = HwndSource.FromHwnd(hwnd);
                if (hwndSource?.CompositionTarget != null)
                {
                    mousePoint = hwndSource.CompositionTarget.TransformFromDevice.Transform(mousePoint);
                }
                int x = (int)mousePoint.X;
                int y = (int)mousePoint.Y;

                // Get the window position and size
                Rect windowRect = RestoreBounds;

                // Check if the mouse is on the window borders for resizing
                if (x >= windowRect.Left && x < windowRect.Left + RESIZE_BORDER_THICKNESS)
                {
                    if (y >= windowRect.Top && y < windowRect.Top + RESIZE_BORDER_THICKNESS)
                    {
                        handled = true;
                        return HTTOPLEFT;
                    }
                    else if (y < windowRect.Bottom && y >= windowRect.Bottom - RESIZE_BORDER_THICKNESS)
                    {
                        handled = true;
                        return HTBOTTOMLEFT;
                    }
                    else
                    {
                        handled = true;

                        return HTLEFT;
                    }
                }
                else if (x < windowRect.Right && x >= windowRect.Right - RESIZE_BORDER_THICKNESS)
                {
                    if (y >= windowRect.Top && y < windowRect.Top + RESIZE_BORDER_THICKNESS)
                    {
                        handled = true;
                        return HTTOPRIGHT;
                    }
                    else if (y < windowRect.Bottom && y >= windowRect.Bottom - RESIZE_BORDER_THICKNESS)
                    {
                        handled = true;
                        return HTBOTTOMRIGHT;
                    }
                    else
                    {
                        handled = true;

                        return HTRIGHT;
                    }
                }
                else
                {
                    if (y >= windowRect.Top && y < windowRect.Top + RESIZE_BORDER_THICKNESS)
                    {
                        handled = true;
                        return HTTOP;
                    }
                    else if (y < windowRect.Bottom && y >= windowRect.Bottom - RESIZE_BORDER_THICKNESS)
                    {
                        handled = true;
                        return HTBOTTOM;
                    }
                }
            }

            // Returning zero without setting handled lets default processing decide the hit-test
            // for the interior.
            return IntPtr.Zero;
        }

        private Point PointFromLParam(IntPtr lParam)
        {
            // The coordinates occupy the low 32 bits; on 64-bit the upper bits are dropped so the
            // cast cannot overflow.
            int value = unchecked((int)lParam.ToInt64());
            // Each half is read as a signed 16-bit value because on multi-monitor setups
            // coordinates can be negative; 0xFFFF as a short gives -1.
            int x = (short)(value & 0xFFFF);
            int y = (short)((value >> 16) & 0xFFFF);
            return new Point(x, y);
        }
        #endregion
    }
}
