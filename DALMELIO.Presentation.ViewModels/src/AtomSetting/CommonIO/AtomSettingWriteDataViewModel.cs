/*
 * Builds the settings panel for a write-data atom that sends through a communication device, with
 * its rows bound to an AtomWriteDataSetting. The device row lists ICommunication devices. The
 * payload, port and timeout rows are reference editors over fields of the setting, the hex
 * checkbox uses lambdas, and the end-code enum row writes back through a selection handler. The
 * port and timeout rows are shown only when the atom's current device is an ITcp. This is checked
 * after setup, on each status update and on each device change. In runtime mode the port row is
 * disabled while the other editing rows stay enabled.
 */
using System.Collections.Generic;
using DALMELIO.Core;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.Common;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.CommonIO;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.CommonIO
{
    public class AtomSettingWriteDataViewModel : AtomSettingViewModelBase
    {
        #region Fields
        private IDeviceService _deviceService;
        private AtomWriteDataSetting _setting;

        private ElementChoiceHeaderViewModel _avaliableDevicesVM;
        private EnumChoiceHeaderViewModel _endCodeVM;
        private AtomRefItemControlViewModel _writeDataVM;
        private CheckBoxHeaderViewModel _writeInHexVM;

        private AtomRefItemControlViewModel _portVM;
        private AtomRefItemControlViewModel _timeoutVM;

        /// <summary>
        /// The atom cast to its concrete type, used by UpdateVisible to ask for its current device.
        /// It is null when the atom is another type, and then the port and timeout rows are hidden.
        /// </summary>
        private Services.Zalnovio.Procedure.Atoms.CommonIO.AtomWriteData _atomWriteData;
        #endregion Fields

        #region Constructors
        public AtomSettingWriteDataViewModel(IAtom atom) 
            : base(atom)
        { }
        #endregion

        #region Override Methods
        protected override void InitializeSettingItems()
        {
            // Assigned before the setting check so that UpdateVisible can use it. A failed cast
            // leaves it null.
            _atomWriteData = Atom as DALMELIO.Services.Zalnovio.Procedure.Atoms.CommonIO.AtomWriteData;

            _setting = InputSetting as AtomWriteDataSetting;
            if (null != _setting)
            {
                _deviceService = ServiceManager.Instance.GetService<IDeviceService>();
                var avaliableDevices = this.GetAvailableDevices();

                // The initial index is -1 when the stored DeviceID is not among the communication
                // devices.
                _avaliableDevicesVM = new ElementChoiceHeaderViewModel("Atom.WriteData.Devices",
                    avaliableDevices.FindIndex(p => p.Value == _setting.DeviceID), avaliableDevices);

                // Payload row bound to _setting.WriteData together with the atom and setting. It
                // lists string and byte[] as compatible types.
                _writeDataVM = new AtomRefItemControlViewModel(Atom, _setting, _setting.WriteData)
                {
                    Description = "Atom.WriteData.WriteData",
                    CompatibleTypes = new List<System.Type>()
                    {
                        typeof(string),
                        typeof(byte[])
                    }
                };

                _writeInHexVM = new CheckBoxHeaderViewModel("Atom.WriteData.WriteInHex", x => _setting.WriteInHex = x, () => _setting.WriteInHex);

                // The end-code row starts from _setting.EndCode but takes no setter, so the choice
                // is copied back in OnEndCodeChanged.
                _endCodeVM = new EnumChoiceHeaderViewModel("Device.Communication.EndString",
                    typeof(DALMELIO.Services.Zalnovio.Device.Communication.GeneralCommunicationEndCharEnum), _setting.EndCode);

                // The port row lists int as its only compatible type.
                _portVM = new AtomRefItemControlViewModel(Atom, _setting, _setting.Port)
                {
                    Description = "Atom.WriteData.Port",
                    CompatibleTypes = new List<System.Type>()
                    {
                        typeof(int)
                    }
                };

                // Unlike the port row, the timeout row is given no CompatibleTypes list.
                _timeoutVM = new AtomRefItemControlViewModel(Atom, _setting, _setting.Timeout)
                {
                    Description = "Atom.WriteData.Timeout"
                };

                Items.Add(_avaliableDevicesVM);
                Items.Add(_writeDataVM);
                Items.Add(_writeInHexVM);
                Items.Add(_endCodeVM);
                Items.Add(_portVM);
                Items.Add(_timeoutVM);

                // Once the handlers are attached, UpdateVisible sets the initial visibility of the
                // port and timeout rows.
                _avaliableDevicesVM.SelectItemChanged += OnDeviceSelectedItemChanged;
                _endCodeVM.SelectItemChanged += OnEndCodeChanged;
                UpdateVisible();
            }
        }

        /// <summary>
        /// After the base update, this enables the editing rows but disables the port row while
        /// IsRuntime is true. It then recomputes visibility from the atom's current device.
        /// </summary>
        protected override void UpdateControlStatus()
        {
            base.UpdateControlStatus();
            _writeDataVM.IsEnabled = true;
            _writeInHexVM.IsEnabled = true;
            _endCodeVM.IsEnabled = true;
            _timeoutVM.IsEnabled = true;
            _portVM.IsEnabled = !IsRuntime;

            UpdateVisible();
        }

        /// <summary>
        /// Both rows are visible only when the atom's device is an ITcp. A failed atom cast or a
        /// non-TCP device hides them.
        /// </summary>
        private void UpdateVisible()
        {
            var device = _atomWriteData?.GetDevice() as ITcp;
            _portVM.IsVisible = device != null;
            _timeoutVM.IsVisible = device != null;
        }

        /// <summary>
        /// A null selection is ignored, so EndCode keeps its previous value. Otherwise the item's
        /// Value is cast to GeneralCommunicationEndCharEnum.
        /// </summary>
        private void OnEndCodeChanged(object sender, System.EventArgs e)
        {
            var item = _endCodeVM.SelectedItem;
            if (null != item)
            {
                _setting.EndCode = (DALMELIO.Services.Zalnovio.Device.Communication.GeneralCommunicationEndCharEnum)item.Value;
            }
        }

        /// <summary>
        /// Stores the selected Id, or null when there is none, before recomputing which rows are
        /// visible.
        /// </summary>
        private void OnDeviceSelectedItemChanged(object sender, System.EventArgs e)
        {
            _setting.DeviceID = _avaliableDevicesVM.SelectedItem?.GetValue() as string;
            UpdateVisible();
        }

        /// <summary>
        /// 获取本 Atom 的可用设备（ICommunication）
        /// </summary>
        private List<ElementStringVM> GetAvailableDevices()
        {
            var devices = new List<ElementStringVM>();
            // Iterates a copy of the device list and keeps only ICommunication devices, each shown
            // by DisplayName with its Id as the value.
            var newDevices = new List<IDevice>(_deviceService.Devices);
            foreach (var io in newDevices)
            {
                if (io is ICommunication io1)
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

        /// <summary>
        /// Detaches the two handlers attached in InitializeSettingItems before base cleanup.
        /// </summary>
        protected override void OnClean()
        {
            _avaliableDevicesVM.SelectItemChanged -= OnDeviceSelectedItemChanged;
            _endCodeVM.SelectItemChanged -= OnEndCodeChanged;
            base.OnClean();
        }
        #endregion Override Methods
    }
}
