/*
 * Builds the settings panel for a read-IO atom. It has two choice rows: one picks an IIO device
 * and the other picks an input bit on that device, and both are backed by the atom's
 * AtomReadIOSetting. InitializeSettingItems gets the device service, fills both lists from the
 * setting's current DeviceID and IOAddress, and hooks the selection events. Picking a device
 * writes its Id back, rebuilds the input list for that device and reselects the stored address.
 * Picking an input writes its bit index text back. OnClean detaches both handlers before base
 * cleanup.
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
    public class AtomSettingReadIOViewModel : AtomSettingViewModelBase
    {
        #region Fields
        /// <summary>
        /// This is the settings object that is edited in place. It is null when InputSetting is not
        /// an AtomReadIOSetting, and then no rows are built.
        /// </summary>
        private AtomReadIOSetting _setting;
        private IDeviceService _deviceService;
        private ElementChoiceHeaderViewModel _avaliableDevicesVM;
        private ElementChoiceHeaderViewModel _avaliableIOsVM;
        #endregion

        #region Constructors
        public AtomSettingReadIOViewModel(IAtom atom) 
            : base(atom)
        { }
        #endregion

        #region Override Methods
        protected override void InitializeSettingItems()
        {
            _setting = InputSetting as AtomReadIOSetting;
            if (null != _setting)
            {
                _deviceService = ServiceManager.Instance.GetService<IDeviceService>();
                // _deviceService must be assigned before these calls, because both lists are read
                // through it.
                List<ElementStringVM> avaliableDevices = this.GetAvaliableDevices();
                // The list is built from _setting.DeviceID, so it shows the inputs of the stored
                // device. An unknown or empty DeviceID gives an empty list.
                List<ElementStringVM> avaliableIOs = this.GetAvaliableIOs();

                // The initial index comes from FindIndex, so a stored value that is not in the
                // list gives -1. Device names and bit labels are shown without translation.
                _avaliableDevicesVM = new ElementChoiceHeaderViewModel("Atom.ReadIO.Devices",
                    avaliableDevices.FindIndex(p => p.Value == _setting.DeviceID), avaliableDevices)
                {
                    IsNeedTranslateItem = false,
                };
                _avaliableIOsVM = new ElementChoiceHeaderViewModel("Atom.ReadIO.IOs",
                    avaliableIOs.FindIndex(p => p.Value == _setting.IOAddress), avaliableIOs)
                {
                    IsNeedTranslateItem = false,
                };

                Items.Add(_avaliableDevicesVM);
                Items.Add(_avaliableIOsVM);

                // Handlers attached here are detached in OnClean.
                _avaliableDevicesVM.SelectItemChanged += OnDeviceSelectedItemChanged;
                _avaliableIOsVM.SelectItemChanged += OnIOSelectedItemChanged;
            }
        }

        /// <summary>
        /// Relies on InitializeSettingItems having created both rows.
        /// </summary>
        protected override void OnClean()
        {
            _avaliableDevicesVM.SelectItemChanged -= OnDeviceSelectedItemChanged;
            _avaliableIOsVM.SelectItemChanged -= OnIOSelectedItemChanged;
            base.OnClean();
        }

        /// <summary>
        /// Example: picking device "D1" sets DeviceID to "D1" and the IO list becomes D1's inputs.
        /// If IOAddress is "3" and D1 has an input with BitIndex 3, that input is selected;
        /// otherwise the index set is -1.
        /// </summary>
        private void OnDeviceSelectedItemChanged(object sender, System.EventArgs e)
        {
            // An empty selection stores null as DeviceID.
            _setting.DeviceID = _avaliableDevicesVM.SelectedItem?.GetValue() as string;
            var ios = GetAvaliableIOs();
            _avaliableIOsVM.UpdateItems(ios);
            _avaliableIOsVM.SelectedIndex = ios.FindIndex(p => p.Value == _setting.IOAddress);
        }

        private void OnIOSelectedItemChanged(object sender, System.EventArgs e)
        {
            // Stores the bit index as text, for example "3". It stores null when nothing is
            // selected.
            _setting.IOAddress = _avaliableIOsVM.SelectedItem?.GetValue() as string;
        }

        /// <summary>
        /// 获取本 Atom 的可用设备（IIO）
        /// </summary>
        private List<ElementStringVM> GetAvaliableDevices()
        {
            var devices = new List<ElementStringVM>();
            // Iterates a copy of the service's device list. Only IIO devices are listed, with
            // DisplayName as the text and Id as the value that is compared with DeviceID.
            var newDevices = new List<IDevice>(_deviceService.Devices);
            foreach (var io in newDevices)
            {
                if(io is IIO io1)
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
            // Finds the device whose Id equals the stored DeviceID. A missing device, or one that
            // is not IIO, yields an empty list.
            var io = _deviceService.Devices.FirstOrDefault(p => p.Id == _setting.DeviceID) as IIO;
            if (null == io)
            {
                return new List<ElementStringVM>();
            }

            var items = new List<ElementStringVM>();
            foreach (var input in io.Inputs)
            {
                // Each input becomes one item whose value is BitIndex as decimal text, the same
                // form that IOAddress is compared against.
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
