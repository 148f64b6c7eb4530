/*
 * Drives the page that edits a PLC struct's item list and lets the user read or write single items
 * on a live PLC. The constructor resolves the input setting and the message box service and wires
 * one button command to each private handler. Editing handlers forward to PlcStructDataInfoVm.
 * Read and write first check the struct's data area and address and the item's data type, then
 * call PlcVm.Plc. UpdateControlState enables commands from the model, connection, scanning and
 * runtime state, and UpdatePlcInfos refreshes the struct's data area and maximum length.
 */
using System;
using System.Text.RegularExpressions;

using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.Interfaces;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Presentation.ViewModels.Device.PLC;
using DALMELIO.Services.Zalnovio.Device;
using DALMELIO.Services.Zalnovio.Device.PLC;

namespace DALMELIO.Presentation.ViewModels.Device.PLC
{
    public class PlcStructDataPageViewMode : PlcDataPageViewMode
    {
        private bool _isInputEnable;
        private readonly IMessageBoxService _messageBoxService;

        /// <summary>
        /// The as cast in the constructor leaves this null when the view model's setting is not a
        /// PLCInputSettingBase, yet the handlers and UpdateControlState dereference it.
        /// </summary>
        protected PLCInputSettingBase PlcSetting { get; }
        public ButtonCommand AddCommand { get; }
        public ButtonCommand RemoveAllCommand { get; }
        public ButtonCommand DeleteCommand { get; }
        public ButtonCommand MoveDownCommand { get; }
        public ButtonCommand MoveUpCommand { get; }
        public ButtonCommand ReadCommand { get; }
        public ButtonCommand WriteCommand { get; }
        public ButtonCommand ImportCommand { get; }
        public ButtonCommand ExportCommand { get; }

        public ButtonCommand InsertCommand { get; }

        /// <summary>
        /// The base constructor never assigns this; each derived page must set it to a view model
        /// over its own struct data info before FilterText, the commands or UpdatePlcInfos are
        /// used.
        /// </summary>
        public PlcStructDataInfoViewModel PlcStructDataInfoVm { get; protected set; }

        /// <summary>
        /// The setter is private, so only UpdateControlState changes it; PropertyChanged fires only
        /// on a real change.
        /// </summary>
        public bool IsInputEnable
        {
            get => _isInputEnable;
            private set
            {
                if (_isInputEnable != value)
                {
                    _isInputEnable = value;
                    RaisePropertyChanged("IsInputEnable");
                }
            }
        }



        private bool _isFilterEnabled = false;

        /// <summary>
        /// This property has no field of its own: the text lives in PlcStructDataInfoVm, so reading
        /// or writing it before a subclass assigns that view model throws NullReferenceException.
        /// </summary>
        public string FilterText
        {
            get => PlcStructDataInfoVm.FilterText;
            set
            {
                if (PlcStructDataInfoVm.FilterText != value)
                {
                    PlcStructDataInfoVm.FilterText = value;
                    RaisePropertyChanged("FilterText");
                }
            }
        }
        /// <summary>
        /// The property name IsFilterEnaled must match the string passed to RaisePropertyChanged
        /// and any binding path exactly.
        /// </summary>
        public bool IsFilterEnaled
        {
            get => _isFilterEnabled;
            set
            {
                if (_isFilterEnabled != value)
                {
                    _isFilterEnabled = value;
                    RaisePropertyChanged("IsFilterEnaled");
                }
            }
        }

        public PlcStructDataPageViewMode(PlcViewModeBase plcVm)
            : base(plcVm)
        {
            PlcSetting = plcVm.Setting as PLCInputSettingBase;
            _messageBoxService = ServiceManager.Instance.GetService<IMessageBoxService>();

            // Each handler receives the command parameter; the item-level handlers expect an item
            // view model there and test its type.
            AddCommand = new ButtonCommand("Add", OnAddCommandExecuted) { Icon = IconEnum.Add };
            DeleteCommand = new ButtonCommand("Delete", OnRemoveCommandExecuted) { Icon = IconEnum.Delete, IsShowText = false };
            MoveDownCommand = new ButtonCommand("MoveDown", OnMoveDownCommandExecuted) { Icon = IconEnum.ArrowDown, IsShowText = false };
            MoveUpCommand = new ButtonCommand("MoveUp", OnMoveUpCommandExecuted) { Icon = IconEnum.ArrowUp, IsShowText = false };
            ReadCommand = new ButtonCommand("Read", OnReadCommandExecuted) { Icon = IconEnum.Read, IsShowText = false };
            WriteCommand = new ButtonCommand("Write", OnWriteCommandExecuted) { Icon = IconEnum.Write, IsShowText = false };
            RemoveAllCommand = new ButtonCommand("RemoveAll", OnRemoveAllCommandExecuted) { Description = "PLC.RemoveAll", Icon = IconEnum.Clear };
            ImportCommand = new ButtonCommand("Import", OnImportCommandExecuted) { Icon = IconEnum.Import };
            ExportCommand = new ButtonCommand("Export", OnExportCommandExecuted) { Icon = IconEnum.Extract };

            InsertCommand = new ButtonCommand("Insert", OnInsertCommandExecuted) { Icon = IconEnum.Insert };


        }


