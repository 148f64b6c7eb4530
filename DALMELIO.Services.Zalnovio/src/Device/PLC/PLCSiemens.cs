/*
 * Binds the Siemens family to the generic PLC device base. It passes the name "Siemens", reports
 * the Siemens device type and family, and supplies Siemens-specific setting and visitor objects
 * through the base factory methods.
 */
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Device.Visitors;

namespace DALMELIO.Services.Zalnovio.Device.PLC
{
    public class PLCSiemens : PLCDeviceBase
    {
        public PLCSiemens() : base("Siemens")
        {
        }
        public override DeviceTypeEnum DeviceType => DeviceTypeEnum.PLCSiemens;

        public override PLCProfinetEnum Profinet => PLCProfinetEnum.Siemens;

        protected override PLCInputSettingAbstractBase CreatePLCSetting()
        {
            return new Siemens.PLCSiemensSetting();
        }

        protected override IPLCVisitor CreatePLCVisitor()
        {
            return new Siemens.PLCSiemensVisitor(this);
        }
    }
}
