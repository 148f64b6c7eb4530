/*
 * Link from a source atom to a target atom, written as an XML element named Connector with the two
 * atom ids as Source and Target attributes; subclasses extend Serialize by adding attributes to
 * that base element.
 */
using System.Xml.Linq;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.Procedure
{
    class Connector : IConnector
    {
        private const string SegConnector = "Connector";

        public const string SegSource = "Source";
        public const string SegTarget = "Target";

        public IAtom SourceAtom { get; }
        public IAtom TargetAtom { get; }


        public Connector(IAtom src, IAtom target)
        {
            SourceAtom = src;
            TargetAtom = target;
        }
        public virtual XElement Serialize()
        {
            var ret = new XElement(SegConnector);

            ret.SetAttributeValue(SegSource, SourceAtom.Id);
            ret.SetAttributeValue(SegTarget, TargetAtom.Id);

            return ret;
        }

        public override string ToString()
        {
            // Unlike Serialize, this tolerates a null atom and prints an empty id for it.
            return base.ToString() + " " + SourceAtom?.Id + "->" + TargetAtom?.Id;
        }
    }
}
