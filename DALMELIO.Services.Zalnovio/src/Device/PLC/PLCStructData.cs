/*
 * Caches one PLC struct block both as raw bytes and as decoded values per item, and converts
 * between the two forms. SetStructData takes bytes read from the device and decodes each item
 * through the resolver into the _results cache, which GetReadValue serves. SetWriteValue and
 * SetWriteValues put new item values into that same cache. GetStructData re-encodes every item
 * back into the byte block, packing bool items into bits per Index, and SetWriteValues then sends
 * that block straight to the device. Item offsets count 2-byte words when the block type is Int16
 * or UInt16 and bytes otherwise, and Locker times each hold of the write lock.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
using DALMELIO.Core.Times;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Log;

namespace DALMELIO.Services.Zalnovio.Device.PLC
{
    public class PlcStructData
    {
        #region 构造方法

        private readonly IPLC _plc;
        private readonly IPlcStructDataInfo _plcStructData;
        /// <summary>
        /// Set through SetStructDataResolver before any decode or encode, since every Trans call
        /// goes through it.
        /// </summary>
        private IPlcStructDataResolver _resolver;
        /// <summary>
        /// Stored by reference, and GetStructData may write encoded items straight into this array.
        /// </summary>
        private byte[] _data;
        private DateTime _lastUpdateTime;
        private DateTime _lastGetTime;
        public bool IsValueChanging { get; set; }

        /// <summary>
        /// Keyed by item ID ignoring case, so IDs that differ only in case share one entry; holds
        /// both decoded and written values.
        /// </summary>
        private readonly Dictionary<string, object> _results = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// SetStructData takes _readlocker and then _writelocker. GetReadValue takes only
        /// _readlocker, while the write paths take only _writelocker through LockOnWriting.
        /// </summary>
        private readonly object _readlocker = new object();
        private readonly object _writelocker = new object();

        public PlcStructData(IPLC plc, IPlcStructDataInfo plcStructData)
        {
            _plc = plc;
            _plcStructData = plcStructData;
        }

        #endregion

        #region 设置解析器

        public void SetStructDataResolver(IPlcStructDataResolver resolver)
        {
            _resolver = resolver;
        }

        #endregion

        #region 设置和获取结构体数据

        /// <summary>
        /// The array is kept as given, not copied. Items are decoded in their listed order, and
        /// each decoded value overwrites that item's cached entry, including any value written but
        /// not yet sent.
        /// </summary>
        public void SetStructData(byte[] data)
        {
            lock (_readlocker)
            lock (_writelocker)
            {
                _data = data;
                _lastUpdateTime = DateTime.Now;
                int length = 0;
                foreach (var item in _plcStructData.Items)
                {
                    // Siemens strings take 2 extra bytes besides their text length, so the running
                    // total counts them. Once the total passes the block length, that
                    // item and all later ones are left undecoded and keep their previous cached
                    // values.
                    length += _plc.Profinet == PLCProfinetEnum.Siemens && item.DataType == PLCDataTypeEnum.String
                        ? item.Length + 2
                        : item.Length;
                    if (length > _plcStructData.Length)
                    {
                        break;
                    }

                    TransToStructValue(data, item);
                }
            }
        }

        /// <summary>
        /// Index is scaled by the block's unit size: with an Int16 block, Index 5 starts at byte
        /// 10. Bool items turn this into a bit offset, so Index 3, BitIndex 4 in an Int16 block
        /// gives 6 * 8 + 4 = 52.
        /// </summary>
        private object TransToStructValue(byte[] data, IPlcStructItemInfo item)
        {
            var factor = _plcStructData.DataType == PLCDataTypeEnum.UInt16 ||
                         _plcStructData.DataType == PLCDataTypeEnum.Int16
                ? 2
                : 1;
            var length = item.Length;
            var index = item.Index * factor;
            if (item.DataType == PLCDataTypeEnum.Bool)
            {
                index = index * 8 + item.BitIndex;
            }

            var result = TransToStructValue(item.DataType, data, index, length);
            // The decoded value also refreshes the cache, so GetStructData and
            // CheckAllItemDataValid fill gaps in _results just by calling this.
            _results[item.ID] = result;
            return _results[item.ID];
        }

        /// <summary>
        /// A len of 1 yields a single value and any other len an array of len elements starting at
        /// index. For Bool the index is a bit offset rather than a byte offset. An unhandled type
        /// yields null.
        /// </summary>
        private object TransToStructValue(PLCDataTypeEnum dataType, byte[] buffer, int index, int len)
        {
            switch (dataType)
            {
                case PLCDataTypeEnum.Bool:
                    return len == 1
                        ? (object)_resolver.TransBool(buffer, index)
                        : _resolver.TransBool(buffer, index, len);
                case PLCDataTypeEnum.Byte:
                    return len == 1
                        ? (object)_resolver.TransByte(buffer, index)
                        : _resolver.TransByte(buffer, index, len);
                case PLCDataTypeEnum.SByte:
                    return len == 1
                        ? (object)(sbyte)_resolver.TransByte(buffer, index)
                        : _resolver.TransByte(buffer, index, len).Cast<sbyte>().ToArray();
                case PLCDataTypeEnum.Int16:
                    return len == 1
                        ? (object)_resolver.TransInt16(buffer, index)
                        : _resolver.TransInt16(buffer, index, len);
                case PLCDataTypeEnum.UInt16:
                    return len == 1
                        ? (object)_resolver.TransUInt16(buffer, index)
                        : _resolver.TransUInt16(buffer, index, len);
                case PLCDataTypeEnum.Int32:
                    return len == 1
                        ? (object)_resolver.TransInt32(buffer, index)
                        : _resolver.TransInt32(buffer, index, len);
                case PLCDataTypeEnum.UInt32:
                    return len == 1
                        ? (object)_resolver.TransUInt32(buffer, index)
                        : _resolver.TransUInt32(buffer, index, len);
                case PLCDataTypeEnum.Int64:
                    return len == 1
                        ? (object)_resolver.TransInt64(buffer, index)
                        : _resolver.TransInt64(buffer, index, len);
                case PLCDataTypeEnum.UInt64:
                    return len == 1
                        ? (object)_resolver.TransUInt64(buffer, index)
                        : _resolver.TransUInt64(buffer, index, len);
                case PLCDataTypeEnum.Single:
                    return len == 1
                        ? (object)_resolver.TransSingle(buffer, index)
                        : _resolver.TransSingle(buffer, index, len);
                case PLCDataTypeEnum.Double:
                    return len == 1
                        ? (object)_resolver.TransDouble(buffer, index)
                        : _resolver.TransDouble(buffer, index, len);
                case PLCDataTypeEnum.String:
                    // The text encoding comes from the code in the PLC's input settings, so
                    // _plc.Setting must be a PLCInputSettingBase.
                    var encoding = PLCHelper.GetEncoding((_plc.Setting as PLCInputSettingBase).Code);
                    var result = _resolver.TransString(buffer, index, len, encoding);
                    if (_plc.Profinet == PLCProfinetEnum.Siemens && dataType == PLCDataTypeEnum.String)
                    {
                        // For Siemens strings, all whitespace anywhere is removed and trailing NUL
                        // characters are trimmed. The first remaining character is then dropped,
                        // but only when more than one is left.
                        result = Regex.Replace(result, @"\s", "");
                        result = result.TrimEnd('\x0');
                        if (result.Length > 1)
                        {
                            result = result.Substring(1);
                        }
                    }
                    return result;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Unboxing needs the exact type for the item's DataType. A boxed int given for an Int16
        /// item throws InvalidCastException, and an array item needs an array of that element type.
        /// </summary>
        private void TransByte(byte[] buffer, IPlcStructItemInfo info, object value, int factor)
        {
            var dataType = info.DataType;
            var len = info.Length;
            var index = info.Index * factor;
            byte[] result = null;
            switch (dataType)
            {
                case PLCDataTypeEnum.Byte:
                    result = len == 1 ? _resolver.TransByte((byte)value) : (byte[])value;
                    break;
                case PLCDataTypeEnum.SByte:
                    result = len == 1 ? _resolver.TransByte((byte)(sbyte)value) : ((sbyte[])value).Cast<byte>().ToArray();
                    break;
                case PLCDataTypeEnum.Int16:
                    result = len == 1 ? _resolver.TransByte((short)value) : _resolver.TransByte((short[])value);
                    break;
                case PLCDataTypeEnum.UInt16:
                    result = len == 1 ? _resolver.TransByte((ushort)value) : _resolver.TransByte((ushort[])value);
                    break;
                case PLCDataTypeEnum.Int32:
                    result = len == 1 ? _resolver.TransByte((int)value) : _resolver.TransByte((int[])value);
                    break;
                case PLCDataTypeEnum.UInt32:
                    result = len == 1 ? _resolver.TransByte((uint)value) : _resolver.TransByte((uint[])value);
                    break;
                case PLCDataTypeEnum.Int64:
                    result = len == 1 ? _resolver.TransByte((long)value) : _resolver.TransByte((long[])value);
                    break;
                case PLCDataTypeEnum.UInt64:
                    result = len == 1 ? _resolver.TransByte((ulong)value) : _resolver.TransByte((ulong[])value);
                    break;
                case PLCDataTypeEnum.Single:
                    result = len == 1 ? _resolver.TransByte((float)value) : _resolver.TransByte((float[])value);
                    break;
                case PLCDataTypeEnum.Double:
                    result = len == 1 ? _resolver.TransByte((double)value) : _resolver.TransByte((double[])value);
                    break;
                case PLCDataTypeEnum.String:
                    var encoding = PLCHelper.GetEncoding((_plc.Setting as PLCInputSettingBase).Code);
                    result = _resolver.TransByte((string)value, len, encoding);
                    break;
            }
            // Result stays null for Bool and for unhandled types, so those items leave the buffer
            // untouched; GetStructData packs bools itself.
            if (result != null)
            {
                Array.Copy(result, 0, buffer, index, result.Length);
            }
        }

        /// <summary>
        /// Returns null both when the item has no cached entry and when CheckDataValid rejects the
        /// cached value.
        /// </summary>
        public object GetReadValue(IPlcStructItemInfo plcStructItem)
        {
            lock (_readlocker)
            {
                if (_results.TryGetValue(plcStructItem.ID, out var value) && plcStructItem.CheckDataValid(value))
                {
                    return value;
                }
                return null;
            }
        }

        public byte[] GetStructData()
        {
            using (LockOnWriting())
            {
                _lastGetTime = DateTime.Now;

                var data = _data;
                var factor = _plcStructData.DataType == PLCDataTypeEnum.UInt16 ||
                             _plcStructData.DataType == PLCDataTypeEnum.Int16
                    ? 2
                    : 1;
                // The cached block is reused only when its size matches, e.g. an Int16 block of
                // Length 10 needs 20 bytes. Otherwise a zero-filled buffer is used, and items fall
                // back to decoding zeros.
                if (data == null || data.Length != factor * _plcStructData.Length)
                {
                    data = new byte[factor * _plcStructData.Length];
                }

                // Bool items sharing an Index are grouped so that all of their bits can be packed
                // into one unit.
                var boolItems = _plcStructData.Items.Where(x => x.DataType == PLCDataTypeEnum.Bool).GroupBy(x => x.Index);
                if (boolItems.Any())
                {
                    foreach (var boolItemGroup in boolItems)
                    {
                        var index = boolItemGroup.Key;
                        // The bits start cleared, so any bit at this Index that no item covers is
                        // written back as false.
                        var newBools = new bool[factor * 8];
                        foreach (var boolItem in boolItemGroup)
                        {
                            _results.TryGetValue(boolItem.ID, out var recvValue);
                            if (!boolItem.CheckDataValid(recvValue))
                            {
                                // An item with no valid cached value is re-decoded from the block,
                                // which keeps its current bits.
                                recvValue = TransToStructValue(data, boolItem);
                            }
                            
                            var len = boolItem.Length;
                            var i = boolItem.BitIndex;
                            if (len == 1)
                            {
                                newBools[i] = (bool)recvValue;
                            }
                            else
                            {
                                // A bool array fills consecutive bits starting at BitIndex, e.g.
                                // BitIndex 2 with three values sets bits 2, 3 and 4.
                                foreach (var value in (bool[])recvValue)
                                {
                                    newBools[i++] = value;
                                }
                            }
                        }

                        var result = _resolver.TransByte(newBools);
                        // The packed bits land at the same byte offset the decoder reads from,
                        // Index times the unit size.
                        Array.Copy(result, 0, data, index * factor, result.Length);
                    }
                }

                foreach (var item in _plcStructData.Items)
                {
                    if (item.DataType != PLCDataTypeEnum.Bool)
                    {
                        _results.TryGetValue(item.ID, out var recvValue);
                        if (!item.CheckDataValid(recvValue))
                        {
                            recvValue = TransToStructValue(data, item);
                        }
                        // Non-bool items are encoded in place over their byte range, using the
                        // cached value or the one just decoded.
                        TransByte(data, item, recvValue, factor);
                    }
                }

                // The rebuilt block replaces the cache, so the next call can reuse it as long as
                // its size matches.
                _data = data;
                return data;
            }
        }

        /// <summary>
        /// Only stages the value in the cache without sending it. IsValueChanging is raised so that
        /// code polling the flag can push the block later.
        /// </summary>
        public void SetWriteValue(IPlcStructItemInfo plcStructItemInfo, object value)
        {
            using (LockOnWriting())
            {
                // Fills in or repairs cached entries from the last block first, so later encoding
                // has a value for every item.
                CheckAllItemDataValid();
                if (plcStructItemInfo.CheckDataValid(value))
                {
                    object originValue = null;
                    if (_results.ContainsKey(plcStructItemInfo.ID))
                    {
                        originValue = _results[plcStructItemInfo.ID];
                    }
                    // Object != compares references, so a newly boxed value counts as a change
                    // even when it is numerically equal.
                    if (originValue != value)
                    {
                        _results[plcStructItemInfo.ID] = value;
                        IsValueChanging = true;
                    }
                }
            }
        }

        /// <summary>
        /// Applies every valid value and writes the whole block at once if anything changed.
        /// Invalid values are skipped without error.
        /// </summary>
        public bool SetWriteValues(IDictionary<IPlcStructItemInfo, object> values)
        {
            using (LockOnWriting())
            {
                CheckAllItemDataValid();
                var anyValueChanged = false;
                foreach (var pair in values)
                {
                    var plcStructItemInfo = pair.Key;
                    var value = pair.Value;
                    if (plcStructItemInfo.CheckDataValid(value))
                    {
                        object originValue = null;
                        if (_results.ContainsKey(plcStructItemInfo.ID))
                        {
                            originValue = _results[plcStructItemInfo.ID];
                        }
                        if (originValue != value)
                        {
                            _results[plcStructItemInfo.ID] = value;
                            anyValueChanged = true;
                        }
                    }
                }

                // 如果值发生改变了，立刻更新出去
                if (anyValueChanged)
                {
                    // GetStructData re-enters _writelocker, which Monitor allows on the same
                    // thread. Length is reset to the encoded byte count, which is twice the block
                    // Length for Int16 blocks.
                    var plcInfo = ToPlcInfo();
                    var data = GetStructData();
                    plcInfo.Length = (ushort)data.Length;
                    // Returns false when _plc is not a PLCDeviceBase; otherwise it returns the
                    // result of the direct write.
                    return (_plc as PLCDeviceBase)?.WriteDirectly(plcInfo, data) ?? false;
                }
                // Also reached when every value was invalid or unchanged, so true here does not
                // mean anything was sent.
                return true;
            }
        }

        /// <summary>
        /// Decodes from the last block any item that has no cached entry or an invalid one. It does
        /// nothing when no block has been received yet.
        /// </summary>
        private void CheckAllItemDataValid()
        {
            foreach (var item in _plcStructData.Items)
            {
                if (_results.TryGetValue(item.ID, out var value))
                {
                    if (!item.CheckDataValid(value) && _data != null)
                    {
                        TransToStructValue(_data, item);
                    }
                }
                else
                {
                    if (_data != null)
                    {
                        TransToStructValue(_data, item);
                    }
                }
            }
        }

        public void ResetValueChanging()
        {
            IsValueChanging = false;
        }

        #endregion

        #region 锁操作

        /// <summary>
        /// 锁，避免cps频繁设置属性用到了锁也引发的严重卡顿问题。
        /// </summary>
        public IDisposable LockOnWriting()
        {
            // A timeout of -1 makes Monitor.TryEnter wait without limit.
            return new Locker(_writelocker, -1, "LockOnPlcScanWrite");
        }

        #endregion

        #region 清除结果

        /// <summary>
        /// Keeps every key but nulls its value. The ToList snapshot is needed because assigning
        /// through the indexer while enumerating Keys would throw.
        /// </summary>
        public void ClearResult()
        {
            if (_results.Count > 0)
            {
                foreach (var key in _results.Keys.ToList())
                {
                    _results[key] = null;
                }
            }
        }

        #endregion

        /// <summary>
        /// Describes the whole block as a Byte-typed read or write, with Length still in block
        /// units.
        /// </summary>
        public PLCInfo ToPlcInfo()
        {
            var plcStructData = _plcStructData;
            var plcInfo = new PLCInfo();
            plcInfo.DataArea = plcStructData.DataArea;
            plcInfo.Address = plcStructData.Address;
            plcInfo.Length = plcStructData.Length;
            plcInfo.DataType = PLCDataTypeEnum.Byte;
            plcInfo.Name = plcStructData.Name;
            plcInfo.Notes = plcStructData.Notes;
            return plcInfo;
        }
    }

    /// <summary>
    /// Holds the monitor from construction until Dispose and logs how long that took, for use in a
    /// using block.
    /// </summary>
    public class Locker : IDisposable
    {
        private const int TimeoutMilliseconds = 1000;
        private object _lock;
        private readonly int _millisecondsTimeout;
        private readonly string _message;
        private double _startTime;

        public Locker(object syncLock, int millisecondsTimeout, string message)
        {
            _lock = syncLock;
            _millisecondsTimeout = millisecondsTimeout;
            _message = message;

            // Timing starts before the wait, so the logged time includes both waiting for the lock
            // and holding it.
            _startTime = CpuClock.Current;
            bool gotLock = false;
            // gotLock stays false if the timeout expires, and that is logged as an error.
            Monitor.TryEnter(_lock, millisecondsTimeout, ref gotLock);
            if (!gotLock)
            {
                var error = $"[quillan] {message} TryEnter Lock failed {millisecondsTimeout} ms";
                RunningLog.WriteError(VPModule.UI, nameof(Locker), "0x0070002C", error);
            }
        }


        public void Dispose()
        {
            if (_lock != null)
            {
                Monitor.Exit(_lock);

                double current = CpuClock.Current;
                // The difference is scaled by 1000 and reported as milliseconds; anything over 100
                // is logged as an error, and shorter holds are logged only when debug is enabled.
                var diff = (current - _startTime) * 1000;
                if (diff > 100)
                {
                    var error = $"[quillan] {_message} spent : {diff} ms";
                    RunningLog.WriteError(VPModule.UI, nameof(Locker), "0x0070002D", error);
                }
                else if (InstanceLogBase.IsDebugEnable)
                {
                    var debug = $"[quillan] {_message} spent : {diff} ms";
                    RunningLog.WriteDebug(VPModule.UI, nameof(Locker), debug);
                }

                // Clearing _lock makes a second Dispose do nothing, so the monitor is exited only
                // once.
                _lock = null;
            }
        }

    }

}
