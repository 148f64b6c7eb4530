/*
 * Declares four routed UI commands for minimizing, maximizing, restoring and closing a window,
 * each using one string as both text and name; ViewManager supplies their handlers.
 */
using System.Windows;
using System.Windows.Input;

namespace DALMELIO.Windows.Infrastructure
{
    public static class ViewCommands
    {
        public static RoutedUICommand MinimizeWindow = new RoutedUICommand("MinimizeWindow", "MinimizeWindow", typeof(ViewCommands));
        public static RoutedUICommand CloseWindow = new RoutedUICommand("CloseWindow", "CloseWindow", typeof(ViewCommands));
        public static RoutedUICommand MaximizeWindow = new RoutedUICommand("MaximizeWindow", "MaximizeWindow", typeof(ViewCommands));
        public static RoutedUICommand RestoreWindow = new RoutedUICommand("RestoreWindow", "RestoreWindow", typeof(ViewCommands));
    }
}
