using System.Windows.Controls;
using DALMELIO.Presentation.ViewModels.AccountAuthority;

namespace DALMELIO.Presentation.Shell.UserControls.PopupViews
{
    public partial class AccountAuthoritySettingView : UserControl
    {
        public AccountAuthoritySettingView()
        {
            InitializeComponent();
            // The accounts and roles are listed when the window opens.
            Loaded += (sender, e) => (DataContext as AccountAuthoritySettingViewModel)?.UpdateItemsource();
        }
    }
}
