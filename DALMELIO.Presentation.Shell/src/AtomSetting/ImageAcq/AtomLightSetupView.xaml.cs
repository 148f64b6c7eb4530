/*
 * Code-behind for a WPF user control; its constructor only loads the XAML-defined layout and adds
 * no other logic.
 */
using System.Windows.Controls;
namespace DALMELIO.Presentation.Shell.UserControls.AtomSetting.ImageAcq
{
    /// <summary>
    /// AtomLightSetupView.xaml 的交互逻辑
    /// </summary>
    public partial class AtomLightSetupView : UserControl
    {
        public AtomLightSetupView()
        {
            InitializeComponent();
        }
    }
}
