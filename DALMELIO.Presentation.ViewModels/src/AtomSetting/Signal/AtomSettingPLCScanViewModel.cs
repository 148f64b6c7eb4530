/*
 * Edits the settings of a PLC scan atom: a PLC device, a polling interval and time unit, an
 * address read from that PLC, a trigger type, and a match value. Picking a device rebuilds the
 * address list from the PLC's readable addresses. Picking an address writes its ID to the setting
 * and shows the bool or the string match field to suit the address's data type. Handlers are
 * attached only after the first manual pass has filled the lists, so the selections made during
 * setup raise no handler calls.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DALMELIO.Core;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.Common;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Signal;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Signal
{
    public class AtomSettingPLCScanViewModel : AtomSettingViewModelBase
    {
        private AtomPLCScanSetting _setting;

        private ElementChoiceHeaderViewModel _deviceVM;
        private EnumChoiceHeaderViewModel _unitVM;
        private HeaderControlViewModel _intervalVM;
        private SearchableElementChoiceHeaderViewModel _addressVm;
        private EnumChoiceHeaderViewModel _triggerTypeVm;
        private HeaderControlViewModel _matchStringVM;

        private EnumChoiceHeaderViewModel _matchBoolVM;

        private HeaderControlViewModel _manualDataVM;
        private HeaderControlViewModel _showQuestionMessageBoxVM;

        public AtomSettingPLCScanViewModel(IAtom atom)
            : base(atom)
        {
        }

        protected override void InitializeSettingItems()
        {
            _setting = InputSetting as AtomPLCScanSetting;
            if (_setting != null)
            {
                var devices = new ObservableCollection<ElementViewModelBase>();
                // Only IPLC devices are listed, so every entry except "None" can be cast to IPLC
                // in OnDeviceSelectItemChanged.
                IEnumerable<IDevice> plcs = ServiceManager.Instance.GetService<IDeviceService>().Devices.Where(x => x is IPLC);
                devices.Add(new ElementStringVM { Value = "-1", Description = "None" });
                foreach (IDevice item in plcs)
                {
                    devices.Add(new ElementStringVM { Value = item.Id, Description = item.DisplayName });
                }
                ElementViewModelBase sdevice = devices[0];
                if (_setting.DeviceID != null)
                {
                    // A stored DeviceID that matches no entry leaves sdevice null, so IndexOf
                    // passes -1 as the initial index.
                    sdevice = devices.FirstOrDefault(t => t.GetValue().ToString().Equals(_setting.DeviceID));
                }
                _deviceVM = new ElementChoiceHeaderViewModel("Atom.PLCScan.Device", devices.IndexOf(sdevice), devices)
                {
                    IsNeedTranslateItem = false
                };

                _triggerTypeVm = new EnumChoiceHeaderViewModel("Atom.PLCScan.TriggerType", typeof(PLCTriggerType), _setting.TriggerType);
                _unitVM = new EnumChoiceHeaderViewModel("Atom.PLCScan.Unit", typeof(PLCTimeUnitType), _setting.UnitType);
                // The interval box enforces a minimum of 0; the unit choice sets what the number
                // means.
                _intervalVM = new IntTextBoxHeaderViewModel("Atom.PLCScan.Interval", x => { _setting.Interval = x; }, () => _setting.Interval) { MinValue = 0 };

                // The address list starts with only the "None" entry and is rebuilt by
                // OnDeviceSelectItemChanged below.
                var plcInfos = GetAddressVms();
                _addressVm = new SearchableElementChoiceHeaderViewModel("Atom.PLCScan.Address", 0, plcInfos, "Description");
                _matchBoolVM = new EnumChoiceHeaderViewModel("Atom.PLCScan.Value", typeof(TrueFalseEnum), _setting.MatchBoolValue);
                _matchStringVM = new StringTextBoxHeaderViewModel("Atom.PLCScan.Value", x => { _setting.MatchStringValue = x; }, () => _setting.MatchStringValue);
                _manualDataVM = new StringTextBoxHeaderViewModel("Atom.DataReceived.ManualData", x => { _setting.ManualData = x; }, () => _setting.ManualData);
                _showQuestionMessageBoxVM = new CheckBoxHeaderViewModel("Atom.DataReceived.ShowQuestionMessageBox", x => { _setting.ShowQuestionMessageBox = x; }, () => _setting.ShowQuestionMessageBox);
                Items.Add(_deviceVM);
                Items.Add(_unitVM);
                Items.Add(_intervalVM);
                Items.Add(_addressVm);
                Items.Add(_triggerTypeVm);
                Items.Add(_matchBoolVM);
                Items.Add(_matchStringVM);
                Items.Add(_manualDataVM);
                Items.Add(_showQuestionMessageBoxVM);
                // The device handler runs first because it fills the address list and picks the
                // stored address, which the address handler then reads. Both run before the
                // handlers are attached, so setting SelectedItem here does not re-enter
                // OnAddressSelectItemChanged.
                OnDeviceSelectItemChanged(this, EventArgs.Empty);
                OnAddressSelectItemChanged(this, EventArgs.Empty);
                _deviceVM.SelectItemChanged += OnDeviceSelectItemChanged;
                _triggerTypeVm.SelectItemChanged += OnTriggerTypeSelectItemChanged;
                _unitVM.SelectItemChanged += OnUnitSelectItemChanged;
                _addressVm.SelectItemChanged += OnAddressSelectItemChanged;
                _matchBoolVM.SelectItemChanged += OnMatchBoolSelectItemChanged;
            }
        }

        private void OnDeviceSelectItemChanged(object sender, EventArgs e)
        {
            if (_deviceVM.SelectedItem != null)
            {
                // Entries are ElementStringVM whose Value holds the device id, so "None" ("-1")
                // finds no device.
                var device = ServiceManager.Instance.GetService<IDeviceService>().Devices.FirstOrDefault(x => x.Id == ((ElementStringVM)_deviceVM.SelectedItem).Value);
                if (device != null)
                {
                    var plcInfos = GetAddressVms();
                    var plc = device as IPLC;
                    foreach (var plcDevice in plc.ReadAddressInfos)
                    {
                        // Only single-element addresses and string addresses can be chosen. For
                        // example, a Bool address with Length 1 is listed, a numeric address with
                        // Length 4 is skipped, and a String address is listed at any length.
                        if (plcDevice.Length == 1 || plcDevice.DataType == PLCDataTypeEnum.String)
                        {
                            plcInfos.Add(new ElementPLCInfoVM()
                            {
                                Value = plcDevice,
                                Description = plc.GetIPlcDataInfoDescription(plcDevice),
                            });
                        }
                    }
                    var sitem = plcInfos[0];
                    // The stored address is looked up by ID only when the setting has a device and
                    // an address; if no ID matches, sitem becomes null.
                    if (_setting.Device != null && !string.IsNullOrEmpty(_setting.Address))
                    {
                        sitem = plcInfos.FirstOrDefault(t => ((IPlcDataInfo)t.GetValue()).ID.Equals(_setting.Address));

                    }
                    // The list is replaced before the selection is set, so that the chosen item is
                    // one of the new entries.
                    _addressVm.UpdateItems(plcInfos);
                    _addressVm.SelectedItem = sitem;
                    // Unlike the address, the device id is written here, and "-1" is written when
                    // the selection resolves to no device.
                    _setting.DeviceID = device.Id;
                }
                else
                {
                    var plcs = GetAddressVms();
                    _addressVm.UpdateItems(plcs);
                    _addressVm.SelectedItem = plcs[0];
                    _setting.DeviceID = "-1";
                }
            }
        }

        /// <summary>
        /// Returns a new collection on each call, holding only a "None" entry whose value is
        /// PLCInfo.Empty(); callers append the PLC's addresses to it.
        /// </summary>
        private ObservableCollection<ElementViewModelBase> GetAddressVms()
        {
            return new ObservableCollection<ElementViewModelBase>
            {
                new ElementPLCInfoVM
                {
                    Value=PLCInfo.Empty(),
                    Description="None"
                }
            };
        }

        private void OnAddressSelectItemChanged(object sender, EventArgs e)
        {
            // With no selection, the stored Address stays as it is, but visibility is still
            // refreshed.
            var selectPlcinfo = _addressVm.SelectedItem?.GetValue() as IPlcDataInfo;
            if (selectPlcinfo != null)
            {
                // An ID of "-1" marks the "None" address, and the setting stores that same marker.
                if (selectPlcinfo.ID == "-1")
                {
                    _setting.Address = "-1";
                }
                else
                {
                    _setting.Address = selectPlcinfo.ID;
                }
            }
            UpdateControlStatus();
        }

        private void OnTriggerTypeSelectItemChanged(object sender, EventArgs e)
        {
            _setting.TriggerType = (PLCTriggerType)_triggerTypeVm.SelectedItem.Value;
            UpdateControlStatus();
        }

        /// <summary>
        /// Shows the bool or the string match field to suit the selected address's data type; both
        /// are hidden for "None" and for the Change trigger, which needs no match value.
        /// </summary>
        protected override void UpdateControlStatus()
        {
            base.UpdateControlStatus();
            // These two fields are enabled again after the base call, whatever the trigger or
            // address.
            _manualDataVM.IsEnabled = true;
            _showQuestionMessageBoxVM.IsEnabled = true;
            // If nothing is selected, the match fields keep their current visibility, although the
            // Change check below can still hide them.
            var selectplcInfo = _addressVm.SelectedItem?.GetValue() as IPlcDataInfo;
            if (selectplcInfo != null)
            {
                if (selectplcInfo.ID == "-1")
                {
                    _setting.Address = "-1";
                    _matchBoolVM.IsVisible = false;
                    _matchStringVM.IsVisible = false;
                }
                else
                {
                    _setting.Address = selectplcInfo.ID;
                    if (selectplcInfo.DataType == PLCDataTypeEnum.Bool)
                    {
                        _matchBoolVM.IsVisible = true;
                        _matchStringVM.IsVisible = false;
                    }
                    else
                    {
                        _matchBoolVM.IsVisible = false;
                        _matchStringVM.IsVisible = true;
                    }
                }
            }
            // This check comes after the data-type choice on purpose, so that Change overrides it
            // and hides both fields even for a valid address.
            if (_setting.TriggerType == PLCTriggerType.Change)
            {
                _matchBoolVM.IsVisible = false;
                _matchStringVM.IsVisible = false;
            }
        }

        private void OnUnitSelectItemChanged(object sender, EventArgs e)
        {
            // The unit choice is stored as soon as it changes and does not affect visibility.
            _setting.UnitType = (PLCTimeUnitType)_unitVM.SelectedItem.Value;
        }

        private void OnMatchBoolSelectItemChanged(object sender, EventArgs e)
        {
            // Only the bool match is written through a handler; the string match is written by its
            // text box lambda.
            _setting.MatchBoolValue = (TrueFalseEnum)_matchBoolVM.SelectedItem.Value;
        }

        /// <summary>
        /// Detaches the handlers attached at the end of InitializeSettingItems and cleans all nine
        /// child view models.
        /// </summary>
        protected override void OnClean()
        {
            base.OnClean();

            _triggerTypeVm.SelectItemChanged -= OnTriggerTypeSelectItemChanged;
            _deviceVM.SelectItemChanged -= OnDeviceSelectItemChanged;
            _unitVM.SelectItemChanged -= OnUnitSelectItemChanged;
            _addressVm.SelectItemChanged -= OnAddressSelectItemChanged;
            _matchBoolVM.SelectItemChanged -= OnMatchBoolSelectItemChanged;
            _deviceVM.Clean();
            _unitVM.Clean();
            _intervalVM.Clean();
            _addressVm.Clean();
            _triggerTypeVm.Clean();
            _matchBoolVM.Clean();
            _matchStringVM.Clean();
            _manualDataVM.Clean();
            _showQuestionMessageBoxVM.Clean();
        }
    }

    /// <summary>
    /// A list entry whose value is an IPlcDataInfo, used for the address choices; GetValue on it
    /// returns that info, from which the ID and data type are read.
    /// </summary>
    public class ElementPLCInfoVM : ElementViewModel<IPlcDataInfo>
    {
        public ElementPLCInfoVM()
        {
        }
        public ElementPLCInfoVM(Action<ElementViewModelBase> valueChangedCallBack) : base(valueChangedCallBack)
        {
        }
    }
}
