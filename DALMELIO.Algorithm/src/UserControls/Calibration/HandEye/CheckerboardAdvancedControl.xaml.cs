using System.Windows;
using System.Windows.Controls;

namespace DALMELIO.Algorithm.UserControls.Calibration.HandEye
{
    /// <summary>
    /// A calibration's error, transform, point pairs and record: the checkerboard's advanced window
    /// and each tab of CalibrationResultAdvancedControl.
    /// </summary>
    public partial class CheckerboardAdvancedControl : UserControl
    {
        public CheckerboardAdvancedControl()
        {
            InitializeComponent();
        }
    }
}
