/*
 * Holds a loop container's settings: a loop count reference (custom value 1), a continue-flag
 * reference (custom value true) and a switch for the count, which defaults to true. Deserialize
 * and Serialize read and write these as LoopNumber and LoopContinueFlag elements, each wrapping a
 * RefItem, plus a LoopNumberEnable attribute. Import and Export handle the same fields along with
 * child atoms, through the container's external import and export helpers.
 */
using System.Xml.Linq;
using DALMELIO.AlgorithmCntr.Models;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.AlgorithmCntr.Models.Atoms.ContainerAtoms
{
	public class AtomAlgoLogicLoopSetting : ContainerAtomSettingBase
	{
		private const string SegLoopNumber = "LoopNumber";

		private const string SegLoopNumberEnable = "LoopNumberEnable";

		private const string SegLoopContinueFlag = "LoopContinueFlag";

		public RefItemBase LoopNumber
		{
			get;
			set;
		}

		public RefItemBase LoopContinueFlag
		{
			get;
			set;
		}

		public bool LoopNumberEnable
		{
			get;
			set;
		} = true;


		public AtomAlgoLogicLoopSetting(ContainerAtomBase cntrAtomBase)
			: base(cntrAtomBase)
		{
			LoopNumber = CreateRefItem<int>();
			LoopNumber.CustomValue = 1;
			LoopContinueFlag = CreateRefItem<bool>();
			LoopContinueFlag.CustomValue = true;
		}

		/// <summary>
		/// If the LoopNumber or LoopContinueFlag element is absent, Element returns null and the
		/// chained Element call throws; a missing LoopNumberEnable attribute reads as true.
		/// </summary>
		protected override void DoDeserialize(XElement ele)
		{
			base.DoDeserialize(ele);
			XElement loopNumberElement = ele.Element("LoopNumber").Element("RefItem");
			LoopNumber.Deserialize(loopNumberElement);
			XElement continueFlagElement = ele.Element("LoopContinueFlag").Element("RefItem");
			LoopContinueFlag.Deserialize(continueFlagElement);
			LoopNumberEnable = XmlHelper.GetAttributeValue(ele, "LoopNumberEnable", true);
		}

		protected override XElement DoSerialize()
		{
			XElement xElement = base.DoSerialize();
			XElement xElement2 = new XElement("LoopNumber");
			xElement2.Add(LoopNumber.Serialize());
			xElement.Add(xElement2);
			XElement xElement3 = new XElement("LoopContinueFlag");
			xElement3.Add(LoopContinueFlag.Serialize());
			xElement.Add(xElement3);
			xElement.SetAttributeValue("LoopNumberEnable", LoopNumberEnable);
			return xElement;
		}

		/// <summary>
		/// Unlike DoDeserialize, this does not call the base method; child atoms come in through
		/// ExternImportAtoms instead.
		/// </summary>
		protected override void DoImport(XElement ele)
		{
			AtomContainerObjectExtern.ExternImportAtoms(base.CntrAtomBase, ele, ChildAtoms);
			XElement loopNumberElement = ele.Element("LoopNumber").Element("RefItem");
			LoopNumber.Deserialize(loopNumberElement);
			XElement continueFlagElement = ele.Element("LoopContinueFlag").Element("RefItem");
			LoopContinueFlag.Deserialize(continueFlagElement);
			LoopNumberEnable = XmlHelper.GetAttributeValue(ele, "LoopNumberEnable", true);
		}

		/// <summary>
		/// Builds a fresh Setting element instead of starting from the base output, so only
		/// exported child atoms and the loop fields are written.
		/// </summary>
		protected override XElement DoExport()
		{
			XElement xElement = new XElement("Setting");
			XElement content = AtomContainerObjectExtern.ExternExportAtoms(base.CntrAtomBase, ChildAtoms);
			xElement.Add(content);
			XElement xElement2 = new XElement("LoopNumber");
			xElement2.Add(LoopNumber.Serialize());
			xElement.Add(xElement2);
			XElement xElement3 = new XElement("LoopContinueFlag");
			xElement3.Add(LoopContinueFlag.Serialize());
			xElement.Add(xElement3);
			xElement.SetAttributeValue("LoopNumberEnable", LoopNumberEnable);
			return xElement;
		}
	}
}
