/*
 * Code-behind for the advanced hand-eye calibration result view; it only loads the XAML content.
 */
using System.Windows;

namespace DALMELIO.Algorithm.UserControls.Calibration.HandEye
{
    /// <summary>
    /// CalibrationResultAdvancedControl.xaml 的交互逻辑
    /// </summary>
    public partial class CalibrationResultAdvancedControl
    {
        public CalibrationResultAdvancedControl()
        {
            InitializeComponent();
        }
    }
}
