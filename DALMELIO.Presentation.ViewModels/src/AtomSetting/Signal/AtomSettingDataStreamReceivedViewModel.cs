/*
 * Builds the settings panel for a data-stream-received atom. It offers a device picker limited to
 * TCP data stream devices plus a "None" entry, a trigger type picker and a match header text box.
 * The device choice goes to the atom through UpdateDevice, while the trigger type and header text
 * are written into the atom's setting object. Both selection handlers end in UpdateControlStatus,
 * which shows or hides the trigger and header fields from the current device and trigger choice.
 * InitializeSettingItems must run before the handlers or OnClean, because they use the fields it
 * creates.
 */
using System;
using System.Linq;
using DALMELIO.Core;
using DALMELIO.Models.Base.Common;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.Common;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Signal;


namespace DALMELIO.Presentation.ViewModels.AtomSetting.Signal
{
    public class AtomSettingDataStreamReceivedViewModel : AtomSettingViewModelBase
    {
        #region Declarations

        /// <summary>
        /// Cast from InputSetting; it stays null when the input setting is another type, and then
        /// no items are built.
        /// </summary>
        private AtomDataStreamReceivedSetting _setting;

        /// <summary>
        /// Receives the chosen device ID through UpdateDevice; this class reads _setting.DeviceID
        /// for the initial choice but never writes it.
        /// </summary>
        private AtomDataStreamReceived _atomDataReceived;
        /// <summary>
        /// Typed as the base class, but it holds the StringTextBoxHeaderViewModel bound to
        /// _setting.MatchHeaderStr.
        /// </summary>
        HeaderControlViewModel _matchHeaderVm;

        private EnumChoiceHeaderViewModel _triggerTypeTcpStreamVm;

        private ElementChoiceHeaderViewModel _deviceVM;
        #endregion

        #region Constructors
        public AtomSettingDataStreamReceivedViewModel(IAtom atom) : base(atom)
        {

        }
        #endregion

        #region Override methods

