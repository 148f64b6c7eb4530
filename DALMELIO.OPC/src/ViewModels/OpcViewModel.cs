/*
 * Builds the settings panel for an OPC device. Each editor is bound through setter and getter
 * lambdas to a field of the device's OpcSetting, so an edit writes straight into that object and a
 * refresh reads back from it. The constructor creates the editors, nests the cache/scan and
 * reconnect editors in groups, and adds everything to the inherited Items list in display order.
 * UpdateControlState shows or hides the credential editors by identity mode and locks the
 * connection settings while Plc reports Opened. The subscribe command checks the connection, the
 * data type and the address before it toggles a tag's subscription on the OpcDevice.
 */
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.Interfaces;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.OPC.Device;
using DALMELIO.Presentation.ViewModels;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Services.Zalnovio.Device;
using DALMELIO.Services.Zalnovio.Device.PLC;
using DALMELIO.Presentation.ViewModels.Device.PLC;

namespace DALMELIO.OPC.ViewModels
{
    public class OpcViewModel : PlcDeviceAbstractViewModelBase
    {
        /// <summary>
        /// Same reference as the device's Setting, obtained by a cast with no copy, so every
        /// binding lambda below edits the device's own setting object.
        /// </summary>
        private readonly OpcSetting _setting;
        private readonly OpcDevice _opcDevice;
        private readonly IMessageBoxService _messageBoxService;

        public StringTextBoxHeaderViewModel ServerUri { get; }
        public EnumSettableRadiosHeaderViewModel IdentityMode { get; }
        public StringTextBoxHeaderViewModel UserName { get; }
        public PasswordHeaderViewModel UserPassword { get; }
        public ButtonTextBoxHeaderViewModel CertificateFilePath { get; }
        public PasswordHeaderViewModel CertificatePassword { get; }
        public IntTextBoxHeaderViewModel ScanReadInterval { get; }
        public IntTextBoxHeaderViewModel ScanWriteInterval { get; }
        public CheckBoxHeaderViewModel IsCacheRead { get; }
        public CheckBoxHeaderViewModel IsCacheWrite { get; }

        public Infrastructure.Commands.ButtonCommand SelectCertificateCommand { get; }

        public GroupHeaderControlViewModel ScanGroup { get; }
        public IntTextBoxHeaderViewModel ReConnectInterval { get; }
        public IntTextBoxHeaderViewModel ReConnectTimes { get; }
        public GroupHeaderControlViewModel ReConnectGroup { get; }

        public Infrastructure.Commands.ButtonCommand SubscribedCommand { get; }

