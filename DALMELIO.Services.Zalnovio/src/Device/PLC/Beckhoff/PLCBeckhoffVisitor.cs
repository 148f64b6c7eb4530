/*
 * Ties the base visitor to this PLC family by building a PLCBeckhoffConnector for the model and
 * protocol it is given.
 */
using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Log;

namespace DALMELIO.Services.Zalnovio.Device.PLC.Beckhoff
{
    /// <summary>
    /// 倍福读写器（执行命令的具体类）
    /// </summary>
    internal class PLCBeckhoffVisitor : PLCVisitorBase
    {
        public PLCBeckhoffVisitor(DeviceBase device) : base(device)
        {
        }

        /// <summary>
        /// Each call returns a new connector instance.
        /// </summary>
        protected override IPlcConnetor CreatePlcConnetor(PLCModelEnums model,PLCCommunicationProtocolEnum protocol)
        {
            return new PLCBeckhoffConnector(model, protocol);
        }
    }
}
