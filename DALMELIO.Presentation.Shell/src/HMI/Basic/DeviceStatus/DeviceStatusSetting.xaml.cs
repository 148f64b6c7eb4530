/*
 * Code-behind for the device status settings control; it only loads its XAML layout and adds no
 * logic of its own.
 */
using System.Windows.Controls;

namespace DALMELIO.Presentation.Shell.UserControls.HMI.Basic.DeviceStatus
{
    /// <summary>
    /// DeviceStatusSetting.xaml 的互動邏輯
    /// </summary>
    public partial class DeviceStatusSetting : UserControl
    {
        public DeviceStatusSetting()
        {
            InitializeComponent();
        }
    }
}
