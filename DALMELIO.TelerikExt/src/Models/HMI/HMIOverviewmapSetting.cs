/*
 * Keeps the overview map's input items and the id of the item chosen for display. Each item is a
 * GUID id plus a bitmap reference from CreateRefItem. Add and Remove edit the list and raise
 * InputItemsChanged, while Update and loading change it silently. Outside code sees the list only
 * through a read-only wrapper made once in the constructor, so the private list must not be
 * reassigned. Serialization writes DisplayItemId, then one Item element per entry under
 * InputItems, with the reference as a child and the id as an attribute.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.HMI;

namespace DALMELIO.TelerikExt.Models.HMI
{
    public class HMIOverviewmapSetting: HMIInputSettingBase
    {
        private const string SegItem = "Item"; 

        private const string SegId = "Id";

        private const string SegDisplayItemId = nameof(DisplayItemId);

        public CollectionChangedEventHandler<InputItem> InputItemsChanged;

        public HMIOverviewmapSetting()
        {
            // Field initializers run before this body, so _inputItems already exists; the wrapper
            // is a live view of it and shows every later change.
            InputItems = _inputItems.AsReadOnly();

        }

        private List<InputItem> _inputItems = new List<InputItem>();

        public IReadOnlyList<InputItem> InputItems { get; }

        public string DisplayItemId { get; set; }

        public void Add()
        {
            var source = CreateRefItem<IBitmap>();
            var item = new InputItem
            {
                Id = Guid.NewGuid().ToString(),
                Source = source,
            };

            _inputItems.Add(item);

            InputItemsChanged?.Invoke(this, new CollectionChangedArgs<InputItem>(new List<InputItem>(), new List<InputItem>()
            {
                item
            }, -1));
        }

        public void Remove(InputItem item)
        {
            // The item's bitmap reference is released before the list is checked, even for an item
            // that is not in the list.
            if (item.Source != null)
            {
                RemoveReference(item.Source);
            }

            if (_inputItems.Remove(item))
            {
                InputItemsChanged?.Invoke(this, new CollectionChangedArgs<InputItem>(new List<InputItem>()
                {
                    item
                }, new List<InputItem>(), -1));
            }
        }

        public void Update(int index, InputItem item)
        {
            // Indexes at or past Count are ignored, and no event is raised for a replacement.
            if (_inputItems.Count > index)
            {
                _inputItems[index] = item;
            }
        }

        protected override void DoDeserialize(XElement ele)
        {
            DisplayItemId = ele.GetAttributeValue<string>(SegDisplayItemId);

            // Loaded items are appended to the current list, each with a new reference filled from
            // its RefItem child, and no InputItemsChanged is raised.
            foreach (var sele in ele.Element("InputItems").Elements())
            {
                var item = new InputItem();
                var refItem = CreateRefItem<DALMELIO.Core.IBitmap>();
                refItem.Deserialize(sele.Element("RefItem"));
                item.Source = refItem;

                item.Id = sele.GetAttributeValue<string>(SegId);

                _inputItems.Add(item);
            }
        }

        protected override XElement DoSerialize()
        {
            var ele = new XElement(SegSetting);

            ele.SetAttributeValue(SegDisplayItemId, DisplayItemId ?? string.Empty);

            var items = new XElement("InputItems");
            ele.Add(items);

            foreach (var item in InputItems)
            {
                var iele = new XElement(SegItem);
                iele.Add(item.Source.Serialize());
                iele.SetAttributeValue(SegId, item.Id);

                items.Add(iele);

            }

            return ele;
        }
    }

    /// <summary>
    /// Pairs an item id, a GUID string when made by Add, with its bitmap reference.
    /// </summary>
    public class InputItem
    {
        public string Id { get; set; }

        public RefItem<DALMELIO.Core.IBitmap> Source { get; set; }
    }
}
