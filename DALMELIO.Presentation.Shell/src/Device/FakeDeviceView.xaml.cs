using System.Windows.Controls;

namespace DALMELIO.Presentation.Shell.UserControls.Device
{
    /// <summary>
    /// The fake device's settings and the error message it reports.
    /// </summary>
    public partial class FakeDeviceView : UserControl
    {
        public FakeDeviceView()
        {
            InitializeComponent();
        }
    }
}
