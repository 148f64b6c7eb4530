/*
 * Edits the settings of a data-received atom by building a list of header controls bound to an
 * AtomDataReceivedSetting, then changes which controls are shown to suit the chosen device. The
 * device choice drives everything else. Its handler refills the command list or the camera snap
 * list from the device, tells the atom the device id and which outputs to use, and then calls
 * UpdateControlStatus, which picks one of three layouts: camera, command list, or trigger-type
 * matching. Text and check boxes write straight into the setting through lambdas, while choice
 * controls write through their SelectItemChanged handlers.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using DALMELIO.Core;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.Common;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Services.Zalnovio.Device.Camera;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Signal;
using DALMELIO.Infrastructure.Utilities;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Signal
{
    public class AtomSettingDataReceivedViewModel : AtomSettingViewModelBase
    {
        private AtomDataReceivedSetting _setting;
        private AtomDataReceived _atomDataReceived;

        private StringTextBoxHeaderViewModel _matchDataVm;
        private HeaderControlViewModel _matchHeaderVm;
        private HeaderControlViewModel _matchSplitVm;
        private EnumChoiceHeaderViewModel _triggerTypeVm;
        private StringChoiceHeaderViewModel _cameraTriggerData;
        private ElementChoiceHeaderViewModel _deviceVM;
        private HeaderControlViewModel _manualDataVM;
        private HeaderControlViewModel _showQuestionMessageBoxVM;
        private StringChoiceHeaderViewModel _commandsVm;

        public AtomSettingDataReceivedViewModel(IAtom atom) : base(atom)
        {
        }

        protected override void InitializeSettingItems()
        {
            // Both casts use "as", so a setting of another type leaves _setting null and no
            // controls are created.
            _setting = InputSetting as AtomDataReceivedSetting;
            _atomDataReceived = Atom as AtomDataReceived;
            if (_setting != null)
            {
                var dataReceivedItems = new ObservableCollection<ElementViewModelBase>();
                // Only devices that raise data-received events are offered, and TCP data streams
                // are left out even when they raise such events.
                var devices = ServiceManager.Instance.GetService<IDeviceService>().Devices.Where(x => x is IDeviceDataReceivedEvent && !(x is ITcpDataStream)).ToList();
                // Index 0 is always the "None" entry with value "-1", the same id that
                // UpdateDeviceId receives when no device resolves.
                dataReceivedItems.Add(new ElementStringVM() { Value = "-1", Description = "None" });
                foreach (IDevice item in devices)
                {
                    dataReceivedItems.Add(new ElementStringVM() { Value = item.Id, Description = item.DisplayName });
                }
                ElementViewModelBase slected = dataReceivedItems[0];
                if (_setting.DeviceID != null)
                {
                    // If no entry's value equals the stored DeviceID, slected becomes null and
                    // IndexOf returns -1 as the initial index.
                    slected = dataReceivedItems.FirstOrDefault(t => t.GetValue().ToString().Equals(_setting.DeviceID));
                }
                _deviceVM = new ElementChoiceHeaderViewModel("Atom.DataReceived.Device", dataReceivedItems.IndexOf(slected), dataReceivedItems) { IsNeedTranslateItem = false };
                _deviceVM.SelectItemChanged += OnDeviceSelectItemChanged;

                _triggerTypeVm = new EnumChoiceHeaderViewModel("Atom.DataReceived.TriggerType", typeof(TriggerType), _setting.TriggerType);
                _triggerTypeVm.SelectItemChanged += OnTriggerTypeSelectItemChanged;

                // Each text box reads and writes its setting property through the getter and
                // setter lambdas, so edits reach _setting without an event handler.
                _matchDataVm = new StringTextBoxHeaderViewModel("Atom.DataReceived.Data", x => { _setting.MatchDataStr = x; }, () => _setting.MatchDataStr);
                _matchHeaderVm = new StringTextBoxHeaderViewModel("Atom.DataReceived.Header", x => { _setting.MatchHeaderStr = x; }, () => _setting.MatchHeaderStr);
                _matchSplitVm = new StringTextBoxHeaderViewModel("Atom.DataReceived.Split", x => { _setting.MatchSplitStr = x; }, () => _setting.MatchSplitStr);
                _manualDataVM = new StringTextBoxHeaderViewModel("Atom.DataReceived.ManualData", x => { _setting.ManualData = x; }, () => _setting.ManualData);
                _showQuestionMessageBoxVM = new CheckBoxHeaderViewModel("Atom.DataReceived.ShowQuestionMessageBox", x => { _setting.ShowQuestionMessageBox = x; }, () => _setting.ShowQuestionMessageBox);
                // The command list and the camera trigger list start empty;
                // OnDeviceSelectItemChanged fills them once a device is known.
                _commandsVm = new StringChoiceHeaderViewModel("Atom.DataReceived.Data", string.Empty, Array.Empty<string>());
                _commandsVm.SelectItemChanged += _commandsVm_SelectItemChanged;
                _cameraTriggerData = new StringChoiceHeaderViewModel("Atom.DataReceived.CameralTriggerData", string.Empty, Array.Empty<string>());
                _cameraTriggerData.SelectItemChanged += OnCameraTriggerDataSelectItemChanged;

                Items.Add(_deviceVM);
                Items.Add(_triggerTypeVm);
                Items.Add(_matchDataVm);
                Items.Add(_commandsVm);
                Items.Add(_matchHeaderVm);
                Items.Add(_matchSplitVm);
                Items.Add(_cameraTriggerData);
                Items.Add(_manualDataVM);
                Items.Add(_showQuestionMessageBoxVM);

                // The handlers are run once by hand to fill the lists, push the device id and set
                // visibility for the stored setting; they ignore sender and e, so passing null is
                // harmless.
                OnDeviceSelectItemChanged(null, null);
                OnTriggerTypeSelectItemChanged(null, null);
            }
        }

        /// <summary>
        /// A device's commands are stored in MatchDataStr, the same property as free match text, so
        /// RaiseValue refreshes the hidden match text box to show the new value.
        /// </summary>
        private void _commandsVm_SelectItemChanged(object sender, EventArgs e)
        {
            _setting.MatchDataStr = _commandsVm.SelectedItem;
            _matchDataVm.RaiseValue();
        }

        private void OnCameraTriggerDataSelectItemChanged(object sender, EventArgs e)
        {
            // The last entry is the "snap end" item and is stored as 0xFF; the other entries store
            // their index. For example, with HardImageNum 3 the items are Snap-0, Snap-1, Snap-2
            // and SnapEnd, so index 3 stores 0xFF and index 1 stores 1.
            _setting.CameraTriggerData = _cameraTriggerData.SelectedIndex == _cameraTriggerData.Items.Count - 1 ? 0xFF : _cameraTriggerData.SelectedIndex;
        }

        private void OnDeviceSelectItemChanged(object sender, EventArgs e)
        {
            var deviceService = ServiceManager.Instance.GetService<IDeviceService>();
            var deviceVM = _deviceVM.SelectedItem;
            if (deviceVM != null)
            {
                // The selected entry's value is the device id as a string, so the "None" entry
                // ("-1") matches no device and falls to the else branch.
                var device = deviceService.Devices.FirstOrDefault(x => x.Id == deviceVM?.GetValue()?.ToString());
                if (device != null)
                {
                    var deviceEvent = device as IDeviceDataReceivedEvent;
                    if (deviceEvent != null && deviceEvent.Commands != null && deviceEvent.Commands.Count > 0)
                    {
                        // The current match text is kept before the list is replaced, so that the
                        // same command is chosen again if the new device still offers it;
                        // otherwise the first command is chosen.
                        var oldStr = _setting.MatchDataStr;
                        _commandsVm.UpdateItems(deviceEvent.Commands);
                        if (_commandsVm.Items.Contains(oldStr))
                        {
                            _commandsVm.SelectedItem = oldStr;
                        }
                        else
                        {
                            _commandsVm.SelectedIndex = 0;
                        }
                    }
                    var camera=device as ICamera;
                    if (camera!=null) {
                        // The number of snap entries comes from the camera's HardImageNum, which
                        // assumes that every ICamera's Setting is a CameraSettingBase.
                        var datapackageNums = ((CameraSettingBase)camera.Setting).HardImageNum;
                        var datapackageStrs = new System.Collections.Generic.List<string>();
                        for (int i = 0; i < datapackageNums; i++)
                        {
                            datapackageStrs.Add($"{TranslateHelper.Translate("Atom.DataReceived.Snap")}-{i}");
                        }
                        datapackageStrs.Add(TranslateHelper.Translate("Atom.DataReceived.SnapEnd"));
                        _cameraTriggerData.UpdateItems(datapackageStrs);
                        // This is the reverse of OnCameraTriggerDataSelectItemChanged: 0xFF
                        // selects the final SnapEnd item, and any other stored value is used
                        // directly as the index.
                        _cameraTriggerData.SelectedIndex = _setting.CameraTriggerData == 0xFF ? datapackageStrs.Count-1 : _setting.CameraTriggerData;
                    }
                    // The atom is told whether the device is a camera (false) or not (true), which
                    // controls its output items.
                    _atomDataReceived.UpdateOutputItems(!(device is ICamera));
                    UpdateDeviceId(device.Id);
                }
                else
                {
                    UpdateDeviceId("-1");
                }
            }
            else
            {
                UpdateDeviceId("-1");
            }
            // Visibility is refreshed after every device change, and UpdateControlStatus sends the
            // device id to the atom again.
            UpdateControlStatus();
        }

        private void UpdateDeviceId(string deviceId)
        {
            _atomDataReceived.UpdateDevice(deviceId);
        }

        private void OnTriggerTypeSelectItemChanged(object sender, EventArgs e)
        {
            // The chosen enum value is saved before the visibility refresh, which reads the
            // trigger type from the control.
            _setting.TriggerType = (TriggerType)_triggerTypeVm.SelectedItem.Value;
            UpdateControlStatus();
        }

        /// <summary>
        /// Enables every field, then shows one of three layouts: a camera shows only the
        /// trigger-data list, a device with commands shows only the command list, and any other
        /// device shows the trigger type with the fields that type needs. With no device resolved,
        /// all of these are hidden. The manual-data and question fields keep their visibility in
        /// every case.
        /// </summary>
        protected override void UpdateControlStatus()
        {
            base.UpdateControlStatus();
            _triggerTypeVm.IsEnabled = true;
            _matchDataVm.IsEnabled = true;
            _matchHeaderVm.IsEnabled = true;
            _cameraTriggerData.IsEnabled = true;
            _matchSplitVm.IsEnabled = true;
            _manualDataVM.IsEnabled = true;
            _showQuestionMessageBoxVM.IsEnabled = true;
            var deviceService = ServiceManager.Instance.GetService<IDeviceService>();
            var deviceVM = _deviceVM.SelectedItem;
            if (deviceVM != null)
            {
                var device = deviceService.Devices.FirstOrDefault(x => x.Id == deviceVM?.GetValue()?.ToString());
                if (device != null)
                {
                    if (device is ICamera)
                    {
                        _triggerTypeVm.IsVisible = false;
                        _matchHeaderVm.IsVisible = false;
                        _matchDataVm.IsVisible = false;
                        _matchSplitVm.IsVisible = false;
                        _cameraTriggerData.IsVisible = true;
                        _commandsVm.IsVisible = false;
                    }
                    else
                    {
                        var deviceEvent = device as IDeviceDataReceivedEvent;
                        if (deviceEvent != null && deviceEvent.Commands != null && deviceEvent.Commands.Count > 0)
                        {
                            _triggerTypeVm.IsVisible = false;
                            _matchHeaderVm.IsVisible = false;
                            _matchDataVm.IsVisible = false;
                            _matchSplitVm.IsVisible = false;
                            _cameraTriggerData.IsVisible = false;
                            _commandsVm.IsVisible = true;
                        }
                        else
                        {
                            _commandsVm.IsVisible = false;
                            _triggerTypeVm.IsVisible = true;
                            _cameraTriggerData.IsVisible = false;
                            var selecteTriggerType = _triggerTypeVm.SelectedIndex;
                            // The selected index is compared with TriggerType values, which holds
                            // only while the choice list is in the same order as the enum's
                            // numeric values.
                            _matchDataVm.IsVisible = selecteTriggerType == (int)TriggerType.MatchData || selecteTriggerType == (int)TriggerType.IncludeData;
                            // Header and split are used together, so both appear only for
                            // MatchHeader; MatchData and IncludeData show the data box instead.
                            _matchSplitVm.IsVisible = _matchHeaderVm.IsVisible = (selecteTriggerType == (int)TriggerType.MatchHeader);
                        }
                    }
                    UpdateDeviceId(device.Id);
                }
                else
                {
                    _triggerTypeVm.IsVisible = false;
                    _matchHeaderVm.IsVisible = false;
                    _matchDataVm.IsVisible = false;
                    _matchSplitVm.IsVisible = false;
                    _cameraTriggerData.IsVisible = false;
                    _commandsVm.IsVisible = false;
                    UpdateDeviceId("-1");
                }
            }
            else
            {
                _triggerTypeVm.IsVisible = false;
                _matchHeaderVm.IsVisible = false;
                _matchDataVm.IsVisible = false;
                _commandsVm.IsVisible = false;
                _matchSplitVm.IsVisible = false;
                _cameraTriggerData.IsVisible = false;
                UpdateDeviceId("-1");
            }
        }

        /// <summary>
        /// Detaches the event handlers this class attached and cleans the child view models.
        /// </summary>
        protected override void OnClean()
        {
            base.OnClean();
            _triggerTypeVm.SelectItemChanged -= OnTriggerTypeSelectItemChanged;
            _deviceVM.SelectItemChanged -= OnDeviceSelectItemChanged;
            _cameraTriggerData.SelectItemChanged -= OnCameraTriggerDataSelectItemChanged;
            _deviceVM.Clean();
            _triggerTypeVm.Clean();
            _matchDataVm.Clean();
            _matchHeaderVm.Clean();
            _matchSplitVm.Clean();
            _cameraTriggerData.Clean();
            _manualDataVM.Clean();
            _showQuestionMessageBoxVM.Clean();
        }
    }
}
