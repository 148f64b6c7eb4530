using System.Windows.Controls;

namespace DALMELIO.Presentation.Shell.UserControls.PopupViews
{
    public partial class VPSettingView : UserControl
    {
        public VPSettingView()
        {
            InitializeComponent();
        }
    }
}
