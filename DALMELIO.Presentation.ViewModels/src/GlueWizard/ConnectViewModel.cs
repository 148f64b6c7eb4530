/*
 * Base for a toggle that connects or disconnects a device. Setting IsChecked to a new value calls
 * the virtual SetConnected. Subclasses then switch ConnectName between the two translated labels.
 */
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels;

namespace DALMELIO.Presentation.ViewModels.GlueWizard
{
    public class ConnectViewModel : ViewModel
    {
        protected string ConnectedDisplayName { get; }
        protected string ClosedDisplayName { get; }


        string _connectName;
        bool _isChecked;
        public ConnectViewModel()
        {
            // The label starts as the translated connected text, before any toggle has happened.
            _connectName = ConnectedDisplayName = TranslateHelper.Translate("GlueWizard.Connected");
            ClosedDisplayName = TranslateHelper.Translate("GlueWizard.Closed");
        }

        public string ConnectName
        {
            get { return _connectName; }
            set
            {
                if(_connectName != value)
                {
                    _connectName = value;
                    RaisePropertyChanged(nameof(ConnectName));
                }
            }
        }

        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                if (_isChecked != value)
                {
                    _isChecked = value;
                    // SetConnected runs before the change notification. A subclass that updates
                    // ConnectName therefore has it set by the time IsChecked is reported.
                    SetConnected(value);
                    RaisePropertyChanged(nameof(IsChecked));
                }
            }
        }

        public virtual void SetConnected(bool connect)
        {

        }
    }
}
