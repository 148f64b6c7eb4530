using DALMELIO.Core;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Services.Zalnovio.AccountAuthority;

namespace DALMELIO.Presentation.ViewModels.AccountAuthority
{
    /// <summary>
    /// The sign-in dialog: the account name and password typed in, and the command that signs in
    /// with them through the account service and keeps the service's answer.
    /// </summary>
    public class UserLoginViewModel : ViewModel
    {
        private LoginResult? _loginResult;

        public UserLoginViewModel()
        {
            MyVPAccount = new VPAccount();
            LoginCommand = new ButtonCommand("AccountAuthority.Login", o => Login());
        }

        public IVPAccount MyVPAccount { get; }

        public ButtonCommand LoginCommand { get; }

        /// <summary>The answer to the last sign-in, or null before the first.</summary>
        public LoginResult? LoginResult
        {
            get { return _loginResult; }
            private set
            {
                _loginResult = value;
                RaisePropertyChanged();
            }
        }

        public void Login()
        {
            LoginResult = ServiceManager.Instance.GetService<IAccountAuthorityService>()?.LogIn(MyVPAccount);
        }
    }
}
