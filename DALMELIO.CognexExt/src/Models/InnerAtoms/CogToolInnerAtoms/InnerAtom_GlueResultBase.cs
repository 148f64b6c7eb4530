/*
 * Shared base for glue result steps. It adds an OKNG bool and an OKNGString output, hands validity
 * checks to a ResultLogicManager, and saves a NeedRecord flag and the manager alongside the base
 * setting's XML.
 */
using DALMELIO.CognexExt.Models.InnerAtoms.Base;
using DALMELIO.CognexExt.Models.InnerAtoms.CogToolInnerAtoms;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using Cognex.VisionPro;
using System.Xml.Linq;
using DALMELIO.Core.Serialization;
using DALMELIO.CognexExt.Models.InnerAtoms;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.CognexExt.Models.InnerAtoms.CogToolInnerAtoms
{
	public abstract class InnerAtom_GlueResultBase : InnerAtom_FeatureGrabbingResult
	{
		public const string SegOKNG = "OKNG";
		public const string SegOKNGString = "OKNGString";
		protected InnerAtomSetting_GlueResultBase _setting;

		#region public functions
		protected override AtomStatus DoRun()
		{
			base.DoRun();
			return (AtomStatus)RunCogTool();
		}

		public override bool GetSettingValidState()
		{
			// A missing manager counts as valid; otherwise its Validate decides.
			if (_setting.LogicManager == null)
			{
				return true;
			}

			return _setting.LogicManager.Validate();
		}

		protected override void SetDefaultOutputItems()
		{
			base.SetDefaultOutputItems();
			AddOutputItem(SegOKNG, true, typeof(bool));
			AddOutputItem(SegOKNGString, true, typeof(string));
		}
		#endregion
	}


	public class InnerAtomSetting_GlueResultBase : InnerAtomSetting_FeatureGrabbingResult
	{
		#region data
		const string SegNeedRecord = "NeedRecord";

		public bool NeedRecord { get; set; } = true;

		public InnerAtomSetting_GlueResultBase(InnerAtomBase innerAtomBase) : base(innerAtomBase)
		{
			// Created with the owning atom, so a new setting always has a manager until the public
			// setter replaces it.
			LogicManager = new ResultLogicManager(innerAtomBase);
		}

		public ResultLogicManager LogicManager { get; set; }

		#endregion


		#region protected functions
		protected override void DoDeserialize(XElement ele)
		{
			base.DoDeserialize(ele);
			// Passing the current value as the default keeps true when the attribute is absent.
			NeedRecord = XmlHelper.GetAttributeValue(ele, SegNeedRecord, NeedRecord);
			// Reads the child element named after the manager type and lets the manager restore
			// itself from it.
			LogicManager.Deserialize(ele.Element(nameof(ResultLogicManager)));
		}

		protected override XElement DoSerialize()
		{
			// The flag and the manager's element are added onto the base element, so base and
			// subclass data share one element.
			var element = base.DoSerialize();
			element.SetAttributeValue(SegNeedRecord, NeedRecord);
			element.Add(LogicManager.Serialize());

			return element;
		}
		#endregion
	}
}
