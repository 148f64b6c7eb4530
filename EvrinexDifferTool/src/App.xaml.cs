/*
 * Holds the WPF application class and two process-wide static switches, both off by default.
 */
using System.Security.Principal;
using System.Windows;

namespace EvrinexDifferTool
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
    }

    public class AppSetting
    {
        public static bool AutoExpand = false;
        public static bool ScriptDifferOnly = false;
    }
}
