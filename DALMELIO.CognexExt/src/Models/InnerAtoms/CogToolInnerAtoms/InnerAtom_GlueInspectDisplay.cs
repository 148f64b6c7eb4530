/*
 * Defines a glue-inspection display step whose setting builds an InspectLabelDisplayManager from
 * the step two before this one and the step just before it.
 */
using DALMELIO.CognexExt.Models.InnerAtoms.Base;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.CognexExt.Models.InnerAtoms.CogToolInnerAtoms
{
	public class InnerAtom_GlueInspectDisplay : InnerAtom_GlueDisplayBase
	{
		public const string CreatorName = "GlueInspectDisplay";
		public override IAtom Clone()
		{
			InnerAtom_GlueInspectDisplay atom = new();

			DoClone(atom);

			return atom;
		}
		protected override void CreateSetting()
		{
			_settings = new InnerAtomSetting_GlueInspectDisplay(this);
			Setting = _settings;
		}
	}

	public class InnerAtomSetting_GlueInspectDisplay : InnerAtomSetting_GlueDisplayBase
	{
		public InnerAtomSetting_GlueInspectDisplay(InnerAtom_GlueInspectDisplay atom) : base(atom)
		{
		}
		public override void Initialize()
		{
			// Always replaces the manager and initializes it with the parent atom; StepBlongTo
			// must have two preceding steps.
			LabelDisplayManager = new InspectLabelDisplayManager(MyInnerAtom.StepBlongTo.PreStep.PreStep, MyInnerAtom.StepBlongTo.PreStep);
			LabelDisplayManager.Initialize(MyInnerAtom.ParentAtom);
		}

		protected override void CreateLabelDisplayManager()
		{
			// Creates a manager only when none exists and sets ParentAtom without calling
			// Initialize.
			if (LabelDisplayManager == null)
			{
				LabelDisplayManager = new InspectLabelDisplayManager(MyInnerAtom.StepBlongTo.PreStep.PreStep, MyInnerAtom.StepBlongTo.PreStep);
				LabelDisplayManager.ParentAtom = MyInnerAtom.ParentAtom;
			}
		}


	}
}