        /// <summary>
        /// 插入一个地址
        /// </summary>
        /// <param name="obj"></param>
        private void OnInsertCommandExecuted(object obj)
        {
            // The as cast yields null for a parameter of another type, and that null is still
            // passed on to InsertAdfter.
            var vm = obj as PlcStructItemInfoViewModel;
            PlcStructDataInfoVm.InsertAdfter(vm);
        }

        private void OnRemoveAllCommandExecuted(object obj)
        {
            var rootWindow = GetDeviceManagerWindow();
            var result = ServiceManager.Instance.GetService<IMessageBoxService>().ShowMessageBox("Tips",
                "PLC.RemoveAllTips",
                MessageBoxButtonEnum.YesNo, true, rootWindow);
            // Every item is cleared only when the user answers Yes; any other answer leaves the
            // list unchanged.
            if (result == MessageBoxResultExtend.Yes)
            {
                PlcStructDataInfoVm.Clear();
            }
        }

        private void OnWriteCommandExecuted(object obj)
        {
            // Checks run in this order: struct data area, item data type, struct address, then
            // value parse. The first check that fails sets vm.Message, shows the same text in a
            // message box and returns without touching the PLC.
            if (obj is PlcDataInfoViewModel vm)
            {
                IPlcDataInfo plcInfo = vm.PlcInfo;
                var rootWindow = GetDeviceManagerWindow();
                // Data area and address come from the struct's PlcInfo, not the item's, so one bad
                // struct setting blocks writes for every item.
                if (PlcStructDataInfoVm.PlcInfo.DataArea == "None")
                {
                    vm.Message = "PLC.PleaseSelectDataArea";
                    _messageBoxService.ShowMessageBox("Tips", "PLC.PleaseSelectDataArea",
                        MessageBoxButtonEnum.OK, true, rootWindow);
                    return;
                }

                if (plcInfo.DataType == PLCDataTypeEnum.NONE)
                {
                    vm.Message = "PLC.PleaseSelectDataType";
                    _messageBoxService.ShowMessageBox("Tips", "PLC.PleaseSelectDataType",
                        MessageBoxButtonEnum.OK, true, rootWindow);
                    return;
                }

                var plcAddressValidateResult =
                    PlcAddressValidatorManager.Validate(PlcVm.Plc, PlcStructDataInfoVm.PlcInfo.Address);
                if (plcAddressValidateResult != PlcAddressValidateResultEnum.Success)
                {
                    var descStr =
                        EnumDescriptionHelper.GetTranslaterDescription(
                            plcAddressValidateResult);
                    _messageBoxService.ShowMessageBox("Tips", descStr, MessageBoxButtonEnum.OK, true, rootWindow);
                    vm.Message = descStr;
                    return;
                }

                var sourceString = vm.WriteValueString;
                // A Siemens string item gets a header in front of its text. Byte 0 holds
                // plcInfo.Length, byte 1 holds twice the character count, and the encoded text
                // starts at byte 2. For "AB" with Length 10, the array has 6 bytes and begins 10,
                // 4.
                if ((int)PlcSetting.Profinet == (int)PLCProfinetEnum.SIEMENS && plcInfo is { DataType: PLCDataTypeEnum.String })
                {
                    byte[] sendBytes = new byte[sourceString.Length * 2 + 2];
                    sendBytes[0] = (byte)plcInfo.Length;
                    sendBytes[1] = (byte)(sourceString.Length * 2);
                    var stringBytes = PLCHelper.GetEncoding(PlcSetting.Code).GetBytes(sourceString);
                    int length = stringBytes.Length;
                    for (int i = 0; i < length; i++)
                    {
                        sendBytes[i + 2] = stringBytes[i];
                    }

                    // The header and text are decoded back through the same encoding, because
                    // ParseWriteValue takes a string.
                    sourceString = PLCHelper.GetEncoding(PlcSetting.Code).GetString(sendBytes, 0, sendBytes.Length);
                }
                // The value is parsed against the item's data type and length and the setting's
                // code; value is used only when the result is Success.
                var result = PLCInputSettingBase.ParseWriteValue(sourceString, plcInfo.DataType, plcInfo.Length,
                    PlcSetting.Code, out object value);
                if (result != PlcWriteValueParseResultEnum.Success)
                {
                    var resultStr = EnumDescriptionHelper.GetTranslaterDescription(result);
                    _messageBoxService.ShowMessageBox("Tips", resultStr, MessageBoxButtonEnum.OK, true, rootWindow);
                    vm.Message = resultStr;
                    return;
                }

                // The item's callback is detached for the write and registered again right after,
                // whether Write returns true or false.
                vm.UnRegPlcCallBack();
                var success = PlcVm.Plc.Write(plcInfo, value);
                vm.RegPlcCallBack();
                if (!success)
                {
                    vm.Message = "PLC.WriteFailed";
                }
                else
                {
                    vm.Message = "PLC.WriteSuccess";
                }
            }
        }

