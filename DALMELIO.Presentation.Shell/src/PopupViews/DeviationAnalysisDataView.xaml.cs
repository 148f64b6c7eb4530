using System.Windows.Controls;

namespace DALMELIO.Presentation.Shell.UserControls.PopupViews
{
    public partial class DeviationAnalysisDataView : UserControl
    {
        public DeviationAnalysisDataView()
        {
            InitializeComponent();
        }
    }
}
