/*
 * Adds an SpMode checkbox to the shared light view model, backed by the device's
 * EllevelLightSetting. Ticking it stores the flag in the setting and pushes LightSpMode to the
 * device, and UpdateControlState enables it only while the device is not closed and a model is
 * selected.
 */
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Presentation.ViewModels.Device.Light;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Services.Zalnovio.Device.LightController;

namespace DALMELIO.EllevelLight
{
    public class EllevelLightViewModel : LightViewModelBase
    {
        EllevelLightSetting _setting;

        public CheckBoxHeaderViewModel SpMode { get; }

        public EllevelLightViewModel(IDevice deviceEntity):base(deviceEntity, LightProfinetEnum.Ellevel)
        {
            _setting = deviceEntity.Setting as EllevelLightSetting;
            // The getter reads the stored setting, so the box shows the saved value rather than a
            // value read back from the device.
            SpMode = new CheckBoxHeaderViewModel("Light.SpMode", SetSpMode, () => _setting.SpMode);
           
            Items.Add(SpMode);

        }

        private void SetSpMode(bool value)
        {
            _setting.SpMode = value;
            SetParamValue(DeviceParameterEnum.LightSpMode, value);
        }

        public override void UpdateControlState()
        {
            bool isStop = Device.Status == DeviceStatus.Closed;
            bool hasModels = Model.Items.Count > 0 && Model.SelectedIndex >= 0;

            bool isDevOn = !isStop;
            bool isModelChoosen = hasModels;
            bool canEdit = isDevOn && isModelChoosen;

                SpMode.IsEnabled = canEdit;
            base.UpdateControlState();
        }
    }
}
