/*
 * Defines a PLC device registered under the name "Mitsubishi". It fills in the two factory hooks
 * that PLCDeviceBase declares: a fresh PLCMitsubishiSetting for its input settings, and a
 * PLCMitsubishiVisitor tied to this device. It reports its device type and protocol as fixed enum
 * values.
 */
using HslCommunication.Profinet.Melsec;
using DALMELIO.Core;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Device.Visitors;

namespace DALMELIO.Services.Zalnovio.Device.PLC
{
    /// <summary>
    /// 三菱PLC
    /// </summary>
    public class PLCMitsubishi : PLCDeviceBase
    {
        /// <summary>
        /// 实例化
        /// </summary>
        public PLCMitsubishi() : base("Mitsubishi")
        {
        }

        public override DeviceTypeEnum DeviceType => DeviceTypeEnum.PLCMitsubishi;

        public override PLCProfinetEnum Profinet => PLCProfinetEnum.Mitsubishi;

        /// <summary>
        /// 创建PLC设置
        /// </summary>
        /// <returns></returns>
        protected override PLCInputSettingAbstractBase CreatePLCSetting()
        {
            return new Mitsubishi.PLCMitsubishiSetting();
        }

        /// <summary>
        /// 创建PLC访问器
        /// </summary>
        /// <returns></returns>
        protected override IPLCVisitor CreatePLCVisitor()
        {
            // Passes this device instance, so a new visitor is bound to the device that created
            // it.
            return new Mitsubishi.PLCMitsubishiVisitor(this);
        }
    }
}
