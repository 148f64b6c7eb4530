/*
 * Generic base for HMI tools that show the boolean state of one pin on one device. The chosen
 * device id and display flags live in the tool's HMIPinStatusInputSetting, while the resolved
 * Device, the pin Info, Value and IsError are kept here for the view. Subclasses decide how a pin
 * is found, cleared and read and which device-specific events to follow. InitializeSettingItems
 * subscribes to the device service, resolves device and pin from the setting and reads once.
 * Changing DeviceId later resets pin and value, a removal of the selected device from the service
 * clears DeviceId, and OnClean drops the subscriptions.
 */
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Core;
using DALMELIO.Core.CustomEventArgs;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.HMI;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Services.Zalnovio.HMI.Tools.Basic;

namespace DALMELIO.Presentation.ViewModels.HMI.Basic
{
    /// <summary>
    /// TDevice must be a reference type implementing IDevice so service results can be converted
    /// with as; TPin is the pin description type the subclass works with.
    /// </summary>
    public abstract class HMIPinStatusViewModel<TDevice, TPin> : HMIToolThumbnailViewModel where TDevice : class, IDevice where TPin : class
    {
        public HMIPinStatusViewModel(IHMITool tool) : base(tool)
        {

        }

        #region Properties
        public string DeviceId
        {
            get => Setting.DeviceId;
            set
            {
                // Selecting the current device again returns early and keeps the selected pin.
                if (Setting.DeviceId == value)
                {
                    return;
                }

                Setting.DeviceId = value;

                var deviceService = ServiceManager.Instance.GetService<IDeviceService>();
                // A device that is not a TDevice becomes null through the as-cast; the Device
                // setter then moves handlers from the old device to the new one.
                Device = deviceService[value] as TDevice;
                // The pin is cleared both here and through ClearInfo, which also lets the subclass
                // reset its stored pin id against the new device.
                Info = default;
                ClearInfo();
                // Resets the shown state so the old device's reading is not displayed for the new
                // one.
                Value = false;
                RaisePropertyChanged(nameof(DeviceId));
                RaisePropertyChanged(nameof(DeviceName));
                RaisePropertyChanged(nameof(InfoName));
                // These four properties all depend on Device, so each is raised after the switch.
                RaisePropertyChanged(nameof(Infos));
            }
        }

        public bool ShowDeviceName
        {
            get => Setting.ShowDeviceName;
            set
            {
                if (Setting.ShowDeviceName == value)
                {
                    return;
                }

                Setting.ShowDeviceName = value;
                RaisePropertyChanged(nameof(ShowDeviceName));
            }
        }

        public bool ShowInfoName
        {
            get => Setting.ShowInfoName;
            set
            {
                if (Setting.ShowInfoName == value)
                {
                    return;
                }

                Setting.ShowInfoName = value;
                RaisePropertyChanged(nameof(ShowInfoName));
            }
        }

        public string DeviceName
        {
            get
            {
                if (Device == null)
                {
                    return string.Empty;
                }

                return Device.DisplayName;
            }
        }

        private bool _isError = false;
        public bool IsError
        {
            get => _isError;
            set
            {
                if (_isError == value)
                {
                    return;
                }

                _isError = value;
                RaisePropertyChanged(nameof(IsError));
            }
        }

        /// <summary>
        /// A new list on every read, holding only the service's devices that are of type TDevice.
        /// </summary>
        public IReadOnlyList<TDevice> Devices
        {
            get => ServiceManager.Instance.GetService<IDeviceService>().Devices.OfType<TDevice>().ToList();
        }

        private TDevice _device;
        public TDevice Device
        {
            get => _device;
            // The setter does not compare values: assigning the same device detaches and
            // reattaches its handlers and still raises Device.
            set
            {
                if (_device is not null)
                {
                    // Detaching the old device first stops its events from reaching this view
                    // model after the switch.
                    UnregisterDeviceChangedEvent(_device);
                    _device.DisplayNameChanged -= Device_DisplayNameChanged;
                }

                _device = value;

                if (_device is not null)
                {
                    if (_device is not null)
                    {
                        RegisterDeviceChangedEvent(_device);

                        // Remove-then-add keeps at most one DisplayNameChanged subscription per
                        // device.
                        _device.DisplayNameChanged -= Device_DisplayNameChanged;
                        _device.DisplayNameChanged += Device_DisplayNameChanged;
                    }
                }

                RaisePropertyChanged(nameof(Device));
            }
        }

