using System.Windows.Controls;

namespace DALMELIO.Presentation.Shell.UserControls.PopupViews
{
    public partial class AccountAuthoritySettingView : UserControl
    {
        public AccountAuthoritySettingView()
        {
            InitializeComponent();
        }
    }
}
