/*
 * Defines a PLC device registered under the name "Keyence". It fills in the two factory hooks that
 * PLCDeviceBase declares: a fresh PLCKeyenceSetting for its input settings, and a
 * PLCKeyenceVisitor tied to this device. It reports its device type and protocol as fixed enum
 * values.
 */
using HslCommunication.Profinet.Keyence;
using DALMELIO.Core;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Device.Visitors;

namespace DALMELIO.Services.Zalnovio.Device.PLC
{
    /// <summary>
    /// 基恩士PLC
    /// </summary>
    public class PLCKeyence : PLCDeviceBase
    {
        /// <summary>
        /// 实例化
        /// </summary>
        public PLCKeyence() : base("Keyence")
        {
        }


        public override DeviceTypeEnum DeviceType => DeviceTypeEnum.PLCKeyence;

        public override PLCProfinetEnum Profinet => PLCProfinetEnum.Keyence;

        /// <summary>
        /// 创建PLC设置
        /// </summary>
        /// <returns></returns>
        protected override PLCInputSettingAbstractBase CreatePLCSetting()
        {
            return new Keyence.PLCKeyenceSetting();
        }

        /// <summary>
        /// 创建PLC访问器
        /// </summary>
        /// <returns></returns>
        protected override IPLCVisitor CreatePLCVisitor()
        {
            // Passes this device instance, so a new visitor is bound to the device that created
            // it.
            return new Keyence.PLCKeyenceVisitor(this);
        }
    }
}
