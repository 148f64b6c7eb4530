/*
 * Holds the two lists that AtomCreateRecord reads, atoms named by ID and name and references to
 * records, and writes them to and from XML. Both lists are exposed read-only, so changes go
 * through AddItem, AddRefItem, RemoveItem and RemoveRefItem. Ref items are created through
 * CreateRefItem, and their reference is released on removal. DoSerialize appends an Items element
 * and a RefItems element after the base content, and DoDeserialize reads them back.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.Specific.Procedure.RefGeometry;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Services.Zalnovio.Procedure;

namespace DALMELIO.Algorithm.Models.Record
{
    public class AtomCreateRecordSetting : AtomAlgoSettingBase
    {
        private const string SegItems = "Items";
        private const string SegRefItems = "RefItems";

        /// <summary>
        /// Each atom item becomes an Item element with ItemId and ItemName attributes.
        /// </summary>
        private const string SegItem = "Item";
        private const string SegItemId = "ItemId";
        private const string SegItemName = "ItemName";

        /// <summary>
        /// List order is the order used for the 1-based Items[n] positions in AtomCreateRecord's
        /// error messages.
        /// </summary>
        private List<RecordItem> _recordItems = new List<RecordItem>();
        private List<RefItem<IVPRecord>> _recordRefItems = new List<RefItem<IVPRecord>>();


        public AtomCreateRecordSetting(IAtom atom) : base(atom)
        {
        }

        public IReadOnlyList<RecordItem> RecordItems => _recordItems;
        public IReadOnlyList<RefItem<IVPRecord>> RecordRefItems => _recordRefItems;
        /// <summary>
        /// Returns an empty item that the caller fills in.
        /// </summary>
        public RecordItem AddItem()
        {
            RecordItem item = new RecordItem();
            _recordItems.Add(item);
            return item;
        }

        public RefItem<IVPRecord> AddRefItem()
        {
            // Starts with no target; the caller sets what it refers to.
            RefItem<IVPRecord> item = CreateRefItem<IVPRecord>(null);
            _recordRefItems.Add(item);
            return item;
        }

        public bool RemoveItem(RecordItem item)
        {
            return _recordItems.Remove(item);
        }

        public bool RemoveRefItem(RefItem<IVPRecord> item)
        {
            // The reference is released before the item leaves the list.
            RemoveReference(item);
            return _recordRefItems.Remove(item);
        }

        protected override XElement DoSerialize()
        {
            XElement ele = base.DoSerialize();
            XElement items = new XElement(SegItems);
            foreach (var item in _recordItems)
            {
                XElement eleItem = new XElement(SegItem);
                eleItem.SetAttributeValue(SegItemName, item.AtomName);
                eleItem.SetAttributeValue(SegItemId, item.AtomId);
                items.Add(eleItem);
            }
            ele.Add(items);

            XElement refs = new XElement(SegRefItems);
            foreach (var item in _recordRefItems)
            {
                refs.Add(item.Serialize());
            }
            ele.Add(refs);
            return ele;
        }

        /// <summary>
        /// Read items are appended to the current lists. A missing attribute leaves that field
        /// null, and a missing Items or RefItems element leaves its list unchanged.
        /// </summary>
        protected override void DoDeserialize(XElement ele)
        {
            base.DoDeserialize(ele);
            XElement eleItems = ele.Element(SegItems);
            if (eleItems != null)
            {
                // Every child element is read as an item, whatever its name.
                foreach (var item in eleItems.Elements())
                {
                    string atomId = item.GetAttributeValue<string>(SegItemId, null);
                    string atomName = item.GetAttributeValue<string>(SegItemName, null);
                    RecordItem recordItem = new RecordItem()
                    {
                        AtomId = atomId,
                        AtomName = atomName
                    };
                    _recordItems.Add(recordItem);
                }
            }

            XElement eleRefs = ele.Element(SegRefItems);
            if (eleRefs != null)
            {
                foreach (var item in eleRefs.Elements())
                {
                    RefItem<IVPRecord> refItem = CreateRefItem<IVPRecord>(null);
                    refItem.Deserialize(item);
                    _recordRefItems.Add(refItem);
                }
            }
        }
    }


    /// <summary>
    /// AtomId is what AtomCreateRecord uses for lookup; AtomName is only written to and read from
    /// XML.
    /// </summary>
    public class RecordItem
    {
        public string AtomId { get; set; }
        public string AtomName { get; set; }
    }
}
