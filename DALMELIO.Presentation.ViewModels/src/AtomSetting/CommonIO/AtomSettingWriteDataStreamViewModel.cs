/*
 * Builds the settings panel for a write-data-stream atom. The panel has a list of ITcpDataStream
 * devices and reference items for the data, header, port and timeout. The data item accepts only
 * byte arrays from atom, variable or recipe sources, the header only strings and the port only
 * ints. Port and timeout visibility follows the device the atom itself reports through GetDevice.
 * That visibility is refreshed at initialization, on each control status update and after each
 * device change, and the port is read-only while IsRuntime is set.
 */
using System.Collections.Generic;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.Common;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Core;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.CommonIO;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.CommonIO
{
    /// <summary>
    /// 写数据流指令设置框
    /// </summary>
    public class AtomSettingWriteDataStreamViewModel : AtomSettingViewModelBase
    {
        #region Fields

        private IDeviceService _deviceService;

        /// <summary>
        /// 设置框
        /// </summary>
        private AtomWriteDataStreamSetting _setting;

        /// <summary>
        /// The atom cast to its concrete type; it is null for any other atom type, which makes
        /// UpdateVisible hide the port and timeout.
        /// </summary>
        private AtomWriteDataStream _atomWriteData;

        private ElementChoiceHeaderViewModel _avaliableDevicesVM;

        /// <summary>
        /// 报文内容字段
        /// </summary>
        private AtomRefItemControlViewModel _writeDataVM;

        /// <summary>
        /// 报文头字段
        /// </summary>
        private AtomRefItemControlViewModel _headerVM;

        /// <summary>
        /// 端口字段
        /// </summary>
        private AtomRefItemControlViewModel _portVM;

        /// <summary>
        /// 超时字段
        /// </summary>
        private AtomRefItemControlViewModel _timeoutVM;
        #endregion

        #region Constructors

        public AtomSettingWriteDataStreamViewModel(IAtom atom)
            : base(atom) { }

        #endregion

        #region Methods

        protected override void InitializeSettingItems()
        {
            // Cast before the setting check, so this field is set even when the setting has
            // another type.
            _atomWriteData = Atom as AtomWriteDataStream;
            _setting = InputSetting as AtomWriteDataStreamSetting;
            if (_setting != null)
            {
                _deviceService = ServiceManager.Instance.GetService<IDeviceService>();

                var devices = GetAvailableDevices();
                // Preselects the stored device by Id, or passes -1 when that Id is not among the
                // listed devices.
                _avaliableDevicesVM = new ElementChoiceHeaderViewModel(
                    description: "Atom.WriteData.Devices",
                    defaultSelectedItem: devices.FindIndex(p => p.Value == _setting.DeviceID),
                    items: devices);

                // DataSourceFilter combines flags, so the data may come from an atom, a variable
                // or a recipe.
                _writeDataVM = new AtomRefItemControlViewModel(Atom, _setting, _setting.WriteData)
                {
                    Description = "Atom.WriteData.WriteData",
                    CompatibleTypes = new List<System.Type>() { typeof(byte[])},
                    DataSourceFilter = DataSource.Atom | DataSource.Variable | DataSource.Recipe
                };

                _portVM = new AtomRefItemControlViewModel(Atom, _setting, _setting.Port)
                {
                    Description = "Atom.WriteData.Port",
                    CompatibleTypes = new List<System.Type>() { typeof(int) }
                };

                _headerVM = new  AtomRefItemControlViewModel(Atom, _setting, _setting.Header)
                {
                    Description = "Atom.WriteData.Header",
                    CompatibleTypes = new List<System.Type>() { typeof(string) }
                };

                _timeoutVM = new AtomRefItemControlViewModel(Atom, _setting, _setting.Timeout)
                {
                    Description = "Atom.WriteData.Timeout",
                };

                Items.Add(_avaliableDevicesVM);
                Items.Add(_writeDataVM);
                Items.Add(_headerVM);
                Items.Add(_portVM);
                Items.Add(_timeoutVM);

                _avaliableDevicesVM.SelectItemChanged += OnDeviceSelectedItemChanged;

                // Sets port and timeout visibility for the stored device before any user change.
                UpdateVisible();
            }
        }

        protected override void UpdateControlStatus()
        {
            base.UpdateControlStatus();
            _writeDataVM.IsEnabled = true;
            _headerVM.IsEnabled = true;
            _timeoutVM.IsEnabled = true;
            // The port is locked at runtime, and visibility is rechecked with every status update.
            _portVM.IsEnabled = !IsRuntime;
            UpdateVisible();
        }
        private void UpdateVisible()
        {
            // Visibility depends on what the atom's GetDevice returns. A null atom or a device
            // that is not an ITcpDataStream hides both items.
            var device = _atomWriteData?.GetDevice() as ITcpDataStream;

            _portVM.IsVisible = device != null;
            _timeoutVM.IsVisible = device != null;
        }
        private void OnDeviceSelectedItemChanged(object sender, System.EventArgs e)
        {
            // The new Id is stored before UpdateVisible runs, so the visibility check comes after
            // the setting changes.
            _setting.DeviceID = _avaliableDevicesVM.SelectedItem?.GetValue() as string;
            UpdateVisible();
        }

        private List<ElementStringVM> GetAvailableDevices()
        {
            var devices = new List<ElementStringVM>();
            // Iterates a copy of the service's device collection and keeps only ITcpDataStream
            // devices.
            foreach (var temp in new List<IDevice>(_deviceService.Devices))
            {
                if (temp is ITcpDataStream)
                    devices.Add(new ElementStringVM { Description = temp.DisplayName, Value = temp.Id });
            }

            return devices;
        }

        #endregion

        #region OnClean

        protected override void OnClean()
        {
            // Detaches the device handler attached in InitializeSettingItems before base cleanup.
            _avaliableDevicesVM.SelectItemChanged -= OnDeviceSelectedItemChanged;
            base.OnClean();
        }

        #endregion
    }
}
