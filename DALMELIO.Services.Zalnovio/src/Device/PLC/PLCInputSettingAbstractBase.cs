/*
 * Holds a PLC device's input configuration (model, communication protocol, code setting and a list
 * of address entries) and supports XML round-tripping, CSV import and export, and adding, renaming
 * and removing entries. Changes to the address list are re-raised as AddressInfosChanged with this
 * object as sender. Entries are built through the overridable CreatePlcInfo on load, import and
 * add, so a subclass that returns a PLCInfo subtype gets it everywhere. Several list operations
 * take a private lock, and the getters hand out new list copies rather than the live collection.
 */
using DALMELIO.Core.Collections;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific.Device;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Core;
using DALMELIO.Models.Base;

namespace DALMELIO.Services.Zalnovio.Device.PLC
{
    /// <summary>
    /// PLC输入设置
    /// </summary>
    public abstract class PLCInputSettingAbstractBase : DeviceInputSettingBase
    {
        /// <summary>
        /// XML element and attribute names shared by DoSerialize and DoDeserialize; renaming one
        /// stops previously saved settings from loading that value.
        /// </summary>
        protected const string SegAddressInfos = "AddressInfos";
        protected const string SegCommunicationProtocol = "CommunicationProtocol";
        protected const string SegModel = "Model";
        protected const string SegCode = "Code";

        /// <summary>
        /// Only settable inside the assembly; ImportFromCSV passes it to the address validator, so
        /// it decides which address formats a CSV row may use.
        /// </summary>
        public PLCProfinetEnum Profinet { get; internal set; }
        public PLCModelEnums Model { get; set; }
        public PLCCommunicationProtocolEnum CommunicationProtocol { get; set; }
        public NotificationList<PLCInfo> AddressInfos { get; }
        /// <summary>
        /// Defaults to AscII; OnReset and DoDeserialize fall back to the same value.
        /// </summary>
        public PLCCodeEnum Code { get; set; } = PLCCodeEnum.AscII;

        public event CollectionChangedEventHandler<PLCInfo> AddressInfosChanged;

        protected PLCInputSettingAbstractBase()
        {
            // The list calls OnAddressInfosChanged on each change, which forwards it to
            // AddressInfosChanged subscribers.
            this.AddressInfos = new NotificationList<PLCInfo>(OnAddressInfosChanged, 4);
        }

