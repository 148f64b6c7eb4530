/*
 * Presents an OPT camera in the UI: every control-state update first forces fixed-frame auto
 * exposure, and each device status change reloads the selected pixel format from the OPT device
 * once it reports Opened.
 */
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Presentation.ViewModels.Device.Camera;

namespace DALMELIO.OPT
{
    public class OPTCameraViewModel : CameraViewModelBase
    {
        public OPTCameraViewModel(ICamera deviceEntity) : base(deviceEntity)
        {

        }

        public override void UpdateControlState()
        {
            _setting.AutoExposureType = CameraExposureAutoEnum.FixedFrame;
            base.UpdateControlState();
        }

        protected override void OnDeviceStatusChanged()
        {
            base.OnDeviceStatusChanged();
            LoadDeviceParam();
        }

        private void LoadDeviceParam()
        {
            if (Device.Status == DeviceStatus.Opened)
            {
                PixelFormat.SelectedItem = ((Visitor as OPTCameraVisitor).device).Format;

            }
        }
    }
}
