/*
 * Edits a PLC-write atom's settings: which PLC device to write to, a timeout, and an ordered list
 * of rows that each pair a write address with a value. Each row wraps one WritePlcInfo held in the
 * setting. Add, delete, move and clear change the row collection and the setting together and in
 * the same order, so row index i stays matched to AddressInfos index i. Choosing another device
 * tells the atom about the change and drops every row, because rows point at the old device's
 * addresses. Each row lists the current device's write addresses and rebuilds its value editor
 * when the chosen address has a different data type.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DALMELIO.Core.Collections;
using DALMELIO.Core.Enums;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.Common;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.CommonIO;
using DALMELIO.Core;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.CommonIO
{
    public class AtomSettingPLCWriteViewModel : AtomSettingViewModelBase
    {
        /// <summary>
        /// The atom's setting cast to AtomPLCWriteSetting; every command below changes it alongside
        /// WritePlcItems.
        /// </summary>
        private AtomPLCWriteSetting _setting;
        private IDeviceService _deviceService;

        /// <summary>
        /// 增加
        /// </summary>
        public ButtonCommand AddCommand { get; private set; }

        /// <summary>
        /// 清空
        /// </summary>
        public ButtonCommand ClearCommand { get; private set; }

        /// <summary>
        /// 下移
        /// </summary>
        public ButtonCommand MoveDownCommand { get; private set; }

        /// <summary>
        /// 上移
        /// </summary>
        public ButtonCommand MoveUpCommand { get; private set; }

        /// <summary>
        /// 删除
        /// </summary>
        public ButtonCommand DeleteCommand { get; private set; }
        /// <summary>
        /// 设备选项
        /// </summary>
        public ElementChoiceHeaderViewModel AvaliableDevicesVM { get; private set; }

        /// <summary>
        /// 超时时间
        /// </summary>
        public IntTextBoxHeaderViewModel TimeoutVM { get; private set; }

        /// <summary>
        /// 项目集合
        /// </summary>
        public ObservableCollection<WritePlcItemViewModel> WritePlcItems { get; } = new ObservableCollection<WritePlcItemViewModel>();

        public override AtomSettingWindowSize WindowSize => AtomSettingWindowSize.MediumLarge;

        public AtomSettingPLCWriteViewModel(IAtom atom) : base(atom)
        {

        }

        /// <summary>
        /// 初始 界面 子项
        /// </summary>
        protected override void InitializeSettingItems()
        {
            base.InitializeSettingItems();

            AddCommand = new ButtonCommand("AddCommand", OnAddCommand);
            ClearCommand = new ButtonCommand("ClearCommand", OnClearCommand);
            MoveDownCommand = new ButtonCommand("MoveDownCommand", OnMoveDownCommandExecuted);
            MoveUpCommand = new ButtonCommand("MoveUpCommand", OnMoveUpCommandExecuted);
            DeleteCommand = new ButtonCommand("Delete", OnDeleteCommandExecuted)
            {
                Icon = IconEnum.Delete
            };

            // Set here, not in the constructor; the device list, timeout and rows built below all
            // read it.
            _setting = Atom.Setting as AtomPLCWriteSetting;
            _deviceService = ServiceManager.Instance.GetService<IDeviceService>();

            var list = GetAvaliableDevices();
            // FindIndex gives -1 when the stored DeviceID matches none of the offered PLC devices.
            AvaliableDevicesVM = new ElementChoiceHeaderViewModel("Atom.PLCWrite.Devices", list.FindIndex(p => p.Value == _setting.DeviceID), list)
            {
                IsNeedTranslateItem = false
            };

            // The timeout is read from and written to the setting directly through these getter
            // and setter lambdas.
            TimeoutVM = new IntTextBoxHeaderViewModel("Atom.PLCWrite.Timeout", p => { _setting.Timeout = p; }, () => _setting.Timeout);

            // One row is built per stored info, in stored order, which sets up the index match
            // between rows and AddressInfos.
            foreach (var item in _setting.AddressInfos)
            {
                Add(item);
            }

            // The handler is attached only after the initial selection exists, so building the
            // choice cannot trigger the clear-all in OnDeviceSelectedItemChanged.
            AvaliableDevicesVM.SelectItemChanged += OnDeviceSelectedItemChanged;
        }

        protected override void UpdateControlStatus()
        {
            base.UpdateControlStatus();
            // While running, every list command and the device choice are locked; the timeout
            // stays editable in both states.
            var isRun = IsRuntime;
            AddCommand.IsEnabled=!isRun;
            ClearCommand.IsEnabled=!isRun;
            MoveDownCommand.IsEnabled= !isRun;
            MoveUpCommand.IsEnabled= !isRun;
            DeleteCommand.IsEnabled= !isRun;

            TimeoutVM.IsEnabled = true;
            AvaliableDevicesVM.IsEnabled = !isRun;
        }

        private void OnMoveUpCommandExecuted(object obj)
        {
            if (obj is WritePlcItemViewModel item)
            {
                if (WritePlcItems.Count <= 1)
                    return;

                var index = WritePlcItems.IndexOf(item);
                // The index check covers both an item that is not in the list (-1) and one already
                // at the top. For example, with rows [A,B,C], moving B gives index 1, Move(1,0)
                // yields [B,A,C], and MoveIndex(1,0) makes the same change in the setting.
                if (index <= 0)
                    return;

                WritePlcItems.Move(index, index - 1);

                _setting.MoveIndex(index, index - 1);
            }
        }

        private void OnMoveDownCommandExecuted(object obj)
        {
            if (obj is WritePlcItemViewModel item)
            {
                if (WritePlcItems.Count <= 1)
                    return;

                var index = WritePlcItems.IndexOf(item);
                // -1 means the item is not in the list; the last row cannot move further down.
                if (index < 0 || index == WritePlcItems.Count - 1)
                    return;

                WritePlcItems.Move(index, index + 1);

                _setting.MoveIndex(index, index + 1);
            }
        }

        protected override void OnClean()
        {
            // Detached first so no device change can clear rows while they are being cleaned.
            AvaliableDevicesVM.SelectItemChanged -= OnDeviceSelectedItemChanged;

            WritePlcItems.Foreach(p => p.Clean());

            base.OnClean();
        }

        /// <summary>
        /// 设备切换
        /// </summary>
        private void OnDeviceSelectedItemChanged(object sender, EventArgs e)
        {
            (Atom as AtomPLCWrite).UpdateDevice(_setting.DeviceID, AvaliableDevicesVM.SelectedItem?.GetValue() as string);
            // UpdateDevice runs first because it receives the old ID, which is still in _setting
            // until this line overwrites it.
            _setting.DeviceID = AvaliableDevicesVM.SelectedItem?.GetValue() as string;

            // The rows refer to the previous device's addresses, so all rows and stored infos are
            // dropped here without the confirmation that ClearCommand asks for.
            InnerClearAll();
        }

        private List<ElementStringVM> GetAvaliableDevices()
        {
            var devices = new List<ElementStringVM>();

            // The service's devices are copied into a new list and then iterated; only IPLC
            // devices are offered, with the display name as text and Id as value.
            var allDevices = new List<IDevice>(_deviceService.Devices);
            foreach (var device in allDevices)
            {
                if (device is IPLC)
                {
                    devices.Add(new ElementStringVM()
                    { Description = device.DisplayName, Value = device.Id });
                }
            }

            return devices;
        }

        private void OnAddCommand(object obj)
        {
            // The setting creates and stores the info first, and the row then wraps that same
            // instance, keeping both lists in step.
            var plcInfo = _setting.AddInfo();

            Add(plcInfo);
        }

        private void Add(WritePlcInfo writePlcInfo)
        {
            // Each row gets the atom so it can read the current DeviceID and list that device's
            // addresses.
            var plcItem = new WritePlcItemViewModel(Atom as AtomPLCWrite, writePlcInfo);
            WritePlcItems.Add(plcItem);
        }

        private void OnClearCommand(object obj)
        {
            // Only a Yes answer clears; any other answer leaves rows and setting untouched.
            if (ServiceManager.Instance.GetService<IMessageBoxService>().
                ShowMessageBox("Tips", "Atom.PLCWrite.RemoveAllTips", "AtomSettingWindow", MessageBoxButtonEnum.YesNo) == MessageBoxResultExtend.Yes)
            {
                InnerClearAll();
            }
        }


        private void InnerClearAll()
        {
            // Rows are cleaned before the collection is emptied so each one detaches its address
            // handler.
            WritePlcItems.Foreach(p => p.Clean());

            WritePlcItems.Clear();
            _setting.Clear();
        }

        private void OnDeleteCommandExecuted(object sender)
        {
            if (sender is WritePlcItemViewModel item)
            {
                if (ServiceManager.Instance.GetService<IMessageBoxService>().
                      ShowMessageBox("Tips", "Atom.PLCWrite.RemoveItemTips", "AtomSettingWindow", MessageBoxButtonEnum.YesNo) == MessageBoxResultExtend.Yes)
                {
                    // The info is removed from the setting by instance, then the row is cleaned
                    // and removed; declining leaves both untouched.
                    _setting.RemoveInfo(item.PlcInfo);
                    item.Clean();
                    WritePlcItems.Remove(item);
                }
            }
        }
    }

    /// <summary>
    /// One row: an address choice filled from the selected PLC's write addresses, and a value
    /// editor bound to PlcInfo.WriteValue.
    /// </summary>
    public class WritePlcItemViewModel : ViewModel
    {
        private AtomPLCWriteSetting _setting;
        private AtomPLCWrite _atomPLCWrite;

        private IDeviceService _deviceService;

        /// <summary>
        /// Replaced by a new editor whenever the value type changes; the setter raises change
        /// notification so the view picks up the new instance.
        /// </summary>
        private RefItemControlViewModel _writeValueVm;

        public WritePlcInfo PlcInfo { get; set; }

        /// <summary>
        /// 地址选项
        /// </summary>
        public SearchableElementChoiceHeaderViewModel AvaliableAddressVM { get;  }

        /// <summary>
        /// 写值选项
        /// </summary>
        public RefItemControlViewModel WriteValueVM
        {
            get
            {
                return _writeValueVm;
            }
            set
            {
                _writeValueVm = value;
                RaisePropertyChanged("WriteValueVM");
            }
        }

        public WritePlcItemViewModel(AtomPLCWrite atom, WritePlcInfo info)
        {
            _atomPLCWrite = atom;

            _deviceService = ServiceManager.Instance.GetService<IDeviceService>();
            _setting = atom.Setting as AtomPLCWriteSetting;

            PlcInfo = info;

            var list = GetAvaliableAddress();
            // The index is -1 when AddressID is not offered, and the list is empty when no PLC
            // device is selected.
            AvaliableAddressVM= new SearchableElementChoiceHeaderViewModel("Atom.PLCWrite.Address", list.FindIndex(p=>p.Value==info.AddressID),list, "Description");
            
            UpdateWriteValueVM();

            AvaliableAddressVM.SelectItemChanged += OnAddressSelectedItemChanged;
        }

        /// <summary>
        /// Reloads the addresses for the current DeviceID and reselects the stored AddressID by
        /// value, giving -1 if it is no longer offered.
        /// </summary>
        public void UpdateAvaliableAddress()
        {
            var list = GetAvaliableAddress();
            AvaliableAddressVM.UpdateItems(list);
            AvaliableAddressVM.SelectedIndex = list.FindIndex(p => p.Value == PlcInfo.AddressID);
        }

        private void OnAddressSelectedItemChanged(object sender, EventArgs e)
        {
            var addressId = AvaliableAddressVM.SelectedItem?.GetValue() as string;

            // The new ID is stored even when the selection is empty and the ID is null.
            PlcInfo.AddressID = addressId;

            // The device is looked up again on each change; if it is missing, is not a PLC, or
            // lacks this write address, only AddressID changes.
            var device = _deviceService.Devices.FirstOrDefault(p => p.Id == _setting.DeviceID) as IPLC;

            var addressInfo=device?.WriteAddressInfos.FirstOrDefault(x => x.ID == addressId);
            if (device != null && addressInfo!=null)
            {
                // The setting's info with this address ID supplies the current value type. On a
                // mismatch, the setting changes the value's type and a fresh editor is built to
                // match it.
                var originalWriteValue = _setting.AddressInfos.First(x=>x.AddressID== addressId);
                if (addressInfo.Type!= originalWriteValue.WriteValue.Type)
                {
                    _setting.UpdateWriteValueType(originalWriteValue, addressInfo.Type);
                    UpdateWriteValueVM();
                }
            }
        }

        private void UpdateWriteValueVM()
        {
            // The editor works on PlcInfo.WriteValue within the atom's setting, so edits go
            // straight into the stored info.
            WriteValueVM = new AtomRefItemControlViewModel(_atomPLCWrite, _atomPLCWrite.Setting, PlcInfo.WriteValue)
            {
                Description = "Atom.PLCWrite.WriteValue"
            };
        }

        private List<ElementStringVM> GetAvaliableAddress()
        {
            // An empty list is returned when DeviceID matches no device or the device is not an
            // IPLC.
            var plc = _deviceService.Devices.FirstOrDefault(p => p.Id == _setting.DeviceID) as IPLC;
            if (plc == null)
                return new List<ElementStringVM>();

            var addressLst = new List<ElementStringVM>();
            foreach (var item in plc.WriteAddressInfos)
            {
                addressLst.Add(new ElementStringVM()
                {
                    Description = plc.GetIPlcDataInfoDescription(item),
                    Value = item.ID,
                });
            }

            return addressLst;
        }


        protected override void OnClean()
        {
            // Detaches the address handler that the constructor attached.
            AvaliableAddressVM.SelectItemChanged -= OnAddressSelectedItemChanged;

            base.OnClean();
        }
    }
}
