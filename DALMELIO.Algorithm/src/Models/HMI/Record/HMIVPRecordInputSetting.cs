/*
 * Keeps an ordered list of input references for an HMI record display, plus the id of the item to
 * show, and round-trips both through XML. Add and Remove change the list and raise
 * InputItemsChanged, and Update replaces an entry in place. DoSerialize and DoDeserialize write
 * and read one element per entry, holding its Id and its reference.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using DALMELIO.Algorithm.Wrapper.Record;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Core.Image;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.HMI;

namespace DALMELIO.Algorithm.Models.HMI.Record
{
    public class HMIVPRecordInputSetting : HMIInputSettingBase
    {
        #region ElementName & Attribute Name
        const string SegItem = "Item";
        const string SegId = "Id";
        const string SegDisplayItemId = "DisplayItemId";
        #endregion

        #region Constructor
        public HMIVPRecordInputSetting()
        { 
            // AsReadOnly wraps the live list rather than copying it, so InputItems reflects every
            // later Add, Remove, Update and deserialization without being reassigned.
            this.InputItems = _inputItems.AsReadOnly();
        }
        #endregion

        #region field
        List<InputItem> _inputItems = new List<InputItem>();
        #endregion
       
        #region property
        public IReadOnlyList<InputItem> InputItems { get; } 
        public string DisplayItemId { get; set; }
        #endregion
        #region event
        /// <summary>
        /// Public delegate field; handlers receive the removed items and the added items as
        /// separate lists, with -1 passed as the index.
        /// </summary>
        public CollectionChangedEventHandler<InputItem> InputItemsChanged;
        #endregion
        #region method
        public void Add()
        {
            // Keep this type list identical to the one in DoDeserialize so that new and restored
            // items accept the same sources.
            RefItem<object> refItem = CreateRefItem<object>(new List<Type>()
            {
                typeof(IVPImage),typeof(VPImage),typeof(VPImage8Gray),
                typeof(VPImage24Color),typeof(VPImage16Gray),typeof(IVPRecord), typeof(VPRecord)
            });
            InputItem item = new InputItem()
            {
                Id = Guid.NewGuid().ToString(),
                Source = refItem
            };
            _inputItems.Add(item);
            InputItemsChanged?.Invoke(this, new CollectionChangedArgs<InputItem>(new List<InputItem>(), new List<InputItem>() { item }, -1));
        }
        public void Remove(InputItem item)
        {
            if (item.Source != null)
            {
                // The reference is released even when the item is not in the list; the event fires
                // only if List.Remove actually found and removed it.
                this.RemoveReference(item.Source);
            }
            if (_inputItems.Remove(item))
                InputItemsChanged?.Invoke(this, new CollectionChangedArgs<InputItem>(new List<InputItem>() { item }, new List<InputItem>(), -1));
        }
        public void Update(int index, InputItem item)
        {
            // An index at or past the end is skipped, and only an index below Count replaces an
            // entry; no InputItemsChanged is raised for a replacement.
            if (_inputItems.Count > index)
            {
                _inputItems[index] = item;
            }
        }
        protected override void DoDeserialize(XElement ele)
        {
            DisplayItemId = XmlHelper.GetAttributeValue<string>(ele, SegDisplayItemId, null);
            XElement inputItemsEle = ele.Element("InputItems");
            // Every child of InputItems, whatever its name, becomes one item whose source is read
            // from its RefItem child; items are appended to the current list and raise no event.
            foreach (XElement itemEle in inputItemsEle.Elements())
            {
                InputItem inputItem = new InputItem();
                RefItem<object> refItem = CreateRefItem<object>(new List<Type>()
                {
                    typeof(IVPImage),typeof(VPImage),typeof(VPImage8Gray),
                    typeof(VPImage24Color),typeof(VPImage16Gray),typeof(IVPRecord), typeof(VPRecord)
                });
                refItem.Deserialize(itemEle.Element("RefItem"));
                inputItem.Source = refItem;
                inputItem.Id = XmlHelper.GetAttributeValue<string>(itemEle, SegId, null);
                _inputItems.Add(inputItem);
            }
        }
        protected override XElement DoSerialize()
        {
            XElement ele = new XElement("Setting");
            // Null is swapped for an empty string because SetAttributeValue with null would remove
            // the attribute instead of writing it.
            ele.SetAttributeValue(SegDisplayItemId, DisplayItemId == null ?string.Empty: DisplayItemId);
            XElement inputItemsEle = new XElement("InputItems");
            ele.Add(inputItemsEle);
            foreach (InputItem item in this.InputItems)
            {
                XElement itemEle = new XElement(SegItem);
                itemEle.Add(item.Source.Serialize());
                itemEle.SetAttributeValue(SegId, item.Id);
                inputItemsEle.Add(itemEle);
            }
            return ele;
        }
        #endregion

    }
    public class InputItem
    {
        public string Id { get ; set ; }
        public RefItemBase Source { get; set; }
    }
}
