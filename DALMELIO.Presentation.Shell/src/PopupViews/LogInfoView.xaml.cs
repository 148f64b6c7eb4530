using System.Windows.Controls;

namespace DALMELIO.Presentation.Shell.UserControls.PopupViews
{
    public partial class LogInfoView : UserControl
    {
        public LogInfoView()
        {
            InitializeComponent();
        }
    }
}
