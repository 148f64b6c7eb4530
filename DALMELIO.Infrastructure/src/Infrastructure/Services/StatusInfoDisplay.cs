using DALMELIO.Models.Base.ViewModels;

namespace DALMELIO.Infrastructure.Services
{
    /// <summary>
    /// The status bar text of the main window, which the window binds to.
    /// </summary>
    public class StatusInfoDisplay : NotificationObject, IStatusInfoDisplay
    {
        private string _statusText;

        public string StatusText
        {
            get => _statusText;
            set
            {
                if (_statusText != value)
                {
                    _statusText = value;
                    RaisePropertyChanged();
                }
            }
        }
    }
}
