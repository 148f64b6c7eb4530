/*
 * Registers the Lux light controller as a LightControllerBase device reporting
 * DeviceTypeEnum.LightLux. It supplies a LuxLightSetting and a LuxLightVisitor bound to this
 * controller. Both types are named through the Lux namespace prefix, although the Ellevel
 * namespace is imported as well.
 */
using System.IO.Ports;
using DALMELIO.Core.Log;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Device.Visitors;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Services.Zalnovio.Device.LightController.Ellevel;
using DALMELIO.Services.Zalnovio.Device.LightController.Lux;

namespace DALMELIO.Services.Zalnovio.Device.LightController
{
    public class LuxLight : LightControllerBase
    {
        public LuxLight() : base("LuxLight")
        {
        }

        public override DeviceTypeEnum DeviceType => DeviceTypeEnum.LightLux;

        protected override LightSettingBase CreateLightSetting()
        {
            return new Lux.LuxLightSetting();
        }

        protected override IDeviceVisitor CreateVisitor()
        {
            return new Lux.LuxLightVisitor(this);
        }

    }
}
