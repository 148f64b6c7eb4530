/*
 * Plugs the Allen-Bradley connector into the visitor base. The constructor hands the device to the
 * base class, and CreatePlcConnetor returns a new PLCAllenBradleyConnector for the given model and
 * protocol. Protocol-specific driver setup therefore happens later, in the connector's Create.
 */
using DALMELIO.Models.Base.Specific.Device;
namespace DALMELIO.Services.Zalnovio.Device.PLC.AllenBradley
{
    /// <summary>
    /// PLC的AllenBradley实现。生命周期依赖Device类，
    /// </summary>
    internal class PLCAllenBradleyVisitor: PLCVisitorBase
    {
        public PLCAllenBradleyVisitor(DeviceBase device)
            :base(device)
        {
        }

        /// <summary>
        /// 创建PLC AllenBradley的连接器
        /// </summary>
        /// <param name="model">PLC 的型号</param>
        /// <param name="protocol">PLC使用什么协议</param>
        /// <returns>连接器</returns>
        protected override IPlcConnetor CreatePlcConnetor(PLCModelEnums model, PLCCommunicationProtocolEnum protocol)
        {
            return new PLCAllenBradleyConnector(model, protocol);
        }
    }
}
