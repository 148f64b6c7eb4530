using Cognex.VisionPro.PMAlign;
using DALMELIO.CognexExt.Models.Atoms.Connector.SetPin;
using DALMELIO.CognexExt.ViewModels.AtomSetting.Connector.SetPin;
using System.Windows;
using DALMELIO.CognexExt.ViewModels.AtomSetting.Connector.DLSetPin;

namespace DALMELIO.CognexExt.UserControls.AtomSetting.Cognex.Connector.SetPin
{
    /// <summary>
    /// Interaction logic for PMAlignConfigWindow.xaml
    /// </summary>
    public partial class PMAlignConfigWindow : Window
    {
        public PMAlignConfigWindow()
        {
            InitializeComponent();
        }

        /// <summary>Handle when Window is closed
        /// </summary>
        private void Window_Closed(object sender, System.EventArgs e)
        {
            // Both view model types are tried in turn; any other DataContext saves nothing on
            // close.
            if (DataContext is PMAlignConfigWindowViewModel vminstance)
            {
                // A blank or whitespace-only name counts as no name, so the default pattern is
                // saved instead.
                if (string.IsNullOrWhiteSpace(vminstance.PatternName))
                    vminstance.SaveDefaultPattern();
                else
                    vminstance.SavePattern(vminstance.PatternName);
            }
            else if (DataContext is PMAlignConfigViewModel viewModel)
            {
                if (string.IsNullOrWhiteSpace(viewModel.PatternName))
                    viewModel.SaveDefaultPattern();
                else
                    viewModel.SavePattern(viewModel.PatternName);
            }
            // The editor is shared by the set-pin screens: it is let go for the next window that
            // shows it.
            EditorHost.Content = null;
        }
    }
}
