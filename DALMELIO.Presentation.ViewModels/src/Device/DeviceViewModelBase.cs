/*
 * Backs the management panel of one device. It mirrors the device's open or closed status in a
 * connect toggle and a message line, runs connect, disconnect and parameter reset, and renames the
 * device. Events from the device and its visitor may arrive off the UI thread, so handlers move
 * onto ServiceManager.MainDispatcher before they change bound state. Connecting runs inside a
 * modal action and a wizard, with Initialize started through the task manager and the follow-up UI
 * steps sent back to the dispatcher. Subclasses extend it through virtual pre and post hooks,
 * UpdateControlState and the data callback, while Mount and Unmount attach and detach the status
 * subscription.
 */
using System;
using System.Windows.Threading;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Interfaces;
using DALMELIO.Core.Log;
using DALMELIO.Core.Times;
using DALMELIO.Core.UtilityService;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Interfaces;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Infrastructure.Services;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Device.Factory;
using DALMELIO.Models.Base.Specific.Device.Visitors;
using DALMELIO.Models.Base.Specific.Factory;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Presentation.ViewModels.Common;
using DALMELIO.Presentation.ViewModels.Property;
using System.Collections.ObjectModel;
using System.Linq;
using DALMELIO.Services.Zalnovio;

namespace DALMELIO.Presentation.ViewModels.Device
{
    /// <summary>
    /// 设备管理逻辑对应的ViewModel，视图页面对应DeviceControl
    /// </summary>
    public class DeviceViewModelBase : ViewModel,IDeviceViewModel
    {
        #region Fields
        private IDevice _device;

        private bool _isPoppedUp;
        private bool _isRuntime;
        /// <summary>
        /// Resolved once in the constructor and used only by OnDoConnect, for the initialization
        /// wizard.
        /// </summary>
        private readonly IWizardManager _wizardManager;
        private readonly IModalActionService _modalActionService;
        /// <summary>
        /// Counts how many times OnDeviceStatusChanged is attached to Device.StatusChanged. The
        /// constructor sets it to 1, and DoMount subscribes again only after DoUnmount has brought
        /// it back to 0, so the handler is not attached twice.
        /// </summary>
        private uint statusEventNum;
        #endregion

        #region Properties
        public DeviceDebugViewModelBase DebugVm { get; protected set; }

        public IDevice Device
        {
            get { return _device; }
        }

        /// <summary>
        /// 算法对应的控制栏中需要显示的一些子Viewmodel
        /// </summary>
        public ObservableCollection<HeaderControlViewModel> Items { get; }

        /// <summary>
        /// 对应设备的DisplayName的ViewModel，与普通算法的Name属性对应 
        /// 设备管理逻辑对应的ViewModel
        /// </summary>
        public StringTextBoxHeaderViewModel DisplayName { get; }

        /// <summary>
        /// 设备的访问通道
        /// </summary>
        public IDeviceVisitor Visitor
        {
            get { return Device.Visitor; }
        }

        /// <summary>
        /// 连接控制命令
        /// </summary>
        public ToggleCommand ConnectCommand { get; }

        /// <summary>
        /// 重新载入参数
        /// </summary>
        public ButtonCommand ResetParamsCommand { get; }

        public MessageViewModel MessageVm { get; }

        public DeviceMaskViewModel MaskVm { get; }

        /// <summary>
        /// 是否在运行中
        /// </summary>
        public bool IsRuntime
        {
            get { return _isRuntime; }
            set
            {
                // Only a real change runs OnIsRuntimeChanged, which refreshes enabled states
                // before PropertyChanged is raised.
                if (_isRuntime != value)
                {
                    _isRuntime = value;
                    OnIsRuntimeChanged();
                    RaisePropertyChanged("IsRuntime");
                }
            }
        }

        /// <summary>
        /// 该算法是否弹出来了
        /// </summary>
        public bool IsPoppedUp
        {
            get { return _isPoppedUp; }
            set
            {
                // ISPoppedUPChanged fires only on an actual change, but PropertyChanged is raised
                // on every set, including the initial false assignment in the constructor.
                var isChanged = !(_isPoppedUp == value);
                _isPoppedUp = value;
                if (isChanged)
                {
                    if (ISPoppedUPChanged != null)
                    {
                        ISPoppedUPChanged(this, EventArgs.Empty);
                    }
                }
                RaisePropertyChanged(nameof(IsPoppedUp));
            }
        }

