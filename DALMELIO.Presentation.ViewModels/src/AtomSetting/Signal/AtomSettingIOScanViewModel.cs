/*
 * Builds the settings panel for an IO-scan atom. It offers a device picker over IO devices plus a
 * "None" entry, an input picker filled from the chosen device, a trigger type, a trigger interval,
 * a manual data flag and a question-dialog checkbox. Each field writes into the atom's
 * AtomIOScanSetting, the three pickers through change handlers and the other fields through
 * getter/setter lambdas. Changing the device stores its ID, rebuilds the input list from that
 * device and reselects the stored input if it is still listed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Core;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.Common;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Signal;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Signal
{
    public class AtomSettingIOScanViewModel : AtomSettingViewModelBase
    {
        #region Declarations

        private AtomIOScanSetting _setting;

        private ElementChoiceHeaderViewModel _deviceVM;
        private ElementChoiceHeaderViewModel _ioVm;
        private EnumChoiceHeaderViewModel _triggerTypeVm;
        private HeaderControlViewModel _intervalVM;
        private HeaderControlViewModel _manualDataVM;
        private HeaderControlViewModel _showQuestionMessageBoxVM;

        /// <summary>
        /// Kept for GetAvaliableIOs, which resolves _setting.DeviceID against the device list on
        /// each device change.
        /// </summary>
        private IDeviceService _deviceService;
        #endregion

        #region Constructors
        public AtomSettingIOScanViewModel(IAtom atom) : base(atom)
        {
        }
        #endregion
        #region Override methods
        protected override void InitializeSettingItems()
        {
            _setting = InputSetting as AtomIOScanSetting;
            _deviceService = ServiceManager.Instance.GetService<IDeviceService>();
            if (_setting != null)
            {
                var lstDevices = new System.Collections.ObjectModel.ObservableCollection<ElementViewModelBase>();
                // Only devices implementing IIO are offered as choices.
                var lstIOs = ServiceManager.Instance.GetService<IDeviceService>().Devices.Where(x => x is IIO);

                lstDevices.Add(new ElementStringVM()
                {
                    Value = (-1).ToString(),
                    Description = "None"
                });

                foreach (var io in lstIOs)
                {
                    lstDevices.Add(new ElementStringVM()
                    {
                        Value = io.Id,
                        Description = io.DisplayName
                    });
                }
                // Defaults to "None"; a stored DeviceID selects the entry whose value text equals
                // it.
                ElementViewModelBase selectedItem = lstDevices[0];
                if (_setting.DeviceID != null)
                {
                    selectedItem = lstDevices.FirstOrDefault(t => t.GetValue().ToString().Equals(_setting.DeviceID));
                }
                _deviceVM = new ElementChoiceHeaderViewModel("Atom.IOScan.Device", lstDevices.IndexOf(selectedItem), lstDevices);
                _deviceVM.IsNeedTranslateItem = false;
                //Must be after assign Selected Did
                _deviceVM.SelectItemChanged += OnDeviceSelectItemChanged;

                // Bound straight to _setting.Interval, with a lower bound of 0.
                _intervalVM = new IntTextBoxHeaderViewModel("Atom.IOScan.TriggerInterval", (x) => _setting.Interval = x, () => _setting.Interval) { MinValue = 0 };
                _triggerTypeVm = new EnumChoiceHeaderViewModel("Atom.IOScan.TriggerType", typeof(IOTriggerType), _setting.TriggerType);
                _triggerTypeVm.SelectItemChanged += OnTriggerTypeSelectItemChanged;

                // The bool is handled as text. bool.ToString yields exactly "True" or "False",
                // matching the list entries, and bool.Parse turns the chosen entry back into a
                // bool.
                _manualDataVM = new StringSettableChoiceHeaderViewModel("Atom.DataReceived.ManualData", new List<string>() { "True", "False" },
                    x => _setting.ManualData = bool.Parse(x),
                    () => _setting.ManualData.ToString());

                _showQuestionMessageBoxVM = new CheckBoxHeaderViewModel("Atom.DataReceived.ShowQuestionMessageBox", (x) => _setting.ShowQuestionMessageBox = x,
                    () => _setting.ShowQuestionMessageBox);

                // Created without items; OnDeviceSelectItemChanged fills it for the current
                // device.
                _ioVm = new ElementChoiceHeaderViewModel("Atom.IOScan.IO");
                _ioVm.IsNeedTranslateItem = false;

                Items.Add(_deviceVM);
                Items.Add(_ioVm);
                Items.Add(_triggerTypeVm);
                Items.Add(_intervalVM);
                Items.Add(_manualDataVM);
                Items.Add(_showQuestionMessageBoxVM);

                // Fills the input list and selects the stored input before the IO handler is
                // attached. Any events raised by that first fill therefore cannot overwrite
                // _setting.IO.
                OnDeviceSelectItemChanged(null, null);
                _ioVm.SelectItemChanged += _ioVm_SelectItemChanged;
            }
        }

        /// <summary>
        /// Stores the selected input's value, which is its bit index as text, or null when nothing
        /// is selected.
        /// </summary>
        private void _ioVm_SelectItemChanged(object sender, EventArgs e)
        {
            _setting.IO = _ioVm.SelectedItem?.GetValue() as string;
        }

        /// <summary>
        /// Returns an empty list when _setting.DeviceID names no device, or names a device that is
        /// not IIO. Otherwise it returns one item per input with its description and its BitIndex
        /// as text; for example, bit 3 gives the value "3".
        /// </summary>
        List<ElementStringVM> GetAvaliableIOs()
        {

            IIO io = _deviceService.Devices.FirstOrDefault(p => p.Id == _setting.DeviceID) as IIO;

            if (io == null)
            {
                return new List<ElementStringVM>();
            }

            List<ElementStringVM> ios = new List<ElementStringVM>();
            foreach (var element in io.Inputs)
            {
                ios.Add(new ElementStringVM()
                {
                    Description = element.GetDescription(),
                    Value = element.BitIndex.ToString()
                });
            }

            return ios;
        }

        /// <summary>
        /// Writes the chosen device ID into the setting, including "-1" for "None", then rebuilds
        /// the input list from that device.
        /// </summary>
        void OnDeviceSelectItemChanged(Object sender, EventArgs e)
        {
            var selectedItem = _deviceVM.SelectedItem as ElementStringVM;
            if (selectedItem != null)
            {
                _setting.DeviceID = selectedItem.Value;
            }
            var lstIOs = GetAvaliableIOs();
            // Read before UpdateItems, so the stored input survives even if replacing the items
            // raises a change that overwrites _setting.IO.
            var ioAddress = _setting.IO;
            _ioVm.UpdateItems(lstIOs);

            // Reselects the stored input by its bit-index text. A stored "3" with inputs at bits
            // 0, 1 and 3 gives index 2. An input that is no longer listed falls back to index 0.
            int index = lstIOs.FindIndex(p => p.Value == ioAddress);
            if (index == -1)
            {
                index = 0;
            }

            _ioVm.SelectedIndex = index;
        }

        void OnTriggerTypeSelectItemChanged(Object sender, EventArgs e)
        {
            // Casts the chosen enum value back to IOTriggerType and stores it.
            _setting.TriggerType = (IOTriggerType)_triggerTypeVm.SelectedItem.Value;
        }
        /// <summary>
        /// Detaches all three picker handlers before cleaning the child view models.
        /// </summary>
        protected override void OnClean()
        {
            base.OnClean();
            _triggerTypeVm.SelectItemChanged -= OnTriggerTypeSelectItemChanged;
            _deviceVM.SelectItemChanged -= OnDeviceSelectItemChanged;
            _ioVm.SelectItemChanged -= _ioVm_SelectItemChanged;
            _ioVm?.Clean();
            _deviceVM.Clean();
            _triggerTypeVm?.Clean();
            _manualDataVM?.Clean();
            _showQuestionMessageBoxVM?.Clean();
        }
        /// <summary>
        /// Re-enables the trigger type, manual data and question checkbox fields; the device, IO
        /// and interval fields are left as they are.
        /// </summary>
        protected override void UpdateControlStatus()
        {
            base.UpdateControlStatus();
            _triggerTypeVm.IsEnabled = true;
            _manualDataVM.IsEnabled = true;
            _showQuestionMessageBoxVM.IsEnabled = true;

        }
        #endregion

    }
}
