/*
 * Defines four routed UI commands that close, maximize, minimize or restore a window, and binds
 * each one to a handler at the class level of Window so that any window can handle it when the
 * command routes to it. The static constructor creates all four commands before it registers their
 * bindings. It runs the first time any of the command fields is read. Each handler casts the
 * sender to a Window and then either closes it or sets its WindowState.
 */
using System.Windows;
using System.Windows.Input;

namespace AIHelper
{
    /// <summary>
    /// 扩展命令展开自定义控件，同时展开被定义控件状态改变的Command
    /// </summary>
    public static class WindowCommands
    {
        public static readonly RoutedUICommand CloseWindow;
        public static readonly RoutedUICommand MaximizeWindow;
        public static readonly RoutedUICommand MinimizeWindow;
        public static readonly RoutedUICommand RestoreWindow;

        static WindowCommands()
        {
            CloseWindow = new RoutedUICommand("Close Window", "CloseWindow", typeof(WindowCommands));
            MaximizeWindow = new RoutedUICommand("Maximize Window", "MaximizeWindow", typeof(WindowCommands));
            MinimizeWindow = new RoutedUICommand("Minimize Window", "MinimizeWindow", typeof(WindowCommands));
            RestoreWindow = new RoutedUICommand("Restore Window", "RestoreWindow", typeof(WindowCommands));
            // A class binding on typeof(Window) applies to every Window instance and to every
            // subclass, so no single window has to add its own CommandBinding.
            CommandManager.RegisterClassCommandBinding(typeof(Window),
                                    new CommandBinding(CloseWindow, new ExecutedRoutedEventHandler(OnCloseWindow)));
            CommandManager.RegisterClassCommandBinding(typeof(Window),
                                    new CommandBinding(MaximizeWindow, new ExecutedRoutedEventHandler(OnMaximizeWindow)));
            CommandManager.RegisterClassCommandBinding(typeof(Window),
                                    new CommandBinding(MinimizeWindow, new ExecutedRoutedEventHandler(OnMinimizeWindow)));
            CommandManager.RegisterClassCommandBinding(typeof(Window),
                                    new CommandBinding(RestoreWindow, new ExecutedRoutedEventHandler(OnRestoreWindow)));
        }

        private static void OnCloseWindow(object sender, ExecutedRoutedEventArgs e)
        {
            // The handler is registered on the Window class, so the sender is expected to be the
            // window itself; the cast yields null for anything else, and nothing then happens.
            Window win = sender as Window;
            win?.Close();
        }

        private static void OnMaximizeWindow(object sender, ExecutedRoutedEventArgs e)
        {
            Window win = sender as Window;
            if (win != null)
                win.WindowState = WindowState.Maximized;
        }

        private static void OnMinimizeWindow(object sender, ExecutedRoutedEventArgs e)
        {
            Window win = sender as Window;
            if (win != null)
                win.WindowState = WindowState.Minimized;
        }

        private static void OnRestoreWindow(object sender, ExecutedRoutedEventArgs e)
        {
            Window win = sender as Window;
            if (win != null)
                win.WindowState = WindowState.Normal;
        }
    }
}
