/*
 * Starts the WPF application by running the base startup, then creating and showing the main
 * window.
 */
using System.Windows;

namespace ImitateImage
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            var mainWindow = new MainWindow();
            mainWindow.Show();
        }
    }

}
