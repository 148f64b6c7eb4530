/*
 * Commits an edited calibration file name from a text box to its CameraStandViewModel when Return
 * is pressed or the box loses focus. The name is accepted only if Utility2.IsFileNameValid
 * approves it and no camera stand in the general config view model already uses it. Otherwise
 * Notify is called on the stand's view model.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Presentation.ViewModels.AtomSetting.HandEye;

namespace DALMELIO.Presentation.Shell.UserControls.AtomSetting.HandEye
{
    /// <summary>
    /// NavigateGeneralConfigStep.xaml 的交互逻辑
    /// </summary>
    public partial class NavigateGeneralConfigStep : UserControl
    {
        public NavigateGeneralConfigStep()
        {
            InitializeComponent();
        }

        private void txtCalibFileName_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                UpdateCalibFileName(sender as TextBox);
            }
        }
        private void txtCalibFileName_LostFocus(object sender, RoutedEventArgs e)
        {
            UpdateCalibFileName(sender as TextBox);
        }


        private void UpdateCalibFileName(TextBox textBox)
        {
            if (this.DataContext is NavigateGeneralConfigStepViewModel vm)
            {
                if (textBox.DataContext is CameraStandViewModel cameraStandVM)
                {
                    // An unchanged name returns early. This also keeps the duplicate check below
                    // from rejecting a stand's own current name.
                    if (cameraStandVM.CalibFileName == textBox.Text) return;
                    // On rejection CalibFileName is left as it was and Notify is called on the
                    // stand view model instead.
                    if (Utility2.IsFileNameValid(textBox.Text) && !vm.CameraStandVMs.Any(x => x.CalibFileName == textBox.Text))
                        cameraStandVM.CalibFileName = textBox.Text;
                    else cameraStandVM.Notify();
                }
            }
        }
    }
}