        protected override void InitializeSettingItems()
        {
            _setting = InputSetting as AtomDataStreamReceivedSetting;
            _atomDataReceived = Atom as AtomDataStreamReceived;
            if (_setting != null)
            {
                var lstdevices = new System.Collections.ObjectModel.ObservableCollection<ElementViewModelBase>();
                // Only devices implementing ITcpDataStream are offered.
                var lstDataStream = ServiceManager.Instance.GetService<IDeviceService>().Devices.Where(x => x is ITcpDataStream).ToList();

                // Index 0 is the "None" entry with value "-1", the same ID that UpdateDeviceId
                // sends when no matching device is found.
                lstdevices.Add(new ElementStringVM()
                {
                    Value = (-1).ToString(),
                    Description = "None"
                });




                foreach (var dev in lstDataStream)
                {
                    lstdevices.Add(new ElementStringVM()
                    {
                        Value = dev.Id,
                        Description = dev.DisplayName
                    });
                }
                // Defaults to "None"; a stored DeviceID replaces it with the entry whose value
                // text equals that ID.
                ElementViewModelBase selectedItem = lstdevices[0];
                if (_setting.DeviceID != null)
                {
                    selectedItem = lstdevices.FirstOrDefault(t => t.GetValue().ToString().Equals(_setting.DeviceID));
                }


                _deviceVM = new ElementChoiceHeaderViewModel("Atom.DataReceived.Device", lstdevices.IndexOf(selectedItem), lstdevices);
                _deviceVM.IsNeedTranslateItem = false;
                _deviceVM.SelectItemChanged += OnDeviceSelectItemChanged;
                _triggerTypeTcpStreamVm = new EnumChoiceHeaderViewModel("Atom.DataReceived.TriggerType", typeof(TriggerTypeTcpStream), _setting.TriggerTypeTcpStream);
                _triggerTypeTcpStreamVm.SelectItemChanged += OnTriggerTypeTcpStreamSelectItemChanged;


                // The lambdas read and write _setting.MatchHeaderStr directly, so the header text
                // needs no change handler of its own.
                _matchHeaderVm = new StringTextBoxHeaderViewModel("Atom.DataReceived.Header", x => _setting.MatchHeaderStr = x, () => _setting.MatchHeaderStr);
                Items.Add(_deviceVM);

                Items.Add(_triggerTypeTcpStreamVm);
                Items.Add(_matchHeaderVm);


                // Both handlers are invoked once by hand to push the initial device to the atom
                // and set field visibility: device first, then trigger type, each ending in
                // UpdateControlStatus.
                OnDeviceSelectItemChanged(null, null);
                OnTriggerTypeTcpStreamSelectItemChanged(null, null);

            }
        }
        /// <summary>
        /// Looks the selected value up among all devices, not only TCP streams. A match sends its
        /// Id to the atom; no selection or no match sends "-1". UpdateControlStatus then repeats
        /// the same lookup and the same UpdateDeviceId call.
        /// </summary>
        void OnDeviceSelectItemChanged(Object sender, EventArgs e)
        {
            var deviceService = ServiceManager.Instance.GetService<IDeviceService>();

            var vm = _deviceVM.SelectedItem;

            if (vm != null)
            {
                var device = deviceService.Devices.FirstOrDefault(x => x.Id == vm?.GetValue()?.ToString());
                if (device != null)
                {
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
            UpdateControlStatus();
        }

        void UpdateDeviceId(string deviceId)
        {
            _atomDataReceived.UpdateDevice(deviceId);
        }

        void OnTriggerTypeTcpStreamSelectItemChanged(Object sender, EventArgs e)
        {
            // Casts the selected enum value back to TriggerTypeTcpStream, then refreshes
            // visibility, because the header field depends on the trigger index.
            _setting.TriggerTypeTcpStream = (TriggerTypeTcpStream)_triggerTypeTcpStreamVm.SelectedItem.Value;
            UpdateControlStatus();
        }

        /// <summary>
        /// Enables both fields, then sets visibility from the selected device. A matching TCP
        /// stream device shows the trigger picker, and shows the header box only when the trigger's
        /// selected index is 1, the second enum choice. A matching device of another type leaves
        /// visibility unchanged. No selection or no match hides both and sends "-1" to the atom.
        /// </summary>
        protected override void UpdateControlStatus()
        {
            base.UpdateControlStatus();
            _triggerTypeTcpStreamVm.IsEnabled = true;
            _matchHeaderVm.IsEnabled = true;
            var deviceService = ServiceManager.Instance.GetService<IDeviceService>();

            var vm = _deviceVM.SelectedItem;
            if (vm != null)
            {
                var device = deviceService.Devices.FirstOrDefault(x => x.Id == vm?.GetValue()?.ToString());
                if (device != null)
                {
                    if (device is ITcpDataStream)
                    {
                        _triggerTypeTcpStreamVm.IsVisible = true;
                        int index = _triggerTypeTcpStreamVm.SelectedIndex;
                        _matchHeaderVm.IsVisible = index == 1 ? true : false;
                    }

                    UpdateDeviceId(device.Id);
                }
                else
                {
                    _triggerTypeTcpStreamVm.IsVisible = false;
                    _matchHeaderVm.IsVisible = false;
                    UpdateDeviceId("-1");
                }
            }
            else
            {
                _triggerTypeTcpStreamVm.IsVisible = false;
                _matchHeaderVm.IsVisible = false;
                UpdateDeviceId("-1");
            }
        }

        /// <summary>
        /// Detaches both picker handlers before cleaning the child view models; the header box has
        /// no handler to detach.
        /// </summary>
        protected override void OnClean()
        {
            base.OnClean();
            _triggerTypeTcpStreamVm.SelectItemChanged -= OnTriggerTypeTcpStreamSelectItemChanged;
            _deviceVM.SelectItemChanged -= OnDeviceSelectItemChanged;
            _deviceVM.Clean();
            _triggerTypeTcpStreamVm.Clean();
            _matchHeaderVm.Clean();


        }
        #endregion
    }
}