        /// <summary>
        /// No change notification; callers raise InfoName themselves after changing Info.
        /// </summary>
        public TPin Info { get; set; }

        public abstract string InfoName { get; }

        private bool _value;
        public bool Value
        {
            get => _value;
            set
            {
                if (_value == value)
                {
                    return;
                }

                _value = value;
                RaisePropertyChanged(nameof(Value));
            }
        }

        public abstract IReadOnlyList<TPin> Infos { get; }

        protected HMIPinStatusInputSetting Setting
        {
            // Null when the tool's input setting is not an HMIPinStatusInputSetting; members that
            // read Setting then throw.
            get => HMITool.InputSetting as HMIPinStatusInputSetting;
        }

        #endregion

        #region Private Method

        protected abstract void RegisterDeviceChangedEvent(TDevice device);

        protected abstract void UnregisterDeviceChangedEvent(TDevice device);

        protected abstract bool ReadValue();

        protected abstract TPin GetInfo();

        protected abstract void ClearInfo();

        /// <summary>
        /// Order matters: the service subscription comes before Device is resolved, Device
        /// registers its handlers, and GetInfo is called only with a device present.
        /// </summary>
        protected override void InitializeSettingItems()
        {
            base.InitializeSettingItems();

            IsError = false;

            var deviceService = ServiceManager.Instance.GetService<IDeviceService>();
            // Remove-then-add prevents a second subscription if initialization runs again.
            deviceService.DevicesChanged -= DeviceService_DevicesChanged;
            deviceService.DevicesChanged += DeviceService_DevicesChanged;
            Device = deviceService[DeviceId] as TDevice;

            if (Device is not null)
            {
                Info = GetInfo();

                if (Info is not null)
                {
                    // First read happens synchronously; a throwing read sets IsError and leaves
                    // Value unchanged.
                    try
                    {
                        Value = ReadValue();

                        IsError = false;
                    }
                    catch
                    {
                        IsError = true;
                    }

                    // InfoName is raised only when a pin was resolved; DeviceName and Infos are
                    // raised whenever a device exists.
                    RaisePropertyChanged(nameof(InfoName));
                }

                RaisePropertyChanged(nameof(DeviceName));
                RaisePropertyChanged(nameof(Infos));
            }
        }

        #endregion

        #region Event Handle

        private void Device_DisplayNameChanged(object sender, ValueChangedEventArgs<string> e)
        {
            RaisePropertyChanged(nameof(DeviceName));
        }

        #endregion

        #region ViewModel

        /// <summary>
        /// Detaches from the service and the current device, whose events would otherwise keep
        /// calling into this view model.
        /// </summary>
        protected override void OnClean()
        {
            base.OnClean();


            ServiceManager.Instance.GetService<IDeviceService>().DevicesChanged -= DeviceService_DevicesChanged;

            if (Device is not null)
            {
                Device.DisplayNameChanged -= Device_DisplayNameChanged;
                UnregisterDeviceChangedEvent(Device);
            }
        }

        private void DeviceService_DevicesChanged(object sender, Core.Collections.CollectionChangedArgs<IDevice> e)
        {
            // Reacts only when a removed device carries the selected id; additions and other
            // removals are ignored.
            if (e.RemovedItems.Count > 0 && e.RemovedItems.FirstOrDefault(x => x.Id == DeviceId) is not null)
            {
                UnregisterDeviceChangedEvent(Device);
                // Clearing DeviceId runs its setter, which resolves the device for the cleared id
                // and resets pin, value and notifications.
                DeviceId = string.Empty;
            }
        }


        #endregion
    }
}
