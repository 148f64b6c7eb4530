/*
 * Code-behind for the login window. It copies the typed password into the view model's account and
 * refuses to close while no account is logged in, unless the HMI service reports runtime mode. In
 * runtime mode it also shows an exit text that closes the window.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DALMELIO.Core;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Presentation.ViewModels;
using DALMELIO.Presentation.ViewModels.AccountAuthority;

namespace DALMELIO.Presentation.Shell.Common.AccountAuthority
{
    /// <summary>
    /// Interaction logic for UserLoginDialog.xaml
    /// </summary>
    public partial class UserLoginDialog : DALMELIO.Presentation.Controls.Primitives.UiServiceAwareWindow
    {
        public UserLoginDialog()
        {
            InitializeComponent();
        }

        private void LoginPasswordBox_OnPasswordChanged(object sender, RoutedEventArgs e)
        {
            UserLoginViewModel viewModel = this.DataContext as UserLoginViewModel;
            if (viewModel != null)
            {
                // PasswordBox.Password is not a dependency property, so this handler pushes it
                // into the view model on every change.
                viewModel.MyVPAccount.Password = pwdBox.Password;
            }
        }


        private void UiServiceAwareWindow_Closing(object sender, CancelEventArgs e)
        {
            IAccountAuthorityService accountAuthService =
                ServiceManager.Instance.GetService<IAccountAuthorityService>();

            if (accountAuthService != null && accountAuthService.CurrentAccount == null)
            {
                // The result of GetService is dereferenced without a null check, so an IHMIService
                // must be registered whenever the window closes without a logged-in account.
                if (!ServiceManager.Instance.GetService<IHMIService>().IsRuntime)
                {
                    e.Cancel = true;
                }
            }
        }

        private void TextBlock_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Close raises Closing, so the account check still runs. The exit text is only made
            // visible in runtime mode, where that check does not cancel.
            this.Close();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (ServiceManager.Instance.GetService<IHMIService>().IsRuntime)
            {
                ExitLoginTextBlock.Visibility = System.Windows.Visibility.Visible;
            }
        }

    }
}
