/*
 * Backs the settings page of a CC24 communication device. The main view model reads and writes the
 * device's setting object through getter and setter lambdas. It also holds the PC -> PLC and PLC
 * -> PC bit groups and one bit collection each for inputs and outputs. Two device events feed it:
 * log messages are stamped with the time and added to a trimmed text buffer on the main
 * dispatcher, and bit changes go to the input or output collection. UpdateControlState shows,
 * hides and locks fields by protocol and connection state. When an output row is toggled on an
 * opened device, its view model writes the bit to the device and refreshes its collection's bit
 * string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Threading;
using DALMELIO.CognexExt.Models.Devices.Communication;
using DALMELIO.Core;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Presentation.ViewModels.Device;
using DALMELIO.Presentation.ViewModels.Property;

namespace DALMELIO.CognexExt.ViewModels.DeviceSetting
{
    public class CognexCC24ViewModel : DeviceViewModelBase
    {
        /// <summary>
        /// Upper bound on log messages kept in DataMessage, read once for all instances with 50
        /// passed as the fallback; UpdateDataMessageOnUI treats -1 as no limit and 0 as 1.
        /// </summary>
        private static readonly int _MaxNumOfMessagesShowOnUI;

        static CognexCC24ViewModel()
        {
            _MaxNumOfMessagesShowOnUI = ResourceManager.GetValue<int>("Communication", "MaxNumOfMessagesShowOnUI", 50);
        }

        /// <summary>
        /// Both fields come from the same device entity; every property lambda below reads and
        /// writes _setting directly, so edits land in the setting object at once.
        /// </summary>
        private readonly CognexCC24Setting _setting;
        private readonly CognexCC24 _cc24;
        public EnumSettableChoiceHeaderViewModel Protocol { get; }

        public EnumSettableChoiceHeaderViewModel Code { get; }

        public StringTextBoxHeaderViewModel HostName { get; }


        public StringTextBoxHeaderViewModel IP { get; }

        public StringTextBoxHeaderViewModel SubNet { get; }

        public DoubleTextBoxHeaderViewModel PulseTime { get; }
        public InOutIOBitsViewModel InputsVm { get; }

        public InOutIOBitsViewModel OutpusVm { get; }

        public ButtonCommand CleanLogCommand { get; }

        public CollectionViewModel<PcBitDataStatusGroupViewModel> PcGroups { get; }

        public CollectionViewModel<PlcBitDataStatusGroupViewModel> PlcGroups { get; }


        /// <summary>
        /// Keeps each formatted message so the text can be rebuilt after old entries are dropped;
        /// it is only touched inside UpdateDataMessageOnUI, which runs on the main dispatcher.
        /// </summary>
        private readonly List<string> _messages = new List<string>();

        private string _dataMessage = string.Empty;
        public string DataMessage
        {
            get
            {
                return _dataMessage;
            }
            set
            {
                _dataMessage = value;
                this.RaisePropertyChanged("DataMessage");
            }
        }

        public CognexCC24ViewModel(IDevice deviceEntity) : base(deviceEntity)
        {

            _cc24 = deviceEntity as CognexCC24;
            _setting = deviceEntity.Setting as CognexCC24Setting;

            // The setter goes through SetProtocol rather than a plain assignment so that field
            // visibility is recomputed as soon as the protocol changes.
            Protocol = new EnumSettableChoiceHeaderViewModel(
                "Device.CognexCC24.Protocol",
                typeof(CognexCC24ProtocolEnum),
                (x) => SetProtocol(x),
                () => _setting.Protocol);

            Code = new EnumSettableChoiceHeaderViewModel(
                "Device.CognexCC24.Code",
                typeof(PLCCodeEnum),
                (x) => _setting.Code = (PLCCodeEnum)x,
                () => _setting.Code);

            // Host name, IP and subnet are shown read-only; OnDeviceStatusChanged and
            // OnPostResetParams re-read them from the setting.
            HostName = new StringTextBoxHeaderViewModel(
                "Device.CognexCC24.HostName",
                (x) => _setting.HostName = x,
                () => _setting.HostName) { IsReadOnly = true };

            IP = new StringTextBoxHeaderViewModel(
               "Device.CognexCC24.IP",
               (x) => _setting.IP = x,
               () => _setting.IP) { IsReadOnly = true };

            SubNet = new StringTextBoxHeaderViewModel(
               "Device.CognexCC24.SubNet",
               (x) => _setting.SubNet = x,
               () => _setting.SubNet) { IsReadOnly = true };


            PulseTime = new DoubleTextBoxHeaderViewModel(
              "Device.CognexCC24.PulseTime",
              (x) => _setting.PulseTime = x,
              () => _setting.PulseTime);



            CleanLogCommand = new ButtonCommand("Device.CognexCC24.CleanLog", OnCleanLogCommandExecuted);

            // PC groups receive the device so their commands can send notifications to it; PLC
            // groups get only their status group.
            PcGroups = new CollectionViewModel<PcBitDataStatusGroupViewModel>("PcGroups") { Description = "PC -> PLC" };
            PlcGroups = new CollectionViewModel<PlcBitDataStatusGroupViewModel>("PlcGroups") { Description = "PLC -> PC" };

            // Both collections start empty and are filled by InitIOInfos once the device reports
            // Opened.
            OutpusVm = new InOutIOBitsViewModel(false, _cc24);
            InputsVm = new InOutIOBitsViewModel(true, _cc24);

            PcGroups.Add(new PCSystemStatusGroupViewModel(_cc24, _cc24.PCSystemStatus));
            PcGroups.Add(new PCCurrentJobIDGroupViewModel(_cc24, _cc24.PCCurrentJobID));
            PcGroups.Add(new PCEngineGroupViewModel(_cc24, _cc24.PCEngine0));
            PcGroups.Add(new PCEngineGroupViewModel(_cc24, _cc24.PCEngine1));
            PcGroups.Add(new PCEngineGroupViewModel(_cc24, _cc24.PCEngine2));
            PcGroups.Add(new PCEngineGroupViewModel(_cc24, _cc24.PCEngine3));

            PlcGroups.Add(new PlcBitDataStatusGroupViewModel(_cc24.PlcSystemControl));
            PlcGroups.Add(new PlcBitDataStatusGroupViewModel(_cc24.PlcJobLoadID));
            PlcGroups.Add(new PlcBitDataStatusGroupViewModel(_cc24.PlcSoftwareEvent));
            PlcGroups.Add(new PlcBitDataStatusGroupViewModel(_cc24.PlcEngine0));
            PlcGroups.Add(new PlcBitDataStatusGroupViewModel(_cc24.PlcEngine1));
            PlcGroups.Add(new PlcBitDataStatusGroupViewModel(_cc24.PlcEngine2));
            PlcGroups.Add(new PlcBitDataStatusGroupViewModel(_cc24.PlcEngine3));

            // Rows are appended to the base Items collection in this order; the bit groups and I/O
            // collections are exposed only through their own properties.
            this.Items.Add(DisplayName);
            this.Items.Add(Protocol);
            this.Items.Add(HostName);
            this.Items.Add(IP);
            this.Items.Add(SubNet);
            this.Items.Add(Code);
            this.Items.Add(PulseTime);


            // Both handlers are detached in OnClean; until then the device keeps a reference to
            // this view model.
            _cc24.DeviceRunningLog += Cc24_DeviceRunningLog;
            _cc24.BitValueChanged += Io_BitValueChanged;
        }

        /// <summary>
        /// Stores the new protocol, then refreshes visibility, because DiscreteIO and the other
        /// protocols show different fields.
        /// </summary>
        private void SetProtocol(System.Enum enumValue)
        {
            _setting.Protocol = (CognexCC24ProtocolEnum)enumValue;
            UpdateControlState();
        }


        private void OnCleanLogCommandExecuted(object obj)
        {
            DataMessage = string.Empty;
        }

        protected override void OnClean()
        {
            _cc24.DeviceRunningLog -= Cc24_DeviceRunningLog;
            if (_cc24 != null)
            {
                _cc24.BitValueChanged -= Io_BitValueChanged;
            }
            base.OnClean();
        }

        /// <summary>
        /// Routes the bit by direction and passes callback = true, so the value is only displayed
        /// and never written back to the device by IoInfoViewModel.UpdateBitValue.
        /// </summary>
        private void Io_BitValueChanged(object sender, IOBitValueChangedEventArgs e)
        {
            if (e.IsOutput)
            {
                OutpusVm.UpdateBitValue(e.BitIndex, e.BitValue, true);
            }
            else
            {
                InputsVm.UpdateBitValue(e.BitIndex, e.BitValue, true);
            }
        }

        private void Cc24_DeviceRunningLog(object sender, DeviceRunningLogEventArgs e)
        {
            var msg = GetFormatMessage(e);
            UpdateDataMessage(msg);
        }

        /// <summary>
        /// Produces the bracketed timestamp with milliseconds, then the message with no space after
        /// the bracket, then a line break; message "Open" becomes "[timestamp]Open" plus a newline.
        /// </summary>
        string GetFormatMessage(DeviceRunningLogEventArgs e)
        {
            var sb = new StringBuilder();
            sb.Append($"[{e.DateTime:yyyy-MM-dd HH:mm:ss.fff}]");
            var msg = e.Msg;
            sb.Append(msg);
            sb.AppendLine();
            return sb.ToString();
        }

        /// <summary>
        /// When the caller is off the UI thread, the method re-posts itself at background priority
        /// to the main dispatcher, where CheckAccess succeeds and UpdateDataMessageOnUI runs, so
        /// the list and the text only change on that thread.
        /// </summary>
        protected void UpdateDataMessage(string msg)
        {
            //Maybe invoked in cognex callback
            if (ServiceManager.MainDispatcher.CheckAccess())
            {
                UpdateDataMessageOnUI(msg);
            }
            else
            {
                ServiceManager.MainDispatcher.BeginInvoke<string>(VDispatcherPriority.Background, new Action<string>(UpdateDataMessage), msg);
            }
        }

        /// <summary>
        /// Trimming happens in batches: with a limit of 50 the list grows to 60, then the 10 oldest
        /// are removed and the text is rebuilt from the remaining 50, with no separating spaces;
        /// otherwise the new message is appended after a space.
        /// </summary>
        private void UpdateDataMessageOnUI(string msg)
        {
            var maxMsgCount = _MaxNumOfMessagesShowOnUI;
            // A limit of 0 is raised to 1, so a trim keeps at least one message; with 1, trimming
            // starts at 11 messages and leaves 1.
            if (maxMsgCount == 0) //avoid bug
            {
                maxMsgCount = 1;
            }
            _messages.Add(msg);
            //avoid out of memory, when show too many messages
            if (maxMsgCount != -1 && _messages.Count >= (maxMsgCount + 10))
            {
                var numsOfMsgToRemove = _messages.Count - maxMsgCount;
                _messages.RemoveRange(0, numsOfMsgToRemove);
                var sbNew = new StringBuilder();
                foreach (var s in _messages)
                {
                    sbNew.Append(s);
                }
                DataMessage = sbNew.ToString();
            }
            else
            {
                DataMessage = _dataMessage + " " + msg;
            }
        }

        /// <summary>
        /// On every status change the read-only network fields and pulse time are re-read from the
        /// setting; the bit lists are built only when the device is Opened.
        /// </summary>
        protected override void OnDeviceStatusChanged()
        {
            base.OnDeviceStatusChanged();

            IP.RaiseValue();
            SubNet.RaiseValue();
            HostName.RaiseValue();
            PulseTime.RaiseValue();
            if (Device.Status == DeviceStatus.Opened)
            {
                this.InputsVm.InitIOInfos();
                this.OutpusVm.InitIOInfos();
            }
        }

        /// <summary>
        /// Protocol is locked while the device is opened. With DiscreteIO the network fields and
        /// Code are hidden, and PulseTime is shown and editable only while closed. With any other
        /// protocol the network fields appear only while connected, Code is shown and locked while
        /// connected, and PulseTime is hidden. The I/O collections and every bit group then get the
        /// same connection state.
        /// </summary>
        public override void UpdateControlState()
        {
            bool isConnected = Device.Status == DeviceStatus.Opened;

            Protocol.IsEnabled = !isConnected;
            if (_setting.Protocol == CognexCC24ProtocolEnum.DiscreteIO)
            {

                IP.IsVisible = false;
                SubNet.IsVisible = false;
                HostName.IsVisible = false;
                Code.IsVisible = false;
                PulseTime.IsVisible = true;
                PulseTime.IsEnabled = !isConnected;
            }
            else
            {
                IP.IsVisible = isConnected;
                SubNet.IsVisible = isConnected;
                HostName.IsVisible = isConnected;
                IP.IsEnabled = !isConnected;
                SubNet.IsEnabled = !isConnected;
                HostName.IsEnabled = !isConnected;
                Code.IsEnabled = !isConnected;
                Code.IsVisible = true;
                PulseTime.IsVisible = false;
            }
            InputsVm.UpdateState();
            OutpusVm.UpdateState();
            foreach (var item in PcGroups.Items)
            {
                item.UpdateControlState(isConnected);
            }
            foreach (var item in PlcGroups.Items)
            {
                item.UpdateControlState(isConnected);
            }
            base.UpdateControlState();
        }

        /// <summary>
        /// After a parameter reset, the choice boxes are re-selected and the text fields re-read,
        /// so the page matches the restored setting.
        /// </summary>
        protected override void OnPostResetParams()
        {
            Protocol.SetCurrentSelection(_setting.Protocol);
            Code.SetCurrentSelection(_setting.Code);
            IP.RaiseValue();
            SubNet.RaiseValue();
            HostName.RaiseValue();
            PulseTime.RaiseValue();
            base.OnPostResetParams();
        }
    }

    /// <summary>
    /// One collection per direction of device bits, holding one row per IOInfo plus a bit-string
    /// summary and a count.
    /// </summary>
    public class InOutIOBitsViewModel : CollectionViewModel<IoInfoViewModel>
    {
        private readonly IIO _io;

        public bool IsInput { get; }

        /// <summary>
        /// Despite the name, this holds binary digits in groups of 8 separated by spaces; 10 bits
        /// with bits 0 and 9 set give "10000000 01".
        /// </summary>
        private string _hexData;

        public string HexData
        {
            get { return _hexData; }
            private set
            {
                _hexData = value;
                this.RaisePropertyChanged("HexData");
            }
        }

        /// <summary>
        /// Number of rows after the last InitIOInfos.
        /// </summary>
        private int _bitNUm; 
        public int BitBum
        {
            get { return _bitNUm; }
            private set
            {
                _bitNUm = value;
                this.RaisePropertyChanged("BitBum");
            }
        }

        public InOutIOBitsViewModel(bool isInput, IIO io) : base(isInput ? "IOCard.Inputs" : "IOCard.Outputs")
        {
            IsInput = isInput;
            _io = io;
        }


        public void UpdateHexData()
        {
            var sb = new StringBuilder();
            for (var i = 0; i < Items.Count; i++)
            {
                if (i != 0 && (i % 8) == 0)
                {
                    sb.Append(" ");
                }
                sb.Append(Items[i].BitValue ? 1 : 0);
            }
            HexData = sb.ToString();
        }

        /// <summary>
        /// Only output rows can be edited, and only while the device is Opened; input rows stay
        /// disabled.
        /// </summary>
        public void UpdateState()
        {
            bool isConnected = _io.Status == DeviceStatus.Opened;

            bool isEnabled = !IsInput && isConnected;

            foreach (var item in Items)
            {
                item.Value.IsEnabled = isEnabled;
            }
        }

        /// <summary>
        /// Compares only counts, so a list of the same length returns early and keeps the existing
        /// rows and their values; otherwise every row is rebuilt from the device's infos.
        /// </summary>
        public void InitIOInfos()
        {
            var ioInfos = IsInput ? _io.Inputs : _io.Outputs;

            //Avoid add again to list
            if (ioInfos.Count == this.Items.Count) { return; }

            Clear();
            foreach (var ioInfo in ioInfos)
            {
                var itemVm = new IoInfoViewModel(ioInfo, _io, this);
                Add(itemVm);
                itemVm.Value.Description = IsInput ? "IOCard.InputBitIndex" : "IOCard.OutputBitIndex";
            }
            if (ioInfos.Count > Items.Count)
            {
                for (int i = Items.Count; i < ioInfos.Count; i++)
                {
                    var itemVm = new IoInfoViewModel(ioInfos.ElementAt(i), _io, this);
                    Add(itemVm);
                    itemVm.Value.Description = IsInput ? "IOCard.InputBitIndex" : "IOCard.OutputBitIndex";
                }
            }
            else
            {
                while (Items.Count > ioInfos.Count)
                {
                    Remove(Items[Items.Count - 1]);
                }
            }

            // New rows start with BitValue false, so after a rebuild the bit string is all zeros.
            BitBum = Items.Count;
            UpdateHexData();
        }

        /// <summary>
        /// The index is a position in Items, which follows the order of the device's infos;
        /// out-of-range indices are ignored.
        /// </summary>
        public void UpdateBitValue(int bitIndex, bool bitValue, bool callback)
        {
            if (bitIndex >= 0 && bitIndex < Items.Count)
            {
                Items[bitIndex].UpdateBitValue(bitValue, callback);
                UpdateHexData();
            }
        }
    }

    /// <summary>
    /// One bit row: the value lives in _bitValue, and the checkbox reads it through GetBitValue and
    /// writes it through InnerSetBitValue.
    /// </summary>
    public class IoInfoViewModel : ViewModel
    {
        private readonly IIO _io;
        private readonly InOutIOBitsViewModel _owner;
        private bool _bitValue;

        public IOInfo IoInfo { get; }
        public CheckBoxHeaderViewModel Value { get; }

        public int BitIndex => IoInfo.BitIndex;

        public bool BitValue => _bitValue;

        public string Name => IoInfo.Name;


        public string DisplayName
        {
            get
            {
                return IoInfo.DisplayName;
            }
            // A changed name is stored in the IOInfo and reported to the device with the bit index
            // and direction; an unchanged value skips both.
            set
            {
                if (IoInfo.DisplayName != value)
                {
                    IoInfo.DisplayName = value;
                    _io.RaiseBitDisplayNameChanged(BitIndex, IoInfo.DisplayName, _owner.IsInput);
                    this.RaisePropertyChanged("DisplayName");
                }
            }
        }

        public IoInfoViewModel(IOInfo ioInfo, IIO io, InOutIOBitsViewModel owner)
        {
            IoInfo = ioInfo;
            _io = io;
            _owner = owner;

            Value = new CheckBoxHeaderViewModel("Value", InnerSetBitValue, GetBitValue);
        }

        private bool GetBitValue()
        {
            return _bitValue;
        }

        /// <summary>
        /// The local value is always stored, but it is written to the device only when the device
        /// is Opened, the call did not come from a device event and the row is an output. This
        /// stops device events from echoing back as writes and keeps inputs from ever being
        /// written. The checkbox and the owner's bit string are refreshed in every case.
        /// </summary>
        public void UpdateBitValue(bool val, bool callback)
        {
            _bitValue = val;
            if (_io.Status == DeviceStatus.Opened && !callback && !_owner.IsInput)
            {
                _io.WriteIO(IoInfo, val);
            }
            Value.RaiseValue();
            _owner.UpdateHexData();
        }

        /// <summary>
        /// The checkbox path passes callback = false, so a user toggle on an output row reaches the
        /// device.
        /// </summary>
        private void InnerSetBitValue(bool val)
        {
            UpdateBitValue(val, false);
        }
    }
}
