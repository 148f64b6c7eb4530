/*
 * Holds a list of boolean reference items, each paired with the value it is expected to equal, and
 * reduces them to one pass/fail Result. The owning HMIInputSettingBase both creates these
 * reference items and reads their current data. Serialize and Deserialize save and load the list,
 * the IsOn flag and the and/or symbol as an AccountCoditionItems element. Each Item child of that
 * element carries a CompairValue attribute and a RefItem child. AccountRefItemInfo is the plain
 * pair of reference item and expected value.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.HMI
{
    public class AccountCoditionItem:ISerialize
    {
        private IList<AccountRefItemInfo> _conditionRefItems;
        private const string SegAccountCoditionItem = "AccountCoditionItems";
        private const string SegItem = "Item";
        private const string SegCompairValue = "CompairValue";
        private bool _isOn;
        private string _conditionSymbol = "and";
        /// <summary>
        /// Every reference item is created by this owning setting and resolved through it.
        /// </summary>
        private HMIInputSettingBase _setting;
        public AccountCoditionItem(HMIInputSettingBase setting)
        {
            _setting = setting;
            _conditionRefItems = new List<AccountRefItemInfo>();
        }

        public IList<AccountRefItemInfo> ConditionRefItems
        {
            get => _conditionRefItems;
             set => _conditionRefItems = value;
        }

        public bool IsOn
        {
            get => _isOn;
            set => _isOn = value;
        }

        /// <summary>
        /// Only the first two items are checked. With one item the result is whether its data
        /// equals its expected value, and with two items the two comparisons are combined. With
        /// zero, three or more items the result is true. IsOn is not read here. Example: data true
        /// and false, both expected true, gives true and false, so "and" yields false and "or"
        /// yields true.
        /// </summary>
        public bool Result
        {
            get
            {
                if (ConditionRefItems.Count == 1)
                {
                    var data = _setting.GetReferencedData<bool>(ConditionRefItems[0].RefItemInfo);
                    return data == ConditionRefItems[0].Condition;
                }
                else if (ConditionRefItems.Count == 2)
                {
                    var data1 = _setting.GetReferencedData<bool>(ConditionRefItems[0].RefItemInfo);
                    var result1 = data1 == ConditionRefItems[0].Condition;
                    var data2 = _setting.GetReferencedData<bool>(ConditionRefItems[1].RefItemInfo);
                    var result2 = data2 == ConditionRefItems[1].Condition;
                    // The comparison is exact and case-sensitive, so any symbol other than "and",
                    // such as "And", combines with OR.
                    if (_conditionSymbol == "and")
                    {
                        return result1 && result2;                       
                    }
                    else
                    {
                        return result1 || result2;
                    }
                }
                else { return true; }
            }
        }


        public string ConditionSymbol
        {
            get { return _conditionSymbol; }
            set { _conditionSymbol = value; }
        }

        /// <summary>
        /// The new item expects true and is already in the list when it is returned, so the caller
        /// only has to adjust it.
        /// </summary>
        public AccountRefItemInfo CreateConditionRefItem()
        {
            var result = new AccountRefItemInfo(_setting.CreateRefItem<bool>(), true);
            ConditionRefItems.Add(result);
            return result;
        }

        /// <summary>
        /// AccountRefItemInfo does not override equality, so this matches the same instance, not an
        /// item with equal contents.
        /// </summary>
        public void RemoveConditionRefItem(AccountRefItemInfo refItemInfo)
        {
            if (ConditionRefItems.Contains(refItemInfo))
            {
                ConditionRefItems.Remove(refItemInfo);
            }
        }

        /// <summary>
        /// ele must contain an AccountCoditionItems child, because that child's Item elements are
        /// enumerated directly.
        /// </summary>
        public void Deserialize(XElement ele)
        {
            var eleAccountCoditionItem = ele.Element(SegAccountCoditionItem);
            IsOn = XmlHelper.GetAttributeValue(eleAccountCoditionItem, "IsOn", false);
            ConditionSymbol = XmlHelper.GetAttributeValue<string>(eleAccountCoditionItem, "ConditionSymbol", "and");
            foreach (var item in eleAccountCoditionItem.Elements(SegItem))
            {
                bool condition =  XmlHelper.GetAttributeValue(item, SegCompairValue, true);
                RefItem<bool> refItem = _setting.CreateRefItem<bool>();
                refItem.Deserialize(item.Element("RefItem"));                
                // Items are appended, so loading into an instance that already holds items keeps
                // the old ones ahead of the new ones.
                ConditionRefItems.Add(new AccountRefItemInfo(refItem, condition));              
            }
        }

        public XElement Serialize()
        {
            XElement ele = new XElement(SegAccountCoditionItem);
            ele.SetAttributeValue("IsOn", IsOn);
            ele.SetAttributeValue("ConditionSymbol", ConditionSymbol);
            foreach (var item in ConditionRefItems)
            {                
                // The RefItem's own element becomes the child of Item, which is the RefItem child
                // Deserialize reads back.
                XElement eleItem = new XElement(SegItem, item.RefItemInfo.Serialize());
                eleItem.SetAttributeValue(SegCompairValue, item.Condition);
                ele.Add(eleItem);
            }
            return ele;
        }
    }

    public class AccountRefItemInfo
    {
        public AccountRefItemInfo(RefItem<bool> refItem, bool condition)
        {
            RefItemInfo=refItem;
            Condition=condition;            
        }

        public RefItem<bool> RefItemInfo { get; set; }
        public bool Condition { get; set; }
    }
}
