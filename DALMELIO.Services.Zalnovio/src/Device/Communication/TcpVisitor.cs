/*
 * Handles text arriving from TCP clients. Each message is trimmed, cached, checked against
 * line-controller response settings, and then raised as events through the owning Tcp object.
 * Response settings are re-read from the response service on each Started notification, and
 * matching waits for the first such load. A matched message can switch online state, change the
 * active recipe or open a sub-tool window, and most matches send a configured acknowledgement to
 * connected clients. A heartbeat message arms a timer that sends the configured heartbeat reply
 * after SendInterval milliseconds.
 */
using System;
using System.Linq;
using System.Windows.Threading;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
using DALMELIO.Core.Utilities;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Device.Visitors;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.GlobalSignal;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.Specific.Response;
using DALMELIO.Services.Zalnovio.GlobalSignal;

namespace DALMELIO.Services.Zalnovio.Device.Communication
{
    /// <summary>
    /// Answers line-controller commands on this TCP link. Commands are only acted on once the ZALNOVIO
    /// service has started. The latest message is cached per remote port and also under key 0.
    /// </summary>
    public class TcpVisitor : TcpVisitorBase
    {
        /// <summary>
        /// Created without a due time, so it does not fire until HandleResponseCheck arms it on a
        /// heartbeat; OnTimerHeartBeat and ZalnovioStatusChanged both disarm it with Change(-1,
        /// -1).
        /// </summary>
        private System.Threading.Timer _timer;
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
        /// Set on the first Started notification and never cleared, so it guards
        /// HandleResponseCheck against settings that were never loaded; after that the settings
        /// fields keep their last loaded values.
        /// </summary>
        private bool _isResponseSettingInit = false;
        /// <summary>
        /// False only during a recipe switch in HandleResponseCheck; while it is false, further
        /// switch-recipe commands are ignored. ZalnovioStatusChanged sets it back to true whenever
        /// the service leaves Started.
        /// </summary>
        private bool _isSwitchRecipeDone = true;

        public TcpVisitor(Tcp tcp) : base(tcp)
        {
            _zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();
            // Removing the handler before adding it keeps this instance subscribed at most once.
            _zalnovioService.StatusChanged -= ZalnovioStatusChanged;
            _zalnovioService.StatusChanged += ZalnovioStatusChanged;
            _globalSignalService = ServiceManager.Instance.GetService<IGlobalSignalService>();
            _responseService = ServiceManager.Instance.GetService<IResponseService>();
            _recipeService = ServiceManager.Instance.GetService<IRecipeService>();          
            _timer = new System.Threading.Timer(OnTimerHeartBeat);
        }

