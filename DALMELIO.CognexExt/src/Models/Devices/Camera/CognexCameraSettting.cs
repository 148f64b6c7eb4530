/*
 * Cognex camera settings whose Gamma starts at 0.5 and is set back to 0.5 after the base reset
 * runs.
 */
using DALMELIO.Services.Zalnovio.Device.Camera;
namespace DALMELIO.CognexExt.Models.Devices.Camera
{
    public class CognexCameraSettting : CameraSettingBase
    {
        public CognexCameraSettting()
        {
            Gamma = 0.5;
        }

        protected override void OnReset()
        {
            base.OnReset();
            Gamma = 0.5;
        }
    }
}
