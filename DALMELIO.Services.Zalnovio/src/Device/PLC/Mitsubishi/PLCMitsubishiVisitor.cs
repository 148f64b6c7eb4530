/*
 * Ties the generic PLC visitor to Mitsubishi PLCs by supplying their connector.
 */
using HslCommunication;
using HslCommunication.Core;
using HslCommunication.Core.Net;
using HslCommunication.Profinet.Omron;

namespace DALMELIO.Services.Zalnovio.Device.PLC.Mitsubishi
{
    class PLCMitsubishiVisitor : PLCVisitorBase
    {
        public PLCMitsubishiVisitor(DeviceBase device) : base(device)
        {

        }
        /// <summary>
        /// Each call returns a new PLCMitsubishiConnector for the given model and protocol; nothing
        /// is cached.
        /// </summary>
        protected override IPlcConnetor CreatePlcConnetor(PLCModelEnums model, PLCCommunicationProtocolEnum protocol)
        {

            return new PLCMitsubishiConnector(model, protocol);
        }
    }
}
