using System.Windows.Controls;

namespace DALMELIO.Presentation.Shell.UserControls.HMI.Result
{
    /// <summary>
    /// OKNG.xaml 的交互逻辑
    /// </summary>
    public partial class OKNG : UserControl
    {
        /// <summary>
        /// Loads the pass/fail indicator layout defined in the matching XAML.
        /// </summary>
        public OKNG()
        {
            this.InitializeComponent();
        }
    }
}
