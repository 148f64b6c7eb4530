/*
 * Holds the settings of one PLC input. These are the serial, network and multi-connection configs,
 * a plain address list (AddressInfos) and two struct blocks of items, one read-only and one
 * write-only. DoDeserialize and DoSerialize map these values to XML attributes and child elements,
 * and missing attributes fall back to the same defaults used by the constructor and OnReset. The
 * enable flags decide which struct items join the read, write and valid data lists. Struct items
 * can be exported to CSV or imported from it, with the rows checked against the PLC model's areas
 * and data types. Static helpers validate address text and turn comma-separated input into typed
 * values for writing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Services.Zalnovio.Device.PLC;
using DALMELIO.Core.Log;
using DALMELIO.Infrastructure.Utilities;
using System.IO;

namespace DALMELIO.Services.Zalnovio.Device
{
    /// <summary>
    /// Adds struct-block handling, XML persistence, address generation and CSV import/export to the
    /// abstract PLC setting. Subclasses can change the first generated address and the address
    /// arithmetic.
    /// </summary>
    public abstract class PLCInputSettingBase : PLCInputSettingAbstractBase
    {
        #region 私有变量


        #region Config XML Key
        private const string ReadOnlyAddressNamePrefix = "RAddr_";
        private const string WriteOnlyAddressNamePreFix = "WAddr_";
        /// <summary>
        /// Splits a word address from its bit part, as in "200.3". GenerateNewAddress and
        /// ValidatePlcAddress both rely on this one character.
        /// </summary>
        public const char AddressDot = '.';

        /// <summary>
        /// Names of the wrapper elements. Each one holds a "PLCInfo" child with a struct block's
        /// items.
        /// </summary>
        private const string SegReadOnly = "ReadOnlyStructDataInfo";
        private const string SegWriteOnly = "WriteOnlyStructDataInfo";

        /// <summary>
        /// XML attribute names for the scalar settings. DoSerialize and DoDeserialize must use the
        /// same names, or saved values come back as defaults.
        /// </summary>
        private const string SegIsReadOnlyStructEnabled = "IsReadOnlyStructEnabled";
        private const string SegIsWriteOnlyStructEnabled = "IsWriteOnlyStructEnabled";

        private const string SegReadOnlyStructScanInterval = "ReadOnlyStructScanInterval";
        private const string SegWriteOnlyStructScanInterval = "WriteOnlyStructScanInterval";

        private const string SegIsScanning = "IsScanning";

        private const string SegReConnecTimes = "ReConnecTimes";
        private const string SegReConnectInterval = "ReConnectInterval";

        #endregion
        #endregion

        public ISerialSetting SerialConfig { get; }
        public INetSetting NetConfig { get; }
        
        public PlcNetMultiConnectionsSetting PlcNetMultiConnectionsConfig { get;  }

        public int Slot { get; set; }
        public bool IsStringSeversal { get; set; }
        public PLCDataFormatEnum DataFormat { get; set; }
        public IPlcStructDataInfo ReadOnlyStructDataInfo { get; }
        public IPlcStructDataInfo WriteOnlyStructDataInfo { get; }
        public bool IsReadOnlyStructEnabled { get; set; }
        public bool IsWriteOnlyStructEnabled { get; set; }

        public bool IsScanning { get; set; }
        /// <summary>
        /// The default of 50 is repeated in DoDeserialize and OnReset, so all three places must
        /// change together.
        /// </summary>
        public int ReadOnlyStructScanInterval { get; set; } = 50;
        public int WriteOnlyStructScanInterval { get; set; } = 50;

        #region 构造和析构
        /// <summary>
        /// Creates every config object once. The getter-only properties are never replaced, so
        /// Deserialize and Reset update these instances in place.
        /// </summary>
        public PLCInputSettingBase() : base()
        {
            SerialConfig = new SerialSetting();
            NetConfig = new NetSetting();
            PlcNetMultiConnectionsConfig = new PlcNetMultiConnectionsSetting();
            ReadOnlyStructDataInfo = new PlcReadOnlyStructDataInfo();
            WriteOnlyStructDataInfo = new PlcWriteOnlyStructDataInfo();
            ReConnecTimes = 100;
            ReConnectInterval = 5000;
        }

        #endregion

        #region 方法

        /// <summary>
        /// Any struct item found in the read-only block is OnlyRead. Every other struct item is
        /// OnlyWrite, even one that is in neither block. Plain address items are ReadWrite.
        /// </summary>
        public PlcDataReadWriteModeEnum GetDataMode(IPlcDataInfo plcDataInfo)
        {
            return plcDataInfo is IPlcStructItemInfo plcInfo
                                        ? ReadOnlyStructDataInfo.Contains(plcInfo) ? PlcDataReadWriteModeEnum.OnlyRead : PlcDataReadWriteModeEnum.OnlyWrite
                                        : PlcDataReadWriteModeEnum.ReadWrite;
        }

        /// <summary>
        /// Reads the base fields first, then this class's attributes. Each missing attribute takes
        /// its default, except Slot, which keeps its current value.
        /// </summary>
        protected override void DoDeserialize(XElement ele)
        {
            base.DoDeserialize(ele);
            this.Slot = XmlHelper.GetAttributeValue<int>(ele, nameof(Slot), Slot);
            this.DataFormat = XmlHelper.GetAttributeValue<PLCDataFormatEnum>(ele, nameof(DataFormat), PLCDataFormatEnum.ABCD);
            this.IsStringSeversal = XmlHelper.GetAttributeValue<bool>(ele, nameof(IsStringSeversal), false);
            this.SerialConfig.Deserialize(ele.Element("SerialSetting"));
            this.NetConfig.Deserialize(ele.Element("NetSetting"));
            this.PlcNetMultiConnectionsConfig.Deserialize(ele.Element("NetMultiConnections"));

            IsWriteOnlyStructEnabled = XmlHelper.GetAttributeValue<bool>(ele, SegIsWriteOnlyStructEnabled, false);
            IsReadOnlyStructEnabled = XmlHelper.GetAttributeValue<bool>(ele, SegIsReadOnlyStructEnabled, false);
            IsScanning = XmlHelper.GetAttributeValue<bool>(ele, SegIsScanning, false);
            ReadOnlyStructScanInterval = XmlHelper.GetAttributeValue<int>(ele, SegReadOnlyStructScanInterval, 50);
            WriteOnlyStructScanInterval = XmlHelper.GetAttributeValue<int>(ele, SegWriteOnlyStructScanInterval, 50);

            ReConnecTimes = XmlHelper.GetAttributeValue<int>(ele, SegReConnecTimes, 100);
            ReConnectInterval = XmlHelper.GetAttributeValue<int>(ele, SegReConnectInterval, 5000);
            // The ?. lets a missing wrapper element count as absent. When the PLCInfo child is
            // missing, the block is not cleared and keeps its current items.
            var readStructEle = ele.Element(SegReadOnly)?.Element("PLCInfo");
            if (readStructEle != null)
            {
                ReadOnlyStructDataInfo.Deserialize(readStructEle);
            }

            var writeStructEle = ele.Element(SegWriteOnly)?.Element("PLCInfo");
            if (writeStructEle != null)
            {
                WriteOnlyStructDataInfo.Deserialize(writeStructEle);
            }

            if (InstanceLogBase.IsDebugEnable)
                RunningLog.WriteDebug(VPModule.System, nameof(PLCInputSettingBase), "DoDeserialize done.");
        }

        /// <summary>
        /// Mirrors DoDeserialize. Both struct wrappers are always written, even when their block is
        /// disabled, so a save and load round trip keeps the items.
        /// </summary>
        protected override XElement DoSerialize()
        {
            var ele = base.DoSerialize();

            ele.SetAttributeValue(nameof(Slot), Slot);
            ele.SetAttributeValue(nameof(DataFormat), DataFormat);
            ele.SetAttributeValue(nameof(IsStringSeversal), IsStringSeversal);

            ele.SetAttributeValue(SegIsWriteOnlyStructEnabled, IsWriteOnlyStructEnabled);
            ele.SetAttributeValue(SegIsReadOnlyStructEnabled, IsReadOnlyStructEnabled);
            ele.SetAttributeValue(SegIsScanning, IsScanning);
            ele.SetAttributeValue(SegReadOnlyStructScanInterval, ReadOnlyStructScanInterval);
            ele.SetAttributeValue(SegWriteOnlyStructScanInterval, WriteOnlyStructScanInterval);
            ele.SetAttributeValue(SegReConnecTimes, ReConnecTimes);
            ele.SetAttributeValue(SegReConnectInterval, ReConnectInterval);
            ele.Add(SerialConfig.Serialize());
            ele.Add(NetConfig.Serialize());
            ele.Add(PlcNetMultiConnectionsConfig.Serialize());

            var readStructInfoEle = new XElement(SegReadOnly);
            ele.Add(readStructInfoEle);
            readStructInfoEle.Add(ReadOnlyStructDataInfo.Serialize());
            var writeStructInfoEle = new XElement(SegWriteOnly);
            ele.Add(writeStructInfoEle);
            writeStructInfoEle.Add(WriteOnlyStructDataInfo.Serialize());
            if (InstanceLogBase.IsDebugEnable)
                RunningLog.WriteDebug(VPModule.System, nameof(PLCInputSettingBase), "DoSerialize done.");
            return ele;
        }

        /// <summary>
        /// Renames an item unless the new name is blank or unchanged, or is already used in the
        /// collection that holds the item. Names only need to be unique inside that one collection.
        /// </summary>
        public override void ReName(IPlcDataInfo plcInfo, string newName)
        {
            if (InstanceLogBase.IsDebugEnable)
                RunningLog.WriteDebug(VPModule.System, nameof(PLCInputSettingBase), "ReName " + $"oldName={plcInfo?.Name}, newName={newName}" + ".");

            if (string.IsNullOrEmpty(newName) || string.IsNullOrWhiteSpace(newName))
            {
                return;
            }

            if (plcInfo.Name == newName)
            {
                return;
            }

            // Collections are checked by ID in this order: plain addresses, then the read-only
            // block, then the write-only block. An item found in none of them is renamed with no
            // duplicate check.
            if (AddressInfos.Any(f => f.ID == plcInfo.ID))
            {
                if (AddressInfos.Any(l => l.Name == newName))
                {
                    return;
                }
            }
            else if (ReadOnlyStructDataInfo.Contains(plcInfo.ID))
            {
                if (ReadOnlyStructDataInfo.Items.Any(l => l.Name == newName))
                {
                    return;
                }
            }
            else if (WriteOnlyStructDataInfo.Contains(plcInfo.ID))
            {
                if (WriteOnlyStructDataInfo.Items.Any(l => l.Name == newName))
                {
                    return;
                }
            }
            plcInfo.Name = newName;
        }

        /// <summary>
        /// Restores scalar defaults and resets the serial and network configs. The multi-connection
        /// config and the items in both struct blocks are left as they are.
        /// </summary>
        protected override void OnReset()
        {
            base.OnReset();
            SerialConfig.Reset();
            NetConfig.Reset();
            Slot = 0;
            IsStringSeversal = false;
            DataFormat = PLCDataFormatEnum.ABCD;
            IsReadOnlyStructEnabled = false;
            IsWriteOnlyStructEnabled = false;
            ReadOnlyStructScanInterval = 50;
            WriteOnlyStructScanInterval = 50;
            ReConnecTimes = 100;
            ReConnectInterval = 5000;
            IsScanning = false;
        }

        /// <summary>
        /// Picks the next free address from the last entry in AddressInfos. An empty list gives
        /// GetStartAddress().
        /// </summary>
        protected override string GenerateNewAddress()
        {
            var newAddress = GetStartAddress();

            if (AddressInfos.Count > 0)
            {
                var lastAddress = AddressInfos.Last().Address;
                // Dotted form keeps the word part and raises the bit part until the address is
                // free. For example, with "200.3" and "200.4" present, the last is "200.4" and the
                // result is "200.5". A non-numeric bit part makes int.Parse throw.
                if (lastAddress.Contains(AddressDot))
                {
                    var address = lastAddress.Split(AddressDot);
                    var firstAddress = address[0];
                    var secondAddress = int.Parse(address[1]);

                    while (AddressInfos.Any(x => x.Address == $"{firstAddress}{AddressDot}{secondAddress}"))
                    {
                        secondAddress++;
                    }

                    newAddress = $"{firstAddress}{AddressDot}{secondAddress}";
                }
                else
                {
                    // Plain form counts up from the start address, not from the last address. With
                    // "100" and "101" present, the result is "102".
                    var firstAddress = int.Parse(newAddress);

                    while (AddressInfos.Any(x => x.Address == $"{firstAddress}"))
                    {
                        firstAddress++;
                    }

                    newAddress = $"{firstAddress}";
                }
            }

            return newAddress;
        }

        /// <summary>
        /// Subclasses may return another start value. It must parse as an int, because
        /// GenerateNewAddress parses it when the last address has no dot.
        /// </summary>
        protected virtual string GetStartAddress()
        {
            return "100";
        }

        /// <summary>
        /// Overwrites the file in UTF-8 and writes one row per item under a seven-column header.
        /// Address is computed from the block's start address, and DataType is the resolved type's
        /// name, or empty when PLCHelper.GetType returns null.
        /// </summary>
        public void ExportToCSV(IPlcStructDataInfo structDataInfo, string filePath)
        {
            using (var sw = new StreamWriter(filePath, false, Encoding.UTF8))
            {
                sw.WriteLine("Name,Length,DataType,Index,BitIndex,Address,Notes");

                foreach (var item in structDataInfo.Items)
                {
                    var address = GetRealAddress(structDataInfo.Address, item);
                    var dataType = PLCHelper.GetType(item.DataType);
                    sw.WriteLine($"{item.Name},{item.Length},{dataType?.Name},{item.Index},{item.BitIndex},{address},{item.Notes}");
                }
            }
        }

        /// <summary>
        /// Replaces a struct block's items with rows from a CSV file. It returns false with the
        /// block unchanged if the file is missing or empty, a required header is missing, or the
        /// model does not support struct data.
        /// </summary>
        public bool ImportFromCSV(IPlcStructDataInfo structDataInfo, string filePath)
        {
            if (!File.Exists(filePath))
                return false;

            var arr = new List<IPlcStructItemInfo>();
            using (var sr = new StreamReader(filePath, Encoding.UTF8))
            {
                var headerLine = sr.ReadLine();
                if (headerLine == null)
                {
                    return false;
                }
                var headers = headerLine.Split(',');
                // A result of -1 means the header is absent. The indexes are only checked for
                // presence: values are read from fixed columns 0–4, so the columns must follow the
                // export order.
                var index_name = headers.FindIndex("Name");
                var index_length = headers.FindIndex("Length");
                var index_datatype = headers.FindIndex("DataType");
                var index_index = headers.FindIndex("Index");
                var index_bitindex = headers.FindIndex("BitIndex");

                if (index_name == -1 || index_length == -1 || index_datatype == -1 || index_index == -1 || index_bitindex == -1)
                {
                    return false;
                }

                var typeService = ServiceManager.Instance.GetService<ITypeService>();
                // Looks up the current model's capabilities. The supported areas and data types
                // found here filter each row below.
                var plcItemInfo = PLCConfig.Instance.Models[Model];
                if (!plcItemInfo.IsSupportStructData)
                {
                    return false;
                }

                // Each row gets its own try block, so a parse error in one row skips that row and
                // the import goes on.
                while (!sr.EndOfStream)
                {
                    try
                    {
                        var values = sr.ReadLine().Split(',');
                        // Rows with fewer than five fields are skipped without notice.
                        if (values.Length >= 5)
                        {
                            var name = values[0];
                            var length = int.Parse(values[1]);
                            var dataType = PLCHelper.GetDataType(typeService.GetType(values[2]));
                            var index = int.Parse(values[3]);
                            var bitIndex = int.Parse(values[4]);
                            // Notes are taken from the last field only when a row has more than
                            // six fields. An exported seven-column row gives column 6, and a
                            // six-column row gets empty notes.
                            var notes = values.Length > 6 ? values[values.Length - 1] : string.Empty;

                            var dataArea = structDataInfo.DataArea;
                            if (string.IsNullOrEmpty(name))
                            {
                                continue;
                            }
                            if (dataType == PLCDataTypeEnum.None)
                            {
                                continue;
                            }

                            // Keeps a row only if the block's data area exists on the model and
                            // supports the row's data type.
                            var plcAreaInfo = plcItemInfo.Areas.Find(x => x.Area == dataArea);
                            var plcDataTypeInfo = plcAreaInfo?.DataTypes.Find(x => x.DataType == dataType);
                            if (plcAreaInfo == null || plcDataTypeInfo == null)
                            {
                                continue;
                            }

                            // A repeated name gets a translated suffix plus the count of rows
                            // accepted so far. For example, a second "A" after two accepted rows
                            // becomes "A" + suffix + "2".
                            if (arr.Any(x => x.Name == name))
                            {
                                name = $"{name}{TranslateHelper.Translate("PLC.DuplicateName", true, false)}{arr.Count}";
                            }

                            // Length is raised to at least 1, so 0 or a negative value is stored
                            // as 1.
                            var item = new PlcStructItemInfo
                            {
                                Name = name,
                                Length = (ushort)Math.Max(1, length),
                                DataType = dataType,
                                Index = index,
                                BitIndex = bitIndex,
                                Notes = notes
                            };
                            arr.Add(item);
                        }
                    }
                    catch (Exception)
                    {
                        continue;
                    }
                }
            }

            // An imported item at the same Index and BitIndex as an existing item takes that
            // item's ID. This lets lookups by ID keep working after the block is replaced.
            foreach (var item in arr)
            {
                var sameItem = structDataInfo.Items.FirstOrDefault(x => x.Index == item.Index && x.BitIndex == item.BitIndex);
                if (sameItem != null)
                {
                    item.ID = sameItem.ID;
                }
            }

            // Clears the block and adds the imported rows inside one LockOnCollectionChanged
            // scope. Existing items with no matching row are dropped.
            using (structDataInfo.LockOnCollectionChanged())
            {
                structDataInfo.Clear();
                structDataInfo.AddRange(arr);
            }
            return true;
        }

        /// <summary>
        /// Plain addresses plus each struct block whose flag is enabled.
        /// </summary>
        public override IList<IPlcDataInfo> GetAllValidDataInfos()
        {
            var lst = new List<IPlcDataInfo>();
            lst.AddRange(AddressInfos);
            if (IsReadOnlyStructEnabled)
            {
                lst.AddRange(ReadOnlyStructDataInfo.Items);
            }
            if (IsWriteOnlyStructEnabled)
            {
                lst.AddRange(WriteOnlyStructDataInfo.Items);
            }
            return lst;
        }

        /// <summary>
        /// Plain addresses count for both reading and writing, which matches their ReadWrite mode
        /// in GetDataMode. Write-only items are never included.
        /// </summary>
        public override IList<IPlcDataInfo> GetReadDataInfos()
        {
            var lst = new List<IPlcDataInfo>();
            lst.AddRange(AddressInfos);
            if (IsReadOnlyStructEnabled)
            {
                lst.AddRange(ReadOnlyStructDataInfo.Items);
            }
            return lst;
        }

        /// <summary>
        /// Plain addresses plus the write-only block when it is enabled. Read-only items are never
        /// included.
        /// </summary>
        public override IList<IPlcDataInfo> GetWriteDataInfos()
        {
            var lst = new List<IPlcDataInfo>();
            lst.AddRange(AddressInfos);
            if (IsWriteOnlyStructEnabled)
            {
                lst.AddRange(WriteOnlyStructDataInfo.Items);
            }
            return lst;
        }

        /// <summary>
        /// Ignores the enable flags, so disabled blocks are included too.
        /// </summary>
        public override IList<IPlcDataInfo> GetAllDataInfos()
        {
            var lst = new List<IPlcDataInfo>();
            lst.AddRange(AddressInfos);
            lst.AddRange(ReadOnlyStructDataInfo.Items);
            lst.AddRange(WriteOnlyStructDataInfo.Items);
            return lst;
        }

        /// <summary>
        /// Adds the item's Index to the integer start address, and Bit items also get ".BitIndex".
        /// For example, start "100" with Index 5 gives "105", or "105.3" for a Bit with BitIndex 3.
        /// A blank or non-integer start gives an empty string.
        /// </summary>
        public virtual string GetRealAddress(string startAddress, IPlcStructItemInfo plcStructItemInfo)
        {
            if (string.IsNullOrEmpty(startAddress) || string.IsNullOrWhiteSpace(startAddress))
                return string.Empty;

            if (!int.TryParse(startAddress, out var address))
                return string.Empty;

            var n = address + plcStructItemInfo.Index;
            if (plcStructItemInfo.DataType == PLCDataTypeEnum.Bit)
                return $"{n}.{plcStructItemInfo.BitIndex}";
            return $"{n}";
        }

        public static PlcAddressValidateResultEnum ValidatePlcAddress(string address)
        {
            var txt = address?.Trim();
            if (string.IsNullOrEmpty(txt))
                return PlcAddressValidateResultEnum.CannotBeEmpty;

            if (txt.Contains(AddressDot))
            {
                var strDot = AddressDot.ToString();
                if (txt.EndsWith(strDot) || txt.StartsWith(strDot))
                {
                    return PlcAddressValidateResultEnum.IllegalFormat;
                }
                else if (txt.Split(AddressDot).Length > 3)
                {
                    return PlcAddressValidateResultEnum.IllegalFormat;
                }
            }

            foreach (var item in txt)
            {
                if (char.IsDigit(item))
                    continue;
                if (item == AddressDot)
                    continue;
                return PlcAddressValidateResultEnum.IllegalCharacter;
            }

            return PlcAddressValidateResultEnum.Success;
        }

        /// <summary>
        /// Turns user input into a value to write. A None type is checked before empty input. Char
        /// input stays a string, and other types become a typed array, or a single boxed value when
        /// length is 1.
        /// </summary>
        public static PlcWriteValueParseResultEnum ParseWriteValue(string value, PLCDataTypeEnum dataType, ushort length, PLCCodeEnum code, out object outData)
        {
            outData = null;
            if (dataType == PLCDataTypeEnum.None)
                return PlcWriteValueParseResultEnum.CannotBeEmptyType;
            if (string.IsNullOrEmpty(value))
                return PlcWriteValueParseResultEnum.CannotBeEmpty;

            if (dataType == PLCDataTypeEnum.Char)
            {
                // The limit counts encoded bytes, not characters, so under a multi-byte encoding
                // fewer characters fit in the same length.
                var encoding = PLCHelper.GetEncoding(code);
                var bytes = encoding.GetBytes(value);
                if (bytes.Length > length)
                    return PlcWriteValueParseResultEnum.InputLengthError;
                outData = value;
                return PlcWriteValueParseResultEnum.Success;
            }

            // The number of comma-separated values must equal length exactly. For Int16 with
            // length 3, "1,2,3" is accepted and "1,2" gives InputLengthError.
            var values = value.Split(',');
            if (values.Length != length)
                return PlcWriteValueParseResultEnum.InputLengthError;

            Array arr = null;
            switch (dataType)
            {
                case PLCDataTypeEnum.Bit:
                    if (!DataHelper.TryParse<bool>(values, Convert.ToBoolean, out var bools))
                        return PlcWriteValueParseResultEnum.DataTypeError;
                    arr = bools;
                    break;
                case PLCDataTypeEnum.Byte:
                    if (!DataHelper.TryParse<byte>(values, Convert.ToByte, out var byteValues))
                        return PlcWriteValueParseResultEnum.DataTypeError;
                    arr = byteValues;
                    break;
                case PLCDataTypeEnum.Int8:
                    if (!DataHelper.TryParse<sbyte>(values, Convert.ToSByte, out var sbytes))
                        return PlcWriteValueParseResultEnum.DataTypeError;
                    arr = sbytes;
                    break;
                case PLCDataTypeEnum.Int16:
                    if (!DataHelper.TryParse<short>(values, Convert.ToInt16, out var shorts))
                        return PlcWriteValueParseResultEnum.DataTypeError;
                    arr = shorts;
                    break;
                case PLCDataTypeEnum.UInt16:
                    if (!DataHelper.TryParse<ushort>(values, Convert.ToUInt16, out var ushorts))
                        return PlcWriteValueParseResultEnum.DataTypeError;
                    arr = ushorts;
                    break;
                case PLCDataTypeEnum.Int32:
                    if (!DataHelper.TryParse<int>(values, Convert.ToInt32, out var ints))
                        return PlcWriteValueParseResultEnum.DataTypeError;
                    arr = ints;
                    break;
                case PLCDataTypeEnum.UInt32:
                    if (!DataHelper.TryParse<uint>(values, Convert.ToUInt32, out var uints))
                        return PlcWriteValueParseResultEnum.DataTypeError;
                    arr = uints;
                    break;
                case PLCDataTypeEnum.Int64:
                    if (!DataHelper.TryParse<long>(values, Convert.ToInt64, out var longs))
                        return PlcWriteValueParseResultEnum.DataTypeError;
                    arr = longs;
                    break;
                case PLCDataTypeEnum.UInt64:
                    if (!DataHelper.TryParse<ulong>(values, Convert.ToUInt64, out var ulongs))
                        return PlcWriteValueParseResultEnum.DataTypeError;
                    arr = ulongs;
                    break;
                case PLCDataTypeEnum.Single:
                    if (!DataHelper.TryParse<float>(values, Convert.ToSingle, out var floats))
                        return PlcWriteValueParseResultEnum.DataTypeError;
                    arr = floats;
                    break;
                case PLCDataTypeEnum.Double:
                    if (!DataHelper.TryParse<double>(values, Convert.ToDouble, out var doubles))
                        return PlcWriteValueParseResultEnum.DataTypeError;
                    arr = doubles;
                    break;
            }

            // When length is 1, the element itself is returned, so "7" for Int16 gives a boxed
            // short and not a one-item array.
            if (length == 1)
            {
                outData = arr.GetValue(0);
            }
            else
            {
                outData = arr;
            }
            return PlcWriteValueParseResultEnum.Success;
        }

        #endregion
    }
}
