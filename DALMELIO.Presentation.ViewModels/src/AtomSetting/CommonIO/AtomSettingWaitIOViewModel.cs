/*
 * Builds the settings panel for a wait-IO atom, with five rows bound to an AtomWaitIOSetting: IIO
 * device, input bit, WaitIOMode target, integer timeout and a timeout-enable checkbox. The device
 * and input rows are list choices kept in step by selection handlers. After a device change, the
 * previous address is reselected if the new device has it; otherwise the first input is chosen.
 * The mode, timeout and checkbox rows read and write the setting through getter and setter
 * lambdas. Toggling the checkbox re-runs UpdateControlStatus, which enables the timeout box only
 * while EnableTimeOut is true.
 */
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Core;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.Common;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.CommonIO;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.CommonIO
{
    public class AtomSettingWaitIOViewModel : AtomSettingViewModelBase
    {
        #region Fields
        /// <summary>
        /// All the row lambdas and handlers share this object. It is null, and no rows are created,
        /// when InputSetting is not an AtomWaitIOSetting.
        /// </summary>
        private AtomWaitIOSetting _setting;
        private IDeviceService _deviceService;
        private ElementChoiceHeaderViewModel _avaliableDevicesVM;
        private ElementChoiceHeaderViewModel _avaliableIOsVM;
        private EnumSettableChoiceHeaderViewModel _avaliableTargetVM;
        private IntTextBoxHeaderViewModel _timeoutVM;
        private CheckBoxHeaderViewModel _enableTimeoutVM;
        #endregion

        #region Constructors
        public AtomSettingWaitIOViewModel(IAtom atom) 
            : base(atom)
        { }
        #endregion

        #region Override Methods
        protected override void InitializeSettingItems()
        {
            _setting = InputSetting as AtomWaitIOSetting;
            if (null != _setting)
            {
                _deviceService = ServiceManager.Instance.GetService<IDeviceService>();
                var avaliableDevices = this.GetAvaliableDevices();
                // Built after _deviceService is assigned, because it looks up _setting.DeviceID
                // through the service. An unknown ID gives an empty list and a -1 index below.
                var avaliableIOs = this.GetAvaliableIOs();

                _avaliableDevicesVM = new ElementChoiceHeaderViewModel("Atom.WaitIO.Devices",
                    avaliableDevices.FindIndex(p => p.Value == _setting.DeviceID), avaliableDevices)
                {
                    IsNeedTranslateItem = false,
                };
                _avaliableIOsVM = new ElementChoiceHeaderViewModel("Atom.WaitIO.IOs",
                    avaliableIOs.FindIndex(p => p.Value == _setting.IOAddress), avaliableIOs)
                {
                    IsNeedTranslateItem = false,
                };
                // The enum row casts the chosen value to WaitIOMode and stores it in
                // _setting.Mode, and reads Mode back to show the current choice.
                _avaliableTargetVM = new EnumSettableChoiceHeaderViewModel("Atom.WaitIO.TargetValue", typeof(WaitIOMode),
                    (x) => _setting.Mode = (WaitIOMode)x, () => _setting.Mode);
                // Timeout and EnableTimeOut are written straight into the setting by these
                // lambdas, so no handler is needed to store them.
                _timeoutVM = new IntTextBoxHeaderViewModel("Atom.WaitIO.Timeout", p => _setting.Timeout = p, () => _setting.Timeout);
                _enableTimeoutVM = new CheckBoxHeaderViewModel("Atom.WaitIO.EnableTimeout", p => _setting.EnableTimeOut = p, () => _setting.EnableTimeOut);

                Items.Add(_avaliableDevicesVM);
                Items.Add(_avaliableIOsVM);
                Items.Add(_avaliableTargetVM);
                Items.Add(_timeoutVM);
                Items.Add(_enableTimeoutVM);

                _avaliableDevicesVM.SelectItemChanged += OnDeviceSelectedItemChanged;
                _avaliableIOsVM.SelectItemChanged += OnIOSelectedItemChanged;
                // The checkbox's PropertyChanged is used to refresh enablement; the value itself
                // is stored by the lambda above.
                _enableTimeoutVM.PropertyChanged += OnEnableTimeoutChanged;
            }
        }

        /// <summary>
        /// Runs the base status update first, then ties the timeout box to EnableTimeOut: false
        /// disables it and true enables it.
        /// </summary>
        protected override void UpdateControlStatus()
        {
            base.UpdateControlStatus();
            _timeoutVM.IsEnabled = _setting.EnableTimeOut;
        }

        /// <summary>
        /// Detaches the row handlers before base cleanup. This relies on InitializeSettingItems
        /// having built every row.
        /// </summary>
        protected override void OnClean()
        {
            _avaliableDevicesVM.SelectItemChanged -= OnDeviceSelectedItemChanged;
            _avaliableIOsVM.SelectItemChanged -= OnIOSelectedItemChanged;
            _avaliableTargetVM.SelectItemChanged -= OnTargetValueSelectedItemChanged;
            _enableTimeoutVM.PropertyChanged -= OnEnableTimeoutChanged;
            base.OnClean();
        }

        /// <summary>
        /// Example: IOAddress is "5" and the user picks device D2. If D2 has an input with BitIndex
        /// 5, that input stays selected; otherwise index 0 picks D2's first input.
        /// </summary>
        private void OnDeviceSelectedItemChanged(object sender, System.EventArgs e)
        {
            _setting.DeviceID = _avaliableDevicesVM.SelectedItem?.GetValue() as string;
            var ios = this.GetAvaliableIOs();
            // The address is read before UpdateItems, so the lookup below uses the value held
            // before the list was replaced.
            var oldAddress = _setting.IOAddress;
            _avaliableIOsVM.UpdateItems(ios);

            var index = ios.FindIndex(p => p.Value == oldAddress);
            // FindIndex returns -1 when the old address is absent. Falling back to 0 selects the
            // first input rather than leaving no selection.
            if (-1 == index)
            {
                index = 0;
            }

            _avaliableIOsVM.SelectedIndex = index;
        }

        private void OnIOSelectedItemChanged(object sender, System.EventArgs e)
        {
            // Stores the chosen input's bit index text, or null when the selection is cleared.
            _setting.IOAddress = _avaliableIOsVM.SelectedItem?.GetValue() as string;
        }

        private void OnTargetValueSelectedItemChanged(object sender, System.EventArgs e)
        { }

        /// <summary>
        /// Any property change on the checkbox triggers a full UpdateControlStatus, not only a
        /// refresh of the timeout box.
        /// </summary>
        private void OnEnableTimeoutChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            this.UpdateControlStatus();
        }


        /// <summary>
        /// 获取本 Atom 的可用设备（IIO）
        /// </summary>
        private List<ElementStringVM> GetAvaliableDevices()
        {
            var devices = new List<ElementStringVM>();
            // Iterates a copy of the service's device list and keeps only IIO devices. Each is
            // shown by DisplayName, with its Id as the value matched against DeviceID.
            var newDevices = new List<IDevice>(_deviceService.Devices);
            foreach (var io in newDevices)
            {
                if (io is IIO io1)
                {
                    devices.Add(new ElementStringVM()
                    {
                        Description = io.DisplayName,
                        Value = io.Id
                    });
                }
            }

            return devices;
        }

        private List<ElementStringVM> GetAvaliableIOs()
        {
            // The device is found by Id and must be IIO; otherwise the input list is empty.
            var io = _deviceService.Devices.FirstOrDefault(p => p.Id == _setting.DeviceID) as IIO;
            if (null == io)
            {
                return new List<ElementStringVM>();
            }

            var items = new List<ElementStringVM>();
            foreach (var input in io.Inputs)
            {
                // Values are BitIndex as decimal strings, the same form stored in IOAddress, so
                // FindIndex can match them by string equality.
                items.Add(new ElementStringVM()
                {
                    Description = input.GetDescription(),
                    Value = input.BitIndex.ToString(),
                });
            }

            return items;
        }
        #endregion Override Methods
    }
}
