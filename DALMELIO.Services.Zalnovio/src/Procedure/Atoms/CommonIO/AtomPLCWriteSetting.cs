/*
 * Holds a PLC write atom's configuration: a timeout and an ordered list of entries, each pairing
 * an address ID with a typed reference item for its value. It reads and writes this as XML,
 * creating each entry's reference item from the Type attribute stored with it before filling it.
 * Reference items are created through CreateRefItem and released through RemoveReference when an
 * entry is removed, cleared or retyped. After loading, it asks the owning atom to subscribe to the
 * bound device's address changes.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Core.Serialization;
using System.Linq;
using System;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.CommonIO
{
    public class AtomPLCWriteSetting : AtomHaveDeviceSetting
    {
        private const string SegTimeout = "Timeout";
        private const string SegAddressInfos = "AddressInfos";
        private const string SegType = "Type";

        AtomPLCWrite _atom;

        public int Timeout { get;  set; }
        /// <summary>
        /// 待写入信息
        /// </summary>
        public ICollection<WritePlcInfo> AddressInfos { get;  set; }
        
        public AtomPLCWriteSetting(AtomPLCWrite atom)
        {
            _atom = atom;
            // Defaults are a 5000 ms timeout, no entries and an empty device ID.
            Timeout = 5000;
            AddressInfos = new List<WritePlcInfo>();
            DeviceID = string.Empty;
        }

        protected override void DoDeserialize(XElement ele)
        {
            DeviceID = XmlHelper.GetAttributeValue<string>(ele, SegDeviceID, null);
            // A missing Timeout attribute reads as 0, which the atom treats as waiting without
            // limit.
            Timeout = XmlHelper.GetAttributeValue<Int32>(ele, SegTimeout, 0);
            XElement addrEle = ele.Element(SegAddressInfos);
            AddressInfos = new List<WritePlcInfo>();
            foreach (XElement infoEle in addrEle.Elements())
            {
                // The value type must be resolved first, because WritePlcInfo.Deserialize fills an
                // existing reference item rather than creating one.
                string valueTypeString = XmlHelper.GetAttributeValue<string>(infoEle.Element("WriteValue").Element("RefItem"), SegType, null);
                Type valueType = TypeService.GetType(valueTypeString);
                var info = new WritePlcInfo(CreateRefItem(valueType, null));
                info.Deserialize(infoEle);
                AddressInfos.Add(info);
            }
            // Registers device events only when the device service knows this ID; the
            // null-conditional skips the step when no device service is available.
            if (DeviceService?[DeviceID] != null)
            {
                _atom.UpdateDevice(null, DeviceID);
            }
        }

        protected override XElement DoSerialize()
        {
            XElement ele = new XElement(SegSetting);
            ele.SetAttributeValue(SegDeviceID, DeviceID);
            ele.SetAttributeValue(SegTimeout, Timeout);
            XElement addrEle = new XElement(SegAddressInfos);
            for (int i = 0; i < AddressInfos.Count; i++)
            {
                addrEle.Add(AddressInfos.ElementAt(i).Serialize());
            }
            ele.Add(addrEle);
            return ele;
        }

        /// <summary>
        /// Releases the old reference before swapping in a new item of newType; the entry keeps its
        /// AddressID.
        /// </summary>
        public void UpdateWriteValueType(WritePlcInfo info, Type newType)
        {
            RemoveReference(info.WriteValue);
            info.UpdateWriteValue(CreateRefItem(newType, null));
        }

        public WritePlcInfo AddInfo()
        {
            // New entries start with a string-typed value and an empty AddressID.
            WritePlcInfo info = new WritePlcInfo(CreateRefItem(typeof(string), null) as RefItem<string>);
            AddressInfos.Add(info);
            return info;
        }

        public void RemoveInfo(WritePlcInfo info)
        {
            AddressInfos.Remove(info);
            RemoveReference(info.WriteValue);
        }

        ITypeService TypeService
        {
            get
            {
                return DALMELIO.Core.ServiceManager.Instance.GetService<ITypeService>();
            }
        }

        IDeviceService DeviceService
        {
            get
            {
                return DALMELIO.Core.ServiceManager.Instance.GetService<IDeviceService>();
            }
        }

        /// <summary>
        /// Removes before inserting, so newIndex is the final position: [A,B,C] with MoveIndex(0,2)
        /// gives [B,C,A]. The cast requires AddressInfos to be an IList.
        /// </summary>
        public void MoveIndex(int oldIndex, int newIndex)
        {
            IList<WritePlcInfo> list = (IList<WritePlcInfo>)AddressInfos;
            WritePlcInfo tmpInfo = list[oldIndex];
            list.RemoveAt(oldIndex);
            list.Insert(newIndex, tmpInfo);
        }

        public void Clear()
        {
            foreach (WritePlcInfo info in AddressInfos)
            {
                RemoveReference(info.WriteValue);
            }
            AddressInfos.Clear();
        }

        /// <summary>
        /// Adds each non-null write value to the base list under one shared key.
        /// </summary>
        protected override List<KeyValuePair<RefItemBase, string>> OnGetValidateRefItems()
        {
            List<KeyValuePair<RefItemBase, string>> items = base.OnGetValidateRefItems();
            foreach (WritePlcInfo info in AddressInfos)
            {
                if (info.WriteValue != null)
                {
                    items.Add(new KeyValuePair<RefItemBase, string>(info.WriteValue, "Atom.PLCWrite.WriteValue"));
                }
            }
            return items;
        }
    }

    /// <summary>
    /// Pairs an address ID with the reference item that supplies the value to write there.
    /// </summary>
    public class WritePlcInfo
    {
        private const string SegInfo = "Info";
        private const string SegAddressID = "AddressID";
        public const string SegWriteValue = "WriteValue";
        private RefItemBase _writeValue;

        public RefItemBase WriteValue
        {
            get
            {
                return _writeValue;
            }
        }

        public string AddressID { get;  set; } = string.Empty;

        public WritePlcInfo(RefItemBase matchValue)
        {
            UpdateWriteValue(matchValue);
        }

        public XElement Serialize()
        {
            XElement ele = new XElement(SegInfo);
            ele.SetAttributeValue(SegAddressID, this.AddressID);
            ele.Add(new XElement(SegWriteValue, WriteValue.Serialize()));
            return ele;
        }

        public void Deserialize(XElement ele)
        {
            AddressID = XmlHelper.GetAttributeValue<string>(ele, SegAddressID, null);
            WriteValue.Deserialize(ele.Element(SegWriteValue).Element("RefItem"));
        }

        /// <summary>
        /// Sets CompatibleTypes from PLCHelper's list for the item's type; a null item is stored
        /// without that step.
        /// </summary>
        public void UpdateWriteValue(RefItemBase writeValue)
        {
            _writeValue = writeValue;
            if (writeValue != null)
            {
                writeValue.CompatibleTypes = PLCHelper.GetPerfectCompatibleTypes(writeValue.Type).ToList();
            }
        }
    }
}