        #endregion
        /// <summary>
        /// Looked up once, at construction, from the icon key in the tool info.
        /// </summary>
        public object Icon { get;}
        #region events
        public event EventHandler ISPoppedUPChanged;
        #endregion

        #region constuctor
        /// <summary>
        /// The commands and MessageVm are created before any handler is attached, because the
        /// status and visitor handlers call UpdateMessage and UpdateControlState.
        /// </summary>
        public DeviceViewModelBase(IDevice deviceEntity)
        {
            _device = deviceEntity;
            _wizardManager = ServiceManager.Instance.GetService<IWizardManager>();
            _modalActionService = ServiceManager.Instance.GetService<IModalActionService>();
            Icon = IconRepository.GetIcon(deviceEntity.ToolInfo.Icon);
            Items = new ObservableCollection<HeaderControlViewModel>();
            ConnectCommand = new ToggleCommand("Connect", OnConnectExecuted, null, OnCanConnectExecuted) { Description = "Connect" };
            ResetParamsCommand = new ButtonCommand("ResetParams", OnResetParamsExecuted, null, OnCanResetParamsExecuted) { Description = "ResetParams" };
            MessageVm = new MessageViewModel();
            // Edits are committed on lost focus and go through SetDisplayName, while the getter
            // always reads the device's current name.
            DisplayName = new StringTextBoxHeaderViewModel("Device.DisplayName", SetDisplayName, () => this.Device.DisplayName)
            {
                IsUpdateOnLostFocus = true
            };
            // The mask checks driver and permission right away; Mount refreshes it again.
            MaskVm = new DeviceMaskViewModel(deviceEntity);

            this.ConnectCommand.IsCheckedChanged += OnConnectIsCheckedChanged;
            this.IsPoppedUp = false;
            // A device without a visitor gets no data or state handlers, but the status handler
            // below is attached either way.
            if (_device.Visitor != null)
            {
                _device.Visitor.DataCallback += OnVistorDataCallback;
                _device.Visitor.StateChanged += Visitor_StateChanged; ;
            }

            this.Device.StatusChanged += OnDeviceStatusChanged;
            // Records this subscription, so a first Mount that follows no Unmount does not
            // subscribe a second time.
            statusEventNum++;
            DebugVm = new DeviceDebugViewModelBase(this);
        }

        private void Visitor_StateChanged(object sender, DeviceStateEventArgs e)
        {
            // Can be called from any thread. Off the UI thread, the same handler is queued with
            // BeginInvoke at render priority and returns at once, so the raising thread is not
            // blocked.
            if (ServiceManager.MainDispatcher.CheckAccess())
            {
                switch (e.State)
                {
                    case DeviceStateEnum.Normal:
                        UpdateMessage(e.Message, MessageLevel.Normal);
                        break;
                    case DeviceStateEnum.Warning:
                        UpdateMessage(e.Message, MessageLevel.Warning);
                        break;
                    // Only the Error state also refreshes enabled states. A state value outside
                    // these three cases changes nothing except the debug log.
                    case DeviceStateEnum.Error:
                        UpdateMessage(e.Message, MessageLevel.Error);
                        UpdateControlState();
                        break;
                }
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(Core.Enums.VPModule.Algorithm, DisplayName.Value??"", "UpdateMessage", e.Message);
                }
            }
            else
            {
                ServiceManager.MainDispatcher.BeginInvoke(VDispatcherPriority.Render,
                    new Action<object, DeviceStateEventArgs>(Visitor_StateChanged), sender, e);
            }
        }

        /// <summary>
        /// 传到该算法的的信息回调
        /// </summary>
        /// <param name="sender">发送者</param>
        /// <param name="e">传递的信息</param>
        private void OnVistorDataCallback(object sender, DeviceDataMessage e)
        {
            // Forwards to the virtual hook so subclasses can handle device data; the base hook
            // does nothing.
            this.OnDeviceVistorDataCallback(e);
        }
        #endregion

        #region open && close
        public void Mount()
        {
            // The status is read first, then the mask is refreshed, and enabled states are
            // computed last so they reflect both.
            DoMount();
            MaskVm.UpdateMaskState();
            UpdateControlState();
        }

        public void Unmount()
        {
            DoUnmount();
        }

        protected virtual void DoMount()
        {
            // Runs the status update right away, so the toggle and the message match the device
            // before any further event arrives.
            OnDeviceStatusChanged();
            if(statusEventNum == 0)
            {
                this.Device.StatusChanged += OnDeviceStatusChanged;
                statusEventNum++;
            }
        }