        protected override void Client_DataReceived(ClientBase sender, string data)
        {
            // The trimmed text is what gets cached and matched; the untrimmed text is still passed
            // to RaiseDataArrived below.
            var trimedData = data?.Trim();
            int port = sender.RemoteEndPoint.Port;
            // The sender's port entry and entry 0 are updated under _lockCacheMessage in one step,
            // so they hold the same message.
            lock (_lockCacheMessage)
            {
                if (!_cacheMessage.ContainsKey(port))
                {
                    _cacheMessage.Add(port, "");
                }
                if (!_cacheMessage.ContainsKey(0))
                {
                    _cacheMessage.Add(0, "");
                }
                _cacheMessage[0] = trimedData;
                _cacheMessage[port] = trimedData;
            }
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.Services, Name,
                    $"Tcp DataReceived [{sender?.RemoteEndPoint}] data='{data}'");
            }
            // Matching needs both a Started service and loaded settings; otherwise the message is
            // still cached and raised, just not answered.
            if (_zalnovioService.Status == RunningStatus.Started && _isResponseSettingInit)
            {
                HandleResponseCheck(trimedData);
            }
            // Both events fire after any response handling, so subscribers see the message after
            // its commands have run.
            _tcp.RaiseDataArrived(data, sender);
            _tcp.RaiseDataReceivedEvent(trimedData);
        }
        private void ZalnovioStatusChanged(object sender, EventArgs e)
        {
            if (_zalnovioService.Status == RunningStatus.Started)
            {
                _heartBeatSetting = _responseService.GetResponseSetting(ResponseMode.HeartBeat);
                _onlineSetting = _responseService.GetResponseSetting(ResponseMode.Online);
                _offlineSetting = _responseService.GetResponseSetting(ResponseMode.Offline);
                _switchRecipeSetting = _responseService.GetResponseSetting(ResponseMode.SwitchRecipe);
                _popupWindowSetting = _responseService.GetResponseSetting(ResponseMode.PopupWindow);
                if (!_isResponseSettingInit)
                {
                    _isResponseSettingInit = true;
                }
            }
            else
            {
                // Leaving Started cancels any pending heartbeat reply and clears the
                // switch-in-progress flag.
                _timer.Change(-1, -1);
                _isSwitchRecipeDone = true;
            }

        }
        private void OnTimerHeartBeat(object state)
        {
            // Accepts every client, so SendTo is not restricted to any one connection.
            bool FilterClient(ClientBase client)
            {
                return true;
            }

            if (_heartBeatSetting.IsOpened)
            {
                _tcpDevice.SendTo(_heartBeatSetting.TCPResponseTypeSetting.SendData, 200, FilterClient);
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteInfo(VPModule.Services, Name, $"HeartBeat command{_heartBeatSetting.PLCResponseTypeSetting.WriteData} is sent done.");
                }
            }
            // Disarms the timer after one tick, so each received heartbeat yields at most one
            // reply. For example, with SendInterval 1000, a heartbeat at t=0 gets its reply near
            // t=1000 and nothing more until another heartbeat re-arms the timer.
            _timer.Change(-1, -1);
        }

        private void HandleResponseCheck(string trimedData)
        {
            bool FilterClient(ClientBase client)
            {
                return true;
            }

            // 如果是心跳消息，表名Client还处于在线状态
            if (_heartBeatSetting.IsOpened)
            {
                // Each block below tests the same message on its own, so one message can trigger
                // several of them in this order. Each block acts only when the response service
                // reports its setting Free for this Tcp id.
                if (_heartBeatSetting.Match(_heartBeatSetting.ResponseType, _tcp.Id).Status == ResponseStatus.Free)
                {
                    // This is a prefix test, so text after the configured ReceiveData still
                    // matches.
                    if (trimedData.StartsWith(_heartBeatSetting.TCPResponseTypeSetting.ReceiveData))
                    {                       
                        if (InstanceLogBase.IsDebugEnable)
                        {
                            RunningLog.WriteDebug(VPModule.Services, Name, $"HeartBeat command{trimedData} received.");
                        }
                        if (_heartBeatSetting.TCPResponseTypeSetting.SendData != string.Empty)
                        {
                            // Re-arming on every heartbeat restarts the countdown, so heartbeats
                            // arriving faster than SendInterval keep pushing the reply back.
                            _timer.Change(_heartBeatSetting.TCPResponseTypeSetting.SendInterval, _heartBeatSetting.TCPResponseTypeSetting.SendInterval);
                        }
                    }
                }

            }

            // 5 离线/在线切换 
            if (_onlineSetting.IsOpened)
            {
                var bResponseFree = _onlineSetting.Match(_onlineSetting.ResponseType, _tcp.Id).Status == ResponseStatus.Free;
                if (bResponseFree)
                {
                    if (trimedData.StartsWith(_onlineSetting.TCPResponseTypeSetting.ReceiveData))
                    {
                        RunningLog.WriteInfo(VPModule.Services, Name, $"Online command{trimedData} received, switch to Online.");
                        // The online signal is raised before any acknowledgement, and an empty
                        // SendData means no acknowledgement is sent.
                        _globalSignalService.SignalTrigger(new OnlineSignal(OnLineStatus.Online));

                        string responseCmd = _onlineSetting.TCPResponseTypeSetting.SendData;
                        if (responseCmd != string.Empty)
                        {
                            _tcpDevice.SendTo(responseCmd, 200, FilterClient);
                            if (InstanceLogBase.IsDebugEnable)
                            {
                                RunningLog.WriteDebug(VPModule.Services, Name, $"Online send ACK command{responseCmd} is sent done.");
                            }
                        }
                    }
                    else
                    {
                        if (InstanceLogBase.IsDebugEnable)
                        {
                            RunningLog.WriteDebug(VPModule.Services, Name, $"Received command{trimedData} not match online setting {_onlineSetting.TCPResponseTypeSetting.ReceiveData}.");
                        }
                    }
                }
            }

            // 5 离线/在线切换 
            if (_offlineSetting.IsOpened)
            {
                var bResponseFree = _offlineSetting.Match(_offlineSetting.ResponseType, _tcp.Id).Status == ResponseStatus.Free;
                if (bResponseFree)
                {
                    if (trimedData.StartsWith(_offlineSetting.TCPResponseTypeSetting.ReceiveData))
                    {
                        RunningLog.WriteInfo(VPModule.Services, Name, $"Offline command{trimedData} received, switch to Offline.");
                        // Works the same way as the online block, but raises the Offline signal.
                        _globalSignalService.SignalTrigger(new OnlineSignal(OnLineStatus.Offline));

                        string responseCmd = _offlineSetting.TCPResponseTypeSetting.SendData;
                        if (responseCmd != string.Empty)
                        {
                            _tcpDevice.SendTo(responseCmd, 200, FilterClient);
                            if (InstanceLogBase.IsDebugEnable)
                            {
                                RunningLog.WriteInfo(VPModule.Services, Name, $"Offline send ACK command{responseCmd} is sent done.");
                            }
                        }
                    }
                    else
                    {
                        if (InstanceLogBase.IsDebugEnable)
                        {
                            RunningLog.WriteDebug(VPModule.Services, Name, $"Received command{trimedData} not match offline setting {_offlineSetting.TCPResponseTypeSetting.ReceiveData}.");
                        }
                    }
                }
            }

            // 6 切换配方
            if (_switchRecipeSetting.IsOpened)
            {
                var bResponseFree = _switchRecipeSetting.Match(_switchRecipeSetting.ResponseType, _tcp.Id).Status == ResponseStatus.Free;
                if (bResponseFree)
                {
                    // While a switch is in progress the command is dropped without a log entry.
                    if (_isSwitchRecipeDone) // 如果配方切换操作已完成
                    {
                        string rcvCmd = _switchRecipeSetting.TCPResponseTypeSetting.ReceiveData;
                        var parts = trimedData.Split(',');
                        // For example, the message "X,3" splits into "X" and "3" and matches when
                        // ReceiveData contains "X". A message with no comma, or with more than one
                        // comma, fails the count check.
                        if (parts.Length == 2 && rcvCmd.Contains(parts[0]))
                        {
                            // Recipe switches are accepted only while the global signal service
                            // reports Online; otherwise the command is logged and discarded.
                            if (_globalSignalService.OnLineStatus == OnLineStatus.Online)
                            {
                                // A non-numeric second field is logged and dropped here.
                                if (!int.TryParse(parts[1], out int recipeId))
                                {
                                    RunningLog.WriteError(VPModule.Services, "TCP", Name, "0x00700025", $"  command{trimedData} received, but recipe ID is not a number.");
                                    // Returning here also skips the popup-window check for this
                                    // message.
                                    return;
                                }
                                if (!_recipeService.CheckIsInstanceIndexExist(recipeId))
                                {
                                    RunningLog.WriteError(VPModule.Services, "TCP", Name, "0x00700025", $"  command{trimedData} received, but recipe ID={recipeId} is not exist.");
                                    return;
                                }
                                RunningLog.WriteInfo(VPModule.Services, Name, $"Switch recipe command{trimedData} received, switch to recipe {recipeId} start.");
                                var (recipe, inst) = _recipeService.GetRecipeInstance(recipeId);

                                // PreSwitchRecipe receives recipe.Id from the looked-up recipe,
                                // not the parsed recipeId.
                                if (_globalSignalService.PreSwitchRecipe(recipe.Id))
                                {
                                    // If a call between here and the reset below throws, the flag
                                    // stays false and switch commands are ignored until the
                                    // service leaves Started.
                                    _isSwitchRecipeDone = false;

                                    // The line is taken Offline, the instance is activated, and
                                    // then Online is restored. The acknowledgement is sent only
                                    // after Online is back.
                                    _globalSignalService.SignalTrigger(new OnlineSignal(OnLineStatus.Offline));
                                    _recipeService.SetActivatedInstance(recipeId);
                                    _globalSignalService.SignalTrigger(new OnlineSignal(OnLineStatus.Online)); // 配方切换后自动恢复为online
                                    _isSwitchRecipeDone = true;
                                    
                                    string responseCmd = _switchRecipeSetting.TCPResponseTypeSetting.SendData;
                                    if (responseCmd != string.Empty)
                                    {
                                        _tcpDevice.SendTo(responseCmd, 200, FilterClient);
                                        // The completion message is logged only when an
                                        // acknowledgement is configured.
                                        RunningLog.WriteInfo(VPModule.Services, Name, $"Switch recipe command {trimedData} to {recipeId} done.");
                                    }
                                }
                                else
                                {
                                    RunningLog.WriteError(VPModule.Services, "TCP", Name, "0x00700025", $"  PreSwitchRecipe failed (command={trimedData},recipeId={recipeId}).");
                                }
                            }
                            else
                            {
                                RunningLog.WriteError(VPModule.Services, "TCP", Name, "0x00700025", $"  command {trimedData} is dicard due to offline state.");
                            }
                        }
                        else
                        {
                            if (InstanceLogBase.IsDebugEnable)
                            {
                                RunningLog.WriteDebug(VPModule.Services, Name, $"Switch recipe command {trimedData} received, not match switch recipe setting {_switchRecipeSetting.TCPResponseTypeSetting.ReceiveData}.");
                            }
                        }
                    }

                }

            }

            // 7 弹出工具窗体
            if (_popupWindowSetting.IsOpened)
            {
                var bResponseFree = _popupWindowSetting.Match(_popupWindowSetting.ResponseType, _tcp.Id).Status == ResponseStatus.Free;
                if (bResponseFree)
                {
                    string rcvCmd = _popupWindowSetting.TCPResponseTypeSetting.ReceiveData;
                    var parts = trimedData.Split(',');
                    if (parts.Length == 2 && rcvCmd.Contains(parts[0]))
                    {
                        // The acknowledgement goes out before the index is parsed, so it is sent
                        // even when the index is not a number or matches no sub-tool.
                        if (_popupWindowSetting.TCPResponseTypeSetting.SendData != string.Empty)
                        {
                            _tcpDevice.SendTo(_popupWindowSetting.TCPResponseTypeSetting.SendData, 200, FilterClient);
                        }
                        if (!int.TryParse(parts[1], out int uniqueIndex))
                        {
                            RunningLog.WriteError(VPModule.Services, "TCP", Name, "", $"  Popup window failed (command={trimedData}, UniqueIndex is not a number).");
                            return;
                        }
                        // Picks the first of this setting's own SubTools whose UniqueIndex equals
                        // the parsed number.
                        var subTool = (_popupWindowSetting as ISubToolInputSetting).SubTools.FirstOrDefault(x => x.UniqueIndex == uniqueIndex);
                        if (subTool != null)
                        {
                            var win = ServiceManager.Instance.GetService<IWindowPopupService>();
                            // BeginInvoke hands the window to the main dispatcher instead of
                            // opening it on the receive thread. IsResponsePopupWindow is true only
                            // while ShowDialogWindow runs there.
                            ServiceManager.MainDispatcher.BeginInvoke(VDispatcherPriority.Normal, () =>
                            {
                                var realTime = ServiceManager.Instance.GetService<IRealTimeInteropService>();
                                realTime.IsResponsePopupWindow = true;
                                win.ShowDialogWindow(WindowType.SubToolEdit, subTool);
                                realTime.IsResponsePopupWindow = false;
                                RunningLog.WriteInfo(VPModule.Services, Name, $"Popup window command {trimedData} to {uniqueIndex}({subTool.FullName}) done.");
                            });                    
                        }
                        else
                        {
                            RunningLog.WriteError(VPModule.Services, "TCP", Name, "", $"  Popup window failed (command={trimedData},UniqueIndex={uniqueIndex}).");
                        }

                    }
                }

            }

        }


    }
}
