using System.Windows;

namespace AIHelper
{
    /// <summary>
    /// Interaction logic for App.xaml.
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            // 获取命令行参数
            string[] args = e.Args;

            // 创建主窗口
            MainWindow mainWindow = new MainWindow();

            // 如果有命令行参数，传递给 MainWindow
            if (args.Length > 0)
            {
                // Without arguments the default title and address set in MainWindow stay in force;
                // an empty first argument still replaces the title.
                mainWindow.TitleName = args[0]; // 第一个参数作为窗口标题
            }
            if (args.Length > 1)
            {
                // The address must be set before Show, because it is read when WebView2 finishes
                // initializing.
                mainWindow.Url = args[1]; // 第二个参数作为 WebView 的初始地址
            }

            // 显示主窗口
            mainWindow.Show();
        }
    }
}
