using System.Windows.Controls;

namespace DALMELIO.Presentation.Shell.UserControls.AtomSetting.HandEye
{
    /// <summary>
    /// The hand-eye calibration wizard: its steps and the current step's page.
    /// </summary>
    public partial class HandEyeView : UserControl
    {
        public HandEyeView()
        {
            InitializeComponent();
        }
    }
}
