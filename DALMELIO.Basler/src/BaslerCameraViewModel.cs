/*
 * Adjusts the shared camera view model for Basler: it shows gamma to three decimals and gain as
 * whole numbers, and locks the reconnect fields while running.
 */
using DALMELIO.Presentation.ViewModels.Device.Camera;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Presentation.ViewModels.Property;

namespace DALMELIO.Basler
{
    public class BaslerCameraViewModel : CameraViewModelBase
    {
        public BaslerCameraViewModel(ICamera deviceEntity) : base(deviceEntity)
        {
            Gamma.NumberOfDigits = 3;
            Gain.NumberOfDigits = 0;
        }

        public override void UpdateControlState()
        {
            // The base runs first so that the two assignments below override whatever enable state
            // it gave the reconnect fields.
            base.UpdateControlState();
            ReConnectInterval.IsEnabled = !IsRuntime;
            ReConnectTimes.IsEnabled = !IsRuntime;
        }

    }
}
