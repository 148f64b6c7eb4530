/*
 * Registers the LinkHou light controller as a LightControllerBase device. It reports
 * DeviceTypeEnum.LightLinkHou and supplies a fresh LinkHouLightSetting and a LinkHouLightVisitor
 * bound to this controller; all other behaviour is inherited from the base class.
 */
using System.IO.Ports;
using DALMELIO.Core.Log;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device.Visitors;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Core.Serialization;
using DALMELIO.Services.Zalnovio.Device.LightController.LinkHou;
using DALMELIO.Models.Base.Specific.Device;

namespace DALMELIO.Services.Zalnovio.Device.LightController
{
    public class LinkHouLight : LightControllerBase
    {
        public LinkHouLight() : base("LinkHouLight")
        {
        }

        public override DeviceTypeEnum DeviceType => DeviceTypeEnum.LightLinkHou;

        protected override LightSettingBase CreateLightSetting()
        {
            return new LinkHouLightSetting();
        }

        protected override IDeviceVisitor CreateVisitor()
        {
            return new LinkHouLightVisitor(this);
        }
    }
}
