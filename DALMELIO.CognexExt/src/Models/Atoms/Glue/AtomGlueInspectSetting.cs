namespace DALMELIO.CognexExt.Models.Atoms.Glue
{
    /// <summary>Setting of glue inspection: the steps of a glue atom.</summary>
    public class AtomGlueInspectSetting : AtomGlueSettingBase
    {
        public AtomGlueInspectSetting(AtomGlueInspect atom) : base(atom) { }

        public override string LocalFileName => Atom.DisplayName.Split('_')[0] + ".glueinspect";

        protected override string ResultInnerAtomName => "GlueInspectResult";

        protected override string DisplayInnerAtomName => "GlueInspectDisplay";

        protected override string TranslatePrefix => "Atom.GlueInspect";
    }
}
