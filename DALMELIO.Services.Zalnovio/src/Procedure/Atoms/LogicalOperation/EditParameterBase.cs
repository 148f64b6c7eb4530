/*
 * Keeps an ordered list of operation parameters, each either a constant string or a convertible
 * item that holds a reference in the shared AtomSetting. Sequence numbers stay contiguous from
 * zero: each add appends at Count, and each removal shifts later items down. Removing, copying or
 * clearing items also removes their references from AtomSetting, so no reference outlives its
 * item. Deserialization rebuilds the list from XML and sorts it by Sequence.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Serialization;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.CommonOperation;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.LogicalOperation
{
    public class EditParameterBase : OperationInputParameter
    {
        public void Add(string constStringValue)
        {
            // Using Count as the new Sequence appends at the end. With items at 0..2, the new item
            // gets 3, which holds only while Remove keeps the numbering gap-free.
            Parameters.Add(new ConstStringParameter()
            {
                Value = constStringValue,
                Sequence = Parameters.Count,
            });
        }
        public void Add()
        {
            Parameters.Add(new ConvertableParameterItem(this.AtomSetting)
            {
                Sequence = Parameters.Count,
            });
        }

        public void Remove(IParameterItem parameterItem)
        {
            // An item that is not in the list is ignored, so no reference is removed and no
            // renumbering happens.
            if (Parameters.Contains(parameterItem))
            {
                // Removal, reference cleanup and renumbering all run inside the scope returned by
                // LockOnCollectionChanged.
                using (Parameters.LockOnCollectionChanged())
                {
                    Parameters.Remove(parameterItem);

                    if (parameterItem is IRefParameterItem refParameter)
                    {
                        AtomSetting.RemoveReference(refParameter.RefItem);
                    };
                    // Every later item moves down one. Removing Sequence 1 from 0,1,2,3 turns 2
                    // into 1 and 3 into 2. ToArray takes a snapshot before the Sequence values
                    // change.
                    foreach (var p in Parameters.Where(x => x.Sequence > parameterItem.Sequence).ToArray())
                    {
                        p.Sequence--;
                    }
                }
            }
        }

        public EditParameterBase(AtomInputSettingBase atomSetting, IOperationItem owner) : base(atomSetting, owner)
        {
        }
        /// <summary>
        /// The copy shares this AtomSetting and Owner. Only ConvertableParameterItem and
        /// ConstStringParameter items are cloned, and any other kind is dropped.
        /// </summary>
        public EditParameterBase Clone()
        {
            EditParameterBase newParam = new EditParameterBase(this.AtomSetting, this.Owner);
            foreach (var item in this.Parameters)
            {
                if (item is ConvertableParameterItem convtl)
                {
                    newParam.Parameters.Add(convtl.Clone());
                }
                else if (item is ConstStringParameter cst)
                {
                    newParam.Parameters.Add(cst.Clone());
                }
            }
            return newParam;
        }

        public void CopyFrom(EditParameterBase other)
        {
            // Reference keys for the other list's items are looked up in this AtomSetting before
            // this list's references are removed below.
            Dictionary<IParameterItem, string> cachedKey = new Dictionary<IParameterItem, string>();
            foreach (var item in other.Parameters)
            {
                if (item is ConvertableParameterItem convtl)
                {
                    var key = this.AtomSetting.GetReference(convtl.RefItem);
                    if (!string.IsNullOrEmpty(key))
                    {
                        cachedKey[item] = key;
                    }
                }
            }
            foreach (var item in this.Parameters.ToArray())
            {
                if (item is ConvertableParameterItem convtl)
                {
                    this.AtomSetting.RemoveReference(convtl.RefItem);
                }
            }
            Parameters.Clear();
            // The other list's own item objects are added, sorted by Sequence, so both instances
            // now hold the same items.
            Parameters.AddRange(other.Parameters.OrderBy(x => x.Sequence));
            foreach (var item in Parameters)
            {
                if (item is ConvertableParameterItem convtl && cachedKey.ContainsKey(item))
                {
                    // The keys cached above are restored for the adopted items, with an empty
                    // third argument.
                    this.AtomSetting.SetReference(convtl.RefItem, cachedKey[item], "");
                }
            }

        }

        /// <summary>
        /// Removes every convertible item's reference from AtomSetting and then empties the list.
        /// </summary>
        public void RemoveReference()
        {
            foreach (var item in this.Parameters.ToArray())
            {
                if (item is ConvertableParameterItem convtl)
                {
                    this.AtomSetting.RemoveReference(convtl.RefItem);
                }
            }
            Parameters.Clear();
        }
        protected override void OnDeserialize(XElement ele)
        {
            base.OnDeserialize(ele);
            // The SegParameters child element must be present, because Elements is called on the
            // result of Element.
            var parameterItems = ele.Element(SegParameters).Elements("Parameter");

            List<IParameterItem> list = new List<IParameterItem>();
            foreach (var item in parameterItems)
            {
                string propertyName = item.GetAttributeValue("PropertyName", string.Empty);
                // The PropertyName attribute decides which item type to build, and entries with
                // any other name are skipped.
                if (propertyName == nameof(ConstStringParameter))
                {
                    ConstStringParameter constParameter = new ConstStringParameter();
                    constParameter.Deserialize(item);
                    list.Add(constParameter);
                }
                else if (propertyName == "ConvertableParameter")
                {
                    ConvertableParameterItem convertable = new ConvertableParameterItem(this.AtomSetting);
                    convertable.Deserialize(item);
                    list.Add(convertable);
                }
            }
            // The items are appended in Sequence order, whatever their order in the XML.
            this.Parameters.AddRange(list.OrderBy(x => x.Sequence));
        }
    }
}
