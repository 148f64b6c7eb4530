/*
 * Scans a PLC's registered data items and answers PLC-driven response commands. Items are kept in
 * a thread-safe map keyed by item ID. On each pass, OnScanItems gathers the items that still exist
 * in the PLC setting, drops the stale ones and hands the rest to the derived class. When the main
 * service is Running and response settings are loaded, it then polls the heartbeat, online,
 * offline, recipe-switch and popup-window addresses. Response settings are fetched whenever the
 * service enters Running. Leaving Running stops the heartbeat timer and clears the
 * switch-in-progress flag. Heartbeat replies are written later from a timer callback rather than
 * inline.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Threading;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.GlobalSignal;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.Specific.Response;
using DALMELIO.Services.Zalnovio.GlobalSignal;
using DALMELIO.Models.Base.Specific.Enums;

namespace DALMELIO.Services.Zalnovio.Device.PLC
{
    public abstract class PlcScannerAbstract : DeviceScannerBase
    {
        #region Fields
        private readonly IPLC _plc;
        private readonly PLCInputSettingAbstractBase _plcSetting;
        private IZalnovioService _zalnovioService;
        private IGlobalSignalService _globalSignalService;
        private IRecipeService _recipeService;
        private IResponseService _responseService;
        private IResponseSetting _heartBeatSetting;
        private IResponseSetting _onlineSetting;
        private IResponseSetting _offlineSetting;
        private IResponseSetting _switchRecipeSetting;
        private IResponseSetting _popupWindowSetting;
        /// <summary>
        /// Keyed by data item ID, so each item has at most one scan entry and one interval.
        /// </summary>
        private ConcurrentDictionary<string, PlcDataItemScanInfo> _mPlcInfos = new ConcurrentDictionary<string, PlcDataItemScanInfo>();

        /// <summary>
        /// These start at DateTime.MinValue, so the first check of each response kind always passes
        /// its interval test.
        /// </summary>
        private DateTime _lastHeartBeatCheckTime;
        private DateTime _lastOnlineCheckTime;
        private DateTime _lastOfflineCheckTime;
        private DateTime _lastSwitchRecipeCheckTime;
        /// <summary>
        /// Each field holds the last value read for its response kind, and it is compared with the
        /// next read to detect a change. The empty start means the first popup read always counts
        /// as new.
        /// </summary>
        private string _lastHeartBeatReceivedCmd = string.Empty;
        private string _lastOnlineReceivedCmd = string.Empty;
        private string _lastOfflineReceivedCmd = string.Empty;
        private string _lastPopupWindowReceivedCmd = string.Empty;
        /// <summary>
        /// Starts at "0", so a recipe address reading 0 on the first pass is treated as a repeat
        /// and ignored. A reading of 3 would trigger a switch.
        /// </summary>
        private string _lastSwitchRecipeReceivedCmd = "0";
        /// <summary>
        /// Set after the first Running transition loads the response settings. Until then those
        /// settings are null, and HandleResponseCheck must not run.
        /// </summary>
        private bool _isResponseSettingInit = false;
        /// <summary>
        /// Cleared while a recipe switch is being carried out, which blocks further switch checks.
        /// It is also reset to true when the service stops.
        /// </summary>
        private bool _isSwitchRecipeDone = true;
        private Timer _timer;

        #endregion

        #region Constructor
        public PlcScannerAbstract(IPLC plc) : base(plc)
        {
            _plc = plc;
            _plcSetting = plc.Setting as PLCInputSettingAbstractBase;
            _zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();
            _zalnovioService.StatusChanged -= ZalnovioStatusChanged;
            _zalnovioService.StatusChanged += ZalnovioStatusChanged;
            _globalSignalService = ServiceManager.Instance.GetService<IGlobalSignalService>();
            _responseService = ServiceManager.Instance.GetService<IResponseService>();
            _recipeService = ServiceManager.Instance.GetService<IRecipeService>();
            // Created with an infinite due time and period, so it never fires until
            // HandleResponseCheck arms it.
            _timer = new Timer(OnTimerHeartBeat, null, Timeout.Infinite, Timeout.Infinite);
        }
        #endregion

        #region Method

        /// <summary>
        /// Settings are re-read on every entry into Running, so changes made while the service was
        /// stopped take effect.
        /// </summary>
        private void ZalnovioStatusChanged(object sender, EventArgs e)
        {
            if (_zalnovioService.Status == RunningStatus.Running)
            {
                _heartBeatSetting = _responseService.GetResponseSetting(ResponseMode.HeartBeat);
                _onlineSetting = _responseService.GetResponseSetting(ResponseMode.Online);
                _offlineSetting = _responseService.GetResponseSetting(ResponseMode.Offline);
                _switchRecipeSetting = _responseService.GetResponseSetting(ResponseMode.SwitchRecipe);
                _popupWindowSetting = _responseService.GetResponseSetting(ResponseMode.ShowWindow);

                if (!_isResponseSettingInit)
                {
                    _isResponseSettingInit = true;
                }
            }
            else
            {
                // Resetting the flag lets recipe switching resume after a restart, and disarming
                // the timer drops any pending heartbeat reply.
                _isSwitchRecipeDone = true;
                _timer.Change(Timeout.Infinite, Timeout.Infinite);
            }
        }

        /// <summary>
        /// Runs on a timer thread after a heartbeat edge and writes the configured reply. For BOOL
        /// addresses the text "1" and "0" become "True" and "False". Any other text is passed to
        /// the parser unchanged.
        /// </summary>
        private void OnTimerHeartBeat(object state)
        {
            if (_heartBeatSetting.IsOpened)
            {
                var writeAddress = _plc.AddressInfos.FirstOrDefault(x => x.Address == _heartBeatSetting.PLCResponseTypeSetting.WriteAddress);
                if (writeAddress == null)
                {
                    // If no address matches the configured write address, the timer is stopped and
                    // nothing is written.
                    _timer.Change(Timeout.Infinite, Timeout.Infinite);
                    return;
                }
                string writeDataString = _heartBeatSetting.PLCResponseTypeSetting.WriteData;
                if (writeAddress.DataType == PLCDataTypeEnum.BOOL)
                {
                    if (_heartBeatSetting.PLCResponseTypeSetting.WriteData == "1")
                    {
                        writeDataString = "True";
                    }
                    else if (_heartBeatSetting.PLCResponseTypeSetting.WriteData == "0")
                    {
                        writeDataString = "False";
                    }
                }
                PLCInputSettingBase.ParseWriteValue(writeDataString, writeAddress.DataType, writeAddress.Length, _plcSetting.Code, out object o);
                _plc.Write(writeAddress, o);
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteInfo(VPModule.ZALNOVIO, _plc.DisplayName, $"HeartBeat command{_heartBeatSetting.PLCResponseTypeSetting.WriteData} is sent done.");
                }
            }
            // Disarming after each run makes the periodic timer act once per arming. One received
            // heartbeat therefore yields one delayed write. For example, a WriteInterval of 500 ms
            // gives a reply about 500 ms after the edge.
            _timer.Change(Timeout.Infinite, Timeout.Infinite);
        }

        protected abstract void OnScanningItems(List<PlcDataItemScanInfo> scanInfos);

        /// <summary>
        /// The derived read is skipped when no item is registered, but response checks still run on
        /// every call.
        /// </summary>
        protected void OnScanItems()
        {
            List<PlcDataItemScanInfo> items = GetScanItems();
            if (items.Count > 0)
            {
                OnScanningItems(items);
            }

            if (_zalnovioService.Status == RunningStatus.Running && _isResponseSettingInit)
            {
                HandleResponseCheck();
            }
        }

        /// <summary>
        /// Returns the live entries ordered by ascending interval. Entries whose ID no longer
        /// appears in the setting's address list are removed from the map during the loop, which
        /// ConcurrentDictionary allows. Any exception ends the loop silently and returns whatever
        /// was collected so far.
        /// </summary>
        protected List<PlcDataItemScanInfo> GetScanItems()
        {
            List<PlcDataItemScanInfo> items = new List<PlcDataItemScanInfo>();
            try
            {
                // The list is a snapshot, so every entry is matched against the same set of IDs.
                List<PLCInfo> realTimePlcInfos = _plcSetting.AddressInfos.ToList();
                foreach (PlcDataItemScanInfo info in _mPlcInfos.Values.OrderBy(x => x.Interval))
                {
                    PLCInfo plcInfo = realTimePlcInfos.Find(x => x.ID == info.Info.ID);
                    if (plcInfo != null)
                    {
                        items.Add(info);
                    }
                    else
                    {
                        DelFromScan(info.Info);
                    }
                }
            }
            catch (Exception)
            {

            }
            return items;
        }

        public void AddToScan(IPlcDataInfo info, int interval)
        {
            PlcDataItemScanInfo scanInfo = new PlcDataItemScanInfo(info, interval);
            // An existing entry for the same ID is replaced, so calling this again changes that
            // item's interval.
            _mPlcInfos.AddOrUpdate(info.ID, scanInfo, (s, i) => scanInfo);
        }

        public void DelFromScan(IPlcDataInfo info)
        {
            // Removing an ID that is not registered does nothing.
            _mPlcInfos.TryRemove(info.ID, out PlcDataItemScanInfo scanInfo);
        }

        public void ClearAllScan()
        {
            _mPlcInfos.Clear();
        }

        /// <summary>
        /// Each response kind runs only when its setting is opened and its Match status is Normal.
        /// The first four kinds are also throttled to one read per ReadInterval milliseconds.
        /// Values are read as Int32 and compared as strings. A kind acts only on an edge: the read
        /// equals ReadData and differs from the previous read. For example, with ReadData "1" and
        /// reads 0,1,1,0,1, action happens on the second and fifth reads.
        /// </summary>
        protected void HandleResponseCheck()
        {
            DateTime currentDateTime = DateTime.Now;
            if (_heartBeatSetting.IsOpened && _heartBeatSetting.Match(_heartBeatSetting.ResponseType, _plc.Id).Status == ResponseStatus.Normal)
            {
                TimeSpan ts = currentDateTime - _lastHeartBeatCheckTime;
                if (ts.TotalMilliseconds > _heartBeatSetting.PLCResponseTypeSetting.ReadInterval)
                {
                    var readAddress = _plc.AddressInfos.FirstOrDefault(x => x.Address == _heartBeatSetting.PLCResponseTypeSetting.ReadAddress);
                    if (readAddress != null)
                    {
                        string data = Convert.ToString(Convert.ToInt32(_plc.Read(readAddress)));
                        if (_heartBeatSetting.PLCResponseTypeSetting.ReadData == data && _lastHeartBeatReceivedCmd != data)
                        {
                            if (InstanceLogBase.IsDebugEnable)
                            {
                                RunningLog.WriteDebug(VPModule.ZALNOVIO, _plc.DisplayName, $"HeartBeat command{data} received.");
                            }

                            // The timer is armed with WriteInterval as both due time and period,
                            // but the callback disarms itself, so it fires once.
                            _timer.Change(_heartBeatSetting.PLCResponseTypeSetting.WriteInterval, _heartBeatSetting.PLCResponseTypeSetting.WriteInterval);
                        }
                        // The value is stored whether or not it matched, so the address must leave
                        // ReadData and return to it before the next trigger.
                        _lastHeartBeatReceivedCmd = data;
                    }
                    // The check time advances even when the read address is not found, so a
                    // missing address is retried only after ReadInterval.
                    _lastHeartBeatCheckTime = currentDateTime;
                }
            }

            if (_onlineSetting.IsOpened && _onlineSetting.Match(_onlineSetting.ResponseType, _plc.Id).Status == ResponseStatus.Normal)
            {
                TimeSpan ts = currentDateTime - _lastOnlineCheckTime;
                if (ts.TotalMilliseconds > _onlineSetting.PLCResponseTypeSetting.ReadInterval)
                {
                    var readAddress = _plc.AddressInfos.FirstOrDefault(x => x.Address == _onlineSetting.PLCResponseTypeSetting.ReadAddress);
                    if (readAddress != null)
                    {
                        string data = Convert.ToString(Convert.ToInt32(_plc.Read(readAddress)));
                        if (_onlineSetting.PLCResponseTypeSetting.ReadData == data && _lastOnlineReceivedCmd != data)
                        {
                            RunningLog.WriteInfo(VPModule.ZALNOVIO, _plc.DisplayName, $"Online command{data} received, switch to Online.");
                            // Every subscriber of the global signal service is told to go Online.
                            _globalSignalService.SignalTrigger(new OnlineSignal(OnLineStatus.Online));
                        }
                        else
                        {
                            if (InstanceLogBase.IsDebugEnable)
                            {
                                RunningLog.WriteDebug(VPModule.ZALNOVIO, "Response", _plc.DisplayName, $"Received command{data} not match online setting {_onlineSetting.PLCResponseTypeSetting.ReadData}.");
                            }
                        }
                        // Stored on every read, so a held Online value triggers only once.
                        _lastOnlineReceivedCmd = data;
                    }
                    _lastOnlineCheckTime = currentDateTime;
                }
            }

            if (_offlineSetting.IsOpened && _offlineSetting.Match(_offlineSetting.ResponseType, _plc.Id).Status == ResponseStatus.Normal)
            {
                TimeSpan ts = currentDateTime - _lastOfflineCheckTime;
                if (ts.TotalMilliseconds > _offlineSetting.PLCResponseTypeSetting.ReadInterval)
                {
                    var readAddress = _plc.AddressInfos.FirstOrDefault(x => x.Address == _offlineSetting.PLCResponseTypeSetting.ReadAddress);
                    if (readAddress != null)
                    {
                        string data = Convert.ToString(Convert.ToInt32(_plc.Read(readAddress)));
                        if (_offlineSetting.PLCResponseTypeSetting.ReadData == data && _lastOfflineReceivedCmd != data)
                        {
                            RunningLog.WriteInfo(VPModule.ZALNOVIO, _plc.DisplayName, $"Offline command{data} received, switch to Offline.");
                            // Every subscriber of the global signal service is told to go Offline.
                            _globalSignalService.SignalTrigger(new OnlineSignal(OnLineStatus.Offline));
                        }
                        else
                        {
                            if (InstanceLogBase.IsDebugEnable)
                            {
                                RunningLog.WriteDebug(VPModule.ZALNOVIO, "Response", _plc.DisplayName, $"Received command{data} not match online setting {_offlineSetting.PLCResponseTypeSetting.ReadData}.");
                            }
                        }
                        _lastOfflineReceivedCmd = data;
                    }
                    _lastOfflineCheckTime = currentDateTime;
                }
            }

            // _isSwitchRecipeDone keeps a new switch from starting while one is in progress.
            if (_switchRecipeSetting.IsOpened && _switchRecipeSetting.Match(_switchRecipeSetting.ResponseType, _plc.Id).Status == ResponseStatus.Normal && _isSwitchRecipeDone)
            {
                TimeSpan ts = currentDateTime - _lastSwitchRecipeCheckTime;
                if (ts.TotalMilliseconds > _switchRecipeSetting.PLCResponseTypeSetting.ReadInterval)
                {
                    var readAddress = _plc.AddressInfos.FirstOrDefault(x => x.Address == _switchRecipeSetting.PLCResponseTypeSetting.ReadAddress);
                    if (readAddress != null)
                    {
                        // The value read is used directly as the recipe instance ID.
                        int recipeId = Convert.ToInt32(_plc.Read(readAddress));
                        string data = Convert.ToString(recipeId);
                        // Only a change from the last read value is acted on, and unlike the other
                        // checks it does not have to match ReadData.
                        if (_lastSwitchRecipeReceivedCmd != recipeId.ToString())
                        {
                            if (_globalSignalService.OnLineStatus == OnLineStatus.Online)
                            {
                                // For an unknown ID the value is recorded and the method returns
                                // at once. The popup-window check is then skipped for this pass.
                                if (!_recipeService.CheckIsInstanceIndexExist(recipeId))
                                {
                                    RunningLog.WriteError(VPModule.ZALNOVIO, "Response", _plc.DisplayName, "0x0070002E", $"Switch recipe command{data} received, but recipe ID={recipeId} is not exist.");
                                    _lastSwitchRecipeReceivedCmd = data;
                                    return;
                                }
                                var recipeInfo = _recipeService.GetRecipeInstance(recipeId);
                                var recipeTemplate = recipeInfo.Item1;
                                // A refused pre-switch is only logged. The value is still recorded
                                // below, so the same ID is not retried until the address changes.
                                if (_globalSignalService.PreSwitchRecipe(recipeTemplate.Id))
                                {
                                    _isSwitchRecipeDone = false;
                                    RunningLog.WriteInfo(VPModule.ZALNOVIO, _plc.DisplayName, $"Switch recipe command{data} received, switch recipe start.");
                                    // The recipe is activated between an Offline and an Online
                                    // signal, so the change happens while the global state is
                                    // offline.
                                    _globalSignalService.SignalTrigger(new OnlineSignal(OnLineStatus.Offline));

                                    _recipeService.SetActivatedInstance(recipeId);

                                    _globalSignalService.SignalTrigger(new OnlineSignal(OnLineStatus.Online));

                                    // The variable is reused to hold the write address for the
                                    // acknowledgement sent back to the PLC.
                                    readAddress = _plc.AddressInfos.FirstOrDefault(x => x.Address == _switchRecipeSetting.PLCResponseTypeSetting.WriteAddress);
                                    string writeDataString = _switchRecipeSetting.PLCResponseTypeSetting.WriteData;
                                    if (readAddress.DataType == PLCDataTypeEnum.BOOL)
                                    {
                                        if (_switchRecipeSetting.PLCResponseTypeSetting.WriteData == "1")
                                        {
                                            writeDataString = "True";
                                        }
                                        else if (_switchRecipeSetting.PLCResponseTypeSetting.WriteData == "0")
                                        {
                                            writeDataString = "False";
                                        }
                                    }
                                    PLCInputSettingBase.ParseWriteValue(writeDataString, readAddress.DataType, readAddress.Length, _plcSetting.Code, out object o);
                                    _plc.Write(readAddress, o);

                                    _isSwitchRecipeDone = true;
                                    RunningLog.WriteInfo(VPModule.ZALNOVIO, _plc.DisplayName, $"Switch recipe (command{data}) to {recipeId} done.");
                                }
                                else
                                {
                                    RunningLog.WriteError(VPModule.ZALNOVIO, "Response", _plc.DisplayName, "0x0070002F", $"PreSwitchRecipe failed (command={data},recipeId={recipeId}).");
                                }
                            }
                            else
                            {
                                // The value is still recorded below, so the same ID sent while
                                // offline is not acted on after going online unless it changes.
                                RunningLog.WriteError(VPModule.ZALNOVIO, "Response", _plc.DisplayName, "0x0070002F", $"Switch recipe command is dicard due to offline state.");
                            }
                        }
                        else
                        {
                            if (InstanceLogBase.IsDebugEnable)
                            {
                                RunningLog.WriteDebug(VPModule.ZALNOVIO, _plc.DisplayName, $"Switch recipe command{data} received, discard due to repeat command.");
                            }
                        }

                        _lastSwitchRecipeReceivedCmd = data;
                    }
                    _lastSwitchRecipeCheckTime = currentDateTime;
                }
            }

            // Unlike the other checks, this one has no interval and writes the reply whenever the
            // read value changes.
            if (_popupWindowSetting.IsOpened && _popupWindowSetting.Match(_popupWindowSetting.ResponseType, _plc.Id).Status == ResponseStatus.Normal)
            {
                // Unlike the other checks, this one has no interval throttle. The early return
                // below ends the whole method, which is harmless here because this is the last
                // check.
                var readAddress = _plc.AddressInfos.FirstOrDefault(x => x.Address == _popupWindowSetting.PLCResponseTypeSetting.ReadAddress);
                if (readAddress != null)
                {
                    object res = _plc.Read(readAddress);
                    string popupData = Convert.ToString(Convert.ToInt32(res));
                    if (_lastPopupWindowReceivedCmd == popupData)
                    {
                        return;
                    }
                    _lastPopupWindowReceivedCmd = popupData;

                    var writeAddress = _plc.AddressInfos.FirstOrDefault(x => x.Address == _popupWindowSetting.PLCResponseTypeSetting.WriteAddress);
                    string writeDataString = _popupWindowSetting.PLCResponseTypeSetting.WriteData;
                    if (writeAddress.DataType == PLCDataTypeEnum.BOOL)
                    {
                        if (_popupWindowSetting.PLCResponseTypeSetting.WriteData == "1")
                        {
                            writeDataString = "True";
                        }
                        else if (_popupWindowSetting.PLCResponseTypeSetting.WriteData == "0")
                        {
                            writeDataString = "False";
                        }
                    }
                    // The reply is written before the sub tool is looked up, so the PLC gets its
                    // acknowledgement even when no window can be shown.
                    PLCInputSettingBase.ParseWriteValue(writeDataString, writeAddress.DataType, writeAddress.Length, _plcSetting.Code, out object o);
                    _plc.Write(writeAddress, o);

                    // The raw value read is taken as the UniqueIndex of the sub tool whose window
                    // is opened.
                    int uniqueIndex = Convert.ToInt32(res);
                    var subToolInfo = (_popupWindowSetting as ISubToolInputSetting).SubTools.FirstOrDefault(x => x.UniqueIndex == uniqueIndex);

                    if (subToolInfo != null)
                    {
                        IWindowPopupService popupService = ServiceManager.Instance.GetService<IWindowPopupService>();
                        // The window is queued on the main dispatcher at background priority, so
                        // the scan thread does not wait for it. The interop flag is set around the
                        // ShowDialogWindow call.
                        ServiceManager.MainDispatcher.BeginInvoke(VDispatcherPriority.Background, new Action(() =>
                        {
                            IRealTimeInteropService interopService = ServiceManager.Instance.GetService<IRealTimeInteropService>();
                            interopService.IsResponsePopupWindow = true;
                            popupService.ShowDialogWindow(WindowType.UnittestWindow, subToolInfo);
                            interopService.IsResponsePopupWindow = false;

                            RunningLog.WriteInfo(VPModule.ZALNOVIO, _plc.DisplayName, $"Popup window command {uniqueIndex} to {uniqueIndex}({subToolInfo.FullName}) done.");
                        }));
                    }
                    else
                    {
                        RunningLog.WriteError(VPModule.ZALNOVIO, "TCP", _plc.DisplayName, "", $"  Popup window failed (UniqueIndex={uniqueIndex}).");
                    }
                }
            }
        }
        #endregion

        #region Property
        /// <summary>
        /// Calls GetScanItems, so reading this count also prunes stale entries from the map.
        /// </summary>
        public int ScanItemsCount => GetScanItems().Count;
        #endregion

        #region Inner class
        /// <summary>
        /// Pairs a data item with its scan interval. Both values are set only in the constructor.
        /// </summary>
        protected class PlcDataItemScanInfo
        {
            public PlcDataItemScanInfo(IPlcDataInfo info, int interval)
            {
                Info = info;
                Interval = interval;
            }
            public int Interval { get; }
            public IPlcDataInfo Info { get; }
        }
        #endregion
    }
}
