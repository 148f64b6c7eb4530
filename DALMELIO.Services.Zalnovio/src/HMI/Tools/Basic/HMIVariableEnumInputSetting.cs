/*
 * Holds a variable-enum tool's settings: a reference to a source variable and an ordered list of
 * condition names. AddCondition and RemoveCondition change the list and report each change through
 * ConditonsChanged. Replacing the list through the Conditions setter, or loading it, raises no
 * notification. DoSerialize writes the reference as a nested element and each name as a child
 * under Conditions. DoDeserialize reads either that reference layout or a Source attribute.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DALMELIO.Core.Collections;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific.HMI;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.HMI.Tools.Basic
{
    /// <summary>
    /// 变量枚举控件属性
    /// </summary>
    public class HMIVariableEnumInputSetting : HMIInputSettingBase
    {
        // 常量
        private const string SegSource = "Source";
        private const string SegSourceVar = "SourceVar";
        private const string SegConditions = "Conditions";
        private const string SegCondition = "Condition";

        // 成员变量
        private RefItem<string> _sourceVar;
        private List<string> _conditions = new List<string>();
        public HMIVariableEnumInputSetting()
        {
            _sourceVar = CreateRefItem<string>();
        }

        // 接口
        public RefItem<string> SourceVar
        {
            get => _sourceVar;
            set => _sourceVar = value;
        }

        // 事件
        public CollectionChangedEventHandler<string> ConditonsChanged;

        public List<string> Conditions
        {
            get => _conditions;
            set => _conditions = value;
        }
        /// <summary>
        /// Picks the lowest Condition{n} with n from 1 to Count that is not already in the list, or
        /// otherwise Count plus 1. That fallback cannot clash, since Count names cannot cover Count
        /// plus 1 candidates. With Condition1 and Condition3 the loop stops at n=2 and adds
        /// Condition2. With Condition1 and Condition2 the loop runs out and adds Condition3. An
        /// empty list gives Condition1.
        /// </summary>
        public void AddCondition()
        {
            // 自动的Condition条件名字
            int usedCount = 1;
            while (usedCount <= _conditions.Count)
            {
                if (!_conditions.Any(c=>c.Equals(string.Format("Condition{0}", usedCount))))
                {
                    break;
                }
                usedCount++;
            }


            var newCondition = string.Format("Condition{0}", usedCount);
            _conditions.Add(newCondition);
            // The added name goes in the second argument and the first is null; RemoveCondition
            // uses the opposite order.
            ConditonsChanged?.Invoke(this, new CollectionChangedArgs<string>(null, new List<string> { newCondition }));
        }
        public void RemoveCondition(string condition)
        {
            // List.Remove deletes only the first match and returns false when the name is absent,
            // in which case no event is raised.
            if (_conditions.Remove(condition))
            {
                ConditonsChanged?.Invoke(this, new CollectionChangedArgs<string>(new List<string> { condition },null));
            }
        }
        protected override void DoDeserialize(XElement ele)
        {
            // If a SourceVar child is present it is loaded into the existing item; otherwise the
            // Source attribute string is passed to SetReference.
            var elSourceVar = ele.Element(SegSourceVar);
            if (elSourceVar != null)
            {
                _sourceVar.Deserialize(elSourceVar.Element(RefItemBase.SegRefItem));
            }
            else
            {
                var refItem = ele.GetAttributeValue<string>(SegSource);
                SetReference(_sourceVar, refItem);
            }

            // Conditions replace the existing list, so loading into an instance that already has
            // conditions drops the old ones. The Conditions element must be present, or the loop
            // throws.
            var elConditions = ele.Element(SegConditions);
            _conditions.Clear();
            // Every child of Conditions is read whatever its element name, and its Condition
            // attribute is taken as the name.
            foreach (var elEvent in elConditions.Elements())
            {
                _conditions.Add(elEvent.GetAttributeValue<string>(SegCondition));
            }
        }

        protected override XElement DoSerialize()
        {
            var selement = new XElement(SegSetting);

            selement.Add(new XElement(SegSourceVar, _sourceVar.Serialize()));

            var elConditons = new XElement(SegConditions);
            selement.Add(elConditons);
            foreach (var condition in _conditions)
            {
                var elCondition = new XElement(SegCondition);
                elCondition.SetAttributeValue(SegCondition, condition);
                elConditons.Add(elCondition);
            }

            return selement;
        }
    }
}
