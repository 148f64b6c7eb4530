using System.Windows.Controls;

namespace DALMELIO.Presentation.Shell.UserControls.PopupViews
{
    public partial class ConnectorCalcFunctionDesignerView : UserControl
    {
        public ConnectorCalcFunctionDesignerView()
        {
            InitializeComponent();
        }
    }
}
