/*
 * Code-behind for a user control whose constructor only loads its markup through
 * InitializeComponent, adding no behaviour of its own.
 */
using System.Windows.Controls;
using System.Windows.Markup;

namespace DALMELIO.Presentation.Shell.UserControls.Device
{
    /// <summary>
    /// Interaction logic for DeviceSettingsUI.xaml
    /// </summary>
    public partial class DeviceSettingsUI : UserControl
    {
        public DeviceSettingsUI()
        {
            InitializeComponent();
        }
    }


}
