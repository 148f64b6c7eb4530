/*
 * Defines a PLC device registered under the name "Ormron". It fills in the two factory hooks that
 * PLCDeviceBase declares: a fresh PLCOrmronSetting for its input settings, and a PLCOrmronVisitor
 * tied to this device. It reports its device type and protocol as fixed enum values.
 */
using HslCommunication.Profinet.Omron;
using DALMELIO.Core;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Device.Visitors;

namespace DALMELIO.Services.Zalnovio.Device.PLC
{
    /// <summary>
    /// 欧姆龙PLC
    /// </summary>
    public class PLCOrmron : PLCDeviceBase
    {
        /// <summary>
        /// 实例化
        /// </summary>
        public PLCOrmron() : base("Ormron")
        {
        }

        public override DeviceTypeEnum DeviceType => DeviceTypeEnum.PLCOrmron;

        public override PLCProfinetEnum Profinet => PLCProfinetEnum.Ormron;

        /// <summary>
        /// 创建PLC设置
        /// </summary>
        /// <returns></returns>
        protected override PLCInputSettingAbstractBase CreatePLCSetting()
        {
            return new Ormron.PLCOrmronSetting();
        }

        /// <summary>
        /// 创建PLC访问器
        /// </summary>
        /// <returns></returns>
        protected override IPLCVisitor CreatePLCVisitor()
        {
            // Passes this device instance, so a new visitor is bound to the device that created
            // it.
            return new Ormron.PLCOrmronVisitor(this);
        }
    }
}
