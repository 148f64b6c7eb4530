/*
 * Builds the settings panel for a clear-data atom. The panel holds one choice list of the devices
 * from the device service that implement ICommunication. InitializeSettingItems fills the list
 * only when the input setting is an AtomClearDataSetting, preselects the entry whose Id equals the
 * stored DeviceID, and subscribes to selection changes. Each selection change writes the chosen Id
 * back into the setting, and OnClean removes that subscription before base cleanup.
 */
using System.Collections.Generic;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.Common;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Core;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.CommonIO;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.CommonIO
{
    /// <summary>
    /// 清除数据指令设置框
    /// </summary>
    public class AtomSettingClearDataViewModel : AtomSettingViewModelBase
    {
        #region Fields

        /// <summary>
        /// 设置框
        /// </summary>
        private AtomClearDataSetting _setting;

        /// <summary>
        /// Fetched from ServiceManager during initialization and left null when the input setting
        /// has another type.
        /// </summary>
        private IDeviceService _deviceService;

        private ElementChoiceHeaderViewModel _avaliableDevicesVM;

        #endregion

        #region Constructors

        public AtomSettingClearDataViewModel(IAtom atom)
            : base(atom) { }

        #endregion

        #region Methods

        protected override void InitializeSettingItems()
        {
            // A failed cast leaves _setting null, and then no item is added and no handler is
            // attached.
            _setting = InputSetting as AtomClearDataSetting;
            if (_setting != null)
            {
                _deviceService = ServiceManager.Instance.GetService<IDeviceService>();

                var devices = GetAvaliableDevices();
                // FindIndex gives the position of the stored device: stored "B" in the list [A, B]
                // gives 1, and an unknown or null DeviceID gives -1.
                _avaliableDevicesVM = new ElementChoiceHeaderViewModel(
                    description: "Atom.ClearData.Devices",
                    defaultSelectedItem: devices.FindIndex(p => p.Value == _setting.DeviceID),
                    items: devices)
                {
                    IsNeedTranslateItem = false
                };

                Items.Add(_avaliableDevicesVM);
                _avaliableDevicesVM.SelectItemChanged += OnDeviceSelectedItemChanged;
            }
        }

        protected override void UpdateControlStatus()
        {
            base.UpdateControlStatus();
        }

        #endregion

        #region OnClean

        protected override void OnClean()
        {
            // Initialization creates the choice item only for the expected setting type; otherwise
            // it stays null.
            if (_avaliableDevicesVM != null)
                _avaliableDevicesVM.SelectItemChanged -= OnDeviceSelectedItemChanged;
            base.OnClean();
        }

        #endregion

        #region Event Handles

        private void OnDeviceSelectedItemChanged(object sender, System.EventArgs e)
        {
            // A cleared selection makes ?. yield null, and a value that is not a string also
            // becomes null through the as cast, so DeviceID becomes null in both cases.
            _setting.DeviceID = _avaliableDevicesVM.SelectedItem?.GetValue() as string;
        }


        #endregion

        #region Helper

        private List<ElementStringVM> GetAvaliableDevices()
        {
            var devices = new List<ElementStringVM>();
            // Iterates a copy of the service's device collection and keeps only ICommunication
            // devices, with DisplayName as the shown text and Id as the value.
            foreach (var temp in new List<IDevice>(_deviceService.Devices))
            {
                if (temp is ICommunication)
                    devices.Add(new ElementStringVM { Description = temp.DisplayName, Value = temp.Id });
            }

            return devices;
        }
        #endregion
    }
}
