/*
 * Modbus PLC visitor whose only specialization is creating a PLCModBusConnector for the given
 * model and protocol; everything else comes from PLCVisitorBase.
 */
using HslCommunication;
using DALMELIO.Models.Base.Specific.Device.Visitors;

namespace DALMELIO.Services.Zalnovio.Device.PLC.ModBus
{
    class PLCModBusVistor : PLCVisitorBase
    {
        public PLCModBusVistor(DeviceBase device)
            : base(device)
        {
        }

        protected override IPlcConnetor CreatePlcConnetor(PLCModelEnums model, PLCCommunicationProtocolEnum protocol)
        {
            return new PLCModBusConnector(model, protocol);
        }
    }
}
