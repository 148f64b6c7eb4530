using System.Windows.Controls;

namespace DALMELIO.Presentation.Shell.UserControls.PopupViews
{
    public partial class HelpTopicView : UserControl
    {
        public HelpTopicView()
        {
            InitializeComponent();
        }
    }
}
