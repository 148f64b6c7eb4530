/*
 * Connector that also implements IConnectorFlow; it adds no state and serializes exactly like
 * Connector.
 */
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.Procedure
{
    class ConnectorFlow : Connector, IConnectorFlow
    {
        public ConnectorFlow(IAtom src, IAtom target) : base(src, target)
        {
        }
    }
}
