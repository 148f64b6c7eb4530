using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.CognexExt.Models.Atoms.Glue
{
    /// <summary>Glue inspection: measures the glue and gives its OK/NG verdict.</summary>
    public class AtomGlueInspect : AtomGlueBase
    {
        protected override void CreateSetting()
        {
            var setting = new AtomGlueInspectSetting(this);
            Setting = setting;
            setting.Initialize();
        }

        public override IAtom Clone()
        {
            var clone = new AtomGlueInspect();
            DoClone(clone);
            return clone;
        }
    }
}
