using System.Windows;
using System.Windows.Controls;

namespace DALMELIO.Presentation.Shell.UserControls.PopupViews
{
    public partial class CalibResultView : UserControl
    {
        public CalibResultView(bool succeeded, string message)
        {
            InitializeComponent();
            MessageText.Text = message;
            SaveButton.IsEnabled = succeeded;
        }

        /// <summary>
        /// The caller saves the calibration when the dialog returns true.
        /// </summary>
        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            Window.GetWindow(this).DialogResult = true;
        }
    }
}
