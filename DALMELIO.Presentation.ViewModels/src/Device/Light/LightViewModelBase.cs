/*
 * Builds the settings and live-control view model shared by light controllers, plus the
 * per-channel intensity slider. The profinet picks the model list, and choosing a model stores it,
 * refills the protocols for that model, rebuilds the channel view models and refreshes enabled and
 * visible state. The protocol decides whether IP and port or serial fields are shown. Channel
 * sliders push intensities to the controller, and intensities the controller reports are
 * marshalled to the main dispatcher and copied into matching channels. A tri-state all-on flag
 * summarizes the channels and can switch them all.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Utilities;
using DALMELIO.Presentation.ViewModels.Common;
using DALMELIO.Presentation.ViewModels.Device.Communication;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Services.Zalnovio.Device.LightController;
using System.Windows.Threading;

namespace DALMELIO.Presentation.ViewModels.Device.Light
{
    public class LightViewModelBase : DeviceViewModelBase
    {
        private readonly LightProfilnetInfo _profinetInfo;
        private readonly LightSettingBase _setting;
        /// <summary>
        /// Built with UpdateLightAllOn; while it is paused, channel IsOnChanged events skip
        /// recomputing the all-on state, so a bulk switch does not recompute it once per channel.
        /// </summary>
        private ProcessingBreaker _lightAllOnBreaker;

        public SerialSettingViewModel SerialSetting { get; }
        public LightProfinetEnum Profinet { get; }
        public EnumChoiceHeaderViewModel Model { get; }
        public EnumChoiceHeaderViewModel CommunicationProtocols { get; }
        public IpTextBoxHeaderViewModel Ip { get; }
        public IntTextBoxHeaderViewModel Port { get; }
        public CollectionViewModel<LampChannelViewModel> Channels { get; }
        public new ILightController Device => (ILightController)base.Device;
        public ToggleCommand IsAllOnCommand { get; }
        public bool? IsAllLightOn
        {
            get => _isAllLightOn;
            set
            {
                if (_isAllLightOn != value)
                {
                    _isAllLightOn = value;
                    RaisePropertyChanged(nameof(IsAllLightOn));
                }
            }
        }
        /// <summary>
        /// Tri-state summary of the channels: true when all are on, false when all are off or there
        /// are none, null when mixed.
        /// </summary>
        private bool? _isAllLightOn = false;

        public LightViewModelBase(IDevice deviceEntity, LightProfinetEnum profinet) : base(deviceEntity)
        {
            Profinet = profinet;
            // The profinet entry supplies the selectable models and, for each model, the protocols
            // that UpdateProtocols lists later.
            _profinetInfo = LightConfig.Instance.Profilnets[profinet];
            _setting = deviceEntity.Setting as LightSettingBase;
            IsAllOnCommand = new ToggleCommand(nameof(Light) + ".On", OnIsAllOnCommandExecuted);

            var modelItems = _profinetInfo.Items.Select(x => new KeyValuePair<Enum, string>(x.Model, x.Description));

            Model = new EnumChoiceHeaderViewModel(nameof(Light) + "." + nameof(Model), modelItems, _setting.Model);
            CommunicationProtocols = new EnumChoiceHeaderViewModel(nameof(Light) + "." + nameof(CommunicationProtocols));
            Ip = new IpTextBoxHeaderViewModel(nameof(Light) + ".IP", OnSetIp, OnGetIp);
            Port = new IntTextBoxHeaderViewModel(nameof(Light) + "." + nameof(Port), OnSetPort, OnGetPort);
            SerialSetting = new SerialSettingViewModel(_setting.SerialSettings);
            Channels = new CollectionViewModel<LampChannelViewModel>(nameof(Channels));
            // The order of these calls fixes the row order: name, model, protocol, IP, port, then
            // the serial fields.
            Items.Add(DisplayName);
            Items.Add(Model);
            Items.Add(CommunicationProtocols);
            Items.Add(Ip);
            Items.Add(Port);
            Items.AddRange(SerialSetting.Items);
            // Subscribed only after Model is built with the saved model, so that initial selection
            // cannot run the handler from the constructor; DoMount applies it instead.
            Model.SelectItemChanged += Models_SelectItemChanged;

            _lightAllOnBreaker = new ProcessingBreaker(UpdateLightAllOn);
            // Live intensities are only received when the device is an ILightController; OnClean
            // removes this subscription.
            if (deviceEntity is ILightController lightController)
            {
                lightController.LightChannelIntensityChanged += LightController_LightChannelIntensityChanged;
            }
            DebugVm = new LightDebugViewModelBase(this);
        }


        /// <summary>
        /// Reports may arrive off the UI thread; the same handler is then queued on the main
        /// dispatcher at background priority and does the work on re-entry. Channels and Values are
        /// paired by index, and a channel with no matching view model is skipped.
        /// </summary>
        private void LightController_LightChannelIntensityChanged(object sender, LightChannelIntensityChangedEventArgs e)
        {
            if (ServiceManager.MainDispatcher.CheckAccess())
            {
                for (int index = 0; index < e.Channels.Length; index++)
                {
                    var channel = e.Channels[index];
                    var value = e.Values[index];
                    var channelVm = Channels.Items.FirstOrDefault(x => x.ChannelIndex == channel.ChannelIndex);
                    channelVm?.UpdateValue(value);
                }
            }
            else
            {
                ServiceManager.MainDispatcher.BeginInvoke<object, LightChannelIntensityChangedEventArgs>(VDispatcherPriority.Background, LightController_LightChannelIntensityChanged, sender, e);
            }
        }

        /// <summary>
        /// Example: three channels with two on and one off give null, and all three on give true.
        /// The field is written directly and PropertyChanged is raised even when the value did not
        /// change.
        /// </summary>
        private void UpdateLightAllOn()
        {
            if (Channels.Count == 0)
            {
                _isAllLightOn = false;
            }
            else if (Channels.Items.All(x => x.IsOn))
            {
                _isAllLightOn = true;
            }
            else if (Channels.Items.All(x => !x.IsOn))
            {
                _isAllLightOn = false;
            }
            else
            {
                _isAllLightOn = null;
            }
            RaisePropertyChanged(nameof(IsAllLightOn));
        }

        /// <summary>
        /// Applies the current all-on state to every channel, treating mixed (null) as off; the
        /// breaker is paused so each channel's IsOnChanged does not recompute the aggregate.
        /// </summary>
        private void OnIsAllOnCommandExecuted(object obj)
        {
            var anyOn = _isAllLightOn ?? false;
            using (_lightAllOnBreaker.PauseProcessing())
            {
                foreach (var channelVm in Channels.Items)
                {
                    channelVm.IsOn = anyOn;
                }
            }
        }

        /// <summary>
        /// Each channel is cleaned and unhooked before the list is cleared, then the controller
        /// subscription added in the constructor is removed.
        /// </summary>
        protected override void OnClean()
        {
            base.OnClean();
            foreach (var channelVm in Channels.Items)
            {
                channelVm.Clean();
                channelVm.IsOnChanged -= ChannelVm_IsOnChanged;
            }
            Channels.Clear();
            var device = Device;
            if (device != null)
            {
                device.LightChannelIntensityChanged -= LightController_LightChannelIntensityChanged;
            }
        }

        /// <summary>
        /// A cleared selection is ignored. The model is stored first because UpdateProtocols reads
        /// it back from the setting, and control state is refreshed last.
        /// </summary>
        private void Models_SelectItemChanged(object sender, EventArgs e)
        {
            if (Model.SelectedIndex >= 0)
            {
                _setting.Model = (LightModelEnum)Model.SelectedItem.Value;
                UpdateProtocols();
                UpdateChannels();
                UpdateControlState();
            }
        }

        /// <summary>
        /// While the device is opened and the count matches, the existing channel view models are
        /// kept along with their state; otherwise all are rebuilt from the controller's channel
        /// infos, and the old ones are cleaned and unhooked so they stop driving the all-on state.
        /// </summary>
        protected void UpdateChannels()
        {
            var isIdle = Device.Status == DeviceStatus.Opened;
            var channelInfos = Device.Channels;
            if (isIdle && Channels.Count == channelInfos.Count)
            {
                return;
            }

            var newChannels = channelInfos.Select(x => new LampChannelViewModel(Device, x)).ToList();
            foreach (var channelVm in Channels.Items)
            {
                channelVm.Clean();
                channelVm.IsOnChanged -= ChannelVm_IsOnChanged;
            }
            Channels.Clear();
            foreach (var channelVm in newChannels)
            {
                channelVm.IsOnChanged += ChannelVm_IsOnChanged;
            }
            Channels.AddRange(newChannels);
        }

        private void ChannelVm_IsOnChanged(object sender, EventArgs e)
        {
            if (!_lightAllOnBreaker.Paused)
            {
                UpdateLightAllOn();
            }
        }

        /// <summary>
        /// The handler is detached while the list is refilled, so repopulating cannot run it and
        /// write _setting.Protocol. The saved protocol is then reselected and the handler is run
        /// once explicitly. A model missing from the profinet info leaves the list empty.
        /// </summary>
        protected void UpdateProtocols()
        {
            CommunicationProtocols.SelectItemChanged -= CommunicationProtocols_SelectItemChanged;
            var model = _setting.Model;
            var protocol = _setting.Protocol;
            var modelInfo = _profinetInfo.Items.FirstOrDefault(x => x.Model == model);
            if (modelInfo != null)
            {
                var protocalElements = modelInfo.Protocols.Select(x => new KeyValuePair<Enum, string>(x.Protocol, x.Description));
                CommunicationProtocols.UpdateItems(protocalElements);
                // Example: if the saved protocol is not offered by the new model, the first listed
                // protocol is selected instead.
                CommunicationProtocols.SelectedItem = CommunicationProtocols.Items.FirstOrDefault(x => x.Value.Equals(protocol))
                    ?? CommunicationProtocols.Items.FirstOrDefault();
            }
            else
            {
                CommunicationProtocols.UpdateItems(Array.Empty<EnumElementVM>());
            }
            CommunicationProtocols.SelectItemChanged += CommunicationProtocols_SelectItemChanged;
            CommunicationProtocols_SelectItemChanged(default, default);
        }

        /// <summary>
        /// Stores the chosen protocol and refreshes only the rows it shows: the serial settings for
        /// a serial protocol, otherwise IP and port. Control state is refreshed even when nothing
        /// is selected.
        /// </summary>
        private void CommunicationProtocols_SelectItemChanged(object sender, EventArgs e)
        {
            if (CommunicationProtocols.SelectedIndex >= 0)
            {
                _setting.Protocol = (LightCommunicationProtocolEnum)CommunicationProtocols.SelectedItem.Value;
                if (LightHelper.IsSerialPortProtocol(_setting.Protocol))
                {
                    SerialSetting.UpdateAll();
                }
                else
                {
                    Ip.RaiseValue();
                    Port.RaiseValue();
                }
            }
            UpdateControlState();
        }

        /// <summary>
        /// When the device is opened, the current selection is reapplied so that protocols,
        /// channels and control state match the device.
        /// </summary>
        protected override void DoMount()
        {
            base.DoMount();
            if (Device.Status == DeviceStatus.Opened)
            {
                Models_SelectItemChanged(default, default);
            }
            else
            {
                // With no model selected the handler would do nothing, so the first model is
                // selected instead of calling the handler.
                if (Model.SelectedIndex == -1)
                {
                    Model.SelectedIndex = 0;
                }
                else
                {
                    Models_SelectItemChanged(default, default);
                }
            }
        }

        /// <summary>
        /// Configuration rows are editable only when a model is selected and the device is not
        /// opened, while channels and the all-on command work only when it is opened; the command
        /// is also disabled at runtime. The protocol chooses between IP/port and serial rows.
        /// </summary>
        public override void UpdateControlState()
        {
            var isSerialPort = LightHelper.IsSerialPortProtocol(_setting.Protocol);
            var isIdle = Device.Status == DeviceStatus.Opened;
            var isValid = Model.Items.Count > 0 && Model.SelectedIndex >= 0;
            var isNotBusy = !isIdle;
            var isEnabled = isValid && isNotBusy;
            Ip.IsEnabled = isEnabled;
            Port.IsEnabled = isEnabled;
            Model.IsEnabled = isEnabled;
            CommunicationProtocols.IsEnabled = isEnabled;
            SerialSetting.PortName.IsEnabled = isEnabled;
            SerialSetting.BaudRate.IsEnabled = isEnabled;
            SerialSetting.DataBits.IsEnabled = isEnabled;
            SerialSetting.Parity.IsEnabled = isEnabled;
            SerialSetting.StopBits.IsEnabled = isEnabled;
            Channels.IsEnabled = isIdle;
            Ip.IsVisible = !isSerialPort;
            Port.IsVisible = !isSerialPort;
            SerialSetting.PortName.IsVisible = isSerialPort;
            SerialSetting.BaudRate.IsVisible = isSerialPort;
            SerialSetting.DataBits.IsVisible = isSerialPort;
            SerialSetting.StopBits.IsVisible = isSerialPort;
            SerialSetting.Parity.IsVisible = isSerialPort;
            IsAllOnCommand.IsEnabled = isIdle && !IsRuntime;

            base.UpdateControlState();
        }

        /// <summary>
        /// Setting accessors passed to the IP and port rows as delegates; subclasses may override
        /// them to read and write elsewhere.
        /// </summary>
        protected virtual void OnSetPort(int obj) => _setting.NetSettings.Port = obj;
        protected virtual int OnGetPort() => _setting.NetSettings.Port;
        protected virtual string OnGetIp() => _setting.NetSettings.IP;
        protected virtual void OnSetIp(string ip) => _setting.NetSettings.IP = ip;

        /// <summary>
        /// After a parameter reset, the model and protocol selections are reapplied from the
        /// setting and the serial rows are reset.
        /// </summary>
        protected override void OnPostResetParams()
        {
            base.OnPostResetParams();
            Model.SetSelectedItem(_setting.Model);
            CommunicationProtocols.SetSelectedItem(_setting.Protocol);
            SerialSetting.ResetParams();
        }
    }

    /// <summary>
    /// Slider for one lamp channel whose value is sent to the controller as that channel's
    /// intensity; on means the maximum and off means zero.
    /// </summary>
    public class LampChannelViewModel : Int32RangeViewModel
    {
        private bool _isOn;
        private readonly ILightController _lightController;
        private readonly LampChannelInfo _channelInfo;

        public event EventHandler IsOnChanged;

        /// <summary>
        /// Switching on sets Value to MaxValue and switching off sets it to 0; IsOnChanged fires
        /// before PropertyChanged so the parent can recompute its all-on state.
        /// </summary>
        public bool IsOn
        {
            get => _isOn;
            set
            {
                if (_isOn != value)
                {
                    _isOn = value;
                    Value = value ? MaxValue : 0;
                    IsOnChanged?.Invoke(this, EventArgs.Empty);
                    RaisePropertyChanged(nameof(IsOn));
                }
            }
        }
        public int ChannelIndex => _channelInfo.ChannelIndex;
        /// <summary>
        /// Writes straight into the channel info object taken from the controller's channel list,
        /// so the new name lands in that shared object.
        /// </summary>
        public string Name
        {
            get => _channelInfo.DisplayName;
            set
            {
                if (_channelInfo.DisplayName != value)
                {
                    _channelInfo.DisplayName = value;
                    RaisePropertyChanged(nameof(Name));
                }
            }
        }

        public LampChannelViewModel(ILightController lightController, LampChannelInfo channelInfo)
        {
            _lightController = lightController;
            _channelInfo = channelInfo;
            IsDelayUploadValue = true;
            MinValue = 0;
            UpdateMaxIntensity();
        }

        /// <summary>
        /// Reads the range ceiling from the controller and can be called again later to re-read it.
        /// </summary>
        public void UpdateMaxIntensity()
        {
            MaxValue = _lightController.GetMaxIntensity();
        }

        /// <summary>
        /// Because delayed upload is on, a value is sent only once dragging has stopped, and the
        /// intensity goes to the controller as a byte.
        /// </summary>
        protected override void OnValueChanged()
        {
            base.OnValueChanged();
            if (!IsDelayUploadValue || !IsDragging)
            {
                _lightController.SetChannel(_channelInfo, (byte)Value);
            }
        }
    }
}