        protected virtual void DoUnmount()
        {
            // Paired with the counter, so a later DoMount knows it must subscribe again.
            this.Device.StatusChanged -= OnDeviceStatusChanged;
            statusEventNum--;
        }
        #endregion

        #region Update State
        private void OnDeviceStatusChanged(object sender,EventArgs e)
        {
            // Unlike the visitor state handler, this uses a blocking Invoke, so the raising thread
            // waits until the UI has been updated.
            if (ServiceManager.MainDispatcher.CheckAccess())
            {
                OnDeviceStatusChanged();
            }
            else
            {
                ServiceManager.MainDispatcher.Invoke(new Action<object, EventArgs>(OnDeviceStatusChanged), sender, e);
            }
        }

        protected virtual void OnDeviceStatusChanged()
        {
            // Keeps the toggle in step with the device even when the status changed without the
            // command being used.
            this.ConnectCommand.IsChecked = (Device.Status == DeviceStatus.Opened);
            if(Device.Status == DeviceStatus.Opened)
            {
                this.UpdateMessage("ConnectSuccess");
            }
            else
            {
                string message;
                // When the device is not opened, the visitor's last error text is shown. Null or
                // empty text falls back to the UnConnected key.
                this.Visitor.GetParamValue(DeviceParameterEnum.LastErrorMessgae, out message);
                if (string.IsNullOrEmpty(message))
                {
                    message = "UnConnected";
                }
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(Core.Enums.VPModule.Algorithm, DisplayName.Value ?? "", "UpdateMessage", 
                        message);
                }
                // Only an Error status is shown as an error with the code prefix; other
                // non-connected states show as plain information.
                this.UpdateMessage(
                   Device.Status == DeviceStatus.Error
                       ? "0x00700018" + TranslateHelper.Translate(message)
                       : message,Device.Status != DeviceStatus.Error? MessageLevel.Information: MessageLevel.Error);
            }
            
