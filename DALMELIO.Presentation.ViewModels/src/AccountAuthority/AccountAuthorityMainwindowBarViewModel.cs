using DALMELIO.Infrastructure.ViewModels;

namespace DALMELIO.Presentation.ViewModels.AccountAuthority
{
    /// <summary>
    /// The account bar of a window's title bar; Mode tells which window shows it.
    /// </summary>
    public class AccountAuthorityMainwindowBarViewModel : ViewModel
    {
        public AccountAuthorityMainwindowBarViewModel(AccountBarMode mode)
        {
            Mode = mode;
        }

        public AccountBarMode Mode { get; }
    }
}
