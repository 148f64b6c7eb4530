/*
 * Stores the list of name and value reference pairs that AtomWriteVariableAdvanced writes. Add
 * creates a pair from fresh references, and Remove releases both references before dropping the
 * pair. In the XML form, each pair is nested as a VarItem with VarName and Value elements that
 * each wrap a RefItem.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.Utility
{
    public class AtomWriteVariableAdvancedSetting : AtomInputSettingBase
    {
        const string SegVarItems = "VarItems";
        const string SegVarName = "VarName";
        const string SegValue = "Value";
        const string SegVarItem = "VarItem";

        private List<VarItemAdvanced> _items;

        public AtomWriteVariableAdvancedSetting() : base() 
        {
            _items = new List<VarItemAdvanced>();
        }

        public List<VarItemAdvanced> Items 
        {
            get { return _items; }
            set { _items = value; }
        }

        protected override void DoDeserialize(XElement ele)
        {
            // The list is replaced, not merged. A VarItems element is required, each child is read
            // whatever its name, and a reference of another type becomes null through the as cast.
            _items = new List<VarItemAdvanced>();

            var varItemsEle = ele.Element(SegVarItems);
            foreach (var item in varItemsEle.Elements())
            {
                var varName = CreateRefItem(item.Element(SegVarName).Element("RefItem")) as RefItem<string>;
                var value = CreateRefItem(item.Element(SegValue).Element("RefItem")) as RefItem<object>;
                _items.Add(new VarItemAdvanced(varName, value));
            }
        }
        protected override XElement DoSerialize()
        {
            var root = new XElement(SegSetting);

            var varItemsEle = new XElement(SegVarItems);
            root.Add(varItemsEle);
            foreach (var item in _items)
            {
                var varItemEle = new XElement(SegVarItem);
                varItemEle.Add(new XElement(SegVarName, item.VarName.Serialize()));
                varItemEle.Add(new XElement(SegValue, item.Value.Serialize()));
                varItemsEle.Add(varItemEle);
            }
            return root;
        }

        public VarItemAdvanced Add()
        {
            // The new pair is already in Items and is returned for the caller to configure.
            var varItem = new VarItemAdvanced( CreateRefItem<string>(), CreateRefItem<object>());
            Items.Add(varItem);
            return varItem;
        }

        public void Remove(VarItemAdvanced item)
        {
            // Both references are released through the base class before the pair leaves the list.
            RemoveReference(item.VarName);
            RemoveReference(item.Value);
            Items.Remove(item);
        }
    }

    /// <summary>
    /// One write: the referenced variable name and the referenced value.
    /// </summary>
    public class VarItemAdvanced
    {
        public VarItemAdvanced(RefItem<string> varName, RefItem<object> value)
        {
            VarName = varName;
            Value = value;
        }
        public RefItem<string> VarName { get; set; }
        public RefItem<object> Value { get; set; }
    }
}
