/*
 * An empty Do3Think settings type that adds nothing to CameraSettingBase.
 */
using DALMELIO.Services.Zalnovio.Device.Camera;

namespace DALMELIO.Do3Think
{
    public class Do3ThinkSetting : CameraSettingBase
    {
    }
}
