/*
 * Turns clicks on the camera assembly mode controls into a CameraAssemblyMode value and pushes it
 * to the step's view model. The X, Y and R check box handlers and the custom radio button all go
 * through one helper, which reads the X and Y check boxes. The separate radio button reports
 * Predefined only when neither separate option is checked. No update is sent if the DataContext is
 * not a NavigateCameraAssemblyModeStepViewModel.
 */
using System.Windows;
using System.Windows.Controls;
using DALMELIO.Core.HandEye;
using DALMELIO.Presentation.ViewModels.AtomSetting.HandEye;

namespace DALMELIO.Presentation.Shell.UserControls.AtomSetting.HandEye
{
    /// <summary>
    /// NavigateCameraAssemblyModeStep.xaml 的交互逻辑
    /// </summary>
    public partial class NavigateCameraAssemblyModeStep : UserControl
    {
        public NavigateCameraAssemblyModeStep()
        {
            InitializeComponent();
        }

        private void CheckBoxX_Click(object sender, RoutedEventArgs e)
        {
            this.UpdateCameraAssemblyModeCustom();
        }
        private void CheckBoxY_Click(object sender, RoutedEventArgs e)
        {
            this.UpdateCameraAssemblyModeCustom();
        }
        /// <summary>
        /// Clicking R also recomputes the mode, though only the X and Y boxes feed into the result.
        /// </summary>
        private void CheckBoxR_Click(object sender, RoutedEventArgs e)
        {
            this.UpdateCameraAssemblyModeCustom();
        }

        private void RadioButtonCustom_Click(object sender, RoutedEventArgs e)
        {
            this.UpdateCameraAssemblyModeCustom();
        }
        private void RadioButtonSeparate_Click(object sender, RoutedEventArgs e)
        {
            if (this.DataContext is NavigateCameraAssemblyModeStepViewModel vm)
            {
                // Predefined is sent only when both separate radio buttons are unchecked; if
                // either is checked, nothing is sent. IsChecked.Value throws
                // InvalidOperationException if a button is in the indeterminate (null) state.
                if (!RadioButtonSeparateX.IsChecked.Value && !RadioButtonSeparateY.IsChecked.Value)
                {
                    vm.UpdateAssemblyMode(CameraAssemblyMode.Predefined);
                }
            }
        }
        private void UpdateCameraAssemblyModeCustom()
        {
            if (this.DataContext is NavigateCameraAssemblyModeStepViewModel vm)
            {
                // Each of the four X/Y combinations maps to one mode: neither gives None, X only
                // gives x, Y only gives y, both give xy. None is also the starting value, so the
                // first branch leaves it unchanged.
                var cameraAssemblyMode = CameraAssemblyMode.None;
                if (!CheckBoxX.IsChecked.Value && !CheckBoxY.IsChecked.Value)
                {
                    cameraAssemblyMode = CameraAssemblyMode.None;
                }
                else if (CheckBoxX.IsChecked.Value && !CheckBoxY.IsChecked.Value)
                {
                    cameraAssemblyMode = CameraAssemblyMode.x;
                }
                else if (!CheckBoxX.IsChecked.Value && CheckBoxY.IsChecked.Value)
                {
                    cameraAssemblyMode = CameraAssemblyMode.y;
                }
                else if (CheckBoxX.IsChecked.Value && CheckBoxY.IsChecked.Value)
                {
                    cameraAssemblyMode = CameraAssemblyMode.xy;
                }
                // The view model is updated even for None, for example right after both boxes are
                // cleared.
                vm.UpdateAssemblyMode(cameraAssemblyMode);                
            }
        }
    }
}
