/*
 * Hosts the light device's common operation layout defined in XAML; the code-behind only builds
 * that layout and adds no logic of its own.
 */
using System.Windows;
using System.Windows.Controls;
using DALMELIO.Presentation.ViewModels.Device.Light;
using static System.Collections.Specialized.BitVector32;

namespace DALMELIO.Presentation.Shell.UserControls.Device.Light
{
    /// <summary>
    /// LightCommonOperationView.xaml 的交互逻辑
    /// </summary>
    public partial class LightCommonOperationView : UserControl
    {
        public LightCommonOperationView()
        {
            InitializeComponent();
        }
    }
}
