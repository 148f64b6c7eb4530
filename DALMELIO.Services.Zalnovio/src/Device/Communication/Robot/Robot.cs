/*
 * Gives CommunicationBase a robot device type with an empty name. It uses RobotSetting as its
 * settings object. Initializing and uninitializing do no work and always report Success.
 */
using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
using DALMELIO.Core.Utilities;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Device.Visitors;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Services.Zalnovio.Device.DeviceEntities;

namespace DALMELIO.Services.Zalnovio.Device.Communication.Robot
{
    public class Robot : CommunicationBase
    {
        private RobotSetting _setting;

        public Robot() : base("")
        {
        }
        public override DeviceTypeEnum DeviceType => DeviceTypeEnum.CommunicationRobot;

        protected override IDeviceInputSetting CreateSetting()
        {
            // The created setting is also kept in _setting, so this class holds the same object it
            // hands to the base.
            _setting = new RobotSetting();
            return _setting;
        }

        protected override DeviceResultEnum OnInitialize()
        {
            return DeviceResultEnum.Success;
        }

        protected override DeviceResultEnum OnUnInitialize()
        {
            return DeviceResultEnum.Success;
        }
    }
}
