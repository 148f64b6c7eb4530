/*
 * Holds the PLC read atom's configuration: device ID, address, whether to match, timeout in
 * seconds and a reference item for the match value. It writes these to and reads them from XML.
 * The reference item is rebuilt whenever its type changes, and its compatible types are recomputed
 * each time. Deserialization also asks the owning atom to subscribe to the loaded device.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Serialization;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.CommonIO
{
    /// <summary>
    /// 设置数据
    /// </summary>
    public class AtomPLCReadSetting : AtomHaveDeviceSetting
    {
        private const string SegAddress = "Address";
        private const string SegNeedMatch = "NeedMatch";
        private const string SegMatchValueBase = "MatchValueBase";
        private const string SegTimeout = "Timeout";
        private const string SegType = "Type";

        private AtomPLCRead _atom;
        private RefItemBase _matchValue;


        public AtomPLCReadSetting(AtomPLCRead atom)
        {
            _atom = atom;
            MatchBoolValue = TrueFalseEnum.False;
            // The default reference is an empty string-typed item, so a fresh atom compares
            // against text until the address supplies another type.
            UpdateMatchValue(CreateRefItem(typeof(string), null));
            Timeout = 5;//默认5秒
            DeviceID = string.Empty;
            Address = string.Empty;
        }
        #region 序列化反序列化
        protected override void DoDeserialize(XElement ele)
        {
            DeviceID = XmlHelper.GetAttributeValue(ele, SegDeviceID, string.Empty);
            Address = XmlHelper.GetAttributeValue(ele, SegAddress, string.Empty);
            MatchBoolValue = XmlHelper.GetAttributeValue(ele, SegNeedMatch, TrueFalseEnum.False);
            Timeout = XmlHelper.GetAttributeValue(ele, SegTimeout, 5);
            // The XML must hold a MatchValueBase element with a RefItem child carrying a Type
            // attribute, as DoSerialize writes it.
            var valueType = TypeService.GetType(ele.Element(SegMatchValueBase).Element("RefItem").Attribute(SegType).Value);
            // The item is replaced before deserializing so the loaded contents go into an item of
            // the stored type.
            if (MatchValueBase.Type != valueType)
            {
                UpdateMatchValue(CreateRefItem(valueType, null));
            }
            MatchValueBase.Deserialize(ele.Element(SegMatchValueBase).Element("RefItem"));

            // Only a device the device service can resolve gets the AddressChanged subscription.
            if (DeviceService?[DeviceID] != null)
            {
                _atom.UpdateDevice(null, DeviceID);
            }
        }

        protected override XElement DoSerialize()
        {
            XElement ele = new XElement(SegSetting);
            ele.SetAttributeValue(SegDeviceID, DeviceID);
            ele.SetAttributeValue(SegAddress, Address);
            ele.SetAttributeValue(SegNeedMatch, MatchBoolValue);
            ele.SetAttributeValue(SegTimeout, Timeout);
            // Nests the reference item's own XML under MatchValueBase, which DoDeserialize reads
            // back as its RefItem child.
            ele.Add(new XElement(SegMatchValueBase, MatchValueBase.Serialize()));
            return ele;
        }
        #endregion
        public string Address { get; set; }
        public TrueFalseEnum MatchBoolValue { get; set; }
        public RefItemBase MatchValueBase { get { return _matchValue; } }
        public int Timeout { get; set; }

        #region 改变 输入改变的根本  类型，让输出改变
        public void UpdateMatchValueType(Type newType)
        {
            // The same type keeps the existing item and its reference; a new type replaces it with
            // an empty one.
            if (newType != MatchValueBase.Type)
            {
                UpdateMatchValue(CreateRefItem(newType, null));
            }
        }

        private void UpdateMatchValue(RefItemBase matchValue)
        {
            _matchValue = matchValue;
            if (matchValue != null)
            {
                // Compatible types come from PLCHelper for the item's new type.
                matchValue.CompatibleTypes = PLCHelper.GetPerfectCompatibleTypes(matchValue.Type).ToList();
            }
        }
        #endregion

        #region 服务
        private ITypeService TypeService
        {
            // Each access fetches the service again from the service manager.
            get { return ServiceManager.Instance.GetService<ITypeService>(); }
        }
        private IDeviceService DeviceService
        {
            get { return ServiceManager.Instance.GetService<IDeviceService>(); }
        }
        #endregion

    }
}
