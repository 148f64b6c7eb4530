/*
 * Registers the CST light controller as a LightControllerBase device. It reports
 * DeviceTypeEnum.LightCST and supplies a fresh CstLightSetting and a CstLightVisitor bound to this
 * controller; every other behaviour comes from the base class.
 */
using System.IO.Ports;
using DALMELIO.Core.Log;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Device.Visitors;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Core.Serialization;
using DALMELIO.Services.Zalnovio.Device.LightController.Cst;

namespace DALMELIO.Services.Zalnovio.Device.LightController
{
    public class CstLight : LightControllerBase
    {
        public CstLight() : base("CstLight")
        {
        }

        public override DeviceTypeEnum DeviceType => DeviceTypeEnum.LightCST;

        protected override IDeviceVisitor CreateVisitor()
        {
            return new CstLightVisitor(this);
        }

        protected override LightSettingBase CreateLightSetting()
        {
            return new CstLightSetting();
        }
    }
}
