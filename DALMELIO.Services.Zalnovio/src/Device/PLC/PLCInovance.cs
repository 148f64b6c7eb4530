/*
 * Defines a PLC device registered under the name "Inovance". It fills in the two factory hooks
 * that PLCDeviceBase declares: a fresh PLCInovanceSetting for its input settings, and a
 * PLCInovanceVisitor tied to this device. It reports its device type and protocol as fixed enum
 * values.
 */
using HslCommunication.Profinet.Inovance;
using DALMELIO.Core;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Device.Visitors;

namespace DALMELIO.Services.Zalnovio.Device.PLC
{
    /// <summary>
    /// 汇川PLC
    /// </summary>
    public class PLCInovance : PLCDeviceBase
    {
        /// <summary>
        /// 实例化
        /// </summary>
        public PLCInovance() : base("Inovance")
        {
        }

        public override DeviceTypeEnum DeviceType => DeviceTypeEnum.PLCInovance;

        public override PLCProfinetEnum Profinet => PLCProfinetEnum.Inovance;

        /// <summary>
        /// 创建PLC设置
        /// </summary>
        /// <returns></returns>
        protected override PLCInputSettingAbstractBase CreatePLCSetting()
        {
            return new Inovance.PLCInovanceSetting();
        }

        /// <summary>
        /// 创建PLC访问器
        /// </summary>
        /// <returns></returns>
        protected override IPLCVisitor CreatePLCVisitor()
        {
            // Passes this device instance, so a new visitor is bound to the device that created
            // it.
            return new Inovance.PLCInovanceVisitor(this);
        }
    }
}
