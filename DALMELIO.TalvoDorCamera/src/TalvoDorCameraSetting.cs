/*
 * Settings type for this camera, adding nothing to CameraSettingBase.
 */
using DALMELIO.Services.Zalnovio.Device.Camera;

namespace DALMELIO.TalvoDorCamera
{
    public class TalvoDorCameraSetting : CameraSettingBase
    {
    }
}
