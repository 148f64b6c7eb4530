/*
 * Adds nothing to DeviceInputSettingBase, so a robot is configured only through the base settings.
 */
using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
using DALMELIO.Core.Utilities;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Log;

namespace DALMELIO.Services.Zalnovio.Device.Communication.Robot
{
    public class RobotSetting : DeviceInputSettingBase
    {
    }
}
