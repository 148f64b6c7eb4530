using DALMELIO.CognexExt.Models.InnerAtoms.CogToolInnerAtoms;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.CognexExt.Models.Atoms.Glue
{
    /// <summary>
    /// Glue guidance: finds the glue path's point and angle (X, Y, R) with its OK/NG verdict, and
    /// hands on the command it was triggered with.
    /// </summary>
    public class AtomGlueGuide : AtomGlueBase
    {
        private const string SegCommand = "Command";

        protected override void CreateSetting()
        {
            var setting = new AtomGlueGuideSetting(this);
            Setting = setting;
            setting.Initialize();
        }

        protected override void SetDefaultOutputItems()
        {
            base.SetDefaultOutputItems();
            AddOutputItem(InnerAtom_GlueGuideResult.SegX, true, typeof(double));
            AddOutputItem(InnerAtom_GlueGuideResult.SegY, true, typeof(double));
            AddOutputItem(InnerAtom_GlueGuideResult.SegR, true, typeof(double));
            AddOutputItem(SegCommand, true, typeof(string));
        }

        protected override void OutputResults(InnerAtom_GlueResultBase result)
        {
            var setting = Setting as AtomGlueGuideSetting;
            ChangeOutputValueByName(InnerAtom_GlueGuideResult.SegX, result.OutputItems.GetValueByName(InnerAtom_GlueGuideResult.SegX));
            ChangeOutputValueByName(InnerAtom_GlueGuideResult.SegY, result.OutputItems.GetValueByName(InnerAtom_GlueGuideResult.SegY));
            ChangeOutputValueByName(InnerAtom_GlueGuideResult.SegR, result.OutputItems.GetValueByName(InnerAtom_GlueGuideResult.SegR));
            ChangeOutputValueByName(SegCommand, setting.GetReferencedData(setting.Command) as string);
        }

        public override IAtom Clone()
        {
            var clone = new AtomGlueGuide();
            DoClone(clone);
            return clone;
        }
    }
}
