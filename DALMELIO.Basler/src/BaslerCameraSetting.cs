/*
 * Adds no settings of its own; everything comes from CameraSettingBase.
 */
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Services.Zalnovio.Device.Camera;

namespace DALMELIO.Basler
{
    public class BaslerCameraSetting :CameraSettingBase
    {
        public BaslerCameraSetting() : base()
        {

        }
    }
}