        public OpcViewModel(OpcDevice deviceEntity)
            : base(deviceEntity, PLCProfinetEnum.OPC)
        {
            // Hides the inherited Encoder editor for OPC devices.
            Encoder.IsVisible = false;
            _opcDevice = deviceEntity;
            _setting = deviceEntity.Setting as OpcSetting;
            _messageBoxService = ServiceManager.Instance.GetService<IMessageBoxService>();

            SubscribedCommand = new Infrastructure.Commands.ButtonCommand("Opc.Subscribed", OnSubscribedCommandExecuted);

            ServerUri = new StringTextBoxHeaderViewModel("Opc.ServerUri", x => _setting.ServerUri = x, () => _setting.ServerUri);

            // Routed through SetIdentityMode instead of a plain lambda, so picking a mode also
            // refreshes which credential editors are visible.
            IdentityMode = new EnumSettableRadiosHeaderViewModel("Opc.IdentityMode", typeof(OpcIdentityModeEnum), SetIdentityMode, () => _setting.IdentityMode);

            UserName = new StringTextBoxHeaderViewModel("Opc.UserName", x => _setting.UserName = x, () => _setting.UserName);

            UserPassword = new PasswordHeaderViewModel("Opc.UserPassword", x => _setting.UserPassword = x, () => _setting.UserPassword);

            SelectCertificateCommand = new Infrastructure.Commands.ButtonCommand("Opc.SelectCertificate", OnSelectCertificateCommandExecuted)
            {
                Icon = IconEnum.FileOpen
            };

            CertificateFilePath = new ButtonTextBoxHeaderViewModel("Opc.CertificateFilePath", SelectCertificateCommand, x => _setting.CertificateFilePath = x, () => _setting.CertificateFilePath);

            CertificatePassword = new PasswordHeaderViewModel("Opc.CertificatePassword", x => _setting.CertificatePassword = x, () => _setting.CertificatePassword);

            // Spin editor clamped to the range 10 to 10 * 1000 = 10000; ScanWriteInterval below
            // uses the same range.
            ScanReadInterval = new IntTextBoxHeaderViewModel("Opc.ScanReadInterval", x => _setting.ScanReadInterval = x, () => _setting.ScanReadInterval)
            {
                InputControl = NumbericInputControlEnum.SpinLeftRight,
                MinValue = 10,
                MaxValue = 10 * 1000
            };

            ScanWriteInterval = new IntTextBoxHeaderViewModel("Opc.ScanWriteInterval", x => _setting.ScanWriteInterval = x, () => _setting.ScanWriteInterval)
            {
                InputControl = NumbericInputControlEnum.SpinLeftRight,
                MinValue = 10,
                MaxValue = 10 * 1000
            };

            IsCacheRead = new CheckBoxHeaderViewModel("Opc.IsCacheRead", x => _setting.IsCacheRead = x, () => _setting.IsCacheRead);
            IsCacheWrite = new CheckBoxHeaderViewModel("Opc.IsCacheWrite", x => _setting.IsCacheWrite = x, () => _setting.IsCacheWrite);
            ScanGroup = new GroupHeaderControlViewModel("Opc.CacheScan");

            // The reconnect editors go through SetReConnectTimes and SetReConnectInterval rather
            // than writing _setting directly. The count may be 0, but the interval starts at 10.
            ReConnectTimes = new IntTextBoxHeaderViewModel("Device.ReConnectTimes", SetReConnectTimes, GetReConnectTimes)
            {
                InputControl = NumbericInputControlEnum.SpinLeftRight,
                MinValue = 0,
                MaxValue = 65535
            };
            ReConnectInterval = new IntTextBoxHeaderViewModel("Device.ReConnectInterval", SetReConnectInterval, GetReConnectInterval)
            {
                InputControl = NumbericInputControlEnum.SpinLeftRight,
                MinValue = 10,
                MaxValue = 65535
            };
            ReConnectGroup = new GroupHeaderControlViewModel("Device.ReConnectGroup");

            // The order of these calls is the order the editors appear; each group is filled
            // before it is added.
            Items.Add(ServerUri);
            Items.Add(IdentityMode);
            Items.Add(UserName);
            Items.Add(UserPassword);
            Items.Add(CertificateFilePath);
            Items.Add(CertificatePassword);
            ScanGroup.Add(IsCacheRead);
            ScanGroup.Add(ScanReadInterval);
            ScanGroup.Add(IsCacheWrite);
            ScanGroup.Add(ScanWriteInterval);
            Items.Add(ScanGroup);

            ReConnectGroup.Add(ReConnectTimes);
            ReConnectGroup.Add(ReConnectInterval);
            Items.Add(ReConnectGroup);

            // Run only for the two scan interval editors, after their ranges have been assigned.
            UpdateToolTips(ScanReadInterval);
            UpdateToolTips(ScanWriteInterval);
        }

        /// <summary>
        /// Handles the per-row subscribe button; any argument other than an OpcInfoViewModel is
        /// ignored. The checks run in order (device opened, data type chosen, address valid), and
        /// each failure both shows a message box and stores the text on the row, then stops.
        /// </summary>
        private void OnSubscribedCommandExecuted(object obj)
        {
            if (obj is OpcInfoViewModel dataModel)
            {
                IRootWindow ownerWindow = this.GetDeviceManagerWindow();

                if (_opcDevice.Status != DeviceStatus.Opened)
                {
                    var resString = "Device.NotConnected";
                    _messageBoxService.ShowMessageBox("Tips", resString, MessageBoxButtonEnum.Ok, true, ownerWindow);
                    dataModel.Message = resString;
                    return;
                }

                var dataInfo = dataModel.PlcInfo as OpcDataInfo;
                if (dataInfo.DataType == PLCDataTypeEnum.None)
                {
                    dataModel.Message = "PLC.PleaseSelectDataType";
                    _messageBoxService.ShowMessageBox("Tips", "PLC.PleaseSelectDataType", MessageBoxButtonEnum.Ok, true, ownerWindow);
                    return;
                }

                // 二次验证地址
                var checkResult = PlcAddressValidatorManager.Validate(Plc, dataInfo.Address);
                // Any result other than Success becomes its translated description, which is shown
                // and stored on the row.
                if (checkResult != PlcAddressValidateResultEnum.Success)
                {
                    string DialogMessage = EnumDescriptionHelper.GetTranslaterDescription(checkResult);
                    _messageBoxService.ShowMessageBox("Tips", DialogMessage, MessageBoxButtonEnum.Ok, true, ownerWindow);
                    dataModel.Message = DialogMessage;
                    return;
                }

                // Acts as a toggle keyed on the data info's flag: a tag that is already subscribed
                // is removed and one that is not is added. The row's IsSubscribed is set before
                // the device call.
                if (dataInfo.IsSubscribed)
                {
                    dataModel.IsSubscribed = false;
                    _opcDevice.RemoveSubscription(dataInfo);
                    dataModel.Message = "Opc.SubscribeCancel";
                }
                else
                {
                    dataModel.IsSubscribed = true;
                    _opcDevice.AddSubscription(dataInfo);
                    dataModel.Message = "Opc.SubscribeSuccess";
                }
            }
        }