        private void OnReadCommandExecuted(object obj)
        {
            // The read checks run in a different order from the write: struct data area, struct
            // address, then item data type. An address failure here only shows the message box and
            // leaves vm.Message unchanged.
            if (obj is PlcDataInfoViewModel vm)
            {
                var rootWindow = GetDeviceManagerWindow();
                if (PlcStructDataInfoVm.PlcInfo.DataArea == "None")
                {
                    vm.Message = "PLC.PleaseSelectDataArea";
                    _messageBoxService.ShowMessageBox("Tips", "PLC.PleaseSelectDataArea", MessageBoxButtonEnum.OK,
                        true, rootWindow);
                    return;
                }

                var plcAddressValidateResult =
                    PlcAddressValidatorManager.Validate(PlcVm.Plc, PlcStructDataInfoVm.PlcInfo.Address);
                if (plcAddressValidateResult != PlcAddressValidateResultEnum.Success)
                {
                    _messageBoxService.ShowMessageBox("Tips",
                        EnumDescriptionHelper.GetTranslaterDescription(
                            plcAddressValidateResult),
                        MessageBoxButtonEnum.OK, true, rootWindow);
                    return;
                }

                if (vm.PlcInfo.DataType == PLCDataTypeEnum.NONE)
                {
                    vm.Message = "PLC.PleaseSelectDataType";
                    _messageBoxService.ShowMessageBox("Tips", "PLC.PleaseSelectDataType", MessageBoxButtonEnum.OK,
                        true, rootWindow);
                    return;
                }

                object readValue = null;

                // The callback is detached around the read and registered again after the try
                // block.
                vm.UnRegPlcCallBack();
                try
                {
                    readValue = PlcVm.Plc.Read(vm.PlcInfo);
                }
                catch (Exception)
                {
                    // ignored
                }

                vm.RegPlcCallBack();
                // An exception from Read is swallowed and leaves readValue null, so it is reported
                // like a null result: PLC.ReadFailed and an empty read string.
                if (readValue == null)
                {
                    vm.Message = "PLC.ReadFailed";
                    vm.ReadValueString = string.Empty;
                }
                else
                {
                    vm.Message = "PLC.ReadSuccess";
                    // The value is formatted with comma separators, then every whitespace
                    // character is stripped, so a formatted "1, 2, 3" is shown as "1,2,3".
                    var str = DataHelper.FormatToString(readValue, ",");
                    str = Regex.Replace(str, @"\s", "");
                    vm.ReadValueString = str;
                }
            }
        }

        private void OnMoveUpCommandExecuted(object obj)
        {
            // Parameters that are not PlcStructItemInfoViewModel are ignored by the move and
            // delete handlers.
            if (obj is PlcStructItemInfoViewModel vm)
            {
                PlcStructDataInfoVm.MoveUp(vm);
            }
        }

        private void OnMoveDownCommandExecuted(object obj)
        {
            if (obj is PlcStructItemInfoViewModel vm)
            {
                PlcStructDataInfoVm.MoveDown(vm);
            }
        }

        private void OnRemoveCommandExecuted(object obj)
        {
            if (obj is PlcStructItemInfoViewModel vm)
            {
                var str = TranslateHelper.Translate("PLC.RemoveItemTips");
                var rootWindow = GetDeviceManagerWindow();
                // The translated PLC.RemoveItemTips template receives the item name as argument 0,
                // and the item is removed only on Yes.
                var result = ServiceManager.Instance.GetService<IMessageBoxService>().ShowMessageBox("Tips",
                    string.Format(str, vm.Name),
                    MessageBoxButtonEnum.YesNo, true, rootWindow);
                if (result == MessageBoxResultExtend.Yes)
                {
                    PlcStructDataInfoVm.RemoveItem(vm);
                }
            }

        }

