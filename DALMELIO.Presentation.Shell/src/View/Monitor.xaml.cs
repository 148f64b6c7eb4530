using System.Windows.Controls;

namespace DALMELIO.Presentation.Shell.UserControls.View
{
    /// <summary>
    /// The monitor panel: the watched data items (a MonitorViewModel).
    /// </summary>
    public partial class Monitor : UserControl
    {
        public Monitor()
        {
            InitializeComponent();
        }
    }
}
