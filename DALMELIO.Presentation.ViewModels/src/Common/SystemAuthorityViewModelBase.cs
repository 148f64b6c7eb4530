/*
 * Keeps a flag showing whether the current account holds one system authority. The constructor
 * subscribes to the account service's AccountChanged and calls the handler once, so the flag
 * matches the account present at construction. Every later account change asks the service again,
 * and OnClean unsubscribes.
 */
using DALMELIO.Core;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;

namespace DALMELIO.Presentation.ViewModels.Common
{
    public class SystemAuthorityViewModelBase : ViewModel, ISystemAuthorityViewModel
    {
        private IAccountAuthorityService _accountService;
        private bool _isSystemAuthorityEnabled;

        public SystemAuthorityViewModelBase(SystemAuthorities systemAuthority)
        {
            SystemAuthority = systemAuthority;
            _accountService = ServiceManager.Instance.GetService<IAccountAuthorityService>();
            _accountService.AccountChanged += AccountService_AccountChanged;
            // The handler ignores its arguments and queries the service directly, so passing null
            // for both is enough.
            AccountService_AccountChanged(null, _accountService.CurrentAccount);
        }

        public SystemAuthorities SystemAuthority { get; }

        public bool IsSystemAuthorityEnabled
        {
            get
            {
                return _isSystemAuthorityEnabled;
            }
            private set
            {
                if (_isSystemAuthorityEnabled != value)
                {
                    _isSystemAuthorityEnabled = value;
                    RaisePropertyChanged(nameof(IsSystemAuthorityEnabled));
                }
            }
        }

        private void AccountService_AccountChanged(object sender, IVPAccount e)
        {
            this.IsSystemAuthorityEnabled = _accountService.GetSystemAuthorityEnable(SystemAuthority);
        }

        protected override void OnClean()
        {
            // Unsubscribing first stops later account changes from updating this instance once it
            // is cleaned.
            _accountService.AccountChanged -= AccountService_AccountChanged;
            base.OnClean();
        }
    }
}
