/*
 * Keeps a checkable list of items that mirrors the device service's devices, stores the checked
 * devices and the chosen layout in the tool's input setting, and decides which items are shown for
 * the layout picked by three mutually exclusive flags. The constructor builds items for the
 * existing devices, restores their checks from the setting, subscribes to collection changes and
 * then applies the saved display mode. Checking an item calls back into this view model, which
 * updates the setting, recomputes the tri-state select-all flag and attaches or detaches the
 * device's status handler. Collection changes are handled on the main dispatcher. A removed
 * device's check state is held so that a device with the same id added in the same change can be
 * put back at its index with that state.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.HMI;
using DALMELIO.Core.Collections;
using DALMELIO.Core;
using DALMELIO.Services.Zalnovio.HMI.Tools.Basic;
using DALMELIO.Algorithm.Wrapper;
using DALMELIO.Core.Enums;
using DALMELIO.Models.Base.Specific.Log;

namespace DALMELIO.Presentation.ViewModels.HMI.Basic
{
    public class HMIDeviceStatusViewModel : HMIToolThumbnailViewModel
    {
        /// <summary>
        /// Fetched once in the constructor; its Devices list also supplies the index used when a
        /// removed device is put back.
        /// </summary>
        IDeviceService _deviceService;

        private bool _isHorizontalList = false;

        /// <summary>
        /// Setting true clears the other two layout flags and re-derives DisplayMode. Setting false
        /// clears only this flag, so all three flags can end up false.
        /// </summary>
        public bool IsHorizontalList
        {
            get { return _isHorizontalList; }
            set
            {
                if (_isHorizontalList != value)
                {
                    _isHorizontalList = value;
                    this.RaisePropertyChanged(() => IsHorizontalList);

                    // The nested assignments set the other flags to false, which never reaches
                    // their own SetDisplayMode branch, so each true assignment recomputes the mode
                    // once.
                    if (value == true)
                    {
                        IsLayoutCombine = false;
                        IsVerticalList = false;
                        SetDisplayMode();
                    }
                }
            }
        }

        private bool _isVerticalList = false;

        public bool IsVerticalList
        {
            get { return _isVerticalList; }
            set
            {
                if (_isVerticalList != value)
                {
                    _isVerticalList = value;
                    this.RaisePropertyChanged(() => IsVerticalList);

                    if (value == true)
                    {
                        IsLayoutCombine = false;
                        IsHorizontalList = false;
                        SetDisplayMode();
                    }
                }
            }
        }

        /// <summary>
        /// At construction items follow the service's device order; later devices are appended
        /// unless they are being put back after a removal.
        /// </summary>
        private ObservableCollection<DeviceItemViewModel> _deviceItems = new ObservableCollection<DeviceItemViewModel>();

        public HMIDeviceStatusViewModel(IHMITool tool) : base(tool)
        {
            _deviceService = ServiceManager.Instance.GetService<IDeviceService>();
            foreach (var item in _deviceService.Devices)
            {
                // Add attaches the item's UpdateDisplayAction before the loop below sets
                // IsChecked, so restoring a check also subscribes the device's StatusChanged and
                // recomputes IsAllDevice.
                Add(item);
            }

            foreach (var items in DeviceItems)
            {
                if (Setting.DeviceItems.Contains(items.Device))
                {
                    items.IsChecked = true;
                }
            }

            _deviceService.DevicesChanged += DeviceService_DevicesChanged;
            // Because _isLayoutCombine starts true, a saved Combine mode changes no flag here; the
            // explicit SetDisplayMode call that follows makes sure CanDisplay is computed in every
            // case.
            InitStatusByDisplayMode();

            SetDisplayMode();
        }

        /// <summary>
        /// Carries the id of the last removed device from Remove to Add within one DevicesChanged
        /// batch; reset at the start of each batch.
        /// </summary>
        private string _movedId;
        /// <summary>
        /// Check state of the last item removed; null means no removal happened in the current
        /// batch.
        /// </summary>
        private bool? _movedCheckStatus;
        private bool? _isAllDevice = false;

        /// <summary>
        /// 是否全选Device
        /// </summary>
        public bool? IsAllDevice
        {
            get { return _isAllDevice; }
            set
            {
                if (_isAllDevice == value)
                    return;
                _isAllDevice = value;
                this.RaisePropertyChanged(() => IsAllDevice);

                // Null only reflects a mixed selection and leaves items alone; true or false
                // checks or unchecks every item, and each change re-enters UpdateDisplayCommand,
                // which recomputes this flag from the actual count.
                if (value.HasValue)
                {
                    UpdateDeviceItems(value.Value);
                }
            }
        }

        public ObservableCollection<DeviceItemViewModel> DeviceItems
        {
            get { return _deviceItems; }
            set
            {
                if (_deviceItems != value)
                {
                    _deviceItems = value;
                    this.RaisePropertyChanged(() => DeviceItems);
                }
            }
        }

        #region Binding
        /// <summary>
        /// Kept in the tool's input setting rather than a field, so the layout is saved with the
        /// tool.
        /// </summary>
        public DisplayMode DisplayMode
        {
            get { return Setting.DisplayMode; }
            set
            {
                if (Setting.DisplayMode != value)
                {
                    Setting.DisplayMode = value;
                    this.RaisePropertyChanged(() => DisplayMode);
                }
            }
        }

        /// <summary>
        /// Starts true, so Combine is the layout until InitStatusByDisplayMode applies the saved
        /// mode.
        /// </summary>
        private bool _isLayoutCombine = true;

        public bool IsLayoutCombine
        {
            get { return _isLayoutCombine; }
            set
            {
                if (_isLayoutCombine == value)
                    return;
                _isLayoutCombine = value;
                this.RaisePropertyChanged(() => IsLayoutCombine);
                if (value == true)
                {
                    IsHorizontalList = false;
                    IsVerticalList = false;
                    SetDisplayMode();
                }
            }
        }

        /// <summary>
        /// Localized labels, translated again on every read.
        /// </summary>
        public string Devices => TranslateHelper.Translate("HMI.DeviceStatus.Devices");

        public string Arrange => TranslateHelper.Translate("HMI.DeviceStatus.Arrange");

        public string All => TranslateHelper.Translate("HMI.DeviceStatus.All");

        public string Combine => TranslateHelper.Translate("HMI.DeviceStatus.Combine");

        public string Vertical => TranslateHelper.Translate("HMI.DeviceStatus.Vertical");

        public string Horizontal => TranslateHelper.Translate("HMI.DeviceStatus.Horizontal");

        public string Example => TranslateHelper.Translate("HMI.DeviceStatus.Example");

        #endregion

        /// <summary>
        /// StatusChanged is detached from every item, checked or not; removing a handler that was
        /// never attached has no effect on a .NET event.
        /// </summary>
        protected override void OnClean()
        {
            base.OnClean();
            _deviceService.DevicesChanged -= DeviceService_DevicesChanged;
            foreach (var item in DeviceItems)
            {
                item.Device.StatusChanged -= Device_StatusChanged;
                item.Device.DisplayNameChanged -= Device_DisplayNameChanged;
            }
        }

        private void InitStatusByDisplayMode()
        {
            // An unlisted mode falls to default and leaves the initial Combine flag in place.
            switch (DisplayMode)
            {
                case DisplayMode.Combine:
                    IsLayoutCombine = true;
                    break;
                case DisplayMode.Horizontal:
                    IsHorizontalList = true;
                    break;
                case DisplayMode.Vertical:
                    IsVerticalList = true;
                    break;
                default:
                    break;

            }
        }

        /// <summary>
        /// 设定DisplayMode
        /// </summary>
        private void SetDisplayMode()
        {
            // Priority is Vertical, then Horizontal, then Combine; if no flag is true, DisplayMode
            // keeps its value but visibility is still recomputed.
            if (IsVerticalList == true)
            {
                DisplayMode = DisplayMode.Vertical;
            }
            else if (IsHorizontalList == true)
            {
                DisplayMode = DisplayMode.Horizontal;
            }
            else if (IsLayoutCombine == true)
            {
                DisplayMode = DisplayMode.Combine;
            }
            UpdateDeviceStatus();
        }

        /// <summary>
        /// 更新DeviceStatus
        /// </summary>
        private void UpdateDeviceStatus()
        {
            //更新可显示设备
            if (IsLayoutCombine == true && DeviceItems.Count > 1)
            {
                for (int i = 0; i < DeviceItems.Count; i++)
                {
                    DeviceItems[i].CanDisplay = false;
                }
                var firstDevice = DeviceItems.FirstOrDefault(p => p.IsChecked == true && p.Device.Status != DeviceStatus.Closed);
                if (firstDevice != null)
                {
                    firstDevice.CanDisplay = true;
                }
                else
                {
                    // Safe to index here because the branch requires more than one item.
                    DeviceItems[0].CanDisplay = true;
                }
            }
            else
            {
                foreach (var item in DeviceItems)
                {
                    item.CanDisplay = true;
                }
            }
        }

        /// <summary>
        /// 全选或取消Device列表
        /// </summary>
        /// <param name="ischecked"></param>
        private void UpdateDeviceItems(bool ischecked)
        {
            foreach (var item in DeviceItems)
            {
                item.IsChecked = ischecked;
            }
        }

        private void DeviceService_DevicesChanged(object sender, CollectionChangedArgs<IDevice> e)
        {
            // The bound ObservableCollection is changed only on the main dispatcher thread.
            // Removals are handled before additions, so a device that is removed and added in the
            // same event can be put back at its new index with its old check state. Errors are
            // logged and then thrown again.
            ServiceManager.MainDispatcher.Invoke(() =>
            {
                try
                {
                    _movedId = null;
                    _movedCheckStatus = null;

                    //删除的项
                    if (e.RemovedItems.Any())
                    {
                        foreach (var device in e.RemovedItems)
                        {
                            _movedId = device.Id;
                            Remove(device);
                        }
                    }

                    ////添加的项
                    if (e.AddedItems.Any())
                    {
                        foreach (var device in e.AddedItems)
                        {
                            Add(device);
                        }
                    }
                }
                catch (Exception ex)
                {
                    RunningLog.WriteError(VPModule.MachineDiagnosis, "HMIDeviceStatus", "0x00820017", ex.ToString());
                    throw ex;
                }
            });
        }


        /// <summary>
        /// The action is attached before IsChecked is assigned at the restore step, so the restored
        /// check runs through UpdateDisplayCommand like a user click.
        /// </summary>
        private void Add(IDevice device)
        {
            var vm = new DeviceItemViewModel { Device = device };
            vm.UpdateDisplayAction += UpdateDisplayCommand;
            device.DisplayNameChanged += Device_DisplayNameChanged;
            // The item is put back only when the id matches the last removed device, the device is
            // in the service list and a check state was captured. Example: the service reorders
            // [A,B,C] to [C,A,B] by removing and adding C; C is inserted at index 0 with its old
            // check.
            if (_movedId != null && _movedId == device.Id && _deviceService.Devices.Contains(device) && _movedCheckStatus != null)
            {
                int index = _deviceService.Devices.IndexOf(device);
                DeviceItems.Insert(index, vm);
                vm.IsChecked = (bool)_movedCheckStatus;
            }
            else
                DeviceItems.Add(vm);
        }

        private void UpdateDisplayCommand(DeviceItemViewModel model)
        {
            // Counted before the setting and the select-all flag are updated, from the item state
            // that has just changed.
            int checkedCount = DeviceItems.Where(p => p.IsChecked).Count();
            UpdateDeviceStatus();

            // Keeps Setting.DeviceItems in step with the check box without adding duplicates.
            if (!Setting.DeviceItems.Contains(model.Device) && model.IsChecked == true)
            {
                Setting.DeviceItems.Add(model.Device);
            }
            else if (Setting.DeviceItems.Contains(model.Device) && model.IsChecked == false)
            {
                Setting.DeviceItems.Remove(model.Device);
            }


            //当IsAllDevice为false时，没有被选中的Device
            if (checkedCount == 0)
            {
                IsAllDevice = false;
            }
            //当IsAllDevice为true时，所有Device都被选中
            else if (checkedCount > 0 && checkedCount == DeviceItems.Count)
            {
                IsAllDevice = true;
            }
            //当IsAllDevice为null时，所有Device过程中，忽略所有选中或全部未选中
            else
            {
                IsAllDevice = null;
            }

            if (model.IsChecked == true)
            {
                // The handler is removed before it is added, so repeated checks never attach it
                // twice.
                model.Device.StatusChanged -= Device_StatusChanged;
                model.Device.StatusChanged += Device_StatusChanged;
            }
            else
            {
                model.Device.StatusChanged -= Device_StatusChanged;
            }
        }


        private void Device_DisplayNameChanged(object sender, Core.CustomEventArgs.ValueChangedEventArgs<string> e)
        {
            // Matched by Id, not by reference, so the lookup does not depend on the device object
            // instance.
            if (sender is IDevice device)
            {
                var item = _deviceItems.FirstOrDefault(p => p.Device.Id == device.Id);
                item?.UpdateDeviceDisplayName();
            }
        }

        private void Device_StatusChanged(object sender, EventArgs e)
        {
            // A status change can change which item is visible in Combine layout (a Closed device
            // is skipped), so visibility is recomputed before the item's Device binding is
            // refreshed.
            UpdateDeviceStatus();
            _deviceItems.FirstOrDefault(p => p.Device == sender)?.UpdateDeviceDisplayName();
        }

        private void Remove(IDevice device)
        {
            var item = DeviceItems.FirstOrDefault(x => x.Device == device);
            if (item == null)
                return;

            // Captured so that an Add in the same batch can restore the check state.
            _movedCheckStatus = item.IsChecked;
            item.UpdateDisplayAction -= UpdateDisplayCommand;
            device.DisplayNameChanged -= Device_DisplayNameChanged;
            device.StatusChanged -= Device_StatusChanged;
            DeviceItems.Remove(item);
            // The removed item may have been the one visible item in Combine layout.
            UpdateDeviceStatus();
        }

        /// <summary>
        /// Cast on every access; it throws if the tool's input setting is of another type.
        /// </summary>
        private HMIDeviceStatusInputSetting Setting => (HMIDeviceStatusInputSetting)HMITool.InputSetting;
    }

    /// <summary>
    /// One row per device; a change to IsChecked is reported to the owner through
    /// UpdateDisplayAction.
    /// </summary>
    public class DeviceItemViewModel : ViewModel
    {
        /// <summary>
        /// Public delegate field that the owner sets with += in Add and clears with -= in Remove.
        /// </summary>
        public Action<DeviceItemViewModel> UpdateDisplayAction;

        private IDevice _device;

        public IDevice Device
        {
            get { return _device; }
            set
            {
                if (_device != value)
                {
                    _device = value;
                    this.RaisePropertyChanged(() => Device);
                }
            }
        }

        private bool _isChecked;

        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                if (_isChecked != value)
                {
                    _isChecked = value;
                    this.RaisePropertyChanged(() => IsChecked);
                    // Called only on a real change and after the property notification, so the
                    // owner sees the new value.
                    UpdateDisplayAction?.Invoke(this);
                }
            }
        }

        /// <summary>
        /// Starts visible until the owner's UpdateDeviceStatus decides otherwise.
        /// </summary>
        private bool _canDisplay = true;

        public bool CanDisplay
        {
            get { return _canDisplay; }
            set
            {
                if (_canDisplay != value)
                {
                    _canDisplay = value;
                    this.RaisePropertyChanged(() => CanDisplay);
                }
            }
        }

        /// <summary>
        /// Raises a change on Device without replacing it so bindings re-read the device's display
        /// name and status.
        /// </summary>
        public void UpdateDeviceDisplayName()
        {
            this.RaisePropertyChanged(() => Device);
        }
    }
}
