/*
 * Builds the settings panel for a PLC read atom. The panel has a list of IPLC devices, a
 * searchable list of the selected PLC's read addresses, a true/false match switch, a match value
 * and a timeout. The address list depends on the stored DeviceID, so a device change rebuilds it.
 * An address change may replace the match value item when the address's data type differs from the
 * current match value type. The match switch drives UpdateControlStatus, which shows the match
 * value and timeout only when matching is on, and the handlers attached at initialization are
 * detached in OnClean.
 */
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.Common;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Core;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.CommonIO;
using DALMELIO.Infrastructure.Enums;
using System;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.CommonIO
{
    /// <summary>
    /// PLC读取指令设置框
    /// </summary>
    public class AtomSettingPLCReadViewModel : AtomSettingViewModelBase
    {
        #region Fields

        /// <summary>
        /// 设置框
        /// </summary>
        private AtomPLCReadSetting _setting;

        private IDeviceService _deviceService;

        private ElementChoiceHeaderViewModel _avaliableDevicesVM;

        /// <summary>
        /// 读取地址
        /// </summary>
        private SearchableElementChoiceHeaderViewModel _avaliableAddressVM;

        /// <summary>
        /// 需要匹配
        /// </summary>
        private EnumChoiceHeaderViewModel _needMatchVM;

        /// <summary>
        /// 匹配值
        /// </summary>
        private RefItemControlViewModel _matchValueVM;

        /// <summary>
        /// 超时
        /// </summary>
        private IntTextBoxHeaderViewModel _timeoutVM;

        #endregion

        #region Constructors

        public AtomSettingPLCReadViewModel(IAtom atom)
            : base(atom) { }

        #endregion

        #region Methods

        protected override void InitializeSettingItems()
        {
            // Everything below, including the handler subscriptions and the first
            // UpdateControlStatus call, runs only when the input setting is an AtomPLCReadSetting.
            _setting = InputSetting as AtomPLCReadSetting;
            if (_setting != null)
            {
                _deviceService = ServiceManager.Instance.GetService<IDeviceService>();

                var devices = GetAvaliableDevices();
                // Addresses come from the DeviceID already stored, so the initial address list
                // belongs to the preselected device; when no PLC matches, the list is empty.
                var addresses = GetAvaliableAddress();
                _needMatchVM = new EnumChoiceHeaderViewModel(
                    description: "Atom.PLCRead.NeedMatch",
                    enumType: typeof(TrueFalseEnum),
                    defaultSelectedItem: _setting.MatchBoolValue);

                _avaliableDevicesVM = new ElementChoiceHeaderViewModel(
                    description: "Atom.PLCRead.Devices",
                    defaultSelectedItem: devices.FindIndex(p => p.Value == _setting.DeviceID),
                    items: devices)
                { IsNeedTranslateItem = false };

                _avaliableAddressVM = new SearchableElementChoiceHeaderViewModel(
                    description: "Atom.PLCRead.Address",
                    defaultSelectedItem: addresses.FindIndex(p => p.Value == _setting.Address),
                    items: addresses,
                    "Description");

                // OnAddressSelectedItemChanged may replace this instance when the address's data
                // type changes, and it updates both this field and the matching Items slot.
                _matchValueVM = new AtomRefItemControlViewModel(Atom, _setting, _setting.MatchValueBase)
                {
                    Description = "Atom.PLCRead.MatchValue",
                };

                // Timeout is read and written straight through these delegates on the setting.
                _timeoutVM = new IntTextBoxHeaderViewModel(
                  description: "Atom.PLCRead.Timeout",
                  setAction: p => _setting.Timeout = p,
                  getAction: () => _setting.Timeout);

                // The order of these adds sets the display order, and a replaced match value item
                // is put back at the same index, so the order holds.
                Items.Add(_avaliableDevicesVM);
                Items.Add(_avaliableAddressVM);
                Items.Add(_needMatchVM);
                Items.Add(_matchValueVM);
                Items.Add(_timeoutVM);

                _avaliableDevicesVM.SelectItemChanged += OnDeviceSelectedItemChanged;
                _avaliableAddressVM.SelectItemChanged += OnAddressSelectedItemChanged;
                _needMatchVM.SelectItemChanged += OnNeedMatchItemChanged;
                // Called once here so visibility reflects the stored MatchBoolValue before any
                // user change.
                UpdateControlStatus();
            }
        }
        private void OnNeedMatchItemChanged(object sender, System.EventArgs e)
        {
            // Casts the selected enum item's value back to TrueFalseEnum before storing it.
            _setting.MatchBoolValue = (TrueFalseEnum)_needMatchVM.SelectedItem.Value;
            UpdateControlStatus();
        }
        protected override void UpdateControlStatus()
        {
            base.UpdateControlStatus();
            // Match value and timeout are shown only when MatchBoolValue is True, and hidden when
            // it is False.
            _matchValueVM.IsVisible = _setting.MatchBoolValue == TrueFalseEnum.True;
            _timeoutVM.IsVisible = _setting.MatchBoolValue == TrueFalseEnum.True;

            // Both items are re-enabled on every call, whatever the runtime state.
            _matchValueVM.IsEnabled = true;
            _timeoutVM.IsEnabled = true;
        }

        /// <summary>
        /// UpdateDevice receives the old DeviceID, which the setting still holds, and the newly
        /// selected Id, so it must run before DeviceID is overwritten. The address list is then
        /// rebuilt for the new device and reselected by the stored Address. For example, if Address
        /// "X" is not among the new PLC's read addresses, FindIndex yields -1.
        /// </summary>
        private void OnDeviceSelectedItemChanged(object sender, System.EventArgs e)
        {
            (Atom as AtomPLCRead).UpdateDevice(_setting.DeviceID, _avaliableDevicesVM.SelectedItem?.GetValue() as string);
            _setting.DeviceID = _avaliableDevicesVM.SelectedItem?.GetValue() as string;

            var addresses = GetAvaliableAddress();
            _avaliableAddressVM.UpdateItems(addresses);
            _avaliableAddressVM.SelectedIndex = addresses.FindIndex(p => p.Value == _setting.Address);

        }

        /// <summary>
        /// Stores the chosen address Id, then looks up that address's data info on the PLC. When
        /// the PLC or the info is missing, only the control status is refreshed. When the info's
        /// type differs from the match value type, the old item is cleaned and the setting switches
        /// MatchValueBase to the new type. A fresh item is then built and put in the same Items
        /// slot, and the atom's output type is changed to match.
        /// </summary>
        private void OnAddressSelectedItemChanged(object sender, System.EventArgs e)
        {
            _setting.Address = _avaliableAddressVM.SelectedItem?.GetValue() as string;

            // The as cast gives null for a device that is not an IPLC, and ?. then skips the
            // address search.
            var plc = _deviceService[_setting.DeviceID] as IPLC;
            var dataInfo = plc?.ReadAddressInfos.FirstOrDefault(x => x.ID == _setting.Address);
            if (dataInfo != null)
            {
                if (dataInfo.Type != _setting.MatchValueBase.Type)
                {
                    // The index is taken before the replacement, so the new item lands at the old
                    // position and the panel order stays the same.
                    var index = Items.IndexOf(_matchValueVM);
                    Items[index].Clean();
                    _setting.UpdateMatchValueType(dataInfo.Type);
                    _matchValueVM = new AtomRefItemControlViewModel(Atom, _setting, _setting.MatchValueBase)
                    {
                        Description = "Atom.PLCRead.MatchValue",
                    };
                    Items[index] = _matchValueVM;
                    (Atom as AtomPLCRead).ChangeOutputType(dataInfo.Type);
                }
            }

            UpdateControlStatus();
        }
        #endregion

        #region Helper

        /// <summary>
        /// Iterates a copy of the device collection and keeps only IPLC devices.
        /// </summary>
        private List<ElementStringVM> GetAvaliableDevices()
        {
            var devices = new List<ElementStringVM>();
            foreach (var temp in new List<IDevice>(_deviceService.Devices))
            {
                if (temp is IPLC)
                    devices.Add(new ElementStringVM { Description = temp.DisplayName, Value = temp.Id });
            }

            return devices;
        }

        /// <summary>
        /// Looks up the device whose Id equals the stored DeviceID and returns an empty list when
        /// there is none or it is not an IPLC. Otherwise each read address becomes an entry with
        /// the PLC's description text and the address ID as its value.
        /// </summary>
        private List<ElementStringVM> GetAvaliableAddress()
        {
            var plc = _deviceService.Devices.FirstOrDefault(p => p.Id == _setting.DeviceID) as IPLC;
            if (plc == null) return new List<ElementStringVM>();

            List<ElementStringVM> addresses = new List<ElementStringVM>();
            foreach (var temp in plc.ReadAddressInfos)
            {
                addresses.Add(new ElementStringVM { Description = plc.GetIPlcDataInfoDescription(temp), Value = temp.ID });
            }

            return addresses;
        }
        #endregion

        #region OnClean

        protected override void OnClean()
        {
            // Detaches the three handlers attached in InitializeSettingItems before base cleanup.
            _avaliableDevicesVM.SelectItemChanged -= OnDeviceSelectedItemChanged;
            _avaliableAddressVM.SelectItemChanged -= OnAddressSelectedItemChanged;
            _needMatchVM.SelectItemChanged -= OnNeedMatchItemChanged;

            base.OnClean();
        }

        #endregion
    }

    /// <summary>
    /// Choice item type that passes its arguments straight to ElementChoiceHeaderViewModel and adds
    /// no behavior of its own.
    /// </summary>
    public class ElementRadiosChoiceHeaderViewModel : ElementChoiceHeaderViewModel
    {
        public ElementRadiosChoiceHeaderViewModel(
            string description,
            int defaultSelectedItem,
            IEnumerable<ElementViewModelBase> items) : base(description, defaultSelectedItem, items)
        {
        }
    }
}