        private void OnAddCommandExecuted(object obj)
        {
            // This adds without any check of its own; whether it can run is decided by
            // AddCommand.IsEnabled in UpdateControlState.
            PlcStructDataInfoVm.AddItem();
        }

        private void OnExportCommandExecuted(object obj)
        {
            var filter = "Csv files (*.csv)|*.csv";
            var dir = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
            // The proposed file sits on the desktop and is named from the device display name, an
            // underscore and today's date in yyyy-MM-dd form; SaveFile may change it through ref.
            var fileName = $"{PlcVm.Device.DisplayName}_{DateTime.Now:yyyy-MM-dd}";
            fileName = System.IO.Path.Combine(dir, fileName);
            // Export runs only when SaveFile returns true. Any exception is logged with code
            // 0x0070003B and shown with that code in front of the exception message.
            if (DialogUtilities.SaveFile(ref fileName, filter))
            {
                try
                {
                    PlcSetting.ExportToCSV(PlcStructDataInfoVm.PlcInfo, fileName);
                }
                catch (Exception ex)
                {
                    RunningLog.WriteError(VPModule.Robot, "PLC", "IOCardViewModel", "0x0070003B",
                        $" Ex:{ex.Message}");
                    var rootWindow = GetDeviceManagerWindow();
                    _messageBoxService.ShowMessageBox("Tips", "0x0070003B" + ex.Message,
                        MessageBoxButtonEnum.OK, true, rootWindow);
                }
            }
        }

        private void OnImportCommandExecuted(object obj)
        {
            var filter = "Csv files (*.csv)|*.csv";
            var dir = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
            if (DialogUtilities.OpenFile(filter, dir, out string path))
            {
                try
                {
                    // Both a false return and an exception are logged. The false case shows the
                    // PLC.ImportFailed key; the exception case shows the code plus the exception
                    // message.
                    var success = PlcSetting.ImportFromCSV(PlcStructDataInfoVm.PlcInfo, path);
                    if (!success)
                    {
                        RunningLog.WriteError(VPModule.Robot, "PLC", "PlcStructDataPageViewMode",
                            "0x0070003B", $" FilePath ={path}");
                        var rootWindow = GetDeviceManagerWindow();
                        _messageBoxService.ShowMessageBox("Tips",
                            "PLC.ImportFailed", MessageBoxButtonEnum.OK, true, rootWindow);
                    }
                }
                catch (Exception ex)
                {
                    RunningLog.WriteError(VPModule.Robot, "PLC", "PlcStructDataPageViewMode",
                        "0x0070003B", $" FilePath ={path}，Ex:{ex.Message}");
                    var rootWindow = GetDeviceManagerWindow();
                    _messageBoxService.ShowMessageBox("Tips", "0x0070003B" + ex.Message,
                        MessageBoxButtonEnum.OK, true, rootWindow);
                }
            }
        }


        /// <summary>
        /// All enable states are recomputed from four flags: model set, PLC opened, scanning and
        /// runtime. For example, with the PLC opened and scanning but not in runtime, Read and
        /// Write are enabled; Add, RemoveAll and Delete are disabled; the move commands stay
        /// enabled; and input is locked.
        /// </summary>
        public virtual void UpdateControlState()
        {
            var isValid = PlcSetting.Model != PLCModelEnums.None;
            var plcConnected = PlcVm.Plc.Status == DeviceStatus.Opened;
            bool isScaning = PlcSetting.IsScanning;
            bool isRuning = PlcVm.IsRuntime;
            IsEnabled = isValid;
            ReadCommand.IsEnabled = plcConnected && isScaning;
            WriteCommand.IsEnabled = plcConnected && isScaning;
            AddCommand.IsEnabled = isValid && !isScaning && !isRuning;
            RemoveAllCommand.IsEnabled = isValid && !isScaning && !isRuning;
            DeleteCommand.IsEnabled = isValid && !isScaning && !isRuning;
            MoveDownCommand.IsEnabled = isValid && !isRuning;
            MoveUpCommand.IsEnabled = isValid && !isRuning;

            // Import, export and insert depend only on runtime, not on the model or on scanning.
            ImportCommand.IsEnabled = !isRuning;
            ExportCommand.IsEnabled = !isRuning;
            InsertCommand.IsEnabled = !isRuning;

            IsInputEnable = !isScaning && !isRuning;
            IsFilterEnaled = isValid;
        }

        /// <summary>
        /// The data area is refreshed first, then the maximum length; this needs
        /// PlcStructDataInfoVm to be assigned.
        /// </summary>
        public virtual void UpdatePlcInfos()
        {
            PlcStructDataInfoVm.UpdateDataArea();
            PlcStructDataInfoVm.UpdateMaxLength();
        }
    }
}
