/*
 * Abstract view model for editing a PLC device's input setting: choosing its model, communication
 * protocol and encoder, and managing its list of PLC address entries. The setting object owns the
 * address list. This class listens to the setting's AddressInfosChanged event, mirrors each
 * PLCInfo into a row view model in PlcInfoItems, and rebuilds the filtered PlcInfoItemsView after
 * every change. The list commands only change the setting, and the rows follow through that event,
 * while Read and Write call the device directly for a single row. DoMount subscribes and fills the
 * rows when the list is empty, and UpdateControlState enables controls by connection status and
 * runtime mode.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Core.Enums;
using DALMELIO.Infrastructure;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.Interfaces;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Presentation.ViewModels.Common;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Services.Zalnovio.Device;
using DALMELIO.Services.Zalnovio.Device.PLC;

namespace DALMELIO.Presentation.ViewModels.Device.PLC
{
    public abstract class PlcDeviceAbstractViewModelBase: DeviceViewModelBase
    {
        /// <summary>
        /// The device's setting viewed through an as cast; it is the single store for the model,
        /// protocol, encoder code and address list that every control here reads and writes.
        /// </summary>
        private readonly PLCInputSettingAbstractBase _setting;
        /// <summary>
        /// Looked up by the profinet value; it supplies the selectable models and, per model, the
        /// selectable communication protocols.
        /// </summary>
        protected readonly PlcProfinetInfo _profinetInfo;
        private readonly IMessageBoxService _messageBoxService;

        public PLCProfinetEnum Profinet { get; }

        /// <summary>
        /// A direct cast, so a Device that is not an IPLC throws InvalidCastException on access
        /// instead of yielding null.
        /// </summary>
        public IPLC Plc
        {
            get { return (IPLC)Device; }
        }

        public EnumChoiceHeaderViewModel Model { get; }
        public EnumChoiceHeaderViewModel CommunicationProtocols { get; }
        public EnumChoiceHeaderViewModel Encoder { get; }

        public PLCInputSettingAbstractBase Setting
        {
            get { return _setting; }
        }

        public PlcDeviceAbstractViewModelBase
        (IDevice deviceEntity,PLCProfinetEnum profinet)
            :base(deviceEntity)
        {
            
            _profinetInfo = PLCConfig.Instance.Profilnets[profinet];
            _setting = deviceEntity.Setting as PLCInputSettingAbstractBase;

            _messageBoxService = ServiceManager.Instance.GetService<IMessageBoxService>();
            PlcInfoItems = new ObservableCollection<PLCInfoViewModel>();
            PlcInfoItemsView = new ObservableCollection<PLCInfoViewModel>();
            PlcInfoItems=new ObservableCollection<PLCInfoViewModel>();
            PlcInfoItemsView=new ObservableCollection<PLCInfoViewModel>();
            AddCommand = new ButtonCommand("Add", OnAddCommandExecuted)
            { Icon = IconEnum.Add };
            RemoveCommand = new ButtonCommand("Delete", OnRemoveCommandExecuted)
            { Icon = IconEnum.Delete,IsShowText=false };
            RemoveAllCommand = new ButtonCommand("RemoveAll", OnRemoveAllCommandExecuted)
            { Description= "PLC.RemoveAll",Icon = IconEnum.ClearVariables  };
            ImportCommand = new ButtonCommand("Import", OnImportCommandExecuted)
            { Icon = IconEnum.Import };
            ExportCommand = new ButtonCommand("Export", OnExportCommandExecuted)
            { Icon =  IconEnum.Export };
            MoveDownCommand = new ButtonCommand("MoveDown", OnMoveDownCommandExecuted)
            { Icon =  IconEnum.MoveDown,IsShowText=false };
            MoveUpCommand = new ButtonCommand("MoveUp", OnMoveUpCommandExecuted)
            { Icon = IconEnum.MoveUp,IsShowText=false };
            ReadCommand = new ButtonCommand("Read", OnReadCommandExecuted)
            { Icon = IconEnum.Read,IsShowText=false };
            WriteCommand = new ButtonCommand("Write", OnWriteCommandExecuted)
            { Icon = IconEnum.Write,IsShowText=false };

            // Each model choice pairs the model enum with its description, and the setting's
            // current model is preselected.
            var items = _profinetInfo.Items.Select(
                x => new KeyValuePair<Enum,string>(x.Model,x.Description));
            Model = new EnumChoiceHeaderViewModel("PLC.Model", items, _setting.Model);

            // Starts with no items; UpdateProtocols fills it from the selected model's protocol
            // list.
            CommunicationProtocols = new EnumChoiceHeaderViewModel("PLC.CommunicationProtocols");
            Encoder = new EnumChoiceHeaderViewModel("PLC.Encoder", typeof(PLCCodeEnum), _setting.Code);
            Items.Add(DisplayName);
            Items.Add(Model);
            Items.Add(CommunicationProtocols);
            // These two subscriptions are undone in OnClean.
            Model.SelectItemChanged += OnModelSelectItemChanged;
            Encoder.SelectItemChanged += OnEncordSlectItemChanged;
            DebugVm = new PlcDebugViewModelBase(this); //添加Debug模式的界面显示
           
        }

        /// <summary>
        /// Also called from DoMount with null arguments, so it must not depend on sender or e; the
        /// index check skips the case where nothing is selected.
        /// </summary>
        protected virtual void OnModelSelectItemChanged(object sender, EventArgs e)
        {
            if (Model.SelectedIndex >= 0)
            {
                // Value is boxed as Enum, and this unboxing cast works because the model items
                // were built from PLCModelEnums values.
                _setting.Model = (PLCModelEnums)Model.SelectedItem.Value;

                // 若更新了Model，必须立马更新PlcInfos，再更新通信协议
                UpdatePlcInfoItems();
                UpdateProtocols();
                UpdateControlState();
            }
        }

        /// <summary>
        /// Stores the chosen encoder code in the setting; Write later passes that code to
        /// ParseWriteValue.
        /// </summary>
        private void OnEncordSlectItemChanged(object sender, EventArgs e)
        {
            if (Encoder.SelectedIndex >= 0)
            {
                _setting.Code = (PLCCodeEnum)Encoder.SelectedItem.Value;
            }
        }

        /// <summary>
        /// The handler is detached while the list is refilled so that replacing items and setting
        /// SelectedItem cannot push a transient protocol into the setting. It is then reattached
        /// and called once by hand, so the final choice is stored and the control state is
        /// refreshed exactly once.
        /// </summary>
        protected void UpdateProtocols()
        {
            CommunicationProtocols.SelectItemChanged -= CommunicationProtocols_SelectItemChanged;

            // The stored protocol is captured first so it can be reselected if the new model still
            // offers it.
            var model = _setting.Model;
            var protocol = _setting.CommunicationProtocol;

            var profilnetItem = _profinetInfo.Items.FirstOrDefault(x => x.Model == model);
            if(profilnetItem!=null)
            {
                var items = profilnetItem.CommunicationProtocols
                .Select(x => new KeyValuePair<Enum, string>(x.Protocol, x.Description));
                CommunicationProtocols.UpdateItems(items);
                // Example: if the stored protocol is not offered by the new model, the first
                // protocol is chosen instead, and the manual handler call below writes it into the
                // setting.
                CommunicationProtocols.SelectedItem =
                    CommunicationProtocols.Items.FirstOrDefault(x => x.Value.Equals(protocol))
                    ??
                    CommunicationProtocols.Items.FirstOrDefault();
            }
            else
            {
                // With no profinet entry for the model, the list is emptied; the handler then
                // writes nothing while no item is selected and only updates control state.
                CommunicationProtocols.UpdateItems(Array.Empty<EnumElementVM>());
            }
            
            CommunicationProtocols.SelectItemChanged += CommunicationProtocols_SelectItemChanged;
            CommunicationProtocols_SelectItemChanged(null, null);
        }

        /// <summary>
        /// Writes the selection into the setting only when an item is selected, but always
        /// recomputes which controls are enabled.
        /// </summary>
        protected virtual void CommunicationProtocols_SelectItemChanged(
            object sender, EventArgs e)
        {
            if (CommunicationProtocols.SelectedIndex >= 0)
            {
                _setting.CommunicationProtocol =
                    (PLCCommunicationProtocolEnum)CommunicationProtocols.SelectedItem.Value;
            }

            UpdateControlState();
        }

        /// <summary>
        /// Detaches the setting and chooser handlers so this view model no longer reacts after
        /// cleanup.
        /// </summary>
        protected override void OnClean()
        {
            base.OnClean();
            _setting.AddressInfosChanged -= OnSettingAddressInfosChanged;
            Model.SelectItemChanged -= OnModelSelectItemChanged;
            Encoder.SelectItemChanged-= OnEncordSlectItemChanged;
        }

        /// <summary>
        /// After a parameter reset, the choosers are pointed back at the setting's values before
        /// the base class finishes its own reset work.
        /// </summary>
        protected override void OnPostResetParams()
        {
            Model.SetSelectedItem(_setting.Model);
            CommunicationProtocols.SetSelectedItem(_setting.CommunicationProtocol);
            Encoder.SetSelectedItem(_setting.Code);
            base.OnPostResetParams();
        }

        #region Command
        public ButtonCommand AddCommand { get; }
        public ButtonCommand RemoveCommand { get; }
        public ButtonCommand RemoveAllCommand { get; }
        public ButtonCommand ImportCommand { get; }
        public ButtonCommand ExportCommand { get; }
        public ButtonCommand MoveUpCommand { get; }
        public ButtonCommand MoveDownCommand { get; }
        public ButtonCommand ReadCommand { get; }
        public ButtonCommand WriteCommand { get; }
        #endregion

        #region Property

        /// <summary>
        /// Changing the text rebuilds the filtered view before notifying; assigning the same text
        /// does nothing.
        /// </summary>
        private string _filterText = string.Empty;
        public string FilterText 
        {
            get { return _filterText; }
            set
            {
                if (_filterText != value)
                {
                    _filterText = value;
                    RefreshPlcItemsView();
                    RaisePropertyChanged(nameof(FilterText));
                }
            }
        }

        private bool _isFilterEnabled;
        /// <summary>
        /// Set only by UpdateControlState, which ties it to having a selected model.
        /// </summary>
        public bool IsFilterEnaled
        {
            get { return _isFilterEnabled; }
            set
            {
                if (_isFilterEnabled != value)
                {
                    _isFilterEnabled = value;
                    RaisePropertyChanged(nameof(IsFilterEnaled));
                }
            }
        }

        /// <summary>
        /// Mirrors _setting.AddressInfos in the same order, one row per entry, and is kept in step
        /// by OnSettingAddressInfosChanged.
        /// </summary>
        public ObservableCollection<PLCInfoViewModel> PlcInfoItems { get; }
        /// <summary>
        /// The filtered copy of PlcInfoItems that is shown; it is cleared and refilled as a whole
        /// by RefreshPlcItemsView.
        /// </summary>
        public ObservableCollection<PLCInfoViewModel> PlcInfoItemsView { get; }


        private PLCInfoViewModel? _selectedItem;
        public PLCInfoViewModel? SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                if (_selectedItem != value)
                {
                    _selectedItem = value;
                    RaisePropertyChanged(nameof(SelectedItem));
                }
            }
        }
        #endregion

        #region Execution
        /// <summary>
        /// Only the setting is changed; the new row appears through the AddressInfosChanged handler
        /// while it is subscribed.
        /// </summary>
        private void OnAddCommandExecuted(
        object obj)
        {
            _setting.AddPlcInfo();
        }

        /// <summary>
        /// The command parameter is the row; its name is formatted into the translated prompt, and
        /// the entry is removed from the setting only on OK, after which the change event removes
        /// the row.
        /// </summary>
        private void OnRemoveCommandExecuted(
            object obj)
        {
            if (obj is PLCInfoViewModel vm && vm != null)
            {
                var template = TranslateHelper.Translate("PLC.RemoveItemTips");
                
                var window = this.GetDeviceManagerWindow();
                if (_messageBoxService.ShowMessageBox(
                      "Tips", string.Format(template,vm.Name),
                      MessageBoxButtonEnum.OKCancel,
                      true, window) == MessageBoxResultExtend.OK)
                {
                    _setting.Remove(vm.PlcInfo);
                }
            }
        }

        /// <summary>
        /// Asks for confirmation and clears the whole address list in the setting only on OK.
        /// </summary>
        private void OnRemoveAllCommandExecuted(
            object obj)
        {
            var window = this.GetDeviceManagerWindow();
            if (this._messageBoxService.ShowMessageBox(
                "Tips", "PLC.RemoveAllTips",
                MessageBoxButtonEnum.OKCancel,
                true, window) == MessageBoxResultExtend.OK)
            {
                _setting.RemoveAll();
            }
        }

        /// <summary>
        /// The open dialog starts on the desktop and lists CSV files. A false result from the
        /// import and a thrown exception are both logged and shown, but only the exception path
        /// puts its message in the box.
        /// </summary>
        private void OnImportCommandExecuted(
            object obj)
        {
            var filter = "Csv files (*.csv)|*.csv";
            var deskTopFolder = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
            if (DialogUtilities.OpenFile(filter, deskTopFolder, out var filePath))
            {
                try
                {
                    if (_setting.ImportFromCSV(filePath) == false)
                    {
                        RunningLog.WriteError(
                            VPModule.UI, "PLC", "IOCardViewModel", "0x0070003C"
                            , " Filepath=" + filePath);
                        var window = this.GetDeviceManagerWindow();
                        _messageBoxService.ShowMessageBox(
                            "Tips", "PLC.ImportFailed", MessageBoxButtonEnum.OK,
                            true, window);
                    }
                }
                catch (Exception ex)
                {
                    RunningLog.WriteError(VPModule.UI, "PLC", "IOCardViewModel", "0x0070003C", " Filepath=" + filePath + ", Ex:" + ex.Message);
                    var window = this.GetDeviceManagerWindow();
                    _messageBoxService.ShowMessageBox(
                        "Tips", "0x0070003C" + ex.Message,
                        MessageBoxButtonEnum.OK, true, window);
                }
            }
        }

        /// <summary>
        /// The suggested file is the device display name, an underscore and today's date as
        /// yyyy-MM-dd, placed on the desktop. SaveFile takes it by ref, so the chosen path replaces
        /// it, and only exceptions from the export are reported.
        /// </summary>
        private void OnExportCommandExecuted(
            object obj)
        {
            var filter = "Csv files (*.csv)|*.csv";
            var deskTopFolder = Environment.GetFolderPath(
                Environment.SpecialFolder.DesktopDirectory);
            var fileName=$"{Device.DisplayName}_{DateTime.Now:yyyy-MM-dd}";
            fileName=Path.Combine(deskTopFolder, fileName);
            if (DialogUtilities.SaveFile(ref fileName, filter, null))
            {
                try
                {
                    _setting.ExportToCSV(fileName);
                 
                }
                catch (Exception ex)
                {
                    RunningLog.WriteError(VPModule.UI, "PLC", "IOCardViewModel", "0x0070003B", " Ex:" + ex.Message);
                    var window = this.GetDeviceManagerWindow();
                    _messageBoxService.ShowMessageBox(
                        "Tips", "0x0070003B" + ex.Message,
                        MessageBoxButtonEnum.OK, true, window);
                }
            }
        }
        /// <summary>
        /// Exits when there is one entry, when the row's entry is not in the list, or when it is
        /// already first; a single entry is also caught by the index checks. Example: an entry at
        /// index 3 moves to index 2 in the setting's list. The Move case below reorders the rows,
        /// and the moved row is reselected.
        /// </summary>
        private void OnMoveUpCommandExecuted(
           object obj)
        {
            if(obj is PLCInfoViewModel vm && vm!=null)
            {
                var items=_setting.AddressInfos;
                if (items.Count == 1)
                {
                    return;
                }
                var sourceIndex = items.IndexOf(vm.PlcInfo);
                if (sourceIndex == -1)
                {
                    return;
                }
                if (sourceIndex == 0)
                {
                    return;
                }
                var targetIndex = sourceIndex - 1;
                items.MoveIndex(sourceIndex, targetIndex);
                SelectedItem = vm;
            }
        }

        /// <summary>
        /// Same guards as MoveUp, with the last index as the boundary. Example: in a list of 5,
        /// index 4 stays put and index 2 moves to 3.
        /// </summary>
        private void OnMoveDownCommandExecuted(
            object obj)
        {
            if (obj is PLCInfoViewModel vm && vm != null)
            {
                var items = _setting.AddressInfos;
                if (items.Count == 1)
                {
                    return;
                }
                var sourceIndex = items.IndexOf(vm.PlcInfo);
                if (sourceIndex == -1)
                {
                    return;
                }
                if (sourceIndex == items.Count - 1)
                {
                    return;
                }
                var targetIndex = sourceIndex + 1;
                items.MoveIndex(sourceIndex, targetIndex);
                SelectedItem = vm;
            }
        }

        /// <summary>
        /// Checks run in order: data area, then data type, then address. The first failure shows
        /// its message and stops. Tag entries skip address validation.
        /// </summary>
        private void OnReadCommandExecuted(
            object obj)
        {
            if (obj is PLCInfoViewModel vm && vm != null)
            {
                var window = this.GetDeviceManagerWindow();
                if (vm.PlcInfo.DataArea == "None")
                {
                    vm.Message = "PLC.PleaseSelectDataArea";
                    _messageBoxService.ShowMessageBox(
                        "Tips", "PLC.PleaseSelectDataArea", MessageBoxButtonEnum.OK,
                        true, window);
                    return;
                }
                if (vm.PlcInfo.DataType == PLCDataTypeEnum.None)
                {
                    vm.Message = "PLC.PleaseSelectDataType";
                    _messageBoxService.ShowMessageBox(
                        "Tips", "PLC.PleaseSelectDataType", MessageBoxButtonEnum.OK,
                        true, window);
                    return;
                }
                var ret = vm.PlcInfo.DataArea == "Tag" ? PlcAddressValidateResultEnum.Success : PlcAddressValidatorManager.Validate(Plc, vm.PlcInfo.Address);
                if (ret != PlcAddressValidateResultEnum.Success)
                {
                    _messageBoxService.ShowMessageBox(
                        "Tips", ret.GetTranslaterDescription(), MessageBoxButtonEnum.OK,
                        true, window); 
                    return;
                }
                // The row's PLC callback is unregistered just for the duration of the manual read
                // and registered again right after it.
                vm.UnRegPlcCallBack();
                var value = Plc.Read(vm.PlcInfo);
                vm.RegPlcCallBack();
                // A null read result counts as failure and leaves the previously shown value in
                // place.
                if (value == null)
                {
                    vm.Message = "PLC.ReadFailed";
                    return;
                }
                vm.Message = "PLC.ReadSuccess";
                var valueStr = DataHelper.FormatToString(value, ",");
                vm.ReadValueString = valueStr;
            }
        }

        /// <summary>
        /// Applies the same validation as Read, then parses the typed text using the entry's data
        /// type, length and the setting's encoder code. It writes the value and reads it back, and
        /// reports success only when the read-back text equals the typed text.
        /// </summary>
        private void OnWriteCommandExecuted(
            object obj)
        {
            if (obj is PLCInfoViewModel vm && vm != null)
            {
                var plcInfo = vm.PlcInfo;
                var window = this.GetDeviceManagerWindow();
                if (plcInfo.DataArea == "None")
                {
                    vm.Message = "PLC.PleaseSelectDataArea";
                    _messageBoxService.ShowMessageBox(
                        "Tips", "PLC.PleaseSelectDataArea", MessageBoxButtonEnum.OK,
                        true, window);
                    return;
                }
                if (plcInfo.DataType == PLCDataTypeEnum.None)
                {
                    vm.Message = "PLC.PleaseSelectDataType";
                    _messageBoxService.ShowMessageBox(
                        "Tips", "PLC.PleaseSelectDataType", MessageBoxButtonEnum.OK,
                        true, window);
                    return;
                }
                var ret = vm.PlcInfo.DataArea == "Tag" ? PlcAddressValidateResultEnum.Success : PlcAddressValidatorManager.Validate(Plc, plcInfo.Address);
                if (ret != PlcAddressValidateResultEnum.Success)
                {
                    var message = ret.GetTranslaterDescription();
                    _messageBoxService.ShowMessageBox(
                        "Tips", message, MessageBoxButtonEnum.OK,
                        true, window);
                    vm.Message = message;
                    return;
                }
                var text = vm.WriteValueString;
                var parseRet = PLCInputSettingBase.ParseWriteValue(text, plcInfo.DataType, plcInfo.Length, _setting.Code, out var plcValue);
                if (parseRet != PlcWriteValueParseResultEnum.Success)
                {
                    var message = parseRet.GetTranslaterDescription();
                    _messageBoxService.ShowMessageBox(
                        "Tips", message, MessageBoxButtonEnum.OK,
                        true, window);
                    vm.Message = message;
                    return;
                }
                vm.UnRegPlcCallBack();
                var ok = Plc.Write(plcInfo, plcValue);
                vm.RegPlcCallBack();
                if (!ok)
                {
                    vm.Message = "PLC.WriteFailed";
                    return;
                }

                // The read-back uses the same callback bracketing; a null result returns without
                // changing the message.
                vm.UnRegPlcCallBack();
                var value = Plc.Read(plcInfo);
                vm.RegPlcCallBack();
                if (value == null)
                {
                    return;
                }

                var valueStr = DataHelper.FormatToString(value, ",");

                if (!string.IsNullOrEmpty(valueStr))
                {
                    // Only when the lengths differ are the characters outside printable ASCII
                    // stripped. Example: typed "AB" read back as "AB\0\0" has length 4 against 2,
                    // so the \0 characters are dropped, "AB" matches, and the write reports
                    // success.
                    if (text.Count() != valueStr.Count())
                    {
                        valueStr = RemoveNonPrintable(valueStr);
                    }
                }
                vm.ReadValueString = valueStr;

                // Compared with ordinal string equality, so any difference in case or spacing
                // reports a mismatch.
                if (valueStr != text)
                {
                    vm.Message = "PLC.WriteReadNotMatch";
                    return;
                }

                vm.Message = "PLC.WriteSuccess";
            }
        }

        /// <summary>
        /// Keeps only characters 32 through 126, the printable ASCII range. Control characters such
        /// as tab or \0 and every non-ASCII character are dropped, so "é1" becomes "1".
        /// </summary>
        public static string RemoveNonPrintable(string input)
        {
            StringBuilder sb = new StringBuilder();

            foreach (char c in input)
            {
                if (c >= 32 && c <= 126)
                {
                    sb.Append(c);
                }
            }

            return sb.ToString();
        }
        #endregion
        #region Options

        /// <summary>
        /// True when any address entry matches all three values; the strings are compared with
        /// ordinal, case-sensitive equality.
        /// </summary>
        public bool CheckPlcAdressExist(
            PlcDataReadWriteModeEnum dataMode, string dataArea, string plcAdress)
        {
            var hasAddress = _setting.AddressInfos.Any(
                x => x.Mode == dataMode
                && x.DataArea == dataArea
                && x.Address == plcAdress);
            return hasAddress;

        }
        #endregion

        #region Process

        /// <summary>
        /// An item that is not a PLCInfoViewModel becomes null through the as cast and is therefore
        /// rejected.
        /// </summary>
        private void OnPlcInfoItemsViewFilter(
            object sender, CollectionFilterEventArgs e)
        {
            e.Accepted = OnFilterPlcInfoItem(e.Item as PLCInfoViewModel);
        }


        /// <summary>
        /// Stops mirroring list changes while unmounted; the existing rows are kept, so a later
        /// mount finds them and skips the initial fill.
        /// </summary>
        protected override void DoUnmount()
        {
            base.DoUnmount();

            _setting.AddressInfosChanged -= OnSettingAddressInfosChanged;
        }

        /// <summary>
        /// Replays the model selection first, which refreshes the rows' data areas, the protocol
        /// list and the control state. Removing the handler before adding it keeps a single
        /// subscription across repeated mounts.
        /// </summary>
        protected override void DoMount()
        {
            base.DoMount();
            OnModelSelectItemChanged(null, null);

            _setting.AddressInfosChanged -= OnSettingAddressInfosChanged;
            _setting.AddressInfosChanged += OnSettingAddressInfosChanged;
            // On the first mount the rows are built from a synthetic change event that carries the
            // whole address list.
            if (PlcInfoItems.Count == 0)
            {
                OnSettingAddressInfosChanged(
                    null, new CollectionChangedArgs<PLCInfo>(null, _setting.AddressInfos));
            }
        }

        /// <summary>
        /// Run after a model change so every existing row recomputes its data area for the new
        /// model.
        /// </summary>
        private void UpdatePlcInfoItems()
        {
            foreach (var plcItem in PlcInfoItems)
            {
                plcItem.UpdateDataArea();
            }
        }

        private void OnSettingAddressInfosChanged(
            object sender, CollectionChangedArgs<PLCInfo> e)
        {
            switch (e.Mode)
            {
                // Handles both added and removed entries: additions are appended first, then
                // removals, and the view is rebuilt once at the end.
                case CollectionChangedMode.Add:
                    {
                        foreach (var item in e.AddedItems)
                        {
                            Add(item);
                        }
                        foreach (var item in e.RemovedItems)
                        {
                            Remove(item);
                        }
                        RefreshPlcItemsView();
                    }
                    break;
                case CollectionChangedMode.Move:
                    {
                        // Applies the same old-to-new index move to the rows, which keeps them
                        // aligned with the setting's list.
                        PlcInfoItems.Move(e.OldIndex, e.Index);
                        RefreshPlcItemsView();
                    }
                    break;
                case CollectionChangedMode.Reset:
                    {
                        // Clears the rows, and the view is rebuilt from the now-empty list; any
                        // other mode is ignored.
                        PlcInfoItems.Clear();
                        RefreshPlcItemsView();
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Finds the row whose PlcInfo equals the entry under ==; if there is no such row, nothing
        /// happens.
        /// </summary>
        private void Remove(PLCInfo pLCInfo)
        {
            var vm = PlcInfoItems.FirstOrDefault(x => x.PlcInfo == pLCInfo);
            if (vm != null)
            {
                PlcInfoItems.Remove(vm);
            }
        }

        private void Add(PLCInfo pLCInfo)
        {
            var item = Create(pLCInfo);

            PlcInfoItems.Add(item);
        }

        /// <summary>
        /// Entries that implement IOpcDataInfo get an OpcInfoViewModel and all others get a plain
        /// PLCInfoViewModel; derived classes may override this.
        /// </summary>
        protected virtual PLCInfoViewModel Create(PLCInfo plcInfo)
        {
            if(plcInfo is not IOpcDataInfo opcInfo)
            {
                return new PLCInfoViewModel(this, plcInfo);
            }
            else
            {
                return new OpcInfoViewModel(this, opcInfo);
            }
        }

        /// <summary>
        /// Null rows are rejected and an empty filter accepts every row. Otherwise a row passes
        /// when its name or address contains the filter text, ignoring case. Example: filter "db1"
        /// accepts address "DB10.0" and name "Db1_Start", and rejects a row whose name and address
        /// are both null.
        /// </summary>
        protected virtual bool OnFilterPlcInfoItem(
            PLCInfoViewModel? plcInfoVm)
        {
            if(plcInfoVm == null)
            {
                return false;
            }

            if (string.IsNullOrEmpty(_filterText))
            {
                return true;
            }
            var pinName = plcInfoVm.Name;
            var address = plcInfoVm.Address;

            if(pinName==null && address == null)
                return false;

            bool v1 = false;
            bool v2 = false;
            if (pinName != null && pinName.IndexOf(_filterText,
                StringComparison.OrdinalIgnoreCase) >= 0)
            {
                v1 = true;
            }
            if(address!=null && address.IndexOf(_filterText,
                StringComparison.OrdinalIgnoreCase) >= 0)
            {
                v2=true;
            }
            return v1 | v2;
        }
        /// <summary>
        /// Example: while the device is opened, Read and Write are enabled and the model, protocol
        /// and encoder choosers are disabled. When it is closed and a model is selected, the
        /// protocol and encoder choosers are enabled. The list-editing commands need a selected
        /// model and non-runtime mode, while Remove only needs non-runtime mode.
        /// </summary>
        public override void UpdateControlState()
        {
            var modelItemOk = Model.Items.Count > 0 && Model.SelectedIndex >= 0;
            var isConnected = Plc.Status
                == DeviceStatus.Opened;
            var isRuntime = this.IsRuntime;
            ReadCommand.IsEnabled = isConnected;
            WriteCommand.IsEnabled = isConnected;
            var ok2 = modelItemOk && !isConnected;
            Model.IsEnabled = !isConnected;
            CommunicationProtocols.IsEnabled = ok2;
            Encoder.IsEnabled = ok2;
            AddCommand.IsEnabled = modelItemOk && !isRuntime;
            RemoveAllCommand.IsEnabled = modelItemOk && !isRuntime;
            ImportCommand.IsEnabled = modelItemOk && !isRuntime;
            ExportCommand.IsEnabled = modelItemOk && !isRuntime;
            MoveDownCommand.IsEnabled = modelItemOk && !isRuntime;
            MoveUpCommand.IsEnabled = modelItemOk && !isRuntime;
            RemoveCommand.IsEnabled = !isRuntime;
            IsFilterEnaled=modelItemOk;
            base.UpdateControlState();
        }
        #region Process PlcInfoItemsView

        /// <summary>
        /// Rebuilds the view from scratch, keeping the rows' order from PlcInfoItems; it is called
        /// after every list change and every filter change.
        /// </summary>
        private void RefreshPlcItemsView()
        {
            PlcInfoItemsView.Clear();
            var items=PlcInfoItems.Where(
                OnFilterPlcInfoItem);
            PlcInfoItemsView.AddRange(items);
        }
        #endregion
        #endregion
    }

}
