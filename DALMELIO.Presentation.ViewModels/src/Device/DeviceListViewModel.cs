/*
 * Keeps the device list screen in step with the device service. For each device it holds a
 * DeviceItemViewModel row in Items and a matching detail view model in DeviceVms, created through
 * the device factory. Changes reported by DevicesChanged are applied on the main dispatcher, and
 * adds, removals and moves all end by refreshing every device's mask. The drop, delete and move
 * commands do not edit the lists; they call the device service. IsRuntime disables drop and delete
 * and is pushed to every detail view model.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Threading;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Core.Log;
using DALMELIO.Core.Times;
using DALMELIO.Core.UtilityService;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Infrastructure.Services;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Factory;
using DALMELIO.Core.Interfaces;
using DALMELIO.Core.Enums;

namespace DALMELIO.Presentation.ViewModels.Device
{
    public class DeviceListViewModel : CollectionViewModel<DeviceItemViewModel>
    {
        private readonly IDeviceService _deviceService;
        private readonly IWizardManager _wizardManager;
        private readonly IDeviceFactoryManager _deviceFactoryManager;
        private readonly IModalActionService _modalActionService;
        private readonly IMessageBoxService _messageBoxService;
        private readonly ILoggerService _loggerService;
        private bool _isRuntime;
        private Command _dropCommand;
        private Command _deleteCommand;
        private ButtonCommand _upCommand;
        private ButtonCommand _downCommand;

        /// <summary>
        /// Created lazily on first access; the other command properties follow the same pattern.
        /// </summary>
        public Command DropCommand
        {
            get
            {
                if (_dropCommand == null)
                {
                    _dropCommand = new Command("Drop", OnDropCommand);
                }
                return _dropCommand;
            }
        }

        public Command DeleteCommand
        {
            get
            {
                if (_deleteCommand == null)
                {
                    _deleteCommand = new Command("Delete", OnDeleteCommand);
                }
                return _deleteCommand;
            }
        }

        public ButtonCommand UpCommand
        {
            get
            {
                if (_upCommand == null)
                {
                    _upCommand = new ButtonCommand("MoveUp", OnUpCommand);
                }
                return _upCommand;
            }
        }

        public ButtonCommand DownCommand
        {
            get
            {
                if (_downCommand == null)
                {
                    _downCommand = new ButtonCommand("MoveDown", OnDownCommand);
                }
                return _downCommand;
            }
        }

        public bool IsRuntime
        {
            get => _isRuntime;
            set
            {
                // Control state and the notification change only on a real change, but the value
                // is pushed to every detail view model on each set.
                if (_isRuntime != value)
                {
                    _isRuntime = value;
                    UpdateControlState();
                    RaisePropertyChanged("IsRuntime");
                }

                foreach (DeviceViewModelBase devicevm in DeviceVms)
                {
                    devicevm.IsRuntime = value;
                }
            }
        }

        public ObservableCollection<DeviceViewModelBase> DeviceVms { get; }

        public DeviceListViewModel() : base("DeviceList")
        {
            _deviceService = ServiceManager.Instance.GetService<IDeviceService>();
            _wizardManager = ServiceManager.Instance.GetService<IWizardManager>();
            _deviceFactoryManager = ServiceManager.Instance.GetService<IDeviceFactoryManager>();
            _modalActionService = ServiceManager.Instance.GetService<IModalActionService>();
            _messageBoxService = ServiceManager.Instance.GetService<IMessageBoxService>();
            _loggerService = ServiceManager.Instance.GetService<ILoggerService>();

            DeviceVms = new ObservableCollection<DeviceViewModelBase>();

            _deviceService.DevicesChanged += OnDevicesChanged;
            // A copy of the service's device list is passed, so later changes to the service
            // collection do not affect this loop.
            AddDeviceVMs(new List<IDevice>(_deviceService.Devices));
        }

        protected override void OnClean()
        {
            // Selection is cleared first; then every row is cleaned and removed, which detaches
            // each row from its device's events.
            SelectedItem = null;
            Items.ToArray().Foreach(RemoveDeviceVm);
            _deviceService.DevicesChanged -= OnDevicesChanged;

            // Each detail view model is cleaned on its own; an exception from one is swallowed so
            // the rest are still cleaned.
            foreach (IClean viewModel in DeviceVms)
            {
                try
                {
                    viewModel.Clean();
                }
                catch (Exception)
                {
                    //ignore
                }
            }
            DeviceVms.Clear();
            base.OnClean();
        }

        private void OnDevicesChanged(object sender, CollectionChangedArgs<IDevice> e)
        {
            // Calls that arrive off the UI thread are re-posted asynchronously at Normal priority,
            // so the lists are only changed on the main dispatcher.
            if (ServiceManager.MainDispatcher.CheckAccess())
            {
                switch (e.Mode)
                {
                    case CollectionChangedMode.Update:
                        // Removals are applied before additions, so the selection ends on the last
                        // added row.
                        if (e.RemovedItems != null)
                        {
                            RemoveDevices(e.RemovedItems);
                        }
                        if (e.AddedItems != null)
                        {
                            AddDeviceVMs(e.AddedItems);
                        }
                        break;
                    case CollectionChangedMode.Move:
                        {
                            // Only the rows are reordered. DeviceVms keeps its own order, since it
                            // is searched by device rather than by index.
                            Move(e.OldIndex, e.Index);
                            UpdateDeviceAuthorize();
                            break;
                        }
                    case CollectionChangedMode.Replace:
                        {
                            // Replace tears everything down and adds nothing; rows and detail view
                            // models are cleaned before the collections are emptied.
                            SelectedItem = null;
                            Items.ToArray().Foreach(RemoveDeviceVm);
                            foreach (IClean viewModel in DeviceVms)
                            {
                                viewModel.Clean();
                            }
                            DeviceVms.Clear();
                            Clear();
                            break;
                        }
                }
            }
            else
            {
                ServiceManager.MainDispatcher.BeginInvoke(VDispatcherPriority.Normal, OnDevicesChanged, sender, e);
            }
        }

        private void OnDropCommand(object obj)
        {
            // The whole drop runs inside a modal action, and only ToolViewModel payloads are
            // handled; any other payload is ignored.
            _modalActionService.DoModalAction(
                delegate
                {
                    if (obj is ToolViewModel tool)
                    {
                        ToolInfo info = tool.Info;
                        // The create permission is checked before any loading wizard opens. On
                        // failure the user sees the translated group name and permission
                        // description instead.
                        var permission = _deviceService.CheckDeviceCreatePermission(info);
                        if (permission != DeviceLicensePermissionEnum.LicenseOK)
                        {
                            string text = TranslateHelper.Translate(info.GroupName) + " " + TranslateHelper.Translate(EnumDescriptionHelper.GetTranslaterDescription(permission));
                            _messageBoxService.ShowMessageBox("Tips", text, "DeviceManagerWindow");
                        }
                        else
                        {
                            string text = TranslateHelper.Translate("Device.Loading");
                            // The translated Device.Loading text is a format string whose first
                            // placeholder receives the translated tool key.
                            text = string.Format(text, TranslateHelper.Translate(tool.Info.Key));

                            _wizardManager.Startup(
                            "Loading",
                            text,
                            () => DropAddDevice(tool.Info),
                            double.NaN,
                            WizardButtonEnum.Cancel,
                            true);
                        }
                    }
                });
        }

        private void DropAddDevice(ToolInfo toolInfo)
        {
            // Creation runs as a task named CreateDevice started through the task manager. The
            // wizard is closed from that task whether or not a device was created.
            ServiceManager.Instance.GetService<ITaskManager>().StartNewTaskProxy(
               "CreateDevice",
               () =>
               {
                   CpuClock begin = CpuClock.Now;
                   _deviceService.CreateDevice(toolInfo, out IDevice device);
                   // The remainder, 800 minus begin.TotalMilliSeconds, is slept only when it is
                   // above 10. For example, 300 gives a 500 ms sleep, while 795 leaves 5 and no
                   // sleep.
                   int remain = (int)(800 - begin.TotalMilliSeconds);
                   if (remain > 10)
                   {
                       System.Threading.Thread.Sleep(remain);
                   }

                   if (device != null)
                   {
                       // Only a created device is logged; a null result still reaches the wizard
                       // close below.
                       WriteUserOperationLog("Device", "Device.Add", device.DisplayName);
                   }

                   _wizardManager.Close();
               });
        }

        private void OnDeleteCommand(object obj)
        {
            if (obj is DeviceItemViewModel device)
            {
                var messagebox = ServiceManager.Instance.GetService<IMessageBoxService>();
                string text = TranslateHelper.Translate("Device.DeleteConfirm");
                text = string.Format(text, device.Device.DisplayName);
                // Deletion needs an explicit Yes in the confirmation, whose text is
                // Device.DeleteConfirm formatted with the device's display name.
                if (messagebox.ShowMessageBox("Tips", text, "DeviceManagerWindow", MessageBoxButtonEnum.YesNo) ==
                    MessageBoxResultExtend.Yes)
                {
                    IDevice entity = device.Device;
                    // Logged before the delete call, so the entry is written even if the deletion
                    // then throws.
                    WriteUserOperationLog("Device", "Device.Delete", entity.DisplayName);
                    _deviceService.DeleteDevice(device.Device, true);
                }
            }
        }

        private void OnDownCommand(object obj)
        {
            if (SelectedItem == null)
            {
                return;
            }
            // The row index is passed as the service index, so Items must be in the same order as
            // the service's devices.
            int index = Items.IndexOf(SelectedItem);
            // The last row cannot move down. For example, with 3 rows, index 2 is left alone and
            // index 1 moves to 2.
            if (index < Items.Count - 1)
            {
                _deviceService.MoveDevice(index, index + 1);
            }
        }

        private void OnUpCommand(object obj)
        {
            if (SelectedItem == null)
            {
                return;
            }
            int index = Items.IndexOf(SelectedItem);
            // The first row cannot move up; index 0 is left unchanged.
            if (index > 0)
            {
                _deviceService.MoveDevice(index, index - 1);
            }
        }

        protected void WriteUserOperationLog(string module, string mode, string deviceName)
        {
            // Module and mode are resource keys translated before logging. The detail text becomes
            // the translated mode followed by the quoted name; for example, mode text Add and name
            // Cam1 give Add 'Cam1'.
            IOperationLog logger = ServiceManager.Instance.GetService<ILoggerService>().OperationLog;
            module = TranslateHelper.GetTranslation(module, false);
            mode = TranslateHelper.GetTranslation(mode, false);
            deviceName = mode + " '" + deviceName + "'";

            logger.WriteOperationLog(module, mode, deviceName);
        }

        private void AddDeviceVMs(IList<IDevice> devices)
        {
            List<DeviceItemViewModel> addViewModels = new List<DeviceItemViewModel>();
            foreach (IDevice device in devices)
            {
                DeviceItemViewModel itemViewModel = new DeviceItemViewModel(device);
                // Every device gets a new row, even when a detail view model for it already
                // exists.
                base.Add(itemViewModel);
                addViewModels.Add(itemViewModel);

                // Detail view models are reused by device identity and created through the factory
                // only when none exists yet; new ones take the current IsRuntime.
                DeviceViewModelBase viewModel = DeviceVms.FirstOrDefault(p => p.Device == device);
                if (viewModel == null)
                {
                    viewModel = _deviceFactoryManager.DeviceVMCreatorFactory.CreateViewModel(device) as DeviceViewModelBase;
                    viewModel.IsRuntime = IsRuntime;
                    DeviceVms.Add(viewModel);
                }
            }

            if (addViewModels.Count > 0)
            {
                SelectedItem = addViewModels[addViewModels.Count - 1];
            }
            addViewModels.Clear();

            // Masks are refreshed for all devices, not just the new ones.
            UpdateDeviceAuthorize();
        }

        private void RemoveDevices(IList<IDevice> devices)
        {
            devices.Foreach(RemoveDevice);
            UpdateDeviceAuthorize();
        }

        private void RemoveDevice(IDevice device)
        {
            DeviceItemViewModel deviceVm = Items.FirstOrDefault(p => p.Device == device);
            if (deviceVm != null)
            {
                // isLast must be decided before the row is removed, because removal lowers Count.
                // For example, with 3 rows, removing index 2 selects index 1, while removing index
                // 0 selects the row that moves into index 0.
                int index = Items.IndexOf(deviceVm);
                //如果选中的设备是最后一个，那么删除设备之后，选中的项目需要是index==Count-1的那个。
                bool isLast = index == Items.Count - 1;
                RemoveDeviceVm(deviceVm);
                int selectIndex = isLast ? index - 1 : index;
                // Removing the only row gives selectIndex -1, so nothing is selected here and the
                // check below clears the selection.
                if (selectIndex >= 0 && selectIndex < Count)
                {
                    SelectedItem = Items[selectIndex];
                }
                // The matching detail view model is removed from DeviceVms without being cleaned
                // here.
                IViewModel viewModel = DeviceVms.FirstOrDefault(p => p.Device == device);
                if (viewModel != null)
                {
                    DeviceVms.Remove(viewModel as DeviceViewModelBase);
                }

            }
            if (Items.Count == 0)
            {
                SelectedItem = null;
            }
        }

        private void RemoveDeviceVm(DeviceItemViewModel deviceVM)
        {
            // Cleaning first detaches the row from its device's events before the row leaves the
            // collection.
            deviceVM?.Clean();
            base.Remove(deviceVM);
        }

        public void UpdateControlState()
        {
            // Up and down stay enabled in runtime; only drop and delete follow IsRuntime.
            DropCommand.IsEnabled = !IsRuntime;
            DeleteCommand.IsEnabled = !IsRuntime;
        }

        private void UpdateDeviceAuthorize()
        {
            foreach (DeviceViewModelBase deviceVm in DeviceVms)
            {
                // Asks each detail view model's mask to update its state.
                deviceVm.MaskVm.UpdateMaskState();
            }
        }
    }
}
