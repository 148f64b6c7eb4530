using System.Windows.Controls;

namespace DALMELIO.Presentation.Shell.UserControls.AtomSetting.Flow
{
    /// <summary>
    /// The branch start's value and its conditions.
    /// </summary>
    public partial class BranchStartView : UserControl
    {
        public BranchStartView()
        {
            InitializeComponent();
        }
    }
}
