/*
 * Keeps an OPC device's cached reads and queued writes current on a periodic scan loop driven by
 * PlcScannerAbstract. Each pass first runs the per-item schedule. On the first pass it fills the
 * read cache only. After that, each pass sends queued writes once ScanWriteInterval has elapsed
 * and refreshes the read cache once ScanReadInterval has elapsed. All reads and writes go back
 * through the owning OpcDevice, and values are held in an OpcScanData built from the device's
 * OpcSetting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Services.Zalnovio.Device;
using DALMELIO.Services.Zalnovio.Device.PLC;

namespace DALMELIO.OPC.Device
{
    internal class OpcScanner : PlcScannerAbstract
    {
        private readonly OpcDevice _opcDevice;
        private OpcSetting _setting;
        private readonly OpcScanData _opcScanData;
        /// <summary>
        /// True until the first OnScanning pass. That pass fills the cache before any queued write
        /// is sent.
        /// </summary>
        private bool _isFirstScanning = true;
        private DateTime _lastReadScanTime = DateTime.Now;
        private DateTime _lastWriteScanTime = DateTime.Now;
        private DateTime _lastScanItemsTime = DateTime.Now;

        public OpcScanner(OpcDevice opcDevice) : base(opcDevice)
        {
            // Sets the base scan interval to 10. How often the write and read paths actually run
            // is governed separately by the setting's intervals.
            ScanInterval = 10;
            _opcDevice = opcDevice;
            _setting = opcDevice.Setting as OpcSetting;
            _opcScanData = new OpcScanData(_setting);
        }

        protected override void OnScanning()
        {
            OnScanItems();
            if (_isFirstScanning)
            {
                ScanRead();
                _isFirstScanning = false;
                return;
            }
            // Elapsed-time gate, for example ScanWriteInterval 100: a pass 120 ms after the last
            // write flush sends queued writes, and one at 80 ms skips them. Writes are checked
            // before reads within a pass.
            if ((DateTime.Now - _lastWriteScanTime).TotalMilliseconds > _setting.ScanWriteInterval)
            {
                ScanWrite();
            }
            if ((DateTime.Now - _lastReadScanTime).TotalMilliseconds > _setting.ScanReadInterval)
            {
                ScanRead();
            }
        }

        private void ScanWrite()
        {
            if (!_setting.IsCacheWrite)
            {
                return;
            }

            // Item1 holds the queued infos and Item2 their values, index-paired.
            var datas = _opcScanData.GetWriteDatas();
            if (datas.Item1.Length > 0)
            {
                // The write result is not checked, so anything dequeued by GetWriteDatas is not
                // requeued after a failed write.
                _opcDevice.InternalMultipleWriteDirectly(datas.Item1, datas.Item2);
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.ALL, "OPC", string.Format("ScanWrite items number={0}.", datas.Item1.Length));
                }
            }
            // The timestamp advances even when nothing was queued, so the next check waits a full
            // interval again.
            _lastWriteScanTime = DateTime.Now;
        }

        private void ScanRead()
        {
            if (!_setting.IsCacheRead)
            {
                return;
            }
            // Infos whose address fails NodeId validation are left out, so one malformed address
            // cannot fail the whole batch read.
            var items = _setting.GetReadDataInfos().OfType<PLCInfo>().Where(x=>OpcAddressValidator.ValidateNodeId(x.Address)==PlcAddressValidateResultEnum.Success).ToArray();
            var ok = _opcDevice.InternalMultipleReadDirectly(items, out object[] values);
            // On failure the cache keeps its old values. The timestamp below still advances, so
            // the retry waits a full ScanReadInterval.
            if (ok)
            {
                _opcScanData.SetReadValue(items, values);
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.ALL, "OPC", string.Format("ScanRead items number={0}.", items.Length));
                }
            }
            _lastReadScanTime = DateTime.Now;
        }

        public object PushRead(PLCInfo plcInfo)
        {
            return _opcScanData.GetReadValue(plcInfo);
        }

        public void PushWrite(PLCInfo[] plcInfos, object[] values)
        {
            _opcScanData.PushWrite(plcInfos, values);
        }

        protected override void OnScanningItems(List<PlcDataItemScanInfo> scanInfos)
        {
            if (scanInfos.Count == 0)
            {
                return;
            }
            var firstInfo = scanInfos.First();
            // The first entry's Interval gates the whole list. For example, with Interval 200 and
            // 150 ms since the last scan, every entry waits, whatever its own interval.
            if (_lastScanItemsTime.AddMilliseconds(firstInfo.Interval) > DateTime.Now)
            {
                return;
            }
            var items = scanInfos.Select(x => x.Info).OfType<PLCInfo>().Where(x=> OpcAddressValidator.ValidateNodeId(x.Address) == PlcAddressValidateResultEnum.Success).ToArray();
            // The timestamp moves only when something valid was read, so a list with only invalid
            // addresses is rechecked on every pass.
            if (items.Length > 0)
            {
                var ok = _opcDevice.ReadByScan(items, out _);
                _lastScanItemsTime = DateTime.Now;
            }
        }
    }
}