        /// <summary>
        /// Opens a file dialog starting in the desktop folder; if the dialog returns false, the
        /// stored path is left unchanged.
        /// </summary>
        private void OnSelectCertificateCommandExecuted(object obj)
        {
            var initFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.DesktopDirectory);
            if (DialogUtilities.OpenFile(string.Empty, initFolder, out var filePath))
            {
                CertificateFilePath.Value = filePath;
            }
        }

        /// <summary>
        /// Stores the mode first so that UpdateControlState reads the new value when it decides
        /// what is visible.
        /// </summary>
        private void SetIdentityMode(System.Enum value)
        {
            _setting.IdentityMode = (OpcIdentityModeEnum)value;
            UpdateControlState();
        }

        /// <summary>
        /// Refreshes visibility and enablement. Here isDisConnected is true when Plc.Status is
        /// Opened, so an open device disables every connection editor. The certificate editors are
        /// hidden in every identity mode, and a mode outside the two cases leaves the user name and
        /// password visibility as it was. The base call runs last.
        /// </summary>
        public override void UpdateControlState()
        {
            bool isDisConnected = Plc.Status == DeviceStatus.Opened;
            bool isRuntime = IsRuntime;

            CertificateFilePath.IsVisible = false;
            CertificatePassword.IsVisible = false;
            switch (_setting.IdentityMode)
            {
                case OpcIdentityModeEnum.Anonymous:
                    UserName.IsVisible = false;
                    UserPassword.IsVisible = false;
                    break;

                case OpcIdentityModeEnum.UserNamePassword:
                    UserName.IsVisible = true;
                    UserPassword.IsVisible = true;
                    break;
            }
            ServerUri.IsEnabled = !isDisConnected;
            UserName.IsEnabled = !isDisConnected;
            UserPassword.IsEnabled = !isDisConnected;

            CertificateFilePath.IsEnabled = !isDisConnected;
            CertificatePassword.IsEnabled = !isDisConnected;

            IdentityMode.IsEnabled = !isDisConnected;
            ScanReadInterval.IsEnabled = !isDisConnected;
            ScanWriteInterval.IsEnabled = !isDisConnected;
            IsCacheRead.IsEnabled = !isDisConnected;
            IsCacheWrite.IsEnabled = !isDisConnected;

            // Example: with the device opened and IsRuntime false, subscribing is allowed; if the
            // device is not opened or IsRuntime is true, the command is disabled.
            SubscribedCommand.IsEnabled = isDisConnected && !isRuntime;

            base.UpdateControlState();
        }

        /// <summary>
        /// After the parameters are reset, reselects the radio button that matches the stored
        /// identity mode before the base class finishes its own post-reset work.
        /// </summary>
        protected override void OnPostResetParams()
        {
            IdentityMode.SetSelectedItem(_setting.IdentityMode);
            base.OnPostResetParams();
        }

        #region ReConnect

        /// <summary>
        /// Reads straight from the setting, so the editor reflects whatever SetReConnectInterval
        /// last copied there.
        /// </summary>
        protected virtual int GetReConnectInterval()
        {
            return _setting.ReConnectInterval;
        }

        /// <summary>
        /// Hands the value to the inherited parameter mechanism. Its callback ignores its argument
        /// and reads the parameter back with GetParamValue, so _setting receives the value as the
        /// parameter store holds it rather than the raw input.
        /// </summary>
        protected virtual void SetReConnectInterval(int interval)
        {
            this.SetParamValue(DeviceParameterEnum.ReConnectInterval, interval, (x) =>
            {
                _setting.ReConnectInterval = this.GetParamValue<int>(DeviceParameterEnum.ReConnectInterval);
            });
        }

        /// <summary>
        /// Reads the count from the setting's ReConnecTimes field, which SetReConnectTimes fills.
        /// </summary>
        protected virtual int GetReConnectTimes()
        {
            return _setting.ReConnecTimes;
        }

        /// <summary>
        /// Same pattern as SetReConnectInterval: the count is stored as the ReConnecTimes
        /// parameter, then read back and copied into the setting inside the callback.
        /// </summary>
        protected virtual void SetReConnectTimes(int times)
        {
            this.SetParamValue(DeviceParameterEnum.ReConnecTimes, times, (x) =>
            {
                _setting.ReConnecTimes = this.GetParamValue<int>(DeviceParameterEnum.ReConnecTimes);
            });
        }
        #endregion
    }
}
