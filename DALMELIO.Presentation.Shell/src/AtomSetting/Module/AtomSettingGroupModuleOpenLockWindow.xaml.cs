/*
 * Dialog for setting a password, with its owner resolved the same way as in the close-lock dialog.
 * Cancel closes it with false, and the set action delegates to the GroupDiagramDesignerViewModel
 * held in DataContext. The dialog closes with true only when the view model reports no
 * password-change error after the call.
 */
using System.Windows;
using System.Windows.Controls;
using DALMELIO.Core;
using DALMELIO.Infrastructure.Interfaces;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Presentation.Controls.Primitives;
using DALMELIO.Presentation.ViewModels.AtomSetting.Module;
using DALMELIO.Windows.Infrastructure.WPFContainers;

namespace DALMELIO.Presentation.Shell.UserControls.AtomSetting.Module
{
    /// <summary>
    /// AtomSettingGroupModuleOpenLockWindow.xaml 的交互逻辑
    /// </summary>
    public partial class AtomSettingGroupModuleOpenLockWindow : UiServiceAwareWindow
    {
        public AtomSettingGroupModuleOpenLockWindow()
        {
            InitializeComponent();
            this.Owner = GetDefaultOwnerWindow()?.ToWindow();
        }

        private IRootWindow GetDefaultOwnerWindow()
        {
            var windowKey = ServiceManager.Instance.GetService<IHMIService>().IsRuntime ? "HMIRuntimeWindow" : "MainWindow";
            return ServiceManager.Instance.GetService<IUiService>().GetRootWindow(windowKey);
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void Click_SetPassword(object sender, RoutedEventArgs e)
        {
            if (DataContext is GroupDiagramDesignerViewModel groupDiagramDesignerViewModel)
            {
                // ChangePasswordErrorInfo is read right after this call, so the error text it
                // leaves behind decides whether the dialog closes.
                groupDiagramDesignerViewModel.ChangePassword(null);
                // Only exact equality with string.Empty closes the dialog, so a null error text
                // keeps it open. If DataContext is not that view model, nothing happens.
                if (groupDiagramDesignerViewModel.ChangePasswordErrorInfo == string.Empty)
                {
                    this.DialogResult = true;
                }
            }
        }
    }
}
