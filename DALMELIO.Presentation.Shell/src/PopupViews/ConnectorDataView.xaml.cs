using System.Windows.Controls;

namespace DALMELIO.Presentation.Shell.UserControls.PopupViews
{
    public partial class ConnectorDataView : UserControl
    {
        public ConnectorDataView()
        {
            InitializeComponent();
        }
    }
}
