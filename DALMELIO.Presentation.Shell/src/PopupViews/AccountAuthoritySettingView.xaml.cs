using System.Windows;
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

        // A role's switch is changeable only where the view model lets its row be changed.
        private void RoleEnabled_Loaded(object sender, RoutedEventArgs e)
        {
            var box = (CheckBox)sender;
            box.IsEnabled = (DataContext as AccountAuthoritySettingViewModel)?.UpdateRoleRowEnable(((VPRoleViewModel)box.DataContext).Role) == true;
        }
    }
}