        private void OnAddressInfosChanged(object sender, CollectionChangedArgs<PLCInfo> e)
        {
            this.AddressInfosChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Clears the list first so a repeated load replaces entries instead of appending. Missing
        /// attributes fall back to None, TCP and AscII, and each child of the AddressInfos element
        /// becomes one entry.
        /// </summary>
        protected override void DoDeserialize(XElement ele)
        {
            AddressInfos.Clear();
            Model = XmlHelper.GetAttributeValue(ele, SegModel, PLCModelEnums.None);
            CommunicationProtocol = XmlHelper.GetAttributeValue(ele, SegCommunicationProtocol, PLCCommunicationProtocolEnum.TCP);
            Code = XmlHelper.GetAttributeValue(ele, SegCode, PLCCodeEnum.AscII);
            // The AddressInfos child must be present: Element returns null when it is absent, and
            // the loop below would then throw.
            var info = ele.Element(SegAddressInfos);
            foreach (var item in info.Elements())
            {
                var address = CreatePlcInfo();
                address.Deserialize(item);
                AddressInfos.Add(address);
            }
        }

        /// <summary>
        /// Writes the same attribute and element names DoDeserialize reads, with one child per
        /// entry in list order.
        /// </summary>
        protected override XElement DoSerialize()
        {
            var element = new XElement(SegSetting);
            element.SetAttributeValue(SegModel, this.Model);
            element.SetAttributeValue(SegCommunicationProtocol, this.CommunicationProtocol);
            element.SetAttributeValue(SegCode, this.Code);
            var addElement = new XElement(SegAddressInfos);
            foreach (var item in this.AddressInfos)
            {
                addElement.Add(item.Serialize());
            }
            element.Add(addElement);
            return element;
        }

        /// <summary>
        /// Matches by ID, not by name or address, and goes through the virtual
        /// GetAllValidDataInfos, so an override changes what counts as contained.
        /// </summary>
        public bool Contains(string addressID)
        {
            return this.GetAllValidDataInfos().Any(x => x.ID == addressID);
        }

        /// <summary>
        /// Returns a fresh copy taken under the lock, so callers can iterate it while the live list
        /// is being edited.
        /// </summary>
        public virtual IList<IPlcDataInfo> GetAllValidDataInfos()
        {
            lock (_lock)
            {
                var result = new List<IPlcDataInfo>();
                result.AddRange(this.AddressInfos);
                return result;
            }
        }

        public virtual IList<IPlcDataInfo> GetReadDataInfos()
        {
            lock (_lock)
            {
                var result = new List<IPlcDataInfo>();
                result.AddRange(this.AddressInfos);
                return result;
            }
        }

        public virtual IList<IPlcDataInfo> GetWriteDataInfos()
        {
            var result = new List<IPlcDataInfo>();
            result.AddRange(this.AddressInfos);
            return result;
        }

        public virtual IList<IPlcDataInfo> GetAllDataInfos()
        {
            var result = new List<IPlcDataInfo>();
            result.AddRange(this.AddressInfos);
            return result;
        }

        /// <summary>
        /// Overwrites the file. Columns match the names ImportFromCSV looks for. DataType is
        /// written as the name of the type PLCHelper maps it to, and is left empty when that lookup
        /// gives null.
        /// </summary>
        public void ExportToCSV(string fileName)
        {
            using (var wr = new StreamWriter(fileName, false, Encoding.UTF8)) //UTF8 EXCEL
            {
                wr.WriteLine("Name,Address,Length,DataArea,DataType,Notes");
                foreach (var item in this.AddressInfos)
                {
                    wr.WriteLine(string.Format("{0},{1},{2},{3},{4},{5}",
                        item.Name, item.Address, item.Length,
                        item.DataArea, PLCHelper.GetType(item.DataType)?.Name, item.Notes));
                }
            }
        }

        /// <summary>
        /// Returns false when the file is missing or empty, when the header lacks a required column
        /// (Notes is optional), or when no row survives validation. The current list is replaced
        /// only on success, in a single step.
        /// </summary>
        public bool ImportFromCSV(string fileName)
        {
            if (!File.Exists(fileName)) { return false; }
            var temp = new List<PLCInfo>();
            using (StreamReader reader = new StreamReader(fileName, Encoding.Default, true))
            {
                var encoding = reader.CurrentEncoding;
                var line = reader.ReadLine();
                if (line == null) { return false; }
                if (encoding != Encoding.UTF8)
                {
                    var bytes = Encoding.UTF8.GetBytes(line);
                    line = Encoding.UTF8.GetString(bytes);
                }
                var headers = line.Split(',');
                // The header is checked only for presence; each row is still read by fixed
                // position (name, address, length, area, type, notes), whatever the header order.
                if (headers.FindIndex("Name") == -1 ||
                    headers.FindIndex("Address") == -1 ||
                    headers.FindIndex("Length") == -1 ||
                    headers.FindIndex("DataArea") == -1 ||
                    headers.FindIndex("DataType") == -1)
                {
                    return false;
                }
                var typeService = ServiceManager.Instance.GetService<ITypeService>();

                // The configuration for the current model supplies the areas and data types each
                // row is checked against.
                var itemInfo = PLCConfig.Instance.Models[this.Model];
                while (!reader.EndOfStream)
                {
                    // Any exception while parsing a row, such as a non-numeric length, skips only
                    // that row.
                    try
                    {
                        var lineItem = reader.ReadLine();
                        if (encoding != Encoding.UTF8)
                        {
                            var bytes = Encoding.UTF8.GetBytes(lineItem);
                            lineItem = Encoding.UTF8.GetString(bytes);
                        }
                        var info = lineItem.Split(',');
                        // Rows with fewer than five fields are skipped; a sixth field, if present,
                        // becomes the notes.
                        if (info.Length < 5)
                        {
                            continue;
                        }
                        var name = info[0];
                        var addredd = info[1];
                        var len = int.Parse(info[2]);
                        var area = info[3];
                        var dataType = PLCHelper.GetDataType(typeService.GetType(info[4]));
                        var notes = info.Length > 5 ? info[5] : string.Empty;
                        if (string.IsNullOrEmpty(name)) { continue; }
                        if (area == string.Empty || dataType == PLCDataTypeEnum.Unknown) { continue; }
                        if (PlcAddressValidatorManager.Validate(this.Profinet, addredd) != PlcAddressValidateResultEnum.Success) { continue; }
                        // The first row with a given address wins; later rows with the same
                        // address are dropped.
                        if (temp.Any(x => x.Address == addredd)) { continue; }
                        var modeInfo = itemInfo.Areas.Find(x => { return x.Area == area; });
                        var infoType = modeInfo?.DataTypes.Find(x => { return x.DataType == dataType; });
                        // The area must exist for this model and the data type must be allowed in
                        // that area.
                        if (modeInfo == null || infoType == null) { continue; }
                        // A repeated name is suffixed with translated text plus the number of rows
                        // accepted so far. For example, a second "Motor" read when three rows are
                        // already accepted becomes "Motor" + text + "3".
                        if (temp.Any(x => x.Name == name))
                        {
                            name = $"{name}{TranslateHelper.Translate("PLC.DuplicateName")}{temp.Count}";
                        }

                        var item = this.CreatePlcInfo();
                        item.Name = name;
                        item.Address = addredd;
                        // A length of zero or less becomes 1; for example, -5 is stored as 1.
                        item.Length = (ushort)Math.Max(1, len);
                        item.DataArea = area;
                        item.DataType = dataType;
                        item.Notes = notes;
                        temp.Add(item);

                    }
                    catch (Exception)
                    {
                    }
                }
            }
            if (temp.Count == 0) { return false; }
            // Imported rows whose address matches an existing entry take over that entry's ID, so
            // anything referring to the entry by ID still finds it.
            foreach (var item in temp)
            {
                var cur = this.AddressInfos.FirstOrDefault(x => x.Address == item.Address);
                if (cur != null)
                {
                    item.ID = cur.ID;
                }
            }
            // The clear and refill run inside the scope returned by LockOnCollectionChanged, which
            // ends right after AddRange.
            using (this.AddressInfos.LockOnCollectionChanged())
            {
                this.AddressInfos.Clear();
                this.AddressInfos.AddRange(temp);
            }
            return true;
        }

        /// <summary>
        /// Ignores blank or unchanged names. The rename is refused only when the entry's ID is in
        /// this list and some entry already has the new name; an entry not in the list is renamed
        /// without that check.
        /// </summary>
        public virtual void ReName(IPlcDataInfo plcInfo, string newName)
        {
            if (string.IsNullOrEmpty(newName) || string.IsNullOrWhiteSpace(newName))
            {
                return;
            }
            if (plcInfo.Name == newName)
            {
                return;
            }

            var curAddr = AddressInfos.FirstOrDefault(f => f.ID == plcInfo.ID);
            if (curAddr != null && AddressInfos.Any(l => l.Name == newName))
            {
                return;
            }
            plcInfo.Name = newName;
        }

        /// <summary>
        /// Picks the lowest free number. For example, with Addr_1 and Addr_2 present it returns
        /// Addr_3, and with only Addr_2 present it returns Addr_1.
        /// </summary>
        protected string GenerateNewAddressName()
        {
            int i = 1;
            while (AddressInfos.Any(x => x.Name == AddressNamePrefix + i.ToString()))
            {
                i++;
            }
            return AddressNamePrefix + i.ToString();
        }

        /// <summary>
        /// A new entry gets the model's first area, that area's first data type, a length of 1, and
        /// an address from the subclass.
        /// </summary>
        protected PLCInfo GeneratePlcInfo()
        {
            var itemInfo = PLCConfig.Instance.Models[this.Model];
            var dataArea = itemInfo.Areas.FirstOrDefault();
            var dataType = dataArea.DataTypes.FirstOrDefault();
            var name = this.GenerateNewAddressName();
            var addredd = this.GenerateNewAddress();
            var item = this.CreatePlcInfo();
            item.Name = name;
            item.DataArea = dataArea.Area;
            item.DataType = dataType.DataType;
            item.Length = 1;
            item.Address = addredd;
            return item;
        }

        protected abstract string GenerateNewAddress();

        public void AddPlcInfo()
        {
            // With no model there is no configuration to take an area and data type from, so
            // nothing is added.
            if (Model == PLCModelEnums.None) { return; }
            var item = this.GeneratePlcInfo();
            lock (_lock)
            {
                this.AddressInfos.Add(item);
            }
        }

        public void Remove(PLCInfo plcInfo)
        {
            lock (_lock)
            {
                this.AddressInfos.Remove(plcInfo);
            }
        }

        public void RemoveAll()
        {
            lock (_lock)
            {
                this.AddressInfos.Clear();
            }
        }

        protected const string AddressNamePrefix = "Addr_";

        protected virtual PLCInfo CreatePlcInfo()
        {
            return new PLCInfo();
        }

        /// <summary>
        /// Shared by the snapshot getters and by add, remove and clear, so these do not interleave
        /// with each other.
        /// </summary>
        private readonly object _lock = new object();



        #region handle timeout

        public int ReConnecTimes { get; set; } = 100;
        public int ReConnectInterval { get; set; } = 15 * 1000;
        #endregion

        /// <summary>
        /// Restores the Code default after the base reset.
        /// </summary>
        protected override void OnReset()
        {
            base.OnReset();

            Code = PLCCodeEnum.AscII;
        }
    }
}
