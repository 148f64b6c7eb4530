using System.Windows.Controls;

namespace DALMELIO.Presentation.Shell.UserControls.PopupViews
{
    public partial class AboutDetailView : UserControl
    {
        public AboutDetailView()
        {
            InitializeComponent();
        }
    }
}
