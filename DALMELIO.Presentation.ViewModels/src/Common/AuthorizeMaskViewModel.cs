/*
 * Holds one permission text for binding, and the setter raises PropertyChanged on every
 * assignment, even when the value is the same.
 */
using DALMELIO.Infrastructure.ViewModels;

namespace DALMELIO.Presentation.ViewModels.Common
{
    public class AuthorizeMaskViewModel : ViewModel
    {
        private string _permissionText;

        public string PermissionText
        {
            get => _permissionText;
            set
            {
                _permissionText = value;
                RaisePropertyChanged("PermissionText");
            }
        }
    }
}
