/*
 * Detail view for a fake device. It copies the setting's error message at construction, shows only
 * the display name field, and keeps the name, connect and reset controls disabled.
 */
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Presentation.ViewModels.Common;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Services.Zalnovio.Device.Fake;

namespace DALMELIO.Presentation.ViewModels.Device
{
    public class FakeDeviceViewModel : DeviceViewModelBase
    {
        private FakeDeviceSetting _setting;
        private string _errorMsg;
        public string ErrorMsg
        {
            get => _errorMsg;
            set
            {
                _errorMsg = value;
                RaisePropertyChanged(nameof(ErrorMsg));
            }
        }

        public FakeDeviceViewModel(IDevice deviceEntity) : base(deviceEntity)
        {
            // Requires the device's Setting to be a FakeDeviceSetting, since the result of the
            // cast is read on the next line.
            _setting = deviceEntity.Setting as FakeDeviceSetting;
            ErrorMsg = _setting.ErrorMsg;
            Items.Add(DisplayName);
        }

        public override void UpdateControlState()
        {
            base.UpdateControlState();
            // Applied after the base call, so these three stay disabled whatever the base sets.
            DisplayName.IsEnabled = false;
            ConnectCommand.IsEnabled = false;
            ResetParamsCommand.IsEnabled = false;
        }

        protected override void DoMount()
        {
            MessageVm.Update(string.Empty, MessageLevel.Error);
        }
    }
}
