using System;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Presentation.ViewModels.Device.Camera3D;

namespace DALMELIO.Wonsor3DLaser
{
    /// <summary>
    /// Settings panel of the Wonsor line-laser camera: exposure and trigger source beside the
    /// 3D camera items of the base.
    /// </summary>
    internal class Camera3DWonsorViewModel : Camera3DViewModelBase
    {
        private readonly Wonsor3DSetting _setting;

        public DoubleTextBoxHeaderViewModel Exposure { get; }

        public EnumChoiceHeaderViewModel WonsorTriggerSource { get; }

        public Camera3DWonsorViewModel(ICamera3D deviceEntity) : base(deviceEntity)
        {
            _setting = Device.Setting as Wonsor3DSetting;
            Exposure = new DoubleTextBoxHeaderViewModel("Camera3D.Exposure", OnSetExposure, () => _setting.Exposure)
            {
                MinValue = 10,
                MaxValue = 1100
            };
            WonsorTriggerSource = new EnumChoiceHeaderViewModel("Camera3D.TriggerSource", typeof(Wonsor3DTriggerSource), null);

            Items.Add(IPRefresh);
            Items.Add(Exposure);
            Items.Add(BatchPoint);
            Items.Add(WonsorTriggerSource);
            Items.Add(SamplingCycle);
            Items.Add(ReConnectGroup);
        }

        protected override void OnDeviceStatusChanged()
        {
            base.OnDeviceStatusChanged();
            if (Device.Status != DeviceStatus.Opened)
            {
                return;
            }
            using (LockOnLoadingParam())
            {
                Exposure.RaiseValue();
                BatchPoint.RaiseValue();
                SamplingCycle.RaiseValue();
            }
            WonsorTriggerSource.SelectItemChanged -= OnTriggerSourceChanged;
            WonsorTriggerSource.SelectedIndex = _setting.TriggerMode;
            WonsorTriggerSource.SelectItemChanged += OnTriggerSourceChanged;
        }

        private void OnTriggerSourceChanged(object sender, EventArgs e)
        {
            if (WonsorTriggerSource.SelectedItem != null)
            {
                _setting.Wonsor3DTriggerSource = (Wonsor3DTriggerSource)WonsorTriggerSource.SelectedItem.Value;
                SetParamValue(DeviceParameterEnum.Camera3DTriggerMode, _setting.Wonsor3DTriggerSource, x => UpdateControlState());
            }
        }

        private void OnSetExposure(double exposure)
        {
            if (!IsLoadingParam)
            {
                SetParamValue(DeviceParameterEnum.Camera3DExposure, exposure, x => _setting.Exposure = x);
            }
        }

        public override void UpdateControlState()
        {
            base.UpdateControlState();
            var opened = Device.Status == DeviceStatus.Opened;
            Exposure.IsEnabled = opened;
            WonsorTriggerSource.IsEnabled = opened;
            StartDataAcq.IsEnabled = StartDataAcq.IsEnabled && _setting.Wonsor3DTriggerSource == Wonsor3DTriggerSource.SoftwareTrigger;
        }
    }
}
