/*
 * Configuration of a string-tool atom. It keeps an ordered list of operation items whose Sequence
 * equals their list position, and AddItem and RemoveItem maintain that. New items get unused names
 * of the form "@MethodN", and names entered by users are validated. Items are serialized under
 * StringOperationItems. On load they are rebuilt through StringOperationFatory from each Method
 * attribute and sorted by Sequence. Ref items are validated against bound data sources or
 * literal-type rules. The factory maps each listed method value to its item class.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Core.Serialization;
using DALMELIO.Infrastructure.Extensions;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Utility;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool
{
    public class StringToolAtomSetting : AtomInputSettingBase, IStringToolAtomSetting
    {
        public const string SegStringOperationItems = "StringOperationItems";
        public const string NamePrefix = "@";

        private NotificationList<IStringOperationItem> _items;
        public IReadableList<IStringOperationItem> Items => _items;


        public event CollectionChangedEventHandler<IStringOperationItem> OperationItemsChanged;

        public StringToolAtom Atom { get; }

        public StringToolAtomSetting(StringToolAtom atom)
        {
            this.Atom = atom;
            _items = new NotificationList<IStringOperationItem>(OnItemsChanged, 4);
        }

        void OnItemsChanged(object sender, CollectionChangedArgs<IStringOperationItem> e)
        {
            OnOperationItemsChanged(e);
        }
        protected virtual void OnOperationItemsChanged(CollectionChangedArgs<IStringOperationItem> e)
        {
            OperationItemsChanged?.Invoke(this, e);
        }


        /// <summary>
        /// Sequence numbers after the removed item shift down to stay contiguous. For example,
        /// 0,1,2,3 with 1 removed becomes 0,1,2. Setting IsOutput to false afterwards removes the
        /// item's output entry from the atom. Later items that named it by "@" now resolve to null.
        /// </summary>
        public void RemoveItem(IStringOperationItem item)
        {
            if (item != null)
            {
                using (_items.LockOnCollectionChanged())
                {
                    _items.Remove(item);
                    var items = _items.Where(x => x.Sequence > item.Sequence).ToList();
                    for (int i = 0; i < items.Count; i++)
                    {
                        items[i].Sequence--;
                    }
                }
                item.IsOutput = false;
            }
        }

        /// <summary>
        /// The Count before the add becomes the new Sequence. With 3 items present, the new item
        /// gets 3 and is appended at index 3. A null item is ignored.
        /// </summary>
        public void AddItem(IStringOperationItem item)
        {
            if (item != null)
            {
                using (_items.LockOnCollectionChanged())
                {
                    item.Sequence = _items.Count;
                    _items.Add(item);
                }
            }
        }

        /// <summary>
        /// An unlisted method makes the factory return null, and the AddItem call then does
        /// nothing. Name is assigned before IsOutput so that the output item is created under the
        /// generated name.
        /// </summary>
        public void AddItem(StringOperationMethodEnums method)
        {
            var item = StringOperationFatory.Create(this, method); ;
            if (item != null)
            {
                item.Name = this.GetOperationItemName(method);
                item.IsOutput = true;
            }
            this.AddItem(item);
        }

        private string GetOperationItemName(StringOperationMethodEnums method)
        {
            var items = this.Items.Where(x => x.Method == method);
            int idx = 0;
            string name = string.Empty;
            do
            {
                idx++;
                name = $"{NamePrefix}{method}{idx}";
            }
            while (items.FindIndex(x => x.Name == name) >= 0);

            return name;
        }
        /// <summary>
        /// Checks run in this order on the trimmed name: empty, only "@", no "@" prefix, then an
        /// exact match with any existing item's name. An item's own current name therefore reports
        /// NotDuplicate.
        /// </summary>
        public NameValidResultEnum CheckOperationItemNameValid(string name)
        {
            name = name?.Trim();
            if (string.IsNullOrEmpty(name) || string.IsNullOrWhiteSpace(name))
            {
                return NameValidResultEnum.NotEmpty;
            }
            if (name == NamePrefix)
            {
                return NameValidResultEnum.NotOnlyPrefix;
            }
            if (!name.StartsWith(NamePrefix, StringComparison.OrdinalIgnoreCase))
            {
                return NameValidResultEnum.NotStartWithPrefix;
            }
            if (this.Items.FindIndex(x => x.Name == name) >= 0)
            {
                return NameValidResultEnum.NotDuplicate;
            }
            return NameValidResultEnum.Ok;
        }

        /// <summary>
        /// A missing Method attribute defaults to Combine, and methods the factory does not know
        /// are skipped. Items are collected first and added in one call sorted by Sequence, so the
        /// list order follows Sequence rather than XML order. Each item's Deserialize sets
        /// IsOutput, which may add output items to the atom during loading.
        /// </summary>
        protected override void DoDeserialize(XElement ele)
        {
            _items.Clear();
            var l = new List<IStringOperationItem>();
            foreach (var itemEle in ele.Element(SegStringOperationItems).Elements("StringOperationItem"))
            {
                var method = itemEle.GetAttributeValue("Method", StringOperationMethodEnums.Combine);
                var item = StringOperationFatory.Create(this, method);
                if (item != null)
                {
                    item.Deserialize(itemEle);
                    l.Add(item);
                }
            }
            _items.AddRange(l.OrderBy(x => x.Sequence));
        }

        protected override XElement DoSerialize()
        {
            XElement xeSetting = new XElement(SegSetting);
            XElement xeOperationItems = new XElement(SegStringOperationItems);
            xeSetting.Add(xeOperationItems);

            foreach (var item in Items)
            {
                xeOperationItems.Add(item.Serialize());
            }

            return xeSetting;
        }

        /// <summary>
        /// A contained reference is invalid only when its recorded source is no longer known to the
        /// referenced-data service. If the reference has no source entry, it passes. A reference
        /// that is not contained must be a non-reference value of a customable type.
        /// </summary>
        public override bool ValidateRefItem(RefItemBase item)
        {
            if (ContainsReference(item))
            {
                if (GetRefSources().TryGetValue(item.Id, out var value))
                {
                    var refSrv = ServiceManager.Instance.GetService<IReferencedDataService>();
                    if (!refSrv.Contains(value.SourceId))
                        return false;
                }
            }
            else
            {
                if (item.IsReferenceMode || !IsCustomableType(item.Type))
                    return false;
            }
            return true;
        }
    }

    public static class StringOperationFatory
    {
        /// <summary>
        /// Returns null for any method value not listed below.
        /// </summary>
        public static IStringOperationItem Create(StringToolAtomSetting atomSetting, StringOperationMethodEnums method)
        {
            switch (method)
            {
                case StringOperationMethodEnums.Combine:
                    return new StringOperationCombineItem(atomSetting);
                case StringOperationMethodEnums.Split:
                    return new StringOperationSplitItem(atomSetting);
                case StringOperationMethodEnums.Replace:
                    return new StringeOperationReplaceItem(atomSetting);
                case StringOperationMethodEnums.Case:
                    return new StringeOperationCaseItem(atomSetting);
                case StringOperationMethodEnums.Trim:
                    return new StringOperationTrimItem(atomSetting);
                case StringOperationMethodEnums.Remove:
                    return new StringOperationRemoveItem(atomSetting);
                case StringOperationMethodEnums.SubString:
                    return new StringOperationSubItem(atomSetting);
                case StringOperationMethodEnums.Insert:
                    return new StringOperationInsertItem(atomSetting);
                case StringOperationMethodEnums.Find:
                    return new StringOperationFindItem(atomSetting);
                case StringOperationMethodEnums.GetLength:
                    return new StringOperationGetLengthItem(atomSetting);
                default:
                    break;
            }

            return null;
        }
    }
}
