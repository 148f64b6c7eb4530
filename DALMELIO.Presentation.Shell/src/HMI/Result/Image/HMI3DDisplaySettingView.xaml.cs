/*
 * Code-behind for the 3D display settings view; it only loads its XAML.
 */
using System.Windows.Controls;

namespace DALMELIO.Presentation.Shell.UserControls.HMI.Result.Image
{
    /// <summary>
    /// HMI3DDisplaySettingView.xaml 的交互逻辑
    /// </summary>
    public partial class HMI3DDisplaySettingView : UserControl
    {
        public HMI3DDisplaySettingView()
        {
            this.InitializeComponent();
        }
    }
}
