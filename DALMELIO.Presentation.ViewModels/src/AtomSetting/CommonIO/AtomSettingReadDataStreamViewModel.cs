/*
 * Builds the settings panel for a read-data-stream atom. The panel has a list of ITcpDataStream
 * devices and reference items for the header, port, clear-cache flag and timeout. Each reference
 * item accepts one compatible type: string, int, bool and int respectively. Only the device choice
 * has a handler, which writes the chosen Id into the setting; the reference items are bound to the
 * setting's own references. UpdateControlStatus locks the port while IsRuntime is set and keeps
 * the other items enabled.
 */
using System.Linq;
using System.Collections.Generic;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Core;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Presentation.ViewModels.Common;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.CommonIO;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.CommonIO
{
    /// <summary>
    /// 读数据流指令设置框
    /// </summary>
    public class AtomSettingReadDataStreamViewModel : AtomSettingViewModelBase
    {
        #region Fields

        /// <summary>
        /// 设置框
        /// </summary>
        private AtomReadDataStreamSetting _setting;

        private IDeviceService _deviceService;

        private ElementChoiceHeaderViewModel _avaliableDevicesVM;
        /// <summary>
        /// 报文头字段
        /// </summary>
        private AtomRefItemControlViewModel _headerVM;

        private AtomRefItemControlViewModel _clearCacheData;

        private AtomRefItemControlViewModel _timeout;

        private AtomRefItemControlViewModel _port;

        #endregion

        #region Constructors

        public AtomSettingReadDataStreamViewModel(IAtom atom)
            : base(atom) { }

        #endregion

        #region Methods

        protected override void InitializeSettingItems()
        {
            // Nothing is built when the input setting is not an AtomReadDataStreamSetting.
            _setting = InputSetting as AtomReadDataStreamSetting;
            if (_setting != null)
            {
                _deviceService = ServiceManager.Instance.GetService<IDeviceService>();

                var devices = GetAvailableDevices();
                // The default index comes from FirstOrDefault plus IndexOf: for devices [A, B] and
                // stored DeviceID "B" it is 1. With no match, currentDeviceVM is null and IndexOf
                // returns -1, because the list holds no null entries.
                var currentDeviceVM = devices.FirstOrDefault(p => p.Value == _setting.DeviceID);
                _avaliableDevicesVM = new ElementChoiceHeaderViewModel(
                    description: "Atom.ReadData.Devices",
                    defaultSelectedItem: devices.IndexOf(currentDeviceVM),
                    items: devices)
                {
                    IsNeedTranslateItem = false
                };

                // The header reference accepts only string sources.
                _headerVM = new AtomRefItemControlViewModel(Atom, _setting, _setting.Header)
                {
                    Description = "Atom.WriteData.Header",
                    CompatibleTypes = new List<System.Type>() { typeof(string) }
                };

                _port = new AtomRefItemControlViewModel(Atom, _setting, _setting.Port)
                {
                    Description = "Atom.ReadData.Port",
                    CompatibleTypes = new List<System.Type>() { typeof(int) }
                };

                // Bound to the setting's ClearCahce reference and limited to bool sources.
                _clearCacheData = new AtomRefItemControlViewModel(Atom, _setting, _setting.ClearCahce)
                {
                    Description = "Atom.ReadData.ClearCache",
                    CompatibleTypes = new List<System.Type>() { typeof(bool) }
                };

                _timeout = new AtomRefItemControlViewModel(Atom, _setting, _setting.Timeout)
                {
                    Description = "Atom.ReadData.Timeout",
                    CompatibleTypes = new List<System.Type>() { typeof(int) }
                };


                // Items appear in this order: device, header, port, clear cache, timeout.
                Items.Add(_avaliableDevicesVM);
                Items.Add(_headerVM);
                Items.Add(_port);
                Items.Add(_clearCacheData);
                Items.Add(_timeout);

                _avaliableDevicesVM.SelectItemChanged += OnDeviceSelectedItemChanged;
            }
        }

        protected override void UpdateControlStatus()
        {
            base.UpdateControlStatus();
            _headerVM.IsEnabled = true;
            _clearCacheData.IsEnabled = true;
            _timeout.IsEnabled = true;
            // The port can be changed only outside runtime.
            _port.IsEnabled = !IsRuntime;
        }
        private void OnDeviceSelectedItemChanged(object sender, System.EventArgs e)
        {
            // A cleared selection or a value that is not a string stores null as the DeviceID.
            _setting.DeviceID = _avaliableDevicesVM.SelectedItem?.GetValue() as string;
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
            // Detaches the only handler attached in InitializeSettingItems before base cleanup.
            _avaliableDevicesVM.SelectItemChanged -= OnDeviceSelectedItemChanged;
            base.OnClean();
        }

        #endregion
    }
}
