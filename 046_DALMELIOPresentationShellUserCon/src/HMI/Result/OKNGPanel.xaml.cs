using System.Windows.Controls;

namespace DALMELIO.Presentation.Shell.UserControls.HMI.Result
{
    /// <summary>
    /// OKNGPanel.xaml 的交互逻辑
    /// </summary>
    public partial class OKNGPanel : UserControl
    {
        /// <summary>
        /// Loads the result counter panel layout defined in the matching XAML.
        /// </summary>
        public OKNGPanel()
        {
            this.InitializeComponent();
        }
    }
}
