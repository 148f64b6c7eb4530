/*
 * User control that checks a typed password against the GroupDiagramDesignerViewModel in its
 * DataContext and shows or hides an error label based on the outcome.
 */
using System.Windows;
using System.Windows.Controls;
using DALMELIO.Core;
using DALMELIO.Presentation.ViewModels.AtomSetting.Module;

namespace DALMELIO.Presentation.Shell.UserControls.AtomSetting.Module
{
    /// <summary>
    /// AtomSettingGroupModulePasswordView.xaml 的交互逻辑
    /// </summary>
    public partial class AtomSettingGroupModulePasswordView : UserControl
    {
        public AtomSettingGroupModulePasswordView()
        {
            InitializeComponent();
        }

        private Infrastructure.Interfaces.IRootWindow GetDefaultOwnerWindow()
        {
            var windowKey = ServiceManager.Instance.GetService<Models.Base.Specific.IHMIService>().IsRuntime ? "HMIRuntimeWindow" : "MainWindow";
            return ServiceManager.Instance.GetService<Infrastructure.Interfaces.IUiService>().GetRootWindow(windowKey);
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if (DataContext is GroupDiagramDesignerViewModel groupDiagramDesignerViewModel)
            {
                // On success the password box is cleared and the error text hidden. On failure the
                // typed text stays and the error text is shown. Hidden keeps the label's layout
                // space, so the view does not reflow either way.
                if (groupDiagramDesignerViewModel.CheckPassword(Password.Password))
                {
                    Password.Password = "";
                    PasswordErrorTB.Visibility = Visibility.Hidden;
                }
                else
                {
                    PasswordErrorTB.Visibility = Visibility.Visible;
                }
            }

        }
    }
}
