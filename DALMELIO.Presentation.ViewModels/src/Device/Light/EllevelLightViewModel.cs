/*
 * Light settings view model for the Ellevel profinet, adding an SP mode checkbox row that writes
 * to the Ellevel setting and forwards the value to the controller as a device parameter.
 */
using DALMELIO.Services.Zalnovio.Device.LightController;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Models.Base.Utilities;
using DALMELIO.Models.Base.Specific;

namespace DALMELIO.Presentation.ViewModels.Device.Light
{
    public class EllevelLightViewModel : LightViewModelBase
    {
        private EllevelLightSetting _setting;

        public CheckBoxHeaderViewModel SpMode { get; }

        public EllevelLightViewModel(IDevice deviceEntity) : base(deviceEntity, LightProfinetEnum.Ellevel)
        {
            _setting = deviceEntity.Setting as EllevelLightSetting;
            SpMode = new CheckBoxHeaderViewModel(@"Light.SpMode", SetSpMode, () => _setting.SpMode);
            Items.Add(SpMode);
        }

        /// <summary>
        /// Keeps the stored setting and the controller parameter in step whenever the checkbox
        /// changes.
        /// </summary>
        private void SetSpMode(bool value)
        {
            _setting.SpMode = value;
            SetParamValue(DeviceParameterEnum.LightSpMode, value);
        }

        /// <summary>
        /// SP mode follows the base configuration rule: it is editable only when a model is
        /// selected and the device is not opened.
        /// </summary>
        public override void UpdateControlState()
        {
            var isIdle = Device.Status == DeviceStatus.Opened;
            var isValid = this.Model.Items.Count > 0 && this.Model.SelectedIndex >= 0;
            var isNotBusy = !isIdle;
            var isEnabled = isValid && isNotBusy;
            SpMode.IsEnabled = isEnabled;

            base.UpdateControlState();
        }
    }

}
