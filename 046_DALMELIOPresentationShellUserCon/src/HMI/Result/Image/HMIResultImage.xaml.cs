using System.Windows.Controls;

namespace DALMELIO.Presentation.Shell.UserControls.HMI.Result.Image
{
    /// <summary>
    /// HMIResultImage.xaml 的交互逻辑
    /// </summary>
    public partial class HMIResultImage : UserControl
    {
        /// <summary>
        /// Loads the result image view layout defined in the matching XAML.
        /// </summary>
        public HMIResultImage()
        {
            this.InitializeComponent();
        }
    }
}
