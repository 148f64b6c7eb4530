using System.Xml.Linq;
using DALMELIO.Services.Zalnovio.Procedure;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.CognexExt.Models.Atoms.Glue
{
    /// <summary>Setting of glue guidance: the steps of a glue atom, and the command the atom is triggered with.</summary>
    public class AtomGlueGuideSetting : AtomGlueSettingBase
    {
        private const string SegCommand = "Command";

        public AtomGlueGuideSetting(AtomGlueGuide atom) : base(atom)
        {
            Command = CreateRefItem(typeof(string));
        }

        public RefItemBase Command { get; private set; }

        public override string LocalFileName => Atom.DisplayName.Split('_')[0] + ".glueguide";

        protected override string ResultInnerAtomName => "GlueGuideResult";

        protected override string DisplayInnerAtomName => "GlueGuideDisplay";

        protected override string TranslatePrefix => "Atom.GlueGuide";

        protected override void DeserializeFromXml(XElement ele)
        {
            var command = ele.Element(SegCommand)?.Element("RefItem");
            if (command != null)
            {
                Command = CreateRefItem(command);
            }
        }

        protected override void SerializeToXml(XElement ele)
        {
            ele.Add(new XElement(SegCommand, Command.Serialize()));
        }
    }
}
