/*
 * Registers the OPT light controller as a LightControllerBase device reporting
 * DeviceTypeEnum.LightOPT. It supplies a fresh OptLightSetting as its configuration and an
 * OptLightVisitor bound to this controller; connection and initialization are inherited.
 */
using System.IO.Ports;
using DALMELIO.Core.Log;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Device.Visitors;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Services.Zalnovio.Device.LightController.Ellevel;
using DALMELIO.Services.Zalnovio.Device.LightController.Opt;

namespace DALMELIO.Services.Zalnovio.Device.LightController
{
    public class OptLight : LightControllerBase
    {
        public OptLight() : base("OptLight")
        {
        }

        public override DeviceTypeEnum DeviceType => DeviceTypeEnum.LightOPT;
        protected override LightSettingBase CreateLightSetting()
        {
            return new OptLightSetting();
        }

        protected override IDeviceVisitor CreateVisitor()
        {
            return new OptLightVisitor(this);
        }
    }
}
