/*
 * Drives the device page as one shared instance: a device list, a toolbox whose double-click feeds
 * the list's drop command, and a detail pane showing the view model of the selected device. View
 * models are built once per device through the factory, cached in the list's DeviceVms, and
 * mounted or unmounted as the selection moves. One that has been popped out into the device
 * manager window stays mounted until OnWindowClose. While the service status is anything but
 * STOPPED, the toolbox, the list and the import/export commands are switched into runtime mode,
 * and import runs behind a modal loading wizard that its task closes when done.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using DALMELIO.Core;
using DALMELIO.Core.Interfaces;
using DALMELIO.Core.Times;
using DALMELIO.Core.UtilityService;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.Interfaces;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Infrastructure.Services;
using DALMELIO.Infrastructure.ViewModels;

using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Factory;

namespace DALMELIO.Presentation.ViewModels.Device
{
    public class DevicePageViewModel : ViewModel
    {
        #region Fields

        private readonly IDeviceFactoryManager _deviceFactoryManager;
        private readonly IZalnovioService _zalnovioService;
        private readonly IDeviceService _deviceService;
        private readonly IMessageBoxService _messageBoxService;
        private readonly IWizardManager _wizardManager;
        private readonly IModalActionService _modalActionService;
        private readonly string _deviceFileExtension;
        private readonly string _deviceFileFilter;


        private DeviceViewModelBase _currentDeviceViewModel;

        /// <summary>
        /// Backing field for Instance. It is created lazily on first access, so the constructor and
        /// all its service lookups run only at that point.
        /// </summary>
        private static DevicePageViewModel _instance;

        #endregion Fields

        #region Properties

        public DeviceToolboxViewModel ToolboxViewModel { get; private set; }

        public DeviceListViewModel DeviceListViewModel { get; private set; }

        public DeviceViewModelBase CurrentDeviceViewModel
        {
            get { return _currentDeviceViewModel; }
            set
            {
                if (_currentDeviceViewModel != value)
                {
                    _currentDeviceViewModel = value;
                    RaisePropertyChanged(nameof(CurrentDeviceViewModel));
                }
            }
        }

        public string SettingUIHeader { get { return "Device.SettingUI.Header"; } }

        public ButtonCommand PopupOperationCommand { get; }
        public ButtonCommand ImportCommand { get; }

        public ButtonCommand ExportCommand { get; }

        #endregion Properties

        public static DevicePageViewModel Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new DevicePageViewModel();
                }

                return _instance;
            }
        }

        /// <summary>
        /// True for every status other than STOPPED, so any running or in-between state counts as
        /// runtime.
        /// </summary>
        private bool IsRuntime => _zalnovioService.Status != RunningStatus.STOPPED;

        #region ctor

        private DevicePageViewModel()
        {
            // The list is created first because the toolbox takes its DropCommand, so a
            // double-click on a tool goes through the same path as a drop on the list.
            DeviceListViewModel = new DeviceListViewModel();
            ToolboxViewModel = new DeviceToolboxViewModel(DeviceListViewModel.DropCommand);
            _deviceFactoryManager = ServiceManager.Instance.GetService<IDeviceFactoryManager>();
            _zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();
            _deviceService = ServiceManager.Instance.GetService<IDeviceService>();
            _messageBoxService = ServiceManager.Instance.GetService<IMessageBoxService>();
            _wizardManager = ServiceManager.Instance.GetService<IWizardManager>();
            _modalActionService = ServiceManager.Instance.GetService<IModalActionService>();

            _deviceFileExtension = _deviceService.DeviceFileExtension;
            // Builds the file-dialog filter in the usual "label|pattern" form; for example, an
            // extension of .dev gives "Device file(*.dev)|*.dev".
            _deviceFileFilter = "Device file(*" + _deviceFileExtension + ")|*" + _deviceFileExtension;

            DeviceListViewModel.SelectedItemChanged += OnSelectedItemChanged;
            PopupOperationCommand = new ButtonCommand("Device.Popup", OnPopupOperationCommand);
            ImportCommand = new ButtonCommand("Import", OnImportCommandExecuted)
            {
                Icon = IconEnum.Import,
                IsShowText = false
            };

            ExportCommand = new ButtonCommand("Export", OnExportCommandExecuted)
            {
                Icon = IconEnum.Export,
                IsShowText = false
            };
            _zalnovioService.StatusChanged += OnZalnovioServiceStatusChanged;

            // Both handlers are called once by hand so the enabled states and the detail pane
            // match the current status and selection before any event arrives; they ignore their
            // arguments, so null is fine.
            OnZalnovioServiceStatusChanged(null, null);
            OnSelectedItemChanged(null, null);
        }

        /// <summary>
        /// Proposes a desktop file named after the project file, or after the project folder when
        /// there is no file path, followed by a timestamp and the device extension. It exports only
        /// if the user confirms the save dialog, which may change the path.
        /// </summary>
        private void OnExportCommandExecuted(object obj)
        {
            string desktop = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
            string fileName = Path.GetFileNameWithoutExtension(_zalnovioService.ZalnovioFilePath);
            if (string.IsNullOrEmpty(fileName))
            {
                fileName = Path.GetFileNameWithoutExtension(_zalnovioService.ZalnovioFolder);
            }
            string path = Path.Combine(desktop, $"{fileName}-{DateTime.Now:yyyyMMdd_HHmmsss}{_deviceFileExtension}");
            if (DialogUtilities.SaveFile(ref path, _deviceFileFilter))
            {
                _deviceService.Export(path);
            }
        }

        /// <summary>
        /// The dialog opens at the desktop. Once a file is picked, the wizard starts inside a modal
        /// action, and its callback calls Import, which is also where the wizard gets closed.
        /// </summary>
        private void OnImportCommandExecuted(object obj)
        {

            string path = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
            if (DialogUtilities.OpenFile(_deviceFileFilter, path, out string filePath))
            {
                _modalActionService.DoModalAction(() =>
                {
                    _wizardManager.Startup("Loading", "Device.Importing", () =>
                    {
                        Import(filePath);
                    });
                });
            }
        }

        private void Import(string filePath)
        {
            var taskManager = ServiceManager.Instance.GetService<ITaskManager>();
            // Runs the import through the task manager under the name ImportDevice.
            taskManager.StartNewTaskProxy("ImportDevice", () =>
            {
                try
                {
                    CpuClock start = CpuClock.Now;
                    _deviceService.Import(filePath);
                    // Works out how long to pad after the import. For example, a TotalMilliSeconds
                    // of 200 gives a 300 ms sleep, while any result of 10 or less skips the sleep.
                    int delayMilliSeconds = (int)(500 - start.TotalMilliSeconds);
                    if (delayMilliSeconds > 10)
                    {
                        Thread.Sleep(delayMilliSeconds);
                    }
                }
                finally
                {
                    // Closing in finally means the loading wizard does not stay open when the
                    // import throws.
                    _wizardManager.Close();
                }
            });
        }

        /// <summary>
        /// Pushes the runtime flag to the toolbox and the list, and turns import and export off
        /// while runtime is on.
        /// </summary>
        private void OnZalnovioServiceStatusChanged(object sender, EventArgs e)
        {
            var isRuntime = IsRuntime;
            ToolboxViewModel.IsRuntime = isRuntime;
            DeviceListViewModel.IsRuntime = isRuntime;
            ImportCommand.IsEnabled = !isRuntime;
            ExportCommand.IsEnabled = !isRuntime;
        }

        #endregion ctor

        #region Override

        /// <summary>
        /// Cleans both child view models and detaches the selection handler, so this instance stops
        /// reacting to list selection.
        /// </summary>
        protected override void OnClean()
        {
            base.OnClean();
            ToolboxViewModel.Clean();
            DeviceListViewModel.Clean();
            DeviceListViewModel.SelectedItemChanged -= OnSelectedItemChanged;
        }

        #endregion Override

        #region Event Handlers

        private void OnSelectedItemChanged(object sender, EventArgs e)
        {
            // With nothing selected, the shown view model is unmounted and cleared; with nothing
            // shown either, this does nothing.
            if (DeviceListViewModel.SelectedItem == null)
            {
                if (CurrentDeviceViewModel != null)
                {
                    CurrentDeviceViewModel.Unmount();
                    CurrentDeviceViewModel = null;
                }

                return;
            }

            // Acts only when the selected device differs from the one shown, so reselecting the
            // same device does nothing. The old view model is left mounted if it is popped up,
            // because the popup window still uses it.
            if (CurrentDeviceViewModel == null || CurrentDeviceViewModel.Device != DeviceListViewModel.SelectedItem.Device)
            {
                if (CurrentDeviceViewModel != null)
                {
                    if (!CurrentDeviceViewModel.IsPoppedUp)
                    {
                        CurrentDeviceViewModel.Unmount();
                    }
                }

                // Reuses the cached view model for this device. A new one gets the current runtime
                // flag and is added to the cache, so later selections find it.
                DeviceViewModelBase deviceViewModel = DeviceListViewModel.DeviceVms.FirstOrDefault(p => p.Device == DeviceListViewModel.SelectedItem.Device);
                if (deviceViewModel == null)
                {
                    deviceViewModel = _deviceFactoryManager.DeviceVMCreatorFactory.CreateViewModel(DeviceListViewModel.SelectedItem.Device) as DeviceViewModelBase;
                    deviceViewModel.IsRuntime = IsRuntime;
                    DeviceListViewModel.DeviceVms.Add(deviceViewModel);
                }
                CurrentDeviceViewModel = deviceViewModel;
                // A view model already shown in the popup is not mounted a second time.
                if (!deviceViewModel.IsPoppedUp)
                {
                    CurrentDeviceViewModel.Mount();
                }
            }

        }

        /// <summary>
        /// Does nothing when no device is shown; otherwise it opens the popup through the modal
        /// action service for the view model captured at this point.
        /// </summary>
        private void OnPopupOperationCommand(object obj)
        {
            DeviceViewModelBase deviceViewModel = CurrentDeviceViewModel;
            if (deviceViewModel == null)
            {
                return;
            }
            ServiceManager.Instance.GetService<IModalActionService>().DoModalAction(OnPopupDeviceOperation, deviceViewModel);
        }

        protected virtual void OnPopupDeviceOperation(DeviceViewModelBase deviceViewModel)
        {
            // Returns early for a view model that is already popped up, so a second request opens
            // no second window. The view model is handed to the real-time interop service and
            // flagged before the window is shown.
            if (deviceViewModel.IsPoppedUp)
            {
                return;
            }
            ServiceManager.Instance.GetService<IRealTimeInteropService>().DeviceViewModel = deviceViewModel;
            IWindowPopupService windowPopupService = ServiceManager.Instance.GetService<IWindowPopupService>();
            deviceViewModel.IsPoppedUp = true;
            windowPopupService.ShowWindow(WindowType.DeviceManager);
        }
        /// <summary>
        /// Called when the popup window closes: unmounts the popped-up view models and clears the
        /// popped-up flag on every cached one, so the next selection mounts them again.
        /// </summary>
        public void OnWindowClose()
        {
            if (CurrentDeviceViewModel != null && CurrentDeviceViewModel.IsPoppedUp)
            {
                CurrentDeviceViewModel.Unmount();
            }
            foreach (var itm in DeviceListViewModel.DeviceVms)
            {
                if (itm.IsPoppedUp)
                {
                    if (itm != CurrentDeviceViewModel)
                    {
                        itm.Unmount();
                    }
                    itm.IsPoppedUp = false;
                }
            }
        }

        /// <summary>
        /// Remounts the shown view model when the window is shown; OnWindowClose unmounts it again
        /// if it was popped up.
        /// </summary>
        public void OnWindowShow()
        {
            if (CurrentDeviceViewModel != null)
            {
                CurrentDeviceViewModel.Mount();
            }
        }

        #endregion Event Handlers
    }
}
