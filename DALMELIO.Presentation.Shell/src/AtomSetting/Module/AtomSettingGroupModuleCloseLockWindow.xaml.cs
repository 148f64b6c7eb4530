/*
 * Dialog window whose owner is set at construction to a root window, chosen by the HMI service's
 * runtime flag. Its button handler closes the dialog with a false result.
 */
using System.Windows;
using DALMELIO.Core;
using DALMELIO.Infrastructure.Interfaces;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Presentation.Controls.Primitives;
using DALMELIO.Windows.Infrastructure.WPFContainers;

namespace DALMELIO.Presentation.Shell.UserControls.AtomSetting.Module
{
    /// <summary>
    /// AtomSettingGroupModuleCloseLockWindow.xaml 的交互逻辑
    /// </summary>
    public partial class AtomSettingGroupModuleCloseLockWindow : UiServiceAwareWindow
    {
        public AtomSettingGroupModuleCloseLockWindow()
        {
            InitializeComponent();
            this.Owner = GetDefaultOwnerWindow()?.ToWindow();
        }

        private IRootWindow GetDefaultOwnerWindow()
        {
            // In runtime mode the root window is looked up under the HMIRuntimeWindow key,
            // otherwise under MainWindow. If the lookup returns null, the constructor leaves Owner
            // null.
            var windowKey = ServiceManager.Instance.GetService<IHMIService>().IsRuntime ? "HMIRuntimeWindow" : "MainWindow";
            return ServiceManager.Instance.GetService<IUiService>().GetRootWindow(windowKey);
        }


        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult on a window shown with ShowDialog closes it, and ShowDialog
            // then returns false.
            DialogResult = false;
        }
    }
}
