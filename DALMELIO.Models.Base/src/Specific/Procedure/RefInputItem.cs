using System;
using System.Collections.Generic;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Serialization;

namespace DALMELIO.Models.Base.Specific.Procedure
{
    /// <summary>
    /// A named input of a setting that wraps one ref item. Id is the ref item's id, under which
    /// the setting keeps the item's reference.
    /// </summary>
    public class RefInputItem : ISerialize
    {
        public const string SegRefInputItem = "RefInputItem";
        public const string SegId = "Id";
        public const string SegName = "Name";
        public const string SegType = "Type";

        private string _name;

        public RefInputItem(string id, string name, Type type)
        {
            Id = id;
            _name = name;
            Item = RefItemBase.CreateInstance(id, type);
        }

        public string Id { get; private set; }

        public string Name
        {
            get => _name;
            set
            {
                if (_name == value)
                    return;

                var oldName = _name;
                _name = value;
                NameChanged?.Invoke(this, new RefInputItemRenameEventArgs(oldName, value));
            }
        }

        public event EventHandler<RefInputItemRenameEventArgs> NameChanged;

        public RefItemBase Item { get; private set; }

        public Type Type => Item.Type;

        public IList<Type> CompatibleTypes
        {
            get => Item.CompatibleTypes;
            set => Item.CompatibleTypes = value;
        }

        /// <summary>
        /// Raised after SetRefItem replaced the wrapped item.
        /// </summary>
        public event EventHandler RefItemChanged;

        /// <summary>
        /// Replaces the wrapped item, for example when the input changes its type.
        /// </summary>
        public void SetRefItem(RefItemBase refItem)
        {
            Item = refItem ?? throw new ArgumentNullException(nameof(refItem));
            RefItemChanged?.Invoke(this, EventArgs.Empty);
        }

        public XElement Serialize()
        {
            var ele = new XElement(SegRefInputItem);
            ele.SetAttributeValue(SegId, Id);
            ele.SetAttributeValue(SegName, Name);
            ele.SetAttributeValue(SegType, ServiceManager.Instance.GetService<ITypeService>().GetTypeName(Type));
            ele.Add(Item.Serialize());
            return ele;
        }

        /// <summary>
        /// Reads the id, the name and the wrapped item; the item in the XML must have this input's
        /// type.
        /// </summary>
        public void Deserialize(XElement ele)
        {
            Id = XmlHelper.GetAttributeValue(ele, SegId, Id);
            _name = XmlHelper.GetAttributeValue(ele, SegName, _name);
            var itemEle = ele.Element(RefItemBase.SegRefItem);
            if (itemEle != null)
            {
                Item.Deserialize(itemEle);
            }
        }

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>
    /// The name of an input changed from OldName to NewName.
    /// </summary>
    public class RefInputItemRenameEventArgs : EventArgs
    {
        public RefInputItemRenameEventArgs(string oldName, string newName)
        {
            OldName = oldName;
            NewName = newName;
        }

        public string OldName { get; }

        public string NewName { get; }
    }
}
