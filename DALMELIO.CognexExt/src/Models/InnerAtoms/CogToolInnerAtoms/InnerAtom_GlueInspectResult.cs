/*
 * Runs a glue-inspection result step: it evaluates the setting's result logic and publishes the
 * verdict as a bool and a string. For display, it gathers the result graphics of every inner atom
 * in the preceding step and relabels them as its own "Result" output.
 */
using Cognex.VisionPro;
using System.Collections.Generic;
using DALMELIO.CognexExt.Models.InnerAtoms;
using DALMELIO.CognexExt.Models.InnerAtoms.Base;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.CognexExt.Models.InnerAtoms.CogToolInnerAtoms
{
	public class InnerAtom_GlueInspectResult : InnerAtom_GlueResultBase
	{
		#region Data
		public const string CreatorName = "GlueInspectResult";
		#endregion

		#region public functions
		protected override AtomStatus DoRun()
		{
			base.DoRun();
			return (AtomStatus)RunCogTool();
		}

		public override IAtom Clone()
		{
			InnerAtom_GlueInspectResult atom = new();

			DoClone(atom);

			return atom;
		}

		protected override int DoRunCogTool()
		{
			// Run must come before OKNG and OKNGString are read so they reflect this run.
			_setting.LogicManager.Run();
			var ok = _setting.LogicManager.OKNG;
			var okOrNg = _setting.LogicManager.OKNGString;

			ChangeOutputValueByName(SegOKNG, ok);
			ChangeOutputValueByName(SegOKNGString, okOrNg);


			// Ok is returned even for an NG verdict, which appears only in the outputs.
			return (int)AtomStatus.Ok;
		}

		protected override void CreateSetting()
		{
			_setting = new InnerAtomSetting_GlueInspectResult(this);
			Setting = _setting;
		}

		public override List<GraphicInfo> GetResultGraphics(ICogTool tool = null)
		{
			var graphicInfos = new List<GraphicInfo>();
			foreach (InnerAtomBase posAtom in StepBlongTo.PreStep.InnerAtomsList)
			{
				var setting = posAtom.Setting as InnerAtomInputSettingBase;
				// Each atom is asked for graphics with its own setting's tool, which requires its
				// setting to be an InnerAtomInputSettingBase.
				graphicInfos.AddRange(posAtom.GetResultGraphics(setting.CogTool));
			}

			foreach (var info in graphicInfos)
			{
				// Relabeling makes every gathered graphic belong to this atom's Result output,
				// non-interactive, with NeedSetColor off.
				info.InnerAtomID = Id;
				info.Output = "Result";
				info.IsInteractive = false;
				info.NeedNotify = true;
				info.NeedSetColor = false;
			}

			return graphicInfos;
		}
		#endregion
	}


	public class InnerAtomSetting_GlueInspectResult : InnerAtomSetting_GlueResultBase
	{
		public InnerAtomSetting_GlueInspectResult(InnerAtomBase innerAtomBase) : base(innerAtomBase)
		{
		}
	}
}
