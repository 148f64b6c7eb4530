/*
 * Marks a PLC as Beckhoff through its device type and profinet values, and on request creates a
 * new setting object and a visitor bound to this device.
 */
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Device.Visitors;
using DALMELIO.Services.Zalnovio.Device.PLC.Beckhoff;

namespace DALMELIO.Services.Zalnovio.Device.PLC
{
    /// <summary>
    /// Beckhoff PLC device; it supplies its own setting and visitor types.
    /// </summary>
    public class PLCBeckhoff : PLCDeviceBase
    {
        public PLCBeckhoff() : base("Beckhoff")
        {

        }

        public override DeviceTypeEnum DeviceType => DeviceTypeEnum.PLCBeckhoff;

        public override PLCProfinetEnum Profinet => PLCProfinetEnum.Beckhoff;

        protected override PLCInputSettingAbstractBase CreatePLCSetting()
        {
            // Each call returns a new setting object; nothing is cached here.
            return new PLCBeckhoffSetting();
        }

        protected override IPLCVisitor CreatePLCVisitor()
        {
            // Passing this device ties the visitor to the instance that created it.
            return new PLCBeckhoffVisitor(this);
        }
    }
}
