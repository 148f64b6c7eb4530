using System.Windows.Controls;

namespace DALMELIO.Presentation.Shell.UserControls.PopupViews
{
    public partial class CalibResultItemEditView : UserControl
    {
        public CalibResultItemEditView()
        {
            InitializeComponent();
        }
    }
}
