using System.Windows.Controls;

namespace DALMELIO.Presentation.Shell.UserControls.AtomSetting.ImageAcq
{
    /// <summary>
    /// The settings of the use-MPA atom: the MPA it applies.
    /// </summary>
    public partial class UseMpaView : UserControl
    {
        public UseMpaView()
        {
            InitializeComponent();
        }
    }
}
