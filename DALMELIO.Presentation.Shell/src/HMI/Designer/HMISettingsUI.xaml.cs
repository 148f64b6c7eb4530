/*
 * Code-behind for the settings user control; it only loads its XAML-defined layout.
 */
using System.Windows.Controls;

namespace DALMELIO.Presentation.Shell.UserControls.HMI.Designer
{
    /// <summary>
    /// HMISettingsUI.xaml 的交互逻辑
    /// </summary>
    public partial class HMISettingsUI : UserControl
    {
        public HMISettingsUI()
        {
            InitializeComponent();
        }
    }
}
