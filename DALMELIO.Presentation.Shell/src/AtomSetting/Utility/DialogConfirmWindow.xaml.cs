/*
 * A confirmation window that takes a dialog setting object, binds it as the data context and
 * records which button was pressed. The constructor attaches the window to an owner chosen by
 * whether the HMI service reports runtime mode. The OK and Cancel handlers set the result field
 * and close the window.
 */
using System.Windows;
using System.Windows.Controls;
using DALMELIO.Core;
using DALMELIO.Infrastructure.Interfaces;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Presentation.Controls.Primitives;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Utility;
using DALMELIO.Windows.Infrastructure.WPFContainers;

namespace DALMELIO.Presentation.Shell.UserControls.AtomSetting.Utility
{
    /// <summary>
    /// Interaction logic for DialogConfirmWindow.xaml
    /// </summary>
    public partial class DialogConfirmWindow : UiServiceAwareWindow
    {
        /// <summary>
        /// Null until a button handler runs; OK sets true and Cancel sets false.
        /// </summary>
        public bool? result = null;

        public DialogConfirmWindow(object setting)
        {
            InitializeComponent();
            NeedFilterInput = false;
            AtomSettingDialogConfirm settingDlgConfirm = setting as AtomSettingDialogConfirm;
            // A setting of any other type leaves both data contexts untouched.
            if(settingDlgConfirm != null) 
            {
                DialogContent.DataContext = settingDlgConfirm;                
                this.DataContext = settingDlgConfirm;
            }

            // If no root window is found, the null-conditional leaves Owner null and the window
            // has no owner.
            this.Owner = GetDefaultOwnerWindow()?.ToWindow();
        }

        private IRootWindow GetDefaultOwnerWindow()
        {
            var isRuntime = ServiceManager.Instance.GetService<IHMIService>().IsRuntime;
            string defaultOwnerWindowPosition = isRuntime ? "HMIRuntimeWindow" : "MainWindow";
            var uiService = ServiceManager.Instance.GetService<IUiService>();

            return uiService.GetRootWindow(defaultOwnerWindowPosition);
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            result = true;
            Close();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            result = false;
            Close();
        }
    }
}
