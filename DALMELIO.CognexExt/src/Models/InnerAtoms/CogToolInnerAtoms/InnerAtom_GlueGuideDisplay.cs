/*
 * Concrete glue guide display. Its setting builds a GuideLabelDisplayManager from the step two
 * places before and the step one place before the owning step. Initialize always replaces the
 * manager and initializes it with the parent atom. CreateLabelDisplayManager only fills a missing
 * manager and just assigns ParentAtom.
 */
namespace DALMELIO.CognexExt.Models.InnerAtoms.CogToolInnerAtoms
{
    using DALMELIO.Models.Base.Specific.Enums;
    using DALMELIO.Models.Base.Specific.Procedure;

    public class InnerAtom_GlueGuideDisplay : InnerAtom_GlueDisplayBase
    {
        public const string CreatorName = "GlueGuideDisplay";

        public override IAtom Clone()
        {
            InnerAtom_GlueGuideDisplay clone = new InnerAtom_GlueGuideDisplay();
            DoClone(clone);

            return clone;
        }

        protected override void CreateSetting()
        {
            // _settings and Setting point to the same object, so the base class and the framework
            // see the same setting.
            _settings = new InnerAtomSetting_GlueGuideDisplay(this);
            Setting = _settings;
        }
    }

    public class InnerAtomSetting_GlueGuideDisplay : InnerAtomSetting_GlueDisplayBase
    {
        public InnerAtomSetting_GlueGuideDisplay(InnerAtom_GlueGuideDisplay atom) : base(atom)
        {
        }

        public override void Initialize()
        {
            // Needs the owning step to have two preceding steps. Any manager that already exists
            // is replaced.
            LabelDisplayManager = new GuideLabelDisplayManager(MyInnerAtom.StepBlongTo.PreStep.PreStep, MyInnerAtom.StepBlongTo.PreStep);
            LabelDisplayManager.Initialize(MyInnerAtom.ParentAtom);
        }

        protected override void CreateLabelDisplayManager()
        {
            if (LabelDisplayManager == null)
            {
                LabelDisplayManager = new GuideLabelDisplayManager(MyInnerAtom.StepBlongTo.PreStep.PreStep, MyInnerAtom.StepBlongTo.PreStep);
                this.LabelDisplayManager.ParentAtom = MyInnerAtom.ParentAtom;
            }
        }
    }
}
