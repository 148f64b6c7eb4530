/*
 * Wraps a VPRole so a view can bind to its Enabled and CanDesign flags; each setter writes through
 * to the role and then raises change notification. Role must be set before either flag is used.
 */
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Services.Zalnovio.AccountAuthority;


namespace DALMELIO.Presentation.ViewModels.AccountAuthority
{
    public class VPRoleViewModel : ViewModel
    {
        public VPRole Role
        {
            get;
            set;
        }

        public bool RoleEnabled
        {
            get
            {
                return Role.Enabled;
            }
            set
            {
                Role.Enabled = value;
                RaisePropertyChanged(nameof(RoleEnabled));
            }
        }

        public bool CanDesign
        {
            get
            {
                return Role.CanDesign;
            }
            set
            {
                Role.CanDesign = value;
                RaisePropertyChanged(nameof(CanDesign));
            }
        }

        /// <summary>
        /// Re-raises notification for CanDesign only, so a view reloads that flag after the role
        /// was changed elsewhere.
        /// </summary>
        public void UpdateProperty()
        {
            RaisePropertyChanged(nameof(CanDesign));
        }
    }
}
