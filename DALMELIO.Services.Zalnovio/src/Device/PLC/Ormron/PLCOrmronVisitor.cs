/*
 * Ties the generic PLC visitor to Omron PLCs by supplying their connector.
 */
using HslCommunication;
using HslCommunication.Core;
using HslCommunication.Core.Net;
using HslCommunication.Profinet.Omron;

namespace DALMELIO.Services.Zalnovio.Device.PLC.Ormron
{
    class PLCOrmronVisitor : PLCVisitorBase
    {
        public PLCOrmronVisitor(DeviceBase device) : base(device)
        {

        }
        /// <summary>
        /// Each call returns a new PLCOrmronConnector for the given model and protocol; nothing is
        /// cached.
        /// </summary>
        protected override IPlcConnetor CreatePlcConnetor(PLCModelEnums model, PLCCommunicationProtocolEnum protocol)
        {

            return new PLCOrmronConnector(model, protocol);
        }
    }
}
