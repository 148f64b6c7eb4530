/*
 * Builds the settings panel for an OPC subscription signal atom and writes the user's choices
 * straight into the atom's setting object. InitializeSettingItems lists the OPC devices,
 * preselects the saved one, creates the editors, then runs the device and address handlers once
 * before subscribing them, so the panel opens matching the saved state. Picking a device rebuilds
 * the address list from that device's subscribed single-length read points. Picking an address
 * stores its ID and shows either the true/false editor or the text editor, depending on the
 * point's data type. Throughout, "-1" stands for no device or no address.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Core;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.OPC.Atom;
using DALMELIO.Presentation.ViewModels.AtomSetting.Signal;
using DALMELIO.Presentation.ViewModels.AtomSetting;
using DALMELIO.Presentation.ViewModels.Common;
using DALMELIO.Presentation.ViewModels.Property;

namespace DALMELIO.OPC.ViewModels
{
    internal class AtomSettingOpcSubscriptionViewModel : AtomSettingViewModelBase
    {
        /// <summary>
        /// Set from Atom.Setting in InitializeSettingItems; every handler writes into it.
        /// </summary>
        private AtomOpcSubscriptionSetting _setting;

        public ElementChoiceHeaderViewModel DeviceId { get; private set; }

        public SearchableElementChoiceHeaderViewModel AddressId { get; private set; }

        public StringTextBoxHeaderViewModel MatchStringValue { get; private set; }

        public EnumChoiceHeaderViewModel MatchBoolValue { get; private set; }

        public HeaderControlViewModel ManualData { get; private set; }

        public HeaderControlViewModel ShowQuestionMessageBox { get; private set; }

        public AtomSettingOpcSubscriptionViewModel(IAtom atom) : base(atom) { }

        protected override void InitializeSettingItems()
        {
            base.InitializeSettingItems();

            _setting = Atom.Setting as AtomOpcSubscriptionSetting;

            List<ElementViewModelBase> deviceIdVms = new List<ElementViewModelBase>();
            IDeviceService devService = ServiceManager.Instance.GetService<IDeviceService>();
            IEnumerable<IDevice> propDes = from x in devService.Devices
                                           where x is IOpcDevice
                                           select x;

            // Index 0 is the "None" entry with value "-1", which stays selected when no device ID
            // is saved.
            deviceIdVms.Add(new ElementStringVM { Value = "-1", Description = "None" });

            foreach (IDevice item in propDes)
            {
                deviceIdVms.Add(new ElementStringVM { Value = item.Id, Description = item.DisplayName });
            }

            ElementViewModelBase selectDeviceVm = deviceIdVms[0];
            if (_setting.DeviceID != null)
            {
                // If the saved ID matches no entry, FirstOrDefault gives null, and IndexOf then
                // returns -1 as the initial index.
                selectDeviceVm = deviceIdVms.FirstOrDefault(t => t.GetValue().ToString().Equals(_setting.DeviceID));
            }

            DeviceId = new ElementChoiceHeaderViewModel("Atom.OpcSubscription.Device", deviceIdVms.IndexOf(selectDeviceVm), deviceIdVms);
            // Starts with no items; OnDeviceSelectItemChanged fills it.
            AddressId = new SearchableElementChoiceHeaderViewModel("Atom.OpcSubscription.Address", "Description");

            MatchStringValue = new StringTextBoxHeaderViewModel("Atom.OpcSubscription.Value", x => _setting.MatchStringValue = x, () => _setting.MatchStringValue);
            // Unlike the text and check box editors, this one gets no setter callback;
            // OnMatchBoolSelectItemChanged writes the value back.
            MatchBoolValue = new EnumChoiceHeaderViewModel("Atom.OpcSubscription.Value", typeof(TrueFalseEnum), _setting.MatchBoolValue, null);

            ManualData = new StringTextBoxHeaderViewModel("Atom.OpcSubscription.ManualData", x => _setting.ManualData = x, () => _setting.ManualData);
            ShowQuestionMessageBox = new CheckBoxHeaderViewModel("Atom.OpcSubscription.ShowQuestionMessageBox", x => _setting.ShowQuestionMessageBox = x, () => _setting.ShowQuestionMessageBox);

            Items.Add(DeviceId);
            Items.Add(AddressId);
            Items.Add(MatchStringValue);
            Items.Add(MatchBoolValue);
            Items.Add(ManualData);
            Items.Add(ShowQuestionMessageBox);

            // Run by hand so the address list and editor visibility reflect the saved setting; the
            // device handler goes first because it fills the list the address handler reads, and
            // both run before the events are hooked.
            OnDeviceSelectItemChanged(this, EventArgs.Empty);
            OnAddressSelectItemChanged(this, EventArgs.Empty);

            DeviceId.SelectItemChanged += OnDeviceSelectItemChanged;
            AddressId.SelectItemChanged += OnAddressSelectItemChanged;
            MatchBoolValue.SelectItemChanged += OnMatchBoolSelectItemChanged;
        }

        protected override void UpdateControlStatus()
        {
            base.UpdateControlStatus();
        }

        private void OnAddressSelectItemChanged(object sender, EventArgs e)
        {
            UpdateMatchVisible();
        }

        private void UpdateMatchVisible()
        {
            // SelectedItem may be null, and its value is used only if it is a PLC data item.
            object t = AddressId.SelectedItem?.GetValue();
            IPlcDataInfo info = t as IPlcDataInfo;
            if (info != null)
            {
                _setting.AddressId = info.ID;

                // An ID of "-1" means no address: the ID is still stored, and both match editors
                // are hidden.
                if(info.ID == "-1")
                {
                    MatchBoolValue.IsVisible = false;
                    MatchStringValue.IsVisible = false;
                }
                else
                {
                    // Bool points are matched by picking true or false; every other data type is
                    // matched by typed text.
                    if (info.DataType == PLCDataTypeEnum.Bool)
                    {
                        MatchBoolValue.IsVisible = true;
                        MatchStringValue.IsVisible = false;
                    }
                    else
                    {
                        MatchBoolValue.IsVisible = false;
                        MatchStringValue.IsVisible = true;
                    }
                }
                
            }
            else
            {
                // With no usable selection, both editors are hidden and the address is reset to
                // "-1".
                MatchBoolValue.IsVisible = false;
                MatchStringValue.IsVisible = false;
                _setting.AddressId = "-1";
            }
        }

        private void OnMatchBoolSelectItemChanged(object sender, EventArgs e)
        {
            // Casts the selected value back to TrueFalseEnum, the enum this choice was built from.
            _setting.MatchBoolValue = (TrueFalseEnum)MatchBoolValue.SelectedItem.Value;
        }

        private void OnDeviceSelectItemChanged(object sender, EventArgs e)
        {
            ElementViewModelBase tt = DeviceId.SelectedItem;
            if (tt != null)
            {
                string deviceId = tt?.GetValue()?.ToString();

                IDeviceService devService = ServiceManager.Instance.GetService<IDeviceService>();
                // A device ID of "-1", or one not among the current devices, yields null and takes
                // the else branch.
                IOpcDevice dev = devService.Devices.FirstOrDefault(x => x.Id == deviceId) as IOpcDevice;
                if (dev != null)
                {
                    List<ElementViewModelBase> datas = GetDefaultAddressVms();
                    // Only subscribed read points of length 1 are offered; for example, a
                    // subscribed point of length 10 is left out.
                    foreach (IOpcDataInfo item in dev.ReadAddressInfos.OfType<IOpcDataInfo>().Where(x=>x.IsSubscribed))
                    {
                        if (item.Length == 1)
                        {
                            datas.Add(new ElementPLCInfoVM() { Value = item, Description = dev.GetIPlcDataInfoDescription(item) });
                        }
                    }

                    // Defaults to the None entry; if the saved address is not in this device's
                    // list, FirstOrDefault yields null.
                    ElementViewModelBase selectAddressVm = datas[0];

                    if (!String.IsNullOrEmpty(_setting.AddressId))
                    {
                        selectAddressVm = datas.FirstOrDefault(t => ((IPlcDataInfo)t.GetValue()).ID.Equals(_setting.AddressId));
                    }

                    // The items are replaced before the selection is set, so the selection refers
                    // to an entry in the new list.
                    AddressId.UpdateItems(datas);
                    AddressId.SelectedItem = selectAddressVm;
                    _setting.DeviceID = dev.Id;
                }
                else
                {
                    // No OPC device is chosen, so the list holds only the None address and the
                    // device ID is stored as "-1".
                    List<ElementViewModelBase> datas = GetDefaultAddressVms();
                    AddressId.UpdateItems(datas);
                    AddressId.SelectedItem = datas[0];
                    _setting.DeviceID = "-1";
                }
            }
        }

        private List<ElementViewModelBase> GetDefaultAddressVms()
        {
            List<ElementViewModelBase> datas = new List<ElementViewModelBase>();
            // Each call builds a fresh list with the None address first, which callers pick as
            // index 0.
            datas.Add(new ElementPLCInfoVM() { Value = PLCInfo.Empty(), Description = "None" });
            return datas;
        }
    }
}
