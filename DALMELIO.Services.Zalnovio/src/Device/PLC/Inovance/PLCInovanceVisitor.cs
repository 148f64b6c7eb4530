/*
 * Ties the generic PLC visitor to Inovance PLCs by supplying their connector.
 */
using HslCommunication;
using HslCommunication.Core;
using HslCommunication.Core.Net;
using HslCommunication.Profinet.Inovance;

namespace DALMELIO.Services.Zalnovio.Device.PLC.Inovance
{
    class PLCInovanceVisitor : PLCVisitorBase
    {
        public PLCInovanceVisitor(DeviceBase device) : base(device)
        {

        }
        /// <summary>
        /// Each call returns a new PLCInovanceConnector for the given model and protocol; nothing
        /// is cached.
        /// </summary>
        protected override IPlcConnetor CreatePlcConnetor(PLCModelEnums model, PLCCommunicationProtocolEnum protocol)
        {

            return new PLCInovanceConnector(model, protocol);
        }
    }
}
