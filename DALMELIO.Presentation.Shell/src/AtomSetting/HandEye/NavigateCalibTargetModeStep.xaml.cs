/*
 * Code-behind for the calibration target mode step: clicking the CheckBoxNeed box forces the
 * custom target radio button on.
 */
namespace DALMELIO.Presentation.Shell.UserControls.AtomSetting.HandEye;

using System.Windows;
using System.Windows.Controls;
using DALMELIO.Core.HandEye;
using DALMELIO.Presentation.Controls.CustomControls;

/// <summary>
/// Interaction logic for NavigateCalibTargetModeStep.xaml
/// </summary>
public partial class NavigateCalibTargetModeStep : UserControl
{
    public NavigateCalibTargetModeStep()
    {
        InitializeComponent();
    }

    /// <summary>
    /// This runs on every click, whether the box becomes checked or unchecked, and it never clears
    /// the radio button.
    /// </summary>
    private void CheckBoxNeed_Click(object sender, RoutedEventArgs e)
    {
        RadioButtonCustom.IsChecked = true;
    }
}
