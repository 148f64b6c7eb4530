using System.Windows.Controls;

namespace DALMELIO.Presentation.Shell.UserControls.PopupViews
{
    public partial class CommandFormatView : UserControl
    {
        public CommandFormatView()
        {
            InitializeComponent();
        }
    }
}
