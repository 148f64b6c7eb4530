using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.AlgorithmCntr.Models.Atoms.ContainerAtoms
{
    /// <summary>
    /// Setting of a switch: the value it switches on and its cases, each a case atom among its
    /// children with the value that selects it and the outputs it hands to the switch.
    /// </summary>
    public class AtomAlgoLogicSwitchSetting : ContainerAtomSettingBase
    {
        private const string SegSwitchInputValue = "SwitchInputValue";
        private const string SegRefItem = "RefItem";
        private const string SegCaseItems = "CaseItems";

        public RefItemBase SwitchInputValue { get; set; }

        public bool InputValueIsBool { get; set; }

        /// <summary>The cases in the order they were added; the default case is the first.</summary>
        public IList<CaseItem> SwitchSelectedOutputItems { get; } = new List<CaseItem>();

        public CaseItem DefaultCaseItem { get; set; }

        public AtomAlgoLogicSwitchSetting(ContainerAtomBase cntrAtomBase) : base(cntrAtomBase)
        {
            SwitchInputValue = CreateRefItem<string>();
        }

        public CaseItem AddCaseItem(IAtom caseAtom, string caseValue, bool isDefault)
        {
            var caseItem = new CaseItem(caseAtom, caseValue, isDefault);
            SwitchSelectedOutputItems.Add(caseItem);
            return caseItem;
        }

        public void RemoveCaseItem(string caseAtomId)
        {
            var caseItem = SwitchSelectedOutputItems.FirstOrDefault(x => x.CaseAtomId == caseAtomId);
            if (caseItem != null)
            {
                SwitchSelectedOutputItems.Remove(caseItem);
            }
        }

        /// <summary>
        /// The case items for a copy of this switch, whose case atoms are the copies of these
        /// case atoms in the same order.
        /// </summary>
        public XElement CopyCaseItems(AtomAlgoLogicSwitchSetting target)
        {
            var caseItemsEle = SerializeCaseItems();
            foreach (var caseEle in caseItemsEle.Elements())
            {
                var index = ChildAtoms.IndexOf(ChildAtoms.FirstOrDefault(x => x.Id == caseEle.Attribute(CaseItem.SegCaseAtomId).Value));
                caseEle.SetAttributeValue(CaseItem.SegCaseAtomId, index >= 0 && index < target.ChildAtoms.Count ? target.ChildAtoms[index].Id : null);
            }
            return caseItemsEle;
        }

        /// <summary>
        /// Replaces the case items by those of the element, each joined to its case atom among the
        /// children; an item whose case atom is not there is left out.
        /// </summary>
        public void PaseCaseItems(XElement caseItemsEle)
        {
            SwitchSelectedOutputItems.Clear();
            DefaultCaseItem = null;
            if (caseItemsEle == null)
            {
                return;
            }
            foreach (var caseEle in caseItemsEle.Elements(CaseItem.SegCaseItem))
            {
                var caseAtom = ChildAtoms.FirstOrDefault(x => x.Id == XmlHelper.GetAttributeValue<string>(caseEle, CaseItem.SegCaseAtomId, null));
                if (caseAtom == null)
                {
                    continue;
                }
                var caseItem = AddCaseItem(caseAtom, XmlHelper.GetAttributeValue<string>(caseEle, CaseItem.SegCaseValue, null), XmlHelper.GetAttributeValue(caseEle, CaseItem.SegIsDefault, false));
                foreach (var outputEle in caseEle.Elements(RefInputItem.SegRefInputItem))
                {
                    caseItem.OutputItems.Add(caseAtom.Setting.CreateRefInputItem(outputEle));
                }
                if (caseItem.IsDefault)
                {
                    DefaultCaseItem = caseItem;
                }
            }
        }

        private XElement SerializeCaseItems()
        {
            var caseItemsEle = new XElement(SegCaseItems);
            foreach (var caseItem in SwitchSelectedOutputItems)
            {
                caseItemsEle.Add(caseItem.Serialize());
            }
            return caseItemsEle;
        }

        private void DeserializeSwitch(XElement ele)
        {
            SwitchInputValue.Deserialize(ele.Element(SegSwitchInputValue).Element(SegRefItem));
            InputValueIsBool = XmlHelper.GetAttributeValue(ele, nameof(InputValueIsBool), false);
            PaseCaseItems(ele.Element(SegCaseItems));
        }

        private void SerializeSwitch(XElement element)
        {
            element.Add(new XElement(SegSwitchInputValue, SwitchInputValue.Serialize()));
            element.SetAttributeValue(nameof(InputValueIsBool), InputValueIsBool);
            element.Add(SerializeCaseItems());
        }

        protected override void DoDeserialize(XElement ele)
        {
            base.DoDeserialize(ele);
            DeserializeSwitch(ele);
        }

        protected override XElement DoSerialize()
        {
            var element = base.DoSerialize();
            SerializeSwitch(element);
            return element;
        }

        protected override void DoImport(XElement ele)
        {
            base.DoImport(ele);
            DeserializeSwitch(ele);
        }

        protected override XElement DoExport()
        {
            var element = base.DoExport();
            SerializeSwitch(element);
            return element;
        }
    }

    /// <summary>
    /// One case of a switch: its case atom, the value that selects it and the outputs that the
    /// switch takes from it when it runs (references held by the case atom's setting).
    /// </summary>
    public class CaseItem
    {
        public const string SegCaseItem = "CaseItem";
        public const string SegCaseAtomId = "CaseAtomId";
        public const string SegCaseValue = "CaseValue";
        public const string SegIsDefault = "IsDefault";

        public CaseItem(IAtom caseAtom, string caseValue, bool isDefault)
        {
            MyCaseAtom = caseAtom;
            CaseValue = caseValue;
            IsDefault = isDefault;
        }

        public IAtom MyCaseAtom { get; set; }

        public string CaseAtomId => MyCaseAtom?.Id;

        public string CaseValue { get; set; }

        /// <summary>The case that runs when no case value matches; it can't be removed.</summary>
        public bool IsDefault { get; }

        public bool IsCaseAtomEnabled
        {
            get => MyCaseAtom.IsEnabled;
            set => MyCaseAtom.IsEnabled = value;
        }

        public IList<RefInputItem> OutputItems { get; } = new List<RefInputItem>();

        public XElement Serialize()
        {
            var caseEle = new XElement(SegCaseItem);
            caseEle.SetAttributeValue(SegCaseAtomId, CaseAtomId);
            caseEle.SetAttributeValue(SegCaseValue, CaseValue);
            caseEle.SetAttributeValue(SegIsDefault, IsDefault);
            foreach (var output in OutputItems)
            {
                caseEle.Add(output.Serialize());
            }
            return caseEle;
        }
    }
}
