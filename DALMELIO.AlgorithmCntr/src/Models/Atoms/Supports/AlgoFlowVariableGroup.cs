/*
 * Holds a named group of variable items and keeps a referenced-data service in step as items enter
 * or leave the group. Insert and Remove first update the underlying list, then register or
 * unregister the item with the IReferencedDataService obtained from ServiceManager. Serialize
 * writes a VariableGroup element carrying Id and Name attributes, with a nested Variables element
 * that holds each item's own XML. Deserialize reads the same shape back and replaces the current
 * items.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.Specific.Variable;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Services.Zalnovio.Variable;

namespace DALMELIO.AlgorithmCntr.Models.Atoms.Supports
{
    public class AlgoFlowVariableGroup : DataItems<IVariableItem>, IVariableGroup
    {
        public const String SegVariableGroup = "VariableGroup";

        private const String SegId = "Id";
        public const String SegName = "Name";

        private const String SegVariables = "Variables";

        public AlgoFlowVariableGroup(String id, String name)
        {
            Id = id;
            Name = name;
        }

        public AlgoFlowVariableGroup(XElement ele)
        {
            Deserialize(ele);
        }

        public String Id { get; private set; }
        public String Name { get; private set; }

        public override void Insert(int index, IVariableItem item)
        {
            base.Insert(index, item);
            // Registration happens only after the base insert has run, so the service learns of
            // the item after it is in the group.
            ServiceManager.Instance.GetService<IReferencedDataService>().AddItem(item);
        }

        public override void Remove(IVariableItem item)
        {
            base.Remove(item);
            // The service entry is removed by the item's Id, so that Id must match the one used
            // when the item was registered.
            ServiceManager.Instance.GetService<IReferencedDataService>().RemoveItem(item.Id);
        }

        public void Rename(String newName)
        {
            Name = newName;
        }

        public override XElement Serialize()
        {
            var root = new XElement(SegVariableGroup);
            root.SetAttributeValue(SegId, Id);
            root.SetAttributeValue(SegName, Name);

            var ele = new XElement(SegVariables);
            root.Add(ele);

            // Items are written in list order, and Deserialize rebuilds them in that same order.
            foreach (var item in _items)
                ele.Add(item.Serialize());

            return root;
        }

        public override void Deserialize(XElement ele)
        {
            // A missing Id attribute yields null, while a missing Name falls back to an empty
            // string.
            Id = XmlHelper.GetAttributeValue<String>(ele, SegId, null);
            Name = XmlHelper.GetAttributeValue(ele, SegName, String.Empty);

            var refDataService = ServiceManager.Instance.GetService<IReferencedDataService>();

            // The existing items are cleared first, so loading replaces the group's contents
            // rather than merging into them.
            Clear();
            // The element must have a Variables child, because Element returns null when it is
            // absent and enumerating it would throw.
            foreach (var subEle in ele.Element(SegVariables).Elements())
            {
                var item = new VariableItem(subEle);
                refDataService.AddItem(item);
                Add(item);
            }
        }

        public void AddToWatch(IVariableItem variable)
        {
            throw new NotImplementedException();
        }

        public void Import(XElement ele, Boolean overrideExisting, out List<IVariableItem> addedVariables, out List<IVariableItem> modifiedVariables, out List<IVariableItem> skipedVariables, out List<IVariableItem> failedVariables)
        {
            throw new NotImplementedException();
        }

        protected override IVariableItem GenerateItem(String id, String name, Boolean isFixed, Type type, Object value, Boolean isOtherItem = false)
        {
            // Builds the item from the id, name and type only.
            return new VariableItem(id, name, type);
        }
    }
}
