using System.Windows.Controls;

namespace DALMELIO.Presentation.Shell.UserControls.AtomSetting.Flow
{
    /// <summary>
    /// The summary's data and its status reset.
    /// </summary>
    public partial class SummaryView : UserControl
    {
        public SummaryView()
        {
            InitializeComponent();
        }
    }
}
