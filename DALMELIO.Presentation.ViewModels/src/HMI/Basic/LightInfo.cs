/*
 * Lists the lamp channels of one light controller and exposes a single brightness for them. A new
 * Brightness value is sent to the controller for the selected channel only. With no controller,
 * the list is empty, the brightness is 0 and writes are skipped.
 */
using DALMELIO.Core;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Services.Zalnovio.Device.LightController;
using System.Linq;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Models.Base.Specific.HMI;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
namespace DALMELIO.Presentation.ViewModels.HMI.Basic
{
    public class LightInfo : CollectionViewModel<Models.Base.Specific.LampChannelInfo>
    {
        /// <summary>
        /// Stored as one byte, so brightness ranges from 0 to 255.
        /// </summary>
        private byte _brightness;
        private LightControllerBase _lightController;
        public LightInfo(LightControllerBase lightController) : base("Light")
        {
            _lightController = lightController;
            if (lightController != null)
            {
                base.AddRange(lightController.Channels.ToList());
                // The initial brightness is read from the controller's intensity parameter,
                // so the slider starts at the device value rather than at zero.
                lightController.Visitor.GetParamValue((Models.Base.Specific.Device.DeviceParameterEnum.LightChannelSetIntensity), out _brightness);
            }
            else
            {
                _brightness = 0;
            }
        }

        public byte Brightness
        {
            get { return _brightness; }
            set { if (value != _brightness) { _brightness = value; RaisePropertyChanged(); SetBrightness(); } }
        }

        private void SetBrightness()
        {
            // Without a selected channel, the new value is only stored and announced, not sent to
            // the device.
            if (_lightController != null && SelectedItem != null)
            {
                _lightController.SetChannel(SelectedItem, _brightness);
            }
        }
    }
}
