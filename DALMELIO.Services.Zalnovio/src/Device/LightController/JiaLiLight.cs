/*
 * Registers the JiaLi light controller as a LightControllerBase device. It reports
 * DeviceTypeEnum.LightJiaLi and passes "JiaLi" to the base constructor. It creates a
 * JialiLightSetting for its configuration and a JiaLiLightVisitor bound to this controller.
 */
using System.IO.Ports;
using DALMELIO.Core.Log;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Device.Visitors;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Services.Zalnovio.Device.LightController.JiaLi;
using DALMELIO.Services.Zalnovio.Device.LightController.LinkHou;

namespace DALMELIO.Services.Zalnovio.Device.LightController
{
    public class JiaLiLight : LightControllerBase
    {
        public JiaLiLight() : base("JiaLi")
        {
        }

        public override DeviceTypeEnum DeviceType => DeviceTypeEnum.LightJiaLi;

        protected override LightSettingBase CreateLightSetting()
        {
            return new JialiLightSetting();
        }

        protected override IDeviceVisitor CreateVisitor()
        {
            return new JiaLiLightVisitor(this);
        }
    }
}
