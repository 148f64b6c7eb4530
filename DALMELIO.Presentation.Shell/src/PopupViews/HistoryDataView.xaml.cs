using System.Windows.Controls;

namespace DALMELIO.Presentation.Shell.UserControls.PopupViews
{
    public partial class HistoryDataView : UserControl
    {
        public HistoryDataView()
        {
            InitializeComponent();
        }
    }
}
