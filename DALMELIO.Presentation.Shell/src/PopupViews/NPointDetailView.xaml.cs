using System.Windows.Controls;

namespace DALMELIO.Presentation.Shell.UserControls.PopupViews
{
    public partial class NPointDetailView : UserControl
    {
        public NPointDetailView()
        {
            InitializeComponent();
        }
    }
}
