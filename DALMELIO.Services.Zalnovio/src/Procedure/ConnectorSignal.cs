/*
 * Connector that also carries a signal type, Trigger by default, written as a SignalType attribute
 * onto the element built by Connector.Serialize.
 */
using System.Xml.Linq;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.Procedure
{
    class ConnectorSignal : Connector, IConnectorSignal
    {
        public const string SegSignalType = "SignalType";
        public ConnectorSignal(IAtom src, IAtom target, SignalTypeEnum signalTypeEnum = SignalTypeEnum.Trigger) : base(src, target)
        {
            SignalType = signalTypeEnum;
        }

        public SignalTypeEnum SignalType { get; set; }

        public override XElement Serialize()
        {
            var ret = base.Serialize();
            // SetAttributeValue stores the enum member's name as text, e.g. Trigger.
            ret.SetAttributeValue(SegSignalType, SignalType);
            return ret;
        }
    }
}
