/*
 * Keeps the latest values read from OPC items and a queue of values waiting to be written, both
 * keyed by the item's PLCInfo ID without regard to case. Reads and writes use separate locks, so
 * storing read results and queueing writes do not block each other. SetReadValue stores a batch of
 * read results and then drops entries whose IDs are no longer in the setting's read list.
 * PushWrite adds values to the queue, and GetWriteDatas takes them all out as two arrays that
 * match index by index.
 */
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Models.Base.Specific.Device;

namespace DALMELIO.OPC.Device
{
    class OpcScanData
    {
        private readonly OpcSetting _setting;
        /// <summary>
        /// Keys compare without regard to case, so "A1" and "a1" share one entry.
        /// </summary>
        private readonly Dictionary<string, OpcInfoData> _readValues = new Dictionary<string, OpcInfoData>(System.StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, OpcInfoData> _writeValues = new Dictionary<string, OpcInfoData>(System.StringComparer.OrdinalIgnoreCase);
        private readonly object _readLocker = new object();
        private readonly object _writeLocker = new object();
        public OpcScanData(OpcSetting setting)
        {
            _setting = setting;
        }
        public object GetReadValue(PLCInfo plcInfo)
        {

            lock (_readLocker)
            {

                // Returns null both for an ID never read and for a stored value that
                // CheckDataValid now rejects.
                if (_readValues.TryGetValue(plcInfo.ID, out var data) && plcInfo.CheckDataValid(data.Value))
                {
                    return data.Value;
                }
                return null;
            }
        }
        public void SetReadValue(PLCInfo[] plcInfos, object[] values)
        {
            lock (_readLocker)
            {
                for (int i = 0; i < plcInfos.Length; i++)
                {
                    var plcInfo = plcInfos[i];
                    var value = values[i];
                    // The entry is created even when the value is invalid, so the ID keeps a null
                    // Value until a valid one arrives.
                    if (!_readValues.TryGetValue(plcInfo.ID, out var data))
                    {
                        data = new OpcInfoData(plcInfo);
                        _readValues.Add(plcInfo.ID, data);
                    }
                    // An invalid value leaves the previous value in place rather than clearing it.
                    if (plcInfo.CheckDataValid(value))
                    {
                        data.Value = value;
                    }
                }
                CleanReadValues();
            }
        }
        void CleanReadValues()
        {
            // ToDictionary uses the default case-sensitive comparer and throws if the read list
            // holds duplicate IDs. A stored key survives only if the list has that exact casing.
            var dataInfoDictionary = _setting.GetReadDataInfos().ToDictionary(x => x.ID, x => x);
            // Keys are copied with ToList because removing from the dictionary while enumerating
            // Keys would throw.
            foreach (var key in _readValues.Keys.ToList())
            {
                if (!dataInfoDictionary.ContainsKey(key))
                {
                    _readValues.Remove(key);
                }
            }
        }
        public void PushWrite(PLCInfo plcInfo, object value)
        {
            using (LockOnWriting())
            {
                if (!_writeValues.TryGetValue(plcInfo.ID, out var data))
                {
                    data = new OpcInfoData(plcInfo);
                    _writeValues.Add(data.Id, data);
                }
                // A later push for the same ID replaces the pending value, so only the last value
                // per ID is returned for writing.
                data.Value = value;
            }
        }
        public void PushWrite(PLCInfo[] plcInfos, object[] values)
        {
            using (LockOnWriting())
            {
                for (int i = 0; i < plcInfos.Length; i++)
                {
                    var plcInfo = plcInfos[i];
                    var value = values[i];
                    if (!_writeValues.TryGetValue(plcInfo.ID, out var data))
                    {
                        data = new OpcInfoData(plcInfo);
                        _writeValues.Add(data.Id, data);
                    }
                    data.Value = value;
                }
            }
        }
        public (PLCInfo[] plcInfos, object[] values) GetWriteDatas()
        {
            using (LockOnWriting())
            {
                // Both projections run over the same dictionary inside one lock, so plcInfos[i]
                // and values[i] belong to the same entry.
                var plcInfos = _writeValues.Values.Select(x => x.PLCInfo).ToArray();
                var values = _writeValues.Values.Select(x => x.Value).ToArray();
                // Clearing drains the queue, so anything pushed after this call goes into the next
                // batch.
                _writeValues.Clear();

                return (plcInfos, values);
            }
        }
        /// <summary>
        /// Every write-side method here wraps its work in a using block on this object, which is
        /// built around _writeLocker.
        /// </summary>
        public System.IDisposable LockOnWriting()
        {
            return new Services.Zalnovio.Device.PLC.Locker(_writeLocker, -1, "LockOnOPCScanWrite");
        }
    }
    /// <summary>
    /// Pairs an item's PLCInfo with its latest value; Id mirrors PLCInfo.ID, which the dictionaries
    /// use as the key.
    /// </summary>
    class OpcInfoData
    {
        public string Id => PLCInfo.ID;
        public PLCInfo PLCInfo { get; }
        public object Value { get; set; }
        public OpcInfoData(PLCInfo pLCInfo)
        {
            PLCInfo = pLCInfo;
        }
    }
}
