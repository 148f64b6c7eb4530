using System.Windows;
using System.Windows.Controls;

namespace DALMELIO.Algorithm.UserControls.Calibration.HandEye
{
    /// <summary>
    /// The checkerboard calibration's matched points, in the advanced window.
    /// </summary>
    public partial class CheckerboardAdvancedControl : UserControl
    {
        public CheckerboardAdvancedControl()
        {
            InitializeComponent();
        }
    }
}
