using System.Windows.Controls;

namespace DALMELIO.Presentation.Shell.UserControls.PopupViews
{
    public partial class AppSmartMergeView : UserControl
    {
        public AppSmartMergeView()
        {
            InitializeComponent();
        }
    }
}
