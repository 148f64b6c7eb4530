/*
 * Gives TalvoDor cameras a view model that reuses the base camera view model unchanged except for
 * the display precision of two properties.
 */
using Microsoft.Win32;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Recipe;
using DALMELIO.Presentation.ViewModels.Device;
using DALMELIO.Presentation.ViewModels.Device.Camera;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Services.Zalnovio.Device.Camera;

namespace DALMELIO.TalvoDorCamera
{
    public class TalvoDorCameraViewModel : CameraViewModelBase
    {
        public TalvoDorCameraViewModel(ICamera deviceEntity) : base(deviceEntity)
        {
            // Gain and gamma both show three digits.
            this.Gain.NumberOfDigits = 3;
            this.Gamma.NumberOfDigits = 3;
        }
    }
}
