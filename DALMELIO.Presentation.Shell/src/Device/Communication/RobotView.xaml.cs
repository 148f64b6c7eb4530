using System.Windows.Controls;

namespace DALMELIO.Presentation.Shell.UserControls.Device.Communication
{
    /// <summary>
    /// Interaction logic for RobotView.xaml
    /// </summary>
    public partial class RobotView : UserControl
    {
        /// <summary>
        /// Only loads the XAML layout; the panel's behaviour lives in the markup and its bindings.
        /// </summary>
        public RobotView()
        {
            InitializeComponent();
        }
    }
}
