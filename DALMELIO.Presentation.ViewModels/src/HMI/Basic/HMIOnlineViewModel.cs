/*
 * Mirrors the global online/offline line status in a bindable flag and lets a command send a
 * status back out through the global signal service. Setup gets the service, subscribes to its
 * signal event, reads the current status and then asks the service to refresh it. Cleanup
 * unsubscribes, so OnClean relies on InitializeSettingItems having run first.
 */
using DALMELIO.Core;
using DALMELIO.Core.CustomEventArgs;
using DALMELIO.Core.Enums;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.GlobalSignal;
using DALMELIO.Models.Base.Specific.HMI;
using DALMELIO.Services.Zalnovio.GlobalSignal;
using System.Windows.Input;

namespace DALMELIO.Presentation.ViewModels.HMI.Basic
{
    public class HMIOnlineViewModel : HMIToolThumbnailViewModel
    {
        #region Fields
        bool _isOnline;
        IGlobalSignalService _globalSignalService;
        #endregion Fields

        #region Constructors
        public HMIOnlineViewModel(IHMITool tool) : base(tool)
        {
            SwitchLineStatusCommand = new Command("SwitchLineStatus", OnSwitchLineStatus);
        }
        #endregion Constructors

        #region Properties
        public bool IsOnline
        {
            get => _isOnline;
            set
            {
                if (_isOnline != value)
                {
                    _isOnline = value;
                    RaisePropertyChanged(nameof(IsOnline));
                }
            }
        }

        public ICommand SwitchLineStatusCommand { get; set; }
        #endregion Properties

        #region Methods
        protected override void InitializeSettingItems()
        {
            base.InitializeSettingItems();

            _globalSignalService = ServiceManager.Instance.GetService<IGlobalSignalService>();
            // The subscription comes before the refresh call below, so any OnlineSignal raised
            // during that call reaches the handler.
            _globalSignalService.SignalTriggered += GlobalSignalService_SignalTriggered;

            UpdateOnlineStatus();

            _globalSignalService.UpdateSignalOnLineStatus();
        }

        protected override void OnClean()
        {
            base.OnClean();

            _globalSignalService.SignalTriggered -= GlobalSignalService_SignalTriggered;
        }

        #region Event Handlers
        private void OnSwitchLineStatus(object obj)
        {
            // The signal carries the status IsOnline holds when the command runs, not its inverse;
            // inside this class IsOnline is only changed by UpdateOnlineStatus.
            _globalSignalService.SignalTrigger(
                new OnlineSignal(IsOnline ? OnLineStatus.Online : OnLineStatus.Offline));
        }

        private void GlobalSignalService_SignalTriggered(object sender, NotifyEventArgs<IGlobalSignal> e)
        {
            // Other global signal types are ignored; only an OnlineSignal makes the flag re-read
            // the service status.
            if (e.Instance is OnlineSignal)
            {
                UpdateOnlineStatus();
            }
        }

        private void UpdateOnlineStatus()
        {
            IsOnline = (_globalSignalService.OnLineStatus == OnLineStatus.Online);
        }
        #endregion Event Handlers
        #endregion Methods
    }
}
