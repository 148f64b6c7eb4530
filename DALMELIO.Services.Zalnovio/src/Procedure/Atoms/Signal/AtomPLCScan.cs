/*
 * Watches one PLC data item on a background thread and calls the atom's Trigger when the value
 * changes, matches a configured value, or keeps matching, depending on the trigger type. For plain
 * items, DoStart subscribes to the item's callback and adds the item to the device's scan list.
 * Each callback pushes a timestamped value into PlcScanValueCache, and ExecutePLCScan drains the
 * values whose ticks fall in the window since the last trigger, testing each one through
 * TryTrigger and CanTriggerValue. Struct items are read directly from the device once per
 * interval, and so are all items when a resource turns sequential reading off. DoPause, DoResume
 * and DoStop steer the thread through _pauseEvent and _autoReset, and DoStop removes the
 * subscription and the scan entry.
 */
using System;
using System.Threading;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Threads;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Device.PLC;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.Signal
{
    /// <summary>
    /// PLC变化监控原子
    /// </summary> 
    public class AtomPLCScan : SignalAtomBase, IAtomPLC, IInwardSearch
    {
        /// <summary>
        /// The scan thread waits on this for one interval each pass. DoStop sets it, so a waiting
        /// thread wakes before the full interval ends.
        /// </summary>
        private AutoResetEvent _autoReset = new AutoResetEvent(false);
        /// <summary>
        /// Set while paused. Only the serial-PLC mode of the scan thread checks it.
        /// </summary>
        private ManualResetEvent _pauseEvent = new ManualResetEvent(false);
        /// <summary>
        /// Last BOOL value, with _lastStr as the last formatted non-BOOL value, both used by
        /// CanTriggerValue. They start as false and null, so the first true, or the first non-null
        /// string, counts as a change.
        /// </summary>
        private bool _lastBol;
        private string _lastStr;
        private AtomPLCScanSetting _setting;
        private IPlcDataInfo _plcDataInfo;
        private DateTime _lastTriggerTime;
        /// <summary>
        /// Millisecond tick of the last trigger or of the start. It is the lower edge of the window
        /// of cached values the scan thread accepts.
        /// </summary>
        private long _lastTriggerTick;
        private PlcScanValueCache _plcScanValueCache;
        /// <summary>
        /// True when the "FactoryDebug" resource IsPLCSerial equals 1. Only then does the scan
        /// thread hold still during a pause.
        /// </summary>
        private bool _isPlcSerial;
        private bool _isPause;
        /// <summary>
        /// Defaults to true. The resource value read in the static constructor decides between
        /// draining callback values and reading the device directly.
        /// </summary>
        private static readonly bool IsUseSequentialReadInAThread = true;

        static AtomPLCScan()
        {
            IsUseSequentialReadInAThread = ResourceManager.GetValue("PLC", "IsAtomPlcScanUseSequentialReadInAThread", true);
        }

        public AtomPLCScan()
        {
            _plcScanValueCache = new PlcScanValueCache();
            _isPlcSerial = ResourceManager.GetValue("FactoryDebug", "IsPLCSerial", 0) == 1;
        }

        /// <summary>
        /// Converts the high-resolution timestamp to milliseconds. With a frequency of 10,000,000,
        /// a timestamp of 25,000,000 gives 2500. CacheVal uses the same formula, so cache ticks and
        /// scan ticks compare directly.
        /// </summary>
        private static long GetTick()
        {
            return (long)(System.Diagnostics.Stopwatch.GetTimestamp() * 1000.0 / System.Diagnostics.Stopwatch.Frequency);
        }

        protected override void CreateSetting()
        {
            _setting = new AtomPLCScanSetting();
            Setting = _setting;
        }

        protected override void SetDefaultOutputItems()
        {
            AddOutputItem("Data", true, typeof(string), "Data");
            base.SetDefaultOutputItems();
        }

        protected override bool DoStart()
        {
            base.DoStart();

            var setting = _setting;
            var plc = setting.Device;
            // Detaching the handler from an item kept from an earlier start stops a restart from
            // subscribing the handler twice.
            if (_plcDataInfo != null)
            {
                _plcDataInfo.CallbackEvent -= PlcDataInfo_CallbackEvent;
            }
            var dataInfo = setting.PLCInfo;
            _plcDataInfo = dataInfo;
            // Struct items are neither subscribed nor added to the device scan; the scan thread
            // reads them directly instead.
            if (_plcDataInfo != null && !(_plcDataInfo is IPlcStructItemInfo))
            {
                _plcDataInfo.CallbackEvent += PlcDataInfo_CallbackEvent;
                // Converted to milliseconds: an Interval of 2 with any unit other than Ms gives
                // 2000.
                var interval = setting.Interval *
                               (setting.UnitType == PLCTimeUnitType.Ms ? 1 : 1000);
                plc?.AddToScan(dataInfo, interval);
            }

            // Ticks are 64-bit milliseconds from the high-resolution timer, so they do not wrap
            // while the atom runs.
            _lastTriggerTick = GetTick();
            // Clears any pause left from a previous run before the thread starts, so the new
            // thread does not begin in the pause loop.
            _isPause = false;
            _pauseEvent.Reset();
            var thread = ThreadManager.Create($"ExecutePLCScan:{Id}", ExecutePLCScan, null);
            if (Core.Log.InstanceLogBase.IsInfoEnable && plc != null)
            {
                RunningLog.WriteInfo(VPModule.Process, DisplayName,
                    $"PLCScan Thread Created,ThreadId={thread.ManagedThreadId},PlcDevice={plc.DisplayName},PlcId={plc.Id},PlcInfo={plc.GetIPlcDataInfoDescription(dataInfo)}");
            }
            return true;
        }

        private void PlcDataInfo_CallbackEvent(object sender, PlcCallbackValueEventArgs e)
        {
            // Only successful reads that are not StopRead callbacks are cached. The handler runs
            // on whatever thread the device raises the event from, and the concurrent queue lets
            // it enqueue while the scan thread dequeues.
            if (e.IsSuccess && e.Mode != PlcCallbackValueEventArgs.CallbackModeEnum.StopRead)
            {
                _plcScanValueCache.Cache(e.Value);
                if (Core.Log.InstanceLogBase.IsDebugEnable)
                {
                    var setting = _setting;
                    var plc = setting.Device;
                    var plcInfo = setting.PLCInfo;
                    RunningLog.WriteDebug(VPModule.Process, DisplayName,
                        $"PlcDataInfo_CallbackEvent,PlcDevice={plc.DisplayName},PlcId={plc.Id},PlcInfo={plc.GetIPlcDataInfoDescription(plcInfo)},Mode={e.Mode},Value='{DataHelper.FormatToString(e.Value, ",")}'");
                }
            }
        }

        /// <summary>
        /// The main dispatcher runs the body synchronously. With the dialog enabled, ManualData is
        /// written to the output only when the dialog returns true, while base.UserTrigger runs in
        /// every case.
        /// </summary>
        public override void UserTrigger()
        {
            ServiceManager.MainDispatcher.Invoke(() =>
            {
                if (_setting.ShowQuestionMessageBox)
                {
                    var rst = ServiceManager.Instance.GetService<IWindowPopupService>().ShowDialogWindow(WindowType.AtomPLCScanManualData, _setting);
                    if (rst == true)
                    {
                        OutputItems.SetValueByName("Data", _setting.ManualData);
                        if (Core.Log.InstanceLogBase.IsDebugEnable)
                        {
                            RunningLog.WriteDebug(VPModule.Process, DisplayName, "UserTrigger ManualData=" + _setting.ManualData);
                        }
                    }
                }
                else
                {
                    OutputItems.SetValueByName("Data", _setting.ManualData);
                    if (Core.Log.InstanceLogBase.IsDebugEnable)
                    {
                        RunningLog.WriteDebug(VPModule.Process, DisplayName, "UserTrigger ManualData=" + _setting.ManualData);
                    }
                }
            });
            base.UserTrigger();
        }

        /// <summary>
        /// Thread body; an exception is logged and the loop goes on with the next pass.
        /// </summary>
        private uint ExecutePLCScan(object args)
        {
            var setting = Setting as AtomPLCScanSetting;
            while (IsRunning)
            {
                try
                {
                    // In serial mode a paused atom spins here. WaitOne(1) keeps returning true
                    // while DoPause has the event set, and returns false within about a
                    // millisecond after DoResume or DoStop resets it.
                    if (_isPlcSerial && _isPause)
                    {
                        while (_pauseEvent.WaitOne(1))
                        {
                            Thread.Sleep(1);
                        }
                    }
                    // Recomputed on each pass, so a changed Interval or unit applies from the next
                    // wait.
                    var interval = setting.Interval *
                                   (setting.UnitType == PLCTimeUnitType.Ms ? 1 : 1000);
                    _autoReset.WaitOne(interval);

                    var plcInfo = _plcDataInfo;
                    if (plcInfo != null)
                    {
                        if (IsUseSequentialReadInAThread && !(plcInfo is IPlcStructItemInfo))
                        {
                            // Window example with an interval of 100 and _lastTriggerTick at 1000.
                            // At tick 1050, values from 1000 to 1100 are accepted. At tick 1300,
                            // the end moves up to 1300. At tick 3000, which is more than 1000 ms
                            // late, the start jumps to 2900 and only the last interval's values
                            // are taken.
                            var tick = GetTick();
                            long endTick = _lastTriggerTick + interval;
                            if (tick - _lastTriggerTick > interval * 10)
                            {
                                //区间间隔时间超过间隔的10倍,认为本次触发开始
                                _lastTriggerTick = tick - interval;
                                endTick = tick;
                            }
                            else if (endTick < tick)
                            {
                                endTick = tick;
                            }

                            object plcValue;
                            // Values are taken in FIFO order, and each one updates the Data
                            // output. The loop stops at the first value that triggers. TryTrigger
                            // then moves _lastTriggerTick to the current tick, so values queued
                            // before the trigger are dropped on the next pass.
                            while (_plcScanValueCache.TryGetValueByTick(_lastTriggerTick, endTick, out plcValue))
                            {
                                if (TryTrigger(plcValue))
                                {
                                    break;
                                }
                            }
                        }
                        else
                        {
                            // Direct path: one device read per interval, tested once. A null read
                            // leaves the output and the trigger state unchanged.
                            var plcValue = setting.Device.Read(plcInfo);
                            TryTrigger(plcValue);

                            if (Core.Log.InstanceLogBase.IsDebugEnable)
                            {
                                var plc = setting.Device;
                                RunningLog.WriteDebug(VPModule.Process, DisplayName,
                                    $"Read From Device,PlcDevice={plc.DisplayName},PlcId={plc.Id},PlcInfo={plc.GetIPlcDataInfoDescription(plcInfo)},Value='{DataHelper.FormatToString(plcValue, ",")}'");
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    RunningLog.WriteInfo(VPModule.Process, DisplayName, $"ExecutePLCScan Exception: {ex}");
                }
            }
            return 0;
        }

        /// <summary>
        /// Returns false without touching the output when the value is null. Otherwise it publishes
        /// the comma-joined text as "Data". If CanTriggerValue accepts the value, it calls Trigger
        /// and restarts the window from the current tick.
        /// </summary>
        private bool TryTrigger(object readValue)
        {
            var res = false;
            if (readValue != null)
            {
                var strValue = DataHelper.FormatToString(readValue, ",");
                OutputItems.SetValueByName("Data", strValue);

                var triggerOK = CanTriggerValue(readValue);
                if (triggerOK)
                {
                    Trigger();
                    _lastTriggerTick = GetTick();
                    _lastTriggerTime = DateTime.Now;
                    if (Core.Log.InstanceLogBase.IsDebugEnable)
                    {
                        var plc = (Setting as AtomPLCScanSetting).Device;
                        RunningLog.WriteDebug(VPModule.Process, DisplayName,
                            $"Read From Device,PlcDevice={plc.DisplayName},PlcId={plc.Id},PlcInfo={plc.GetIPlcDataInfoDescription(_plcDataInfo)},Value='{DataHelper.FormatToString(readValue, ",")}' TryTrigger");
                    }
                }

                res = triggerOK;
            }
            return res;
        }

        /// <summary>
        /// Decides by the item's data type. BOOL values are compared as bools against
        /// MatchBoolValue; all others are compared as comma-formatted strings against
        /// MatchStringValue. A trigger type outside the switch never fires.
        /// </summary>
        private bool CanTriggerValue(object readValue)
        {
            var setting = Setting as AtomPLCScanSetting;
            var plcInfo = _plcDataInfo;
            var ok = false;
            if (plcInfo != null)
            {
                var tt = setting.TriggerType;

                if (plcInfo.DataType == PLCDataTypeEnum.BOOL)
                {
                    bool matchFlag = setting.MatchBoolValue == TrueFalseEnum.True;
                    if (readValue != null)
                    {
                        // Assumes the value is a boxed bool for BOOL items; any other type throws,
                        // which the scan thread logs before going on.
                        var plcBol = (bool)readValue;
                        switch (tt)
                        {
                            //变化则触发   PLCTriggerType.Change
                            case PLCTriggerType.Change:
                                if (plcBol != _lastBol)
                                {
                                    _lastBol = plcBol;
                                    ok = true;
                                }

                                break;

                            //匹配则触发   PLCTriggerType.MatchData,
                            case PLCTriggerType.MatchData:
                                // MatchData fires only on a change into the matching value.
                                // Example with MatchBoolValue True and reads false, true, true,
                                // false: only the second read fires, and the last read just
                                // records false.
                                if (plcBol != _lastBol)
                                {
                                    if ((matchFlag && plcBol) || (!matchFlag && !plcBol))
                                    {
                                        ok = true;
                                    }
                                    _lastBol = plcBol;
                                }

                                break;

                            //只要为匹配的值则触发  PLCTriggerType.Yes,
                            case PLCTriggerType.Yes:
                                // Yes fires on every read equal to the match value, not only on
                                // changes, so a steady match fires once for each value tested.
                                if (plcBol == matchFlag)
                                {
                                    _lastBol = plcBol;
                                    ok = true;
                                }

                                break;
                        }
                    }
                }
                else
                {
                    var plcStr = setting.MatchStringValue;
                    if (readValue != null)
                    {
                        var plcValueStr = DataHelper.FormatToString(readValue, ",");
                        switch (tt)
                        {
                            //变化则触发   PLCTriggerType.Change
                            case PLCTriggerType.Change:
                                if (plcValueStr != _lastStr)
                                {
                                    _lastStr = plcValueStr;
                                    ok = true;
                                }

                                break;

                            //匹配则触发   PLCTriggerType.MatchData,
                            case PLCTriggerType.MatchData:
                                // Same edge rule for strings. Example with match "5" and reads
                                // "3", "5", "5": only the first "5" fires.
                                if (plcValueStr != _lastStr)
                                {
                                    if (plcValueStr == plcStr)
                                    {
                                        ok = true;
                                    }
                                    _lastStr = plcValueStr;
                                }

                                break;

                            //只要为匹配的值则触发  PLCTriggerType.Yes,
                            case PLCTriggerType.Yes:
                                if (plcValueStr == plcStr)
                                {
                                    _lastStr = plcValueStr;
                                    ok = true;
                                }
                                break;
                        }
                    }
                }
            }

            return ok;
        }

        public override IAtom Clone()
        {
            var atom = new AtomPLCScan();
            DoClone(atom);
            return atom;
        }

        /// <summary>
        /// Setting the event holds the scan thread in its pause loop, but only in serial-PLC mode;
        /// otherwise scanning goes on.
        /// </summary>
        protected override void DoPause()
        {
            base.DoPause();
            _isPause = true;
            _pauseEvent.Set();
        }
        protected override void DoResume()
        {
            base.DoResume();
            _isPause = false;
            _pauseEvent.Reset();
        }

        /// <summary>
        /// Clears the pause first so a paused serial-mode thread leaves its pause loop, and sets
        /// _autoReset to cut the interval wait short. It then removes the callback and the device
        /// scan entry for the current item before the base stop runs.
        /// </summary>
        protected override bool DoStop()
        {
            _isPause = false;
            _pauseEvent.Reset();
            _autoReset.Set();

            var plc = _setting.Device;
            if (_plcDataInfo != null)
            {
                _plcDataInfo.CallbackEvent -= PlcDataInfo_CallbackEvent;
                if (plc != null)
                {
                    plc.DelFromScan(_plcDataInfo);
                }
            }

            return base.DoStop();
        }

        /// <summary>
        /// Reports at most one problem, checked in this order: no device, then no address, then an
        /// empty match string. The last check applies only to a non-BOOL item with a trigger type
        /// other than Change, since MatchData and Yes compare against that string.
        /// </summary>
        public override bool Validate()
        {
            var res = base.Validate();
            var setting = Setting as AtomPLCScanSetting;

            //PLC校验
            var plc = setting.Device;
            var plcInfo = setting.PLCInfo;
            if (plc == null)
            {
                string NoDeviceInfo = string.Format(TranslateHelper.Translate("ErrorList.Build.NoDevice"), DisplayName);
                AppendBuildMessage("0x0046000D");
                res = false;
            }
            else if (plcInfo == null)
            {
                string NoAddressInfo = string.Format(TranslateHelper.Translate("ErrorList.Build.NoAddress"), DisplayName);
                AppendBuildMessage("0x00410D50");
                res = false;
            }
            else if (plcInfo.DataType != PLCDataTypeEnum.BOOL && setting.TriggerType != PLCTriggerType.Change && string.IsNullOrEmpty(setting.MatchStringValue))
            {
                string NoAddressInfo = string.Format(TranslateHelper.Translate("ErrorList.Build.NoValue"), DisplayName);
                AppendBuildMessage("0x00410D51", NoAddressInfo);
                res = false;
            }

            return res;
        }

        /// <summary>
        /// Checks the device name first, then asks the device whether the condition matches the
        /// configured item. An empty condition or an unresolved device gives false.
        /// </summary>
        public bool Search(string condition)
        {
            if (string.IsNullOrEmpty(condition))
            {
                return false;
            }
            var setting = Setting as AtomPLCScanSetting;
            var plc = setting.Device;
            if (plc == null)
            {
                return false;
            }
            if (plc.MatchName(condition))
            {
                return true;
            }
            return plc.Match(condition, setting.PLCInfo);
        }
    }

    /// <summary>
    /// 缓存PLC扫描值的数据结构
    /// <br/> 数据的压入和弹出都是FIFO,时间是ms级别的
    /// </summary>
    class PlcScanValueCache
    {
        /// <summary>
        /// Stamps each value with the same millisecond tick as AtomPLCScan.GetTick when it is
        /// enqueued, and the window checks use that tick.
        /// </summary>
        class CacheVal
        {
            public CacheVal(object value)
            {
                Time = DateTime.Now;
                Value = value;
                StringValue = DataHelper.FormatToString(value, ",");
                Tick = (long)(System.Diagnostics.Stopwatch.GetTimestamp() * 1000.0 / System.Diagnostics.Stopwatch.Frequency);
            }
            public string StringValue { get; }
            public DateTime Time { get; }
            public object Value { get; }
            public long Tick { get; }
        }

        private System.Collections.Concurrent.ConcurrentQueue<CacheVal> _cacheValues = new System.Collections.Concurrent.ConcurrentQueue<CacheVal>();

        public PlcScanValueCache()
        {

        }

        /// <summary>
        /// 获取上一轮读到的PLC值
        /// </summary>
        /// <param name="startTick">起始读取时间，早于这个时间都丢弃掉</param>
        /// <param name="endTick">结束读取时间，晚于这个时间的都丢弃掉</param>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool TryGetValueByTick(long startTick, long endTick, out object value)
        {
            // Example with queued ticks 900, 1050 and 1200 and a window of 1000 to 1100: 900 is
            // dropped and 1050 is returned. The next call with the same window returns false and
            // keeps 1200 for a later window.
            value = null;
            if (startTick > endTick)
            {
                //开始时间超过结束时间，说明读取过程存在极端延时现象，此时先丢弃掉缓存的时间，标记开始读的时间为结束时间，重新读取
                while (_cacheValues.TryDequeue(out var val)) ;
                return false;
            }

            while (true)
            {
                if (_cacheValues.TryPeek(out var val))
                {
                    if (val.Tick < startTick)
                    {
                        _cacheValues.TryDequeue(out var valIn);//丢弃时间较早的值
                        continue;
                    }
                }
                break;
            }

            if (_cacheValues.TryPeek(out var cacheVal))
            {
                if (cacheVal.Tick >= startTick && cacheVal.Tick <= endTick)
                {
                    _cacheValues.TryDequeue(out cacheVal);
                    value = cacheVal.Value;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 缓存PLC读到的值
        /// </summary>
        /// <param name="value"></param>
        public void Cache(object value)
        {
            // Called from the device callback. The queue keeps growing until the scan thread
            // dequeues or discards entries.
            _cacheValues.Enqueue(new CacheVal(value));
        }
    }
}
