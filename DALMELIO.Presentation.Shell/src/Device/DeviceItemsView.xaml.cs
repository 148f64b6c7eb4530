using System.Windows.Controls;

namespace DALMELIO.Presentation.Shell.UserControls.Device
{
    /// <summary>
    /// The settings of an engine device whose view model has no view of its own: its setting items.
    /// </summary>
    public partial class DeviceItemsView : UserControl
    {
        public DeviceItemsView()
        {
            InitializeComponent();
        }
    }
}