            // Runs for every status, including Opened.
            UpdateControlState();
        }

        protected virtual void OnIsRuntimeChanged()
        {
            UpdateControlState();
        }



        /// <summary>
        /// Base rules: the name box is always enabled, connect is disabled while running, and reset
        /// is always disabled. Subclasses override this to cover their own controls.
        /// </summary>
        public virtual void UpdateControlState()
        {
            DisplayName.IsEnabled = true;
            ConnectCommand.IsEnabled = !IsRuntime;
            ResetParamsCommand.IsEnabled = false;
            UpdateHeaderControlItemsEnabled();
        }

        private void UpdateHeaderControlItemsEnabled()
        {
            foreach (var item in Items)
            {
                UpdateHeaderControlEnable(item);
            }
        }

        /// <summary>
        /// Walks panels recursively and applies the rule only to leaf items. While running, a leaf
        /// is disabled; outside runtime this method leaves its IsEnabled unchanged.
        /// </summary>
        protected void UpdateHeaderControlEnable(HeaderControlViewModel headerItemVm)
        {
            var headerPanelViewModel = headerItemVm as HeaderPanelViewModel;
            if (headerPanelViewModel != null)
            {
                foreach (var itemVm in headerPanelViewModel.Items)
                {
                    UpdateHeaderControlEnable(itemVm);
                }
            }
            else
            {
                if (IsRuntime)
                {
                    headerItemVm.IsEnabled = headerItemVm.IsEnabled && !IsRuntime;
                }
            }
        }
        #endregion

        #region Connect
        protected virtual bool OnCanConnectExecuted(object arg)
        {
            return true;
        }

        /// <summary>
        /// Acts as a toggle: an opened device is disconnected, and any other status starts a
        /// connect.
        /// </summary>
        private void OnConnectExecuted(object obj)
        {
            if (this.Device.Status == DeviceStatus.Opened)
            {
                this.OnDoDisconnect();
            }
            else if (this.Device.Status != DeviceStatus.Opened)
            {
                this.OnDoConnect();
            }
        }

        protected virtual void OnConnectIsCheckedChanged(object sender, EventArgs e)
        {
            // The description is a text key that switches between Connect and DisConnect with the
            // toggle state.
            this.ConnectCommand.Description = (ConnectCommand.IsChecked ? "DisConnect" : "Connect");
            UpdateControlState();
        }
        #endregion

        #region Reset Params
        protected virtual bool OnCanResetParamsExecuted(object arg)
        {
            return true;
        }

        protected void OnResetParamsExecuted(object obj)
        {
            var serivice = ServiceManager.Instance.GetService<IModalActionService>();
            // A reset request is ignored while another modal action is running, so a second click
            // cannot stack prompts.
            if (!serivice.IsInModalAction)
            {
                serivice.DoModalAction(() =>
                {
                    var owner = GetDeviceManagerWindow();
                    // The confirmation box is owned by the device manager window, and only Yes
                    // continues to the reset.
                    var answer = ServiceManager.Instance.GetService<IMessageBoxService>().
                                ShowMessageBox("Tips", "AreYouSureResetParams", MessageBoxButtonEnum.YesNo, true, owner);
                    if (answer == MessageBoxResultExtend.Yes)
                        this.OnResetParams();
                });
            };
        }

        /// <summary>
        /// Resets the device settings. Only on success does it run the post-reset hook, re-raise
        /// every header control value so bound controls show the restored parameters, and refresh
        /// enabled states.
        /// </summary>
        private void OnResetParams()
        {
            try
            {
                this.Device.ResetSettings();
            }
            catch (Exception ex)
            {
                // On failure the error is logged and shown with a code prefix, then the method
                // returns without the post-reset steps.
                RunningLog.WriteError(Core.Enums.VPModule.Algorithm, nameof(DeviceViewModelBase), 
                    DisplayName.Value ?? "", "0x00700031", 
                    string.Format("ResetParams Failed.Ex:{0}", ex));
                var messageBoxService = ServiceManager.Instance.GetService<IMessageBoxService>();
                var owner = GetDeviceManagerWindow();
                messageBoxService.ShowMessageBox("Tips", "0x00700031" + ex.Message, MessageBoxButtonEnum.Ok, true, owner);
                return;
            }

            this.OnPostResetParams();
            this.OnRaiseAllHeaderControls();
            UpdateControlState();
        }

        protected virtual void OnPostResetParams()
        {

        }

        protected virtual void OnRaiseAllHeaderControls()
        {
            foreach (var item in Items)
            {
                RaiseHerderControlValue(item);
            }
        }

        /// <summary>
        /// Re-reads bound values recursively: a view model implementing IRaiseValue raises its own
        /// value, a panel recurses into its children, and a button with header content recurses
        /// into its content. These checks are independent, so a view model matching more than one
        /// is handled by each.
        /// </summary>
        public static void RaiseHerderControlValue(HeaderControlViewModel viewModel)
        {
            var raiseValueVm = viewModel as IRaiseValue;
            if (raiseValueVm != null)
            {
                raiseValueVm.RaiseValue();
            }

            var headerPanelVm = viewModel as HeaderPanelViewModel;
            if (headerPanelVm != null)
            {
                foreach (var itemVm in headerPanelVm.Items)
                {
                    RaiseHerderControlValue(itemVm);
                }
            }

            var buttonWithHeaderContentVm = viewModel as ButtonWithHeaderContentViewModel;
            if (buttonWithHeaderContentVm != null)
            {
                RaiseHerderControlValue(buttonWithHeaderContentVm.Content);
            }
        }
        #endregion

        #region Common Methods

        protected virtual void SetParamValue<T>(DeviceParameterEnum paramName, T value)
        {
            // Passes a no-op success action, so the outcome of the set is not acted on.
            this.SetParamValue(paramName, value, x => {; });
        }

        protected virtual void SetParamValue<T>(DeviceParameterEnum paramName, T value, Action<T> successAction)
        {
            // The success action runs only on ParamResultEnum.Success; any other result is dropped
            // without a message.
            var result = this.Visitor.SetParamValue(paramName, value);
            if (result == ParamResultEnum.Success)
            {
                if (successAction != null)
                {
                    successAction(value);
                }
            }
        }

        protected virtual T GetParamValue<T>(DeviceParameterEnum paramName)
        {
            T value;
            // The visitor's return value is ignored, so callers get whatever the out parameter
            // holds.
            this.Visitor.GetParamValue(paramName, out value);
            return value;
        }

        public void UpdateMessage(string message, MessageLevel level = MessageLevel.Information)
        {
            // Off the UI thread, the call re-enters itself through a blocking Invoke, so MessageVm
            // is only changed on the main dispatcher.
            if (ServiceManager.MainDispatcher.CheckAccess())
            {
                MessageVm.Update(message, level);
            }
            else
            {
                ServiceManager.MainDispatcher.Invoke(new Action<string, MessageLevel>(UpdateMessage), message, level);
            }
            if (InstanceLogBase.IsDebugEnable)
            {
                // In debug mode the whole call stack is logged, showing which path produced the
                // message.
                var methodMsg = new System.Diagnostics.StackTrace();
                RunningLog.WriteInfo(Core.Enums.VPModule.Algorithm, "UpdateMessage", methodMsg.ToString());
            }
        }
        #endregion

        /// <summary>
        /// Strips the characters #, -, :, ; and comma, so typing "Cam-1#A" stores "Cam1A". The name
        /// is applied only when it differs from the current one and no device with another Id
        /// already uses it; otherwise the device keeps its name.
        /// </summary>
        private void SetDisplayName(string displayName)
        {
            string newdisplayName=displayName.Replace("#", "").
                Replace("-", "").
                Replace(":", "").
                Replace(";", "").
                Replace(",", "") ;
            var deviceService = ServiceManager.Instance.GetService<IDeviceService>();
            var allDevices = deviceService.Devices;
            var deviceList=allDevices.Where(p => p.Id!= _device.Id&&p.DisplayName== newdisplayName);
            if(this.Device.DisplayName!= newdisplayName && !deviceList.Any())
            {
                this.Device.DisplayName = newdisplayName;
            }
            // Raised in every case, so the text box shows the stored name even after an entry was
            // rejected or stripped.
            DisplayName.RaiseValue();
        }

        /// <summary>
        /// Detaches the data callback and the toggle handler attached in the constructor.
        /// </summary>
        protected override void OnClean()
        {
            base.OnClean();
            if (_device.Visitor != null)
            {
                _device.Visitor.DataCallback -= OnVistorDataCallback;
            }

            this.ConnectCommand.IsCheckedChanged -= OnConnectIsCheckedChanged;
        }

        protected virtual void OnDeviceVistorDataCallback(DeviceDataMessage e)
        {

        }

        protected virtual void OnDoDisconnect()
        {
            this.OnPreDisconnected();
            // The pre-disconnect hook runs before UnInitialize. On failure, the visitor's last
            // error text, or else the DisConnectFailed key, is shown as a warning with a code
            // prefix.
            if (Device.UnInitialize() != DeviceResultEnum.Success)
            {
                string lastErrorMsg = this.GetParamValue<string>(DeviceParameterEnum.LastErrorMessgae);
                if (string.IsNullOrEmpty(lastErrorMsg))
                {
                    lastErrorMsg = "DisConnectFailed";
                }

                UpdateMessage("0x0070002B" + TranslateHelper.Translate(lastErrorMsg),MessageLevel.Warning);
            }
            else
            {
                UpdateMessage("UnConnected");
            }
            // The post hook, toggle sync and enabled states run whether or not UnInitialize
            // succeeded.
            OnPostDisconnected();
            UpdateConnetButtonState();
            UpdateControlState();
        }

        protected void OnDoConnect()
        {
            // Syncs the toggle back to the real status first, since a click may have flipped it
            // before any connection exists.
            UpdateConnetButtonState();
            // Subclasses can refuse the connect through CanDoConnet; the base always allows it.
            if(!CanDoConnet())
            {
                return;
            }
            // A modal action opens the initialization wizard, whose action starts a named task
            // through the task manager. The finally block inside that task closes the wizard
            // whatever the outcome.
            _modalActionService.DoModalAction(() =>
            {
                OnPreConnected();
                string title = TranslateHelper.Translate("Device.Initialize");
                _wizardManager.Startup("Device.Initialize", title, () =>
                {
                    ServiceManager.Instance.GetService<ITaskManager>().StartNewTaskProxy("Device.Initialize", () =>
                    {
                        try
                        {
                            CpuClock clock = CpuClock.Now;
                            var returnValue = this.Device.Initialize();

                            // Keeps the wizard up for about 200 ms. If Initialize took 50 ms,
                            // delayTime is 150 and the task sleeps 150 ms; if it took 195 ms,
                            // delayTime is 5, which is not above 10, so there is no sleep.
                            var delayTime = (int)(200 - clock.TotalMilliSeconds);
                            if (delayTime > 10)
                            {
                                System.Threading.Thread.Sleep(delayTime);
                            }
                            // A missing license shows a warning and returns early, which skips the
                            // post-connect hook and the toggle sync.
                            if (returnValue == DeviceResultEnum.NoLicense)
                            {
                                UpdateMessage("0x00700018" + TranslateHelper.Translate("FreeLicense"), MessageLevel.Warning);
                                return;
                            }
                            else if (returnValue != DeviceResultEnum.Success)
                            {
                                // Error text is taken from the device's LastErrorMessage, then
                                // from the visitor parameter, and finally from a translated
                                // ConnectFailed text with a code prefix.
                                var lastErrorMessage = this.Device.LastErrorMessage;
                                if (string.IsNullOrEmpty(lastErrorMessage))
                                {
                                    lastErrorMessage = this.GetParamValue<string>(DeviceParameterEnum.LastErrorMessgae);
                                    if (string.IsNullOrEmpty(lastErrorMessage))
                                    {
                                        lastErrorMessage = "0x00700018" + TranslateHelper.Translate("ConnectFailed");
                                    }
                                }
                                if (InstanceLogBase.IsDebugEnable)
                                {
                                    RunningLog.WriteDebug(Core.Enums.VPModule.Algorithm, 
                                        DisplayName.Value ?? "", "UpdateMessage", lastErrorMessage);
                                }
                                UpdateMessage(lastErrorMessage, MessageLevel.Warning);
                            }
                            else
                            {
                                UpdateMessage("ConnectSuccess");
                            }

                            // The post-connect hook and the UI state updates run synchronously on
                            // the main dispatcher, after success and after non-license failures
                            // alike.
                            ServiceManager.MainDispatcher.Invoke(() =>
                            {
                                OnPostConnected();
                                UpdateConnetButtonState();
                                UpdateControlState();
                            });
                        }
                        catch (Exception ex)
                        {
                            // An exception skips the post-connect steps; it is logged and shown as
                            // an error message.
                            RunningLog.WriteError(Core.Enums.VPModule.Algorithm, "DeviceViewModelBase",
                                DisplayName.Value ?? "", "0x00700018", $" Ex:{ex}");
                                UpdateMessage($"0x00700018{ex.Message}", MessageLevel.Error);
                        }
                        finally
                        {
                            _wizardManager.Close();
                        }
                    });
                });

            });  
        }

        protected virtual void OnPreConnected()
        {

        }

        protected virtual void OnPostConnected()
        {
        }

        protected virtual void OnPreDisconnected()
        {

        }

        protected virtual void OnPostDisconnected()
        {

        }
        #region Operation
        /// <summary>
        /// Shows the range tooltip of the box.
        /// </summary>
        protected void UpdateToolTips(INumbericInputTextBoxViewModel vm)
        {
            UpdateToolTips(vm, true);
        }

        /// <summary>
        /// Sets the tooltip only when the view model also implements IToolTipViewModel. For
        /// example, MinValue 0.12345, MaxValue 5 and NumberOfDigits 2 give the range text followed
        /// by "[0.12,  5]".
        /// </summary>
        protected void UpdateToolTips(INumbericInputTextBoxViewModel vm,bool showToolTip)
        {
            var toolTipViewModel=vm as IToolTipViewModel;
            if (toolTipViewModel != null)
            {
                toolTipViewModel.ToolTip.IsVisible = showToolTip;

                var rangeText = TranslateHelper.Translate("Camera.ParameterRange");
                var minValue = Math.Round(vm.MinValue, vm.NumberOfDigits);
                var maxValue = Math.Round(vm.MaxValue, vm.NumberOfDigits);
                toolTipViewModel.ToolTip.Description = string.Format("{0}[{1},  {2}]", rangeText, minValue, maxValue);
            }
        }

        protected virtual IRootWindow GetDeviceOperationWindow()
        {
            // Returns null when no IUiService is registered.
            return ServiceManager.Instance.GetService<IUiService>()?.GetRootWindow("DeviceOperationWindow");
        }

        protected virtual IRootWindow GetDeviceManagerWindow()
        {
            return ServiceManager.Instance.GetService<IUiService>()?.GetRootWindow("DeviceManagerWindow");
        }

        protected virtual void UpdateConnetButtonState()
        {
            // Only Opened checks the toggle; every other status unchecks it.
            this.ConnectCommand.IsChecked = this.Device.Status == DeviceStatus.Opened;
        }

        protected virtual bool CanDoConnet()
        {
            return true;
        }
        #endregion
    }
}
