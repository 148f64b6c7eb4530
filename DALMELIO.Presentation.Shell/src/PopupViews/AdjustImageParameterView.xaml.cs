using System.Windows.Controls;

namespace DALMELIO.Presentation.Shell.UserControls.PopupViews
{
    public partial class AdjustImageParameterView : UserControl
    {
        public AdjustImageParameterView()
        {
            InitializeComponent();
        }
    }
}
