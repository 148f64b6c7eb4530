/*
 * Ties the generic PLC visitor to Keyence PLCs by supplying their connector.
 */
using HslCommunication;
using HslCommunication.Core;
using HslCommunication.Core.Net;
using HslCommunication.Profinet.Omron;

namespace DALMELIO.Services.Zalnovio.Device.PLC.Keyence
{
    class PLCKeyenceVisitor : PLCVisitorBase
    {
        public PLCKeyenceVisitor(DeviceBase device) : base(device)
        {

        }
        /// <summary>
        /// Each call returns a new PLCKeyenceConnector for the given model and protocol; nothing is
        /// cached.
        /// </summary>
        protected override IPlcConnetor CreatePlcConnetor(PLCModelEnums model, PLCCommunicationProtocolEnum protocol)
        {

            return new PLCKeyenceConnector(model, protocol);
        }
    }
}
