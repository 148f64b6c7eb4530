/*
 * Keeps a named, ordered group of variable items in step with the referenced-data service, and
 * moves the group to and from XML. Insert and Remove call the base list first and then register or
 * unregister the item with IReferencedDataService. Deserialize clears the group and rebuilds it
 * from the Variables child. For each item it registers the item, reports the item's id to
 * IDGenerator, and then adds it. Import merges variables from XML into the existing group. It
 * sorts each incoming variable into added, modified, skipped or failed, checking the other groups
 * held by IVariableService for id and name clashes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Serialization;
using DALMELIO.Core.Utilities;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.Specific.Variable;

namespace DALMELIO.Services.Zalnovio.Variable
{
    public class VariableGroup : DataItems<IVariableItem>, IVariableGroup
    {
        /// <summary>
        /// Element and attribute names shared by Serialize and Deserialize; the group element and
        /// its Name attribute are public.
        /// </summary>
        public const string SegVariableGroup = "VariableGroup";
        private const string SegId = "Id";
        public const string SegName = "Name";
        private const string SegVariables = "Variables";

        /// <summary>
        /// Creates an empty group; items come later through Insert or Add.
        /// </summary>
        public VariableGroup(string id, string name)
        {
            this.Id = id;
            this.Name = name;
        }

        /// <summary>
        /// Deserialize reads the Variables child with Element(...).Elements(), so an element
        /// without that child throws NullReferenceException.
        /// </summary>
        public VariableGroup(XElement ele)
        {
            this.Deserialize(ele);
        }

        public string Id { get; private set; }

        public string Name { get; private set; }

        public override void Insert(int index, IVariableItem item)
        {
            // The base list is updated before the item is registered with IReferencedDataService.
            base.Insert(index, item);
            ServiceManager.Instance.GetService<IReferencedDataService>().AddItem(item);
        }

        public override void Remove(IVariableItem item)
        {
            base.Remove(item);
            // Unregistration is by item.Id after the base removal.
            ServiceManager.Instance.GetService<IReferencedDataService>().RemoveItem(item.Id);
        }

        /// <summary>
        /// Only id, name and type reach the new VariableItem; isFixed, value and isOtherItem are
        /// ignored.
        /// </summary>
        protected override IVariableItem GenerateItem(string id, string name, bool isFixed, System.Type type, object value, bool isOtherItem = false)
        {
            return new VariableItem(id, name, type);
        }

        /// <summary>
        /// Only Name changes; Id stays as it was.
        /// </summary>
        public void Rename(string newName)
        {
            this.Name = newName;
        }

        /// <summary>
        /// Produces a VariableGroup element with Id and Name attributes and a Variables child
        /// holding each item's own Serialize output in list order.
        /// </summary>
        public override XElement Serialize()
        {
            XElement xe = new XElement(SegVariableGroup);
            xe.SetAttributeValue(SegId, Id);
            xe.SetAttributeValue(SegName, Name);
            var varsEle = new XElement(SegVariables);
            xe.Add(varsEle);
            foreach (IVariableItem v in _items)
            {
                varsEle.Add(v.Serialize());
            }
            return xe;
        }

        public override void Deserialize(XElement ele)
        {
            // A missing Id attribute gives null, while a missing Name gives an empty string.
            Id = ele.GetAttributeValue(SegId, (string)null);
            Name = ele.GetAttributeValue(SegName, string.Empty);
            IReferencedDataService referencedDataService = ServiceManager.Instance.GetService<IReferencedDataService>();

            // Clearing first makes deserialization replace the contents rather than append to
            // them.
            Clear();
            foreach (var child in ele.Element(SegVariables).Elements())
            {
                VariableItem item = new VariableItem(child);
                referencedDataService.AddItem(item);
                IDGenerator.Instance.SetId(IdType.Variable, item.Id);
                Add(item);
            }
        }

        /// <summary>
        /// Fills all four out lists, each new and possibly empty, and never throws for a bad child.
        /// An exception while parsing or applying one child is caught, and that child then appears
        /// in none of the lists.
        /// </summary>
        public void Import(
            XElement ele,
            bool overrideExisting,
            out List<IVariableItem> addedVariables,
            out List<IVariableItem> modifiedVariables,
            out List<IVariableItem> skipedVariables,
            out List<IVariableItem> failedVariables)
        {
            IVariableService variableService = ServiceManager.Instance.GetService<IVariableService>();

            addedVariables = new List<IVariableItem>();
            modifiedVariables = new List<IVariableItem>();
            skipedVariables = new List<IVariableItem>();
            failedVariables = new List<IVariableItem>();

            IReferencedDataService referencedDataService = ServiceManager.Instance.GetService<IReferencedDataService>();
            // Deferred LINQ query, so the Groups sequence is re-enumerated on each Any call below.
            var otherGroups = variableService.Groups.Where(x => x.Id != Id);
            foreach (var child in ele.Element(SegVariables).Elements())
            {
                try
                {
                    VariableItem variable = new VariableItem(child);
                    // A variable whose Type could not be resolved is reported as failed and is not
                    // added.
                    if (variable.Type == null)
                    {
                        failedVariables.Add(variable);
                        continue;
                    }

                    // An id or name already used in any other group skips the variable, even when
                    // overrideExisting is true.
                    if (otherGroups.Any(x => x.ContainsById(variable.Id)) ||
                        otherGroups.Any(x => x.ContainsByName(variable.Name)))
                    {
                        skipedVariables.Add(variable);
                        continue;
                    }

                    IVariableItem existVariable = GetItemById(variable.Id);
                    // For a new id, a name already used in this group skips the variable.
                    // Otherwise its id is reported to IDGenerator, it is registered, and it is
                    // added.
                    if (existVariable == null)
                    {
                        if (_items.Any(x => x.Name == variable.Name))
                        {
                            skipedVariables.Add(variable);
                            continue;
                        }

                        IDGenerator.Instance.SetId(IdType.Variable, variable.Id);
                        referencedDataService.AddItem(variable);
                        this.Add(variable);
                        addedVariables.Add(variable);
                    }
                    else
                    {
                        // For an existing id, the incoming values are applied only when
                        // overrideExisting is true and the types match. For example, with override
                        // on, the same id, the same type and a new unused name, the item is
                        // renamed and its values are copied. The existing instance, not the parsed
                        // one, goes into the modified list.
                        if (overrideExisting && variable.Type == existVariable.Type)
                        {
                            if (existVariable.Name != variable.Name)
                            {
                                // The name clash check cannot match the existing variable itself,
                                // because its name differs at this point.
                                if (_items.Any(x => x.Name == variable.Name))
                                {
                                    skipedVariables.Add(variable);
                                    continue;
                                }

                                existVariable.Rename(variable.Name);
                            }
                            existVariable.SetDefaultValue(variable.DefaultValue);
                            existVariable.Description = variable.Description;
                            existVariable.EditMode = variable.EditMode;
                            existVariable.RevertToDefaultValue = variable.RevertToDefaultValue;
                            existVariable.SetValue(variable.Value, false);
                            modifiedVariables.Add(existVariable);
                        }
                        else
                        {
                            skipedVariables.Add(variable);
                        }
                    }
                }
                catch
                {
                    continue;
                }
            }
        }

        /// <summary>
        /// Hands the variable to IMonitorService.MonitorItem.
        /// </summary>
        public void AddToWatch(IVariableItem variable)
        {
            ServiceManager.Instance.GetService<IMonitorService>().MonitorItem(variable);
        }
    }
}
