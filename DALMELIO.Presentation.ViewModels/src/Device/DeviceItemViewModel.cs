/*
 * Row model for one device in the device list, exposing its name, icon, brand and group plus a
 * Status that follows the device. It subscribes to the device's name and status events in the
 * constructor and must be cleaned to detach them. Status updates raised on other threads are moved
 * onto the main dispatcher first.
 */
namespace DALMELIO.Presentation.ViewModels.Device
{
    using System;
    using System.Windows.Threading;
    using DALMELIO.Core;
    using DALMELIO.Core.CustomEventArgs;
    using DALMELIO.Core.Enums;
    using DALMELIO.Infrastructure.Utilities;
    using DALMELIO.Infrastructure.ViewModels;
    using DALMELIO.Models.Base;
    using DALMELIO.Models.Base.Specific.Device;
    using DALMELIO.Models.Base;
    using ZALNOVIO = DALMELIO.Services.Zalnovio;
    using System.ComponentModel;
    using DALMELIO.Models.Base.Specific;

    public class DeviceItemViewModel : ViewModel
    {
        private DeviceStatus _status;
        private IDevice _device;
        public IDevice Device => _device;

        public string Name => Device.DisplayName;

        public DeviceTypeEnum DeviceType => _device.DeviceType;
        public object Icon { get; }
        public string BrandName { get; }
        public string GroupName { get; }

        public DeviceStatus Status
        {
            get => _status;
            set
            {
                // Notifies only on a real change, so repeated status events with the same value do
                // not refresh bindings.
                if (_status != value)
                {
                    _status = value;
                    RaisePropertyChanged(nameof(Status));
                }
            }
        }

        public DeviceItemViewModel(IDevice deviceEntity)
        {
            _device = deviceEntity;

            // Fake devices show the group, key and icon of OriginalToolInfo rather than those of
            // their own ToolInfo.
            ToolInfo toolInfo = deviceEntity is IFakeDevice fakeDevice ? fakeDevice.OriginalToolInfo : deviceEntity.ToolInfo;
            GroupName = toolInfo.GroupName;
            BrandName = toolInfo.Key;
            Icon = IconRepository.GetIcon(toolInfo.Icon);
            Status = deviceEntity.Status;

            deviceEntity.DisplayNameChanged += _device_DisplayNameChanged;
            deviceEntity.StatusChanged += DeviceEntity_StatusChanged;
        }

        private void DeviceEntity_StatusChanged(object sender, EventArgs e)
        {
            if (ServiceManager.MainDispatcher.CheckAccess())
            {
                Status = _device.Status;
            }
            else
            {
                // Off the UI thread, the handler re-queues itself asynchronously at Send priority
                // with the same arguments. It re-reads _device.Status when it runs on the
                // dispatcher.
                ServiceManager.MainDispatcher.BeginInvoke(VDispatcherPriority.Send, DeviceEntity_StatusChanged, sender, e);
            }
        }

        private void _device_DisplayNameChanged(object sender, ValueChangedEventArgs<string> e)
        {
            RaiseName();
        }

        public void RaiseName()
        {
            // Name has no backing field, so raising this notification makes bindings re-read
            // Device.DisplayName.
            RaisePropertyChanged("Name");
        }

        protected override void OnClean()
        {
            _device.DisplayNameChanged -= _device_DisplayNameChanged;
            _device.StatusChanged -= DeviceEntity_StatusChanged;
            base.OnClean();
        }
    }
}
