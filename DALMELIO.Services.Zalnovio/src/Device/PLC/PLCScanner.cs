/*
 * Runs a periodic PLC scan that keeps two byte blocks in step with the device: a read-only block
 * refreshed from the PLC and a write-only block sent to it when its values change. The first pass
 * installs the visitor's struct resolver and reads both blocks. Later passes write and then read,
 * each when its configured interval has elapsed. PushWrite runs on the caller's thread, sets a
 * value and waits up to five seconds for ScanWrite on the scan thread to signal the shared event,
 * then returns the result ScanWrite stored. Item scanning reads individual entries in batches,
 * throttled by the first entry's interval.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using DALMELIO.Core;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Log;

namespace DALMELIO.Services.Zalnovio.Device.PLC
{
    public class PlcScanner : PlcScannerAbstract, IPlcStructScanner
    {
        private readonly PLCDeviceBase _plcDevice;
        private readonly PlcStructData _readOnlyStructData;
        private readonly PlcStructData _writeOnlyStructData;
        private PLCInputSettingBase _plcSetting;
        private bool _isFirstScanning = true;
        private DateTime _lastReadScanTime = DateTime.Now;
        private DateTime _lastWriteScanTime = DateTime.Now;
        private DateTime _lastScanItemsTime = DateTime.Now;
        private AutoResetEvent _ScanWriteResetEvent = new AutoResetEvent(false);
        private bool _scanWriteResult;
        private Dictionary<IPlcStructItemInfo, object> _scanWriteItems = new Dictionary<IPlcStructItemInfo, object>();
        /// <summary>
        /// The initializer value is replaced in the static constructor by a resource setting that
        /// defaults to 50.
        /// </summary>
        private static readonly int _SequentialReadInterval = 10;

        static PlcScanner() {
            _SequentialReadInterval = ResourceManager.GetValue("PLC", "SequentialReadInterval", 50);
        }

        public PlcScanner(PLCDeviceBase plcDevice) : base(plcDevice)
        {
            this.ScanInterval = 10;
            this._plcDevice = plcDevice;
            // The device setting must be a PLCInputSettingBase; otherwise the cast yields null and
            // the next line throws.
            this._plcSetting = plcDevice.Setting as PLCInputSettingBase;
            this._readOnlyStructData = new PlcStructData(plcDevice, this._plcSetting.ReadOnlyStructDataInfo);
            this._writeOnlyStructData = new PlcStructData(plcDevice, this._plcSetting.WriteOnlyStructDataInfo);
        }

        protected override void OnScanning()
        {
            // Item scanning runs at the start of every pass, before any struct block work.
            this.OnScanItems();
            if (_isFirstScanning)
            {
                var visitor = this._plcDevice.Visitor as PLCVisitorBase;
                this._readOnlyStructData.SetStructDataResolver(visitor.GetStructDataResolver());
                this._writeOnlyStructData.SetStructDataResolver(visitor.GetStructDataResolver());
                // Reading the write-only block once at start seeds it with what the PLC currently
                // holds.
                if (this._plcSetting.IsScanning)
                {
                    ScanRead();
                    this.ReadWriteOnlyStruct();
                }
                _isFirstScanning = false;
                return;
            }

            // The write is checked before the read. _lastWriteScanTime moves only when a write
            // actually happens, so once the interval has passed ScanWrite is tried on every pass
            // until there is a change to send.
            var writeSpanTime = DateTime.Now - _lastWriteScanTime;
            if (writeSpanTime.TotalMilliseconds > this._plcSetting.WriteOnlyStructScanInterval && this._plcSetting.IsScanning)
            {
                ScanWrite();
            }
            var spanTime = DateTime.Now - _lastReadScanTime;
            if (spanTime.TotalMilliseconds > this._plcSetting.ReadOnlyStructScanInterval && this._plcSetting.IsScanning)
            {
                ScanRead();
            }
        }

        private void ScanRead()
        {
            if (!this._plcSetting.IsReadOnlyStructEnabled)
            {
                return;
            }
            // Stamped before the read, so a failed read still waits a full interval before the
            // next try.
            _lastReadScanTime = DateTime.Now;

            var plc = this._readOnlyStructData.ToPlcInfo();
            if (this._plcDevice.ReadDirectly(plc, out object value))
            {
                // A single-byte result is wrapped into a one-element array, so SetStructData
                // always receives bytes.
                if (value is byte)
                {
                    var data = new byte[] { (byte)value };
                    this._readOnlyStructData.SetStructData(data);
                }
                else
                {
                    this._readOnlyStructData.SetStructData((byte[])value);
                }
            }
            if (RunningLog.IsDebugEnable)
            {
                RunningLog.WriteDebug(Core.Enums.VPModule.DEVICE, "PLCScanner", $"Scan PLC thread read plc info ={plc?.Name}.");
            }
        }

        private void ScanWrite()
        {
            if (!this._plcSetting.IsWriteOnlyStructEnabled)
            {
                return;
            }

            PLCInfo plc = null;
            byte[] writeData = null;
            // Taking the snapshot and clearing the change flag happen together under the write
            // lock; the device write happens after the lock is released.
            using (this._writeOnlyStructData.LockOnWriting())
            {
                if (_writeOnlyStructData.IsValueChanging)
                {
                    plc = this._writeOnlyStructData.ToPlcInfo();
                    writeData = this._writeOnlyStructData.GetStructData();
                    // The write length is the actual byte count of the snapshot.
                    plc.Length = (ushort)writeData.Length;
                    _writeOnlyStructData.ResetValueChanging();
                }
            }

            if (plc != null && writeData != null)
            {
                this._scanWriteResult = this._plcDevice.WriteDirectly(plc, writeData);
                // Wakes a PushWrite caller waiting for this write's result.
                this._ScanWriteResetEvent.Set();
                _lastWriteScanTime = DateTime.Now;
            }
            if (RunningLog.IsDebugEnable)
            {
                RunningLog.WriteDebug(Core.Enums.VPModule.DEVICE, "PLCScanner", $"Scan PLC thread write plc info ={plc?.Name}.");
            }
        }

        private void ReadWriteOnlyStruct()
        {
            if (!this._plcSetting.IsWriteOnlyStructEnabled)
            {
                return;
            }

            var plc = this._writeOnlyStructData.ToPlcInfo();
            if (this._plcDevice.ReadDirectly(plc, out object value))
            {
                if (value is byte)
                {
                    var data = new byte[] { (byte)value };
                    this._writeOnlyStructData.SetStructData(data);
                }
                else
                {
                    this._writeOnlyStructData.SetStructData((byte[])value);
                }
            }
            if (RunningLog.IsDebugEnable)
            {
                RunningLog.WriteDebug(Core.Enums.VPModule.DEVICE, "PLCScanner", $"Read write only value ={value}.");
            }
        }

        /// <summary>
        /// Resets the first-pass flag, the cached block data and the tracked write items, so the
        /// next start repeats the initial setup and reads.
        /// </summary>
        protected override void OnStopped()
        {
            base.OnStopped();
            _isFirstScanning = true;
            this._readOnlyStructData.ClearResult();
            this._writeOnlyStructData.ClearResult();
            this._scanWriteItems.Clear();
        }

        public object PushRead(IPlcStructItemInfo plcStructItem)
        {
            return this._readOnlyStructData.GetReadValue(plcStructItem);
        }

        /// <summary>
        /// A change is flagged only when the item's ID is new to _scanWriteItems or its type,
        /// address or length differ; only then does the call wait up to 5000 ms and return false on
        /// timeout. Otherwise it returns the last stored write result without waiting.
        /// </summary>
        public bool PushWrite(IPlcStructItemInfo plcStructItem, object value)
        {
            var valueChange = false;
            var kv = this._scanWriteItems.FirstOrDefault(x => x.Key.ID == plcStructItem.ID);
            if (kv.Key == null)
            {
                valueChange = this._writeOnlyStructData.IsValueChanging = true;
            }
            else
            {
                if (kv.Key.DataType != plcStructItem.DataType ||
                                kv.Key.Address != plcStructItem.Address ||
                                kv.Key.Length != plcStructItem.Length)
                {
                    valueChange = this._writeOnlyStructData.IsValueChanging = true;
                }
            }
            if (!this._scanWriteItems.ContainsKey(plcStructItem))
            {
                this._scanWriteItems[plcStructItem] = value;
            }
            // The event is reset before the value is set, so a signal left from an earlier write
            // is not taken as this one's completion.
            this._ScanWriteResetEvent.Reset();
            this._writeOnlyStructData.SetWriteValue(plcStructItem, value);
            if (valueChange)
            {
                if (!this._ScanWriteResetEvent.WaitOne(5 * 1000))
                {
                    return false;
                }
            }
            return this._scanWriteResult;
        }

        /// <summary>
        /// Sets all values at once and returns without waiting for the scan thread to write them.
        /// </summary>
        public bool Write(IDictionary<IPlcStructItemInfo, object> values)
        {
            return this._writeOnlyStructData.SetWriteValues(values);
        }

        #region handle items scan

        /// <summary>
        /// Throttled by the first entry's interval. For example, with an interval of 200 and a
        /// SequentialReadInterval of 50, a batch runs at most once per 200 ms plus reading time,
        /// reads each entry with a 1 ms pause, then sleeps min(200, 50) = 50 ms. A negative
        /// interval sleeps SequentialReadInterval instead, and the timestamp is taken after the
        /// sleep.
        /// </summary>
        protected override void OnScanningItems(List<PlcDataItemScanInfo> scanInfos)
        {
            if (scanInfos.Count > 0)
            {
                int interval = scanInfos.First().Interval;
                if (_lastScanItemsTime.AddMilliseconds(interval) > DateTime.Now)
                {
                    return;
                }

                foreach (var item in scanInfos)
                {
                    this._plcDevice.ReadByScan(item.Info, out object value);
                    Thread.Sleep(1);
                }
                
                interval = Math.Min(interval, _SequentialReadInterval);
                if (interval < 0)
                {
                    interval = _SequentialReadInterval;
                }
                if (RunningLog.IsDebugEnable)
                {
                    RunningLog.WriteDebug(Core.Enums.VPModule.DEVICE, "PLCScanner", $"OnScanningItems scanInfos number={scanInfos.Count}.");
                }
                Thread.Sleep(interval);
                this._lastScanItemsTime = DateTime.Now;
            }
        }
        #endregion
    }
}
