using System.Windows;
using System.Windows.Controls;

namespace DALMELIO.Algorithm.UserControls.Calibration.HandEye
{
    /// <summary>
    /// Host window of the hand-eye calibration's advanced views; its caller sets the content.
    /// </summary>
    public partial class AdvancedWindow : Window
    {
        public AdvancedWindow()
        {
            InitializeComponent();
        }
    }
}
