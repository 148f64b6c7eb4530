using System.Windows.Controls;

namespace DALMELIO.Presentation.Shell.UserControls.PopupViews
{
    public partial class AlertMessagesView : UserControl
    {
        public AlertMessagesView()
        {
            InitializeComponent();
        }
    }
}
