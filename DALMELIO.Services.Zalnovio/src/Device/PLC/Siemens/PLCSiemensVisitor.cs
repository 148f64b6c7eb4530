/*
 * Plugs the Siemens connector into the visitor base. The constructor hands the device to the base
 * class, and CreatePlcConnetor returns a new PLCSiemensConnector for the given model and protocol.
 * Driver choice and S7 configuration therefore happen in the connector.
 */
using DALMELIO.Models.Base.Specific.Device;

namespace DALMELIO.Services.Zalnovio.Device.PLC.Siemens
{
    /// <summary>
    /// PLC的Siemens实现。生命周期依赖Device类，
    /// </summary>
    internal class PLCSiemensVisitor: PLCVisitorBase
    {
        public PLCSiemensVisitor(DeviceBase device)
            :base(device)
        {
        }

        /// <summary>
        /// 创建西门子Connector
        /// </summary>
        /// <param name="model">PLC 的型号，HSL使用此型号和SiemensVersion</param>
        /// <param name="protocol">PLC使用什么协议</param>
        /// <returns>连接器</returns>
        protected override IPlcConnetor CreatePlcConnetor(PLCModelEnums model, PLCCommunicationProtocolEnum protocol)
        {
            return new PLCSiemensConnector(model, protocol);
        }
    }
}
