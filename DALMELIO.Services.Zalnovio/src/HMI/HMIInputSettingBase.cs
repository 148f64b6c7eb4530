/*
 * Adds HMI access rules to an input setting: two minimum-role records, one for enabling and one
 * for showing, plus two account condition lists, one for display and one for editing. The
 * condition lists are built with this setting as their owner, because they create and resolve
 * their reference items through it. Serialize appends the role attributes and wraps each condition
 * list in its own element. Deserialize reads all of these back after the base state.
 */
using System.Xml.Linq;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific.HMI;

namespace DALMELIO.Services.Zalnovio.HMI
{
    public abstract class HMIInputSettingBase : InputSettingBase, IHMIInputSetting
    {
        private const string SegHMIEnableMinimumLevel = "HMIEnableMinimumLevel";
        private const string SegHMIEnableEveryone = "HMIEnableEveryone";
        private const string SegHMIVisibleMinimumLevel = "HMIVisibleMinimumLevel";
        private const string SegHMIVisibleEveryone = "HMIVisibleEveryone";
        /// <summary>
        /// Both condition lists start empty in the constructor, and loading stored conditions
        /// replaces them rather than clearing them.
        /// </summary>
        private AccountCoditionItem _canDisplayConditionRefItem;
        private AccountCoditionItem _canEditConditionRefItem;
        private const string SegCanDisplayConditionRefItems = "DisplayConditionRefItems";
        private const string SegCanEditConditionRefItems = "EditConditionRefItems";
        public HMIMiniumRole HMIEnableMinimumRole { get; private set; } = new HMIMiniumRole();

        public HMIMiniumRole HMIVisibleMinimumRole { get; private set; } = new HMIMiniumRole();


        public HMIInputSettingBase()
        {
            _canDisplayConditionRefItem = new AccountCoditionItem(this);
            _canEditConditionRefItem = new AccountCoditionItem(this);
        }

        public AccountCoditionItem CanDisplayConditionRefItem
        {
            get => _canDisplayConditionRefItem;
            set => _canDisplayConditionRefItem = value;
        }

        public AccountCoditionItem CanEditConditionRefItem
        {
            get => _canEditConditionRefItem;
            set => _canEditConditionRefItem = value;
        }

        public override XElement Serialize()
        {
            var ele = base.Serialize();
            ele.SetAttributeValue(SegHMIEnableMinimumLevel, this.HMIEnableMinimumRole.HMIMinimumRoleLevel);
            ele.SetAttributeValue(SegHMIEnableEveryone, this.HMIEnableMinimumRole.Everyone);
            ele.SetAttributeValue(SegHMIVisibleMinimumLevel, this.HMIVisibleMinimumRole.HMIMinimumRoleLevel);
            ele.SetAttributeValue(SegHMIVisibleEveryone, this.HMIVisibleMinimumRole.Everyone);
            // The wrapper element holds the list's own AccountCoditionItems element, which is the
            // nesting AccountCoditionItem.Deserialize looks for.
            XElement eleCanDisplayCodition = new XElement(SegCanDisplayConditionRefItems, CanDisplayConditionRefItem.Serialize());
            ele.Add(eleCanDisplayCodition);
            XElement eleEditCodition = new XElement(SegCanEditConditionRefItems, CanEditConditionRefItem.Serialize());
            ele.Add(eleEditCodition);
            return ele;
        }

        public override void Deserialize(XElement ele)
        {
            base.Deserialize(ele);
            // Missing role attributes load as level 9 with Everyone set to true.
            this.HMIEnableMinimumRole.HMIMinimumRoleLevel = XmlHelper.GetAttributeValue(ele, SegHMIEnableMinimumLevel, 9);
            this.HMIEnableMinimumRole.Everyone = XmlHelper.GetAttributeValue(ele, SegHMIEnableEveryone, true);
            this.HMIVisibleMinimumRole.HMIMinimumRoleLevel = XmlHelper.GetAttributeValue(ele, SegHMIVisibleMinimumLevel, 9);
            this.HMIVisibleMinimumRole.Everyone = XmlHelper.GetAttributeValue(ele, SegHMIVisibleEveryone, true);
            var canDisplayConditionRefitems = ele.Element(SegCanDisplayConditionRefItems);
            // A fresh instance is built before loading so the new items do not append to the
            // current ones. If the element is absent, the existing list and its items stay as they
            // were.
            if (canDisplayConditionRefitems != null)
            {
                _canDisplayConditionRefItem = new AccountCoditionItem(this);
                _canDisplayConditionRefItem.Deserialize(canDisplayConditionRefitems);
            }
            var canEditConditionRefitems = ele.Element(SegCanEditConditionRefItems);
            if (canEditConditionRefitems != null)
            {
                _canEditConditionRefItem = new AccountCoditionItem(this);                
                _canEditConditionRefItem.Deserialize(canEditConditionRefitems);               
            }
        }
    }
}
