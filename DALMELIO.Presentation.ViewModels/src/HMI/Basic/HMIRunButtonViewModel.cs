/*
 * Keeps the run button in step with the service's running status and the current account.
 * InitializeSettingItems subscribes to the status and account events and sets both states at once;
 * OnClean unsubscribes, so it relies on InitializeSettingItems having run first. Pressing the
 * button stops a running service or starts a stopped one. It does nothing for a forbidden account
 * or while the service is starting or stopping.
 */
using System;
using System.Windows.Input;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.HMI;
namespace DALMELIO.Presentation.ViewModels.HMI.Basic
{
    /// <summary>
    /// Run/stop toggle that follows the ZALNOVIO running status and is blocked for accounts without the
    /// Setup authority.
    /// </summary>
    public class HMIRunButtonViewModel : HMIToolThumbnailViewModel
    {
        public IconEnum DisabledImage { get; set; } = IconEnum.Abort;
        private bool _isRunning;
        private bool _isAccountForbid;
        private ICommand _runCommand;
        private IZalnovioService _zalnovioService;
        private IAccountAuthorityService _accountService;
        public HMIRunButtonViewModel(IHMITool tool) : base(tool)
        {
        }

        /// <summary>
        /// Raises a change notification on every set, even when the value is unchanged.
        /// </summary>
        public bool IsAccountForbid { get => _isAccountForbid; set { _isAccountForbid = value; RaisePropertyChanged(); } }
        public bool IsRunning { get { return _isRunning; } set { if (_isRunning != value) { _isRunning = value; RaisePropertyChanged(); } } }
        /// <summary>
        /// Created on first access and reused afterwards.
        /// </summary>
        public ICommand RunCommand { get { if (_runCommand == null) { _runCommand = new Command("Run", OnRun); } return _runCommand; } }

        protected override void InitializeSettingItems()
        {
            base.InitializeSettingItems();
            _zalnovioService = Core.ServiceManager.Instance.GetService<IZalnovioService>();
            _zalnovioService.StatusChanged += ZalnovioService_StatusChanged;
            UpdateState();
            _accountService = Core.ServiceManager.Instance.GetService<IAccountAuthorityService>();
            _accountService.AccountChanged += _accountService_AccountChanged;
            _accountService.AccountUpdated += _accountService_AccountUpdated;
            // Called directly with null arguments to set IsAccountForbid from the account current
            // at initialization; the handler does not read its arguments.
            _accountService_AccountUpdated(null, null);
        }

        private void _accountService_AccountUpdated(object sender, IVPAccount e)
        {
            // Both account handlers apply the same rule: the button is forbidden unless the
            // current account has the Setup authority.
            IsAccountForbid = false;
            if (_accountService.GetSystemAuthorityEnable(SystemAuthorities.Setup))
            {
                IsAccountForbid = false;
                return;
            }
            IsAccountForbid = true;
        }

        private void _accountService_AccountChanged(object sender, IVPAccount e)
        {
            IsAccountForbid = false;
            if (_accountService.GetSystemAuthorityEnable(SystemAuthorities.Setup))
            {
                IsAccountForbid = false;
                return;
            }
            IsAccountForbid = true;
        }

        protected override void OnClean()
        {
            base.OnClean();
            _zalnovioService.StatusChanged -= ZalnovioService_StatusChanged;
            _accountService.AccountChanged -= _accountService_AccountChanged;
            _accountService.AccountUpdated -= _accountService_AccountUpdated;
        }

        private void UpdateState()
        {
            // Status maps to (IsRunning, IsEnabled) as Running (true, true), Starting (true,
            // false), Stopping (false, false) and Stop (false, true), so the button is locked
            // during transitions. Any other status leaves both values as they were.
            if (_zalnovioService.Status == RunningStatus.Running)
            {
                IsRunning = true;
                IsEnabled = true;
            }
            else
            if (_zalnovioService.Status == RunningStatus.Starting)
            {
                IsRunning = true;
                IsEnabled = false;
            }
            else
            if (_zalnovioService.Status == RunningStatus.Stopping)
            {
                IsRunning = false;
                IsEnabled = false;
            }
            else
            if (_zalnovioService.Status == RunningStatus.Stop)
            {
                IsRunning = false;
                IsEnabled = true;
            }
        }

        private void ZalnovioService_StatusChanged(object sender, EventArgs e)
        {
            UpdateState();
        }

        private void OnRun(object obj)
        {
            if (IsAccountForbid)
            {
                return;
            }

            // Only the two steady states act; Starting and Stopping fall through without a call,
            // matching the disabled button.
            if (_zalnovioService.Status == RunningStatus.Running)
            {
                _zalnovioService.Stop();
            }
            else
            if (_zalnovioService.Status == RunningStatus.Stop)
            {
                _zalnovioService.Start();
            }
        }
    }
}
