using System.Windows.Controls;

namespace DALMELIO.Presentation.Shell.UserControls.HMI
{
    /// <summary>
    /// The settings of an operator window tool whose view model has no setting view of its own: its setting items.
    /// </summary>
    public partial class HMIToolItemsView : UserControl
    {
        public HMIToolItemsView()
        {
            InitializeComponent();
        }
    }
}
