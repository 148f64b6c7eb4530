/*
 * Code-behind for the response management window. Its only logic saves the view model's clone
 * settings when the window closes.
 */
using System.ComponentModel;
using DALMELIO.Presentation.Controls.Primitives;
using DALMELIO.Presentation.ViewModels.Response;

namespace DALMELIO.Presentation.Shell.UserControls.Response
{
    /// <summary>
    /// ResponseManagementWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ResponseManagementWindow : UiServiceAwareWindow
    {
        public ResponseManagementWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs on each close request and never sets e.Cancel, so closing always proceeds. If
        /// DataContext is not a ResponseManagementViewModel, nothing is saved.
        /// </summary>
        private void UiServiceAwareWindow_Closing(object sender, CancelEventArgs e)
        {
            ResponseManagementViewModel viewModel = DataContext as ResponseManagementViewModel;
            if (viewModel != null)
            {
                viewModel.DoSaveCloneSettings();
            }
        }
    }
}
