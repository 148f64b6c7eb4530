using System.Windows.Controls;

namespace DALMELIO.Presentation.Shell.UserControls.PopupViews
{
    public partial class CommandStatusView : UserControl
    {
        public CommandStatusView()
        {
            InitializeComponent();
        }
    }
}
