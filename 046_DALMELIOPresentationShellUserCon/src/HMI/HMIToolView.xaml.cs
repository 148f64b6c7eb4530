using System.Windows.Controls;

namespace DALMELIO.Presentation.Shell.UserControls.HMI
{
    /// <summary>
    /// The display of an operator window tool whose view model has no view of its own: its name.
    /// </summary>
    public partial class HMIToolView : UserControl
    {
        public HMIToolView()
        {
            InitializeComponent();
        }
    }
}
