using System.Windows.Controls;

namespace DALMELIO.Presentation.Shell.UserControls.PopupViews
{
    public partial class EditModuleView : UserControl
    {
        public EditModuleView()
        {
            InitializeComponent();
        }
    }
}
