/*
 * Settings for the If atom: a boolean reference item for the condition and an InvertCondition
 * flag. Serialization adds these to the base container output. Export builds a fresh Setting
 * element that holds the exported child atoms followed by the condition. Import reads the same two
 * values and then imports the children through the container atom.
 */
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio;

namespace DALMELIO.AlgorithmCntr.Models.Atoms.ContainerAtoms
{
    /// <summary>
    /// "If" atom setting.
    /// </summary>
    public class AtomAlgoLogicIFSetting : ContainerAtomSettingBase
    {
      
        private const string SegCondition = "Condition";

        private const string SegRefItem = "RefItem";

      
        public RefItemBase ConditionRefItem { get; set; }
        
        /// <summary>
        /// 翻转条件结果
        /// </summary>
        public bool InvertCondition { get; set; } 

     
        public AtomAlgoLogicIFSetting(ContainerAtomBase cntrAtomBase) : base(cntrAtomBase)
        {
            // A new If defaults to a custom value of true, so an unconfigured condition passes and
            // its children run.
            ConditionRefItem = CreateRefItem<bool>();
            ConditionRefItem.CustomValue = true;
        }

        #region Override Method

        protected override void DoDeserialize(XElement ele)
        {
            base.DoDeserialize(ele);
              // A Condition element with a RefItem child must be present; if Condition is missing,
              // the chained Element call throws NullReferenceException.
              var itemEle = ele.Element(SegCondition).Element(SegRefItem);

            // InvertCondition is an attribute on the setting element itself, with false passed as
            // the fallback when it is absent.
            InvertCondition = XmlHelper.GetAttributeValue(ele, nameof(InvertCondition), false);
            ConditionRefItem.Deserialize(itemEle);
           
        }

        protected override XElement DoSerialize()
        {
            var element = base.DoSerialize();

            var conditionLogicNode = new XElement(SegCondition);
            conditionLogicNode.Add(ConditionRefItem.Serialize());
            element.Add(conditionLogicNode);

            element.SetAttributeValue(nameof(InvertCondition), InvertCondition);

            return element;
        }



        /// <summary>
        /// Does not call the base import; it reads the condition and flag directly and then
        /// rebuilds the children into ChildAtoms.
        /// </summary>
        protected override void DoImport(XElement ele)
        {
            var itemEle = ele.Element(SegCondition).Element(SegRefItem);
            InvertCondition = XmlHelper.GetAttributeValue(ele, nameof(InvertCondition), false);
            ConditionRefItem.Deserialize(itemEle);

            CntrAtomBase.ExternImportAtoms(ele, ChildAtoms);
        }

        protected override XElement DoExport()
        {
            var element = new XElement("Setting");

            // Children are exported through the container atom rather than through the base
            // serialization, and their element comes before the Condition node.
            var atomsEle = CntrAtomBase.ExternExportAtoms(ChildAtoms);
            element.Add(atomsEle);

            var conditionLogicNode = new XElement(SegCondition);
            conditionLogicNode.Add(ConditionRefItem.Serialize());
            element.Add(conditionLogicNode);

            element.SetAttributeValue(nameof(InvertCondition), InvertCondition);

            return element;
        }

        #endregion Override Method
    }
}
