/*
 * Builds the property panel for a PLC device and binds each editor to the device's
 * PLCInputSettingBase, its serial config and its net config. The constructor creates the editors,
 * groups the struct-scan and reconnect options, and adds them to Items in display order.
 * Selection-change handlers write the chosen protocol back to the setting and refresh the related
 * fields. UpdateControlState is the single place where editors are enabled or shown, based on
 * whether a model is selected, whether the PLC is open, the protocol in use and runtime mode. Scan
 * and reconnect setters also act on the PLC or push the parameter to the device.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Infrastructure;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Device.Visitors;
using DALMELIO.Presentation.Controls;
using DALMELIO.Presentation.ViewModels.Device.Communication;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Services.Zalnovio.Device.PLC;

namespace DALMELIO.Presentation.ViewModels.Device.PLC
{
    public class PlcViewModeBase : PlcDeviceAbstractViewModelBase
    {
        #region StructScanInterval

        /// <summary>
        /// The defaults here are replaced by the static constructor, which reads the limits from
        /// the "PLC" resource section and falls back to these same values.
        /// </summary>
        static int _MinReadOnlyStructScanInterval = 10;
        static int _MaxReadOnlyStructScanInterval = 10000;
        static int _MinWriteOnlyStructScanInterval = 10;
        static int _MaxWriteOnlyStructScanInterval = 10000;

        static PlcViewModeBase()
        {
            _MinReadOnlyStructScanInterval = ResourceManager.GetValue<int>("PLC", "MinReadOnlyStructScanInterval", 10);
            _MaxReadOnlyStructScanInterval = ResourceManager.GetValue<int>("PLC", "MaxReadOnlyStructScanInterval", 10000);
            _MinWriteOnlyStructScanInterval = ResourceManager.GetValue<int>("PLC", "MinWriteOnlyStructScanInterval", 10);
            _MaxWriteOnlyStructScanInterval = ResourceManager.GetValue<int>("PLC", "MaxWriteOnlyStructScanInterval", 10000);
        }

        #endregion StructScanInterval
        public DALMELIO.Presentation.ViewModels.Property.IpTextBoxHeaderViewModel Ip { get; }
        public DALMELIO.Presentation.ViewModels.Property.IntTextBoxHeaderViewModel Port { get; }
        public DALMELIO.Presentation.ViewModels.Property.IntTextBoxHeaderViewModel Slot { get; }
        public PlcMultiConnectionsViewModel MultiConnections { get; }

        public DALMELIO.Presentation.ViewModels.Property.EnumSettableChoiceHeaderViewModel DataFormat { get; }

        public DALMELIO.Presentation.ViewModels.Property.CheckBoxHeaderViewModel IsStringSeversal { get; }


        public DALMELIO.Presentation.ViewModels.Property.GroupHeaderControlViewModel ScanGroup { get; }

        public DALMELIO.Presentation.ViewModels.Property.IntTextBoxHeaderViewModel ReConnectInterval { get; }

        public DALMELIO.Presentation.ViewModels.Property.IntTextBoxHeaderViewModel ReConnectTimes { get; }

        public DALMELIO.Presentation.ViewModels.Property.GroupHeaderControlViewModel ReConnectGroup { get; }



        public DALMELIO.Presentation.ViewModels.Property.CheckBoxHeaderViewModel IsReadOnlyStructEnabled { get; }

        public DALMELIO.Presentation.ViewModels.Property.CheckBoxHeaderViewModel IsWriteOnlyStructEnabled { get; }

        public DALMELIO.Presentation.ViewModels.Property.IntTextBoxHeaderViewModel ReadOnlyStructScanInterval { get; }


        public DALMELIO.Presentation.ViewModels.Property.IntTextBoxHeaderViewModel WriteOnlyStructScanInterval { get; }

        public PlcWriteOnlyStructDataPageViewMode WriteOnlyStructDataPageVm { get; }

        public PlcReadOnlyStructDataPageViewMode ReadOnlyStructDataPageVm { get; }


        private DALMELIO.Models.Base.Specific.Device.ISerialSetting _serialSetting = null;
        private DALMELIO.Models.Base.Specific.Device.INetSetting _netSetting = null;
        public SerialSettingViewModel SerialSetting { get; }
  


        public DALMELIO.Presentation.ViewModels.Property.CheckBoxHeaderViewModel IsScanning{ get; }
     

        private readonly DALMELIO.Services.Zalnovio.Device.PLCInputSettingBase _setting;
        public new IPLCVisitor Visitor => (IPLCVisitor)base.Visitor;
        /// <summary>
        /// deviceEntity.Setting must be a PLCInputSettingBase; otherwise the cast gives null and
        /// reading SerialConfig on the next line throws.
        /// </summary>
        public PlcViewModeBase(IDevice deviceEntity, PLCProfinetEnum profinet) : base(deviceEntity, profinet)
        {
            _setting = deviceEntity.Setting as DALMELIO.Services.Zalnovio.Device.PLCInputSettingBase;

            _serialSetting = _setting.SerialConfig;
            _netSetting = _setting.NetConfig;
            var displayManager = ServiceManager.Instance.GetService<IDisplayManager>();
            // The struct data pages receive this view model and are refreshed from
            // OnModelSelectItemChanged and UpdateControlState.
            WriteOnlyStructDataPageVm = new PlcWriteOnlyStructDataPageViewMode(this);
            ReadOnlyStructDataPageVm = new PlcReadOnlyStructDataPageViewMode(this);


            _profinetInfo.Items.Select(x => new KeyValuePair<Enum, string>(x.Model, x.Description));
            // IP and port edit the main net config, which is also the source of the starting
            // values for new multi-connection entries.
            Ip = new IpTextBoxHeaderViewModel("PLC.IP", SetIp, GetIP);
            Port = new IntTextBoxHeaderViewModel("PLC.Port", SetPort, GetPort);
            MultiConnections = new PlcMultiConnectionsViewModel(_setting);
            Slot = new IntTextBoxHeaderViewModel("PLC.Slot", x => _setting.Slot = x, () => _setting.Slot);
            // Slot input is limited to the range of a single byte, 0 to 255.
            Slot.MinValue = 0;
            Slot.MaxValue = 255;
            DataFormat = new EnumSettableChoiceHeaderViewModel("PLC.DataFormat", typeof(Services.Zalnovio.Device.PLCDataFormatEnum), x => _setting.DataFormat = (Services.Zalnovio.Device.PLCDataFormatEnum)x, () => _setting.DataFormat);

            IsStringSeversal = new CheckBoxHeaderViewModel("PLC.IsStringSeversal", x => _setting.IsStringSeversal = x, () => _setting.IsStringSeversal);

            SerialSetting = new SerialSettingViewModel(_serialSetting);

            ScanGroup = new GroupHeaderControlViewModel("PLC.CacheScan");
            // Toggling either struct option recalculates control state, because it decides whether
            // IsScanning can be enabled.
            IsReadOnlyStructEnabled = new CheckBoxHeaderViewModel("PLC.ReadOnlyStructEnabled", x => { _setting.IsReadOnlyStructEnabled = x; UpdateControlState(); }, () => _setting.IsReadOnlyStructEnabled);
            IsWriteOnlyStructEnabled = new CheckBoxHeaderViewModel("PLC.WriteOnlyStructEnabled", x => { _setting.IsWriteOnlyStructEnabled = x; UpdateControlState(); }, () => _setting.IsWriteOnlyStructEnabled);
            // SetScanning both stores the flag and starts or stops the PLC scan, so ticking this
            // box acts on the device at once.
            IsScanning = new CheckBoxHeaderViewModel("PLC.Scanning", SetScanning, () => _setting.IsScanning);

            // Scan interval limits come from the static constructor, 10 to 10000 unless the
            // resources override them.
            ReadOnlyStructScanInterval = new IntTextBoxHeaderViewModel("PLC.ReadOnlyStructScanInterval", x => _setting.ReadOnlyStructScanInterval = x, () => _setting.ReadOnlyStructScanInterval)
            { InputControl = NumbericInputControlEnum.NumbericInput, MinValue = _MinReadOnlyStructScanInterval, MaxValue = _MaxReadOnlyStructScanInterval };

            WriteOnlyStructScanInterval = new IntTextBoxHeaderViewModel("PLC.WriteOnlyStructScanInterval", x => _setting.WriteOnlyStructScanInterval = x, () => _setting.WriteOnlyStructScanInterval)
            { InputControl = NumbericInputControlEnum.NumbericInput, MinValue = _MinWriteOnlyStructScanInterval, MaxValue = _MaxWriteOnlyStructScanInterval };

            // Reconnect times accept 0 to 65535, and the interval accepts 15000 to 65535.
            ReConnectTimes = new IntTextBoxHeaderViewModel("Device.ReConnectTimes", SetReConnectTimes, GetReConnectTimes) { InputControl = NumbericInputControlEnum.NumbericInput, MinValue = 0, MaxValue = 65535 };

            ReConnectInterval = new IntTextBoxHeaderViewModel("Device.ReConnectInterval", SetReConnectInterval, GetReConnectInterval) { InputControl = NumbericInputControlEnum.NumbericInput, MinValue =15000, MaxValue = 65535 };

            ReConnectGroup = new GroupHeaderControlViewModel("Device.ReConnectGroup");
            ReConnectGroup.Add(ReConnectTimes);
            ReConnectGroup.Add(ReConnectInterval);

            ScanGroup.Add(IsReadOnlyStructEnabled);
            ScanGroup.Add(ReadOnlyStructScanInterval);
            ScanGroup.Add(IsWriteOnlyStructEnabled);
            ScanGroup.Add(WriteOnlyStructScanInterval);
            ScanGroup.Add(IsScanning);

            // The order in which editors are added here is the order the panel shows them, with
            // the serial fields placed between the multi-connection list and the slot.
            Items.Add(Ip);
            Items.Add(Port);
            Items.Add(MultiConnections);
            Items.AddRange(SerialSetting.Items);
            Items.Add(Slot);
            Items.Add(Encoder);
            Items.Add(ScanGroup);
            Items.Add(ReConnectGroup);
            UpdateToolTips(ReadOnlyStructScanInterval, true);
            UpdateToolTips(WriteOnlyStructScanInterval, true);

        }

        void SetIp(string ip)
        {
            _netSetting.IP = ip;
        }
        string GetIP()
        {
            return _netSetting.IP;
        }
        void SetPort(int port)
        {
            _netSetting.Port = port;
        }
        int GetPort()
        {
            return _netSetting.Port;
        }


        /// <summary>
        /// The struct data pages are refreshed only when a model is actually selected, since a
        /// negative index means no selection.
        /// </summary>
        protected override void OnModelSelectItemChanged(object sender, EventArgs e)
        {
            base.OnModelSelectItemChanged(sender, e);
            if (Model.SelectedIndex >= 0)
            {
                ReadOnlyStructDataPageVm.UpdatePlcInfos();
                WriteOnlyStructDataPageVm.UpdatePlcInfos();
            }

        }
        protected override void CommunicationProtocols_SelectItemChanged(object sender, EventArgs e)
        {
            if (CommunicationProtocols.SelectedIndex >= 0)
            {
                // The selected item's value is cast to the PLC protocol enum, so the protocol list
                // must hold values of that enum.
                _setting.CommunicationProtocol = (Services.Zalnovio.Device.PLCCommunicationProtocolEnum)CommunicationProtocols.SelectedItem.Value;
                // Only the field group that applies to the new protocol is refreshed: the serial
                // fields for serial protocols, and IP and port for all others.
                if (_setting.CommunicationProtocol.IsSerialPortProtocol())
                {
                    SerialSetting.UpdateAll();
                }
                else
                {
                    Ip.RaiseValue();
                    Port.RaiseValue();
                }
            }
            // Control state is recalculated even when nothing is selected, so the editors still
            // lock or unlock correctly.
            UpdateControlState();
        }

        /// <summary>
        /// The flag is saved before the scan starts or stops, so the setting matches the requested
        /// state whatever the scan call does.
        /// </summary>
        void SetScanning(bool isScanning)
        {
            _setting.IsScanning = isScanning;
            if (isScanning)
            {
                Plc.StartScan();
            }
            else
            {
                Plc.StopScan();
            }

            UpdateControlState();
        }

        /// <summary>
        /// DataFormat and the serial fields are re-synced from the setting before the base class
        /// finishes the reset.
        /// </summary>
        protected override void OnPostResetParams()
        {
            DataFormat.SetSelectedItem(_setting.DataFormat);
            SerialSetting.ResetParams();
            base.OnPostResetParams();
        }

        public override void UpdateControlState()
        {
            // Here "connected" means the model list is non-empty and one model is selected, not a
            // live link to the PLC.
            var isConnected = Model.Items.Count > 0 && Model.SelectedIndex >= 0;
            var protocol = _setting.CommunicationProtocol;
            var isSerialPortProtocol = protocol.IsSerialPortProtocol();
            // isStop is true exactly when Plc.Status is DeviceStatus.Opened.
            var isStop = Plc.Status == DeviceStatus.Opened;
            var isRuntime = IsRuntime;
            var isOpcUaProtocol = protocol.IsOpcUaProtocol();


            // Manual read and write are only allowed while the device is open.
            ReadCommand.IsEnabled = isStop;
            WriteCommand.IsEnabled = isStop;


            // Connection fields can be edited only with a model selected and the device not
            // open.
            var isEnableValue = isConnected && !isStop;
            SerialSetting.PortName.IsEnabled = isEnableValue;
            SerialSetting.PortName.IsEnabled = isEnableValue;
            SerialSetting.BaudRate.IsEnabled = isEnableValue;
            SerialSetting.DataBits.IsEnabled = isEnableValue;
            SerialSetting.StopBits.IsEnabled = isEnableValue;
            SerialSetting.Parity.IsEnabled = isEnableValue;
            Ip.IsEnabled = isEnableValue;
            Port.IsEnabled = isEnableValue;
            MultiConnections.IsEnabled = isEnableValue;
            Slot.IsEnabled = isEnableValue;
            IsStringSeversal.IsEnabled = isEnableValue;
            DataFormat.IsEnabled = isEnableValue;
            // The struct-scan options need only a selected model, so unlike the connection fields
            // they stay editable while the device is open.
            IsReadOnlyStructEnabled.IsEnabled = isConnected;
            IsWriteOnlyStructEnabled.IsEnabled = isConnected;
            ReadOnlyStructScanInterval.IsEnabled = isConnected;
            WriteOnlyStructScanInterval.IsEnabled = isConnected;
            // Scanning can be toggled only while open and when at least one enabled struct has
            // a non-blank address.
            IsScanning.IsEnabled = isStop && ((_setting.IsWriteOnlyStructEnabled && !string.IsNullOrWhiteSpace(_setting.WriteOnlyStructDataInfo.Address)) || (_setting.IsReadOnlyStructEnabled && !string.IsNullOrWhiteSpace(_setting.ReadOnlyStructDataInfo.Address)));

            // The struct pages compute their own state, so they are refreshed whenever this
            // panel's state changes.
            ReadOnlyStructDataPageVm.UpdateControlState();
            WriteOnlyStructDataPageVm.UpdateControlState();

            // Visibility first follows whether the model supports struct data; OPC UA below then
            // hides the group whatever the model reports.
            ScanGroup.IsVisible = _setting.Model.IsSupportStructData();
            // Three layouts: OPC UA hides the serial and network fields, serial protocols show
            // only the serial fields, and every other protocol shows IP, port and
            // multi-connections.
            if (isOpcUaProtocol)
            {
                SerialSetting.PortName.IsVisible = false;
                SerialSetting.BaudRate.IsVisible = false;
                SerialSetting.DataBits.IsVisible = false;
                SerialSetting.StopBits.IsVisible = false;
                SerialSetting.Parity.IsVisible = false;
                Ip.IsVisible = false;
                Port.IsVisible = false;
                MultiConnections.IsVisible = false;
                ScanGroup.IsVisible = false;
            }
            else if (isSerialPortProtocol)
            {
                SerialSetting.PortName.IsVisible = true;
                SerialSetting.BaudRate.IsVisible = true;
                SerialSetting.DataBits.IsVisible = true;
                SerialSetting.StopBits.IsVisible = true;
                SerialSetting.Parity.IsVisible = true;
                Ip.IsVisible = false;
                Port.IsVisible = false;
                MultiConnections.IsVisible = false;
            }
            else
            {
                SerialSetting.PortName.IsVisible = false;
                SerialSetting.BaudRate.IsVisible = false;
                SerialSetting.DataBits.IsVisible = false;
                SerialSetting.StopBits.IsVisible = false;
                SerialSetting.Parity.IsVisible = false;
                Ip.IsVisible = true;
                Port.IsVisible = true;
                MultiConnections.IsVisible = true;
            }

            // Reconnect settings are locked in runtime mode whatever the connection state is.
            ReConnectInterval.IsEnabled = !isRuntime;
            ReConnectTimes.IsEnabled = !isRuntime;

            // The base update runs last, after this class has set its own editors.
            base.UpdateControlState();
        }

        /// <summary>
        /// Virtual so that derived PLC view models can read the reconnect interval from another
        /// source.
        /// </summary>
        protected virtual int GetReConnectInterval()
        {
            return _setting.ReConnectInterval;
        }

        /// <summary>
        /// The value is stored in the setting and also sent as a device parameter, so it takes
        /// effect without reopening.
        /// </summary>
        protected virtual void SetReConnectInterval(int interval)
        {
            _setting.ReConnectInterval = interval;
            SetParamValue(DeviceParameterEnum.ReConnectInterval, interval);
        }
        protected virtual int GetReConnectTimes()
        {
            return _setting.ReConnecTimes;
        }

        /// <summary>
        /// As with the interval, the count is saved to the setting and pushed to the device through
        /// SetParamValue.
        /// </summary>
        protected virtual void SetReConnectTimes(int times)
        {
            _setting.ReConnecTimes = times;
            SetParamValue(DeviceParameterEnum.ReConnecTimes, times);
        }
    }

 
}
