/*
 * Holds the shared settings and I/O view for an I/O card: a model choice taken from the vendor's
 * list in IOCardConfig, an offline switch, a scan interval, and two bit lists for inputs and
 * outputs. Choosing a model writes it to the setting, has the device rebuild its inputs and
 * outputs, re-syncs both bit lists and refreshes the enabled states, and mounting replays this.
 * BitValueChanged from the device updates the matching list, and the setting fields are editable
 * only while the device is closed. An export command writes the input or output table to CSV.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Threads;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Services.Zalnovio.Device.IOCard;

namespace DALMELIO.Presentation.ViewModels.Device.IOCard
{
    public class IOCardViewModelBase : DeviceViewModelBase
    {
        private IOCardVendorInfo _vendorInfo;
        private IOCardSettingBase _setting;

        private readonly IMessageBoxService _messageBoxService;

        public IOCardVendorEnum Vendor { get; }

        public EnumChoiceHeaderViewModel Model { get; }

        public CheckBoxHeaderViewModel IsOffline { get; }

        public IntTextBoxHeaderViewModel ScanInterval { get; }

        public InOutIOBitsViewModel InputsVm { get; }

        public InOutIOBitsViewModel OutpusVm { get; }

        public ButtonCommand ExportCommand { get; }


        public IOCardBase Device { get { return (IOCardBase)base.Device; } }

        public IOCardProtocolEnum Protocol { get => _setting.Protocol; }


        public IOCardViewModelBase(IDevice deviceEntity, IOCardVendorEnum vendor) : base(deviceEntity)
        {
            Vendor = vendor;
            _messageBoxService = ServiceManager.Instance.GetService<IMessageBoxService>();
            var ioDevice = deviceEntity as IIO;
            _setting = deviceEntity.Setting as IOCardSettingBase;
            _vendorInfo = IOCardConfig.Instance.Vendors[vendor];

            // Each choice pairs a model enum value with its description from the vendor entry.
            var models = _vendorInfo.Items.Select(x => new KeyValuePair<Enum, string>(x.Model, x.Description));
            Model = new EnumChoiceHeaderViewModel("IOCard.Model", models, _setting.Model);
            IsOffline = new CheckBoxHeaderViewModel("IOCard.IsOffline", SetIsOffline, () => _setting.IsOffline);
            // The scan interval is limited to 10 through 60000.
            ScanInterval = new IntTextBoxHeaderViewModel("IOCard.ScanInterval", x => _setting.ScanInterval = x, () => _setting.ScanInterval)
            {
                InputControl = NumbericInputControlEnum.NumbericInput,
                MinValue = 10,
                MaxValue = 60000
            };
            ExportCommand = new ButtonCommand("Export", OnExportCommandExecuted)
            {
                Icon = IconEnum.Export
            };
            // Both lists take this view model and the device, so they can read the device's
            // setting and status when they refresh.
            OutpusVm = new InOutIOBitsViewModel(this, false, Device);
            InputsVm = new InOutIOBitsViewModel(this, true, Device);

            // ScanInterval and IsOffline are not added here; vendor subclasses add them in their
            // own order, as the AdLink card does after its card number.
            Items.Add(DisplayName);
            Items.Add(Model);
            ioDevice.BitValueChanged += IoCard_BitValueChanged;
            Model.SelectItemChanged += Model_SelectItemChanged;
            UpdateToolTips(ScanInterval, true);
            DebugVm = new IOCardDebugViewModelBase(this);
        }

        /// <summary>
        /// Output bits go to the output list and input bits to the input list, both with the
        /// callback flag set to true.
        /// </summary>
        private void IoCard_BitValueChanged(object sender, IOBitValueChangedEventArgs e)
        {
            if (e.IsOutput)
            {
                OutpusVm.UpdateBitValue(e.BitIndex, e.BitValue, true);
            }
            else
            {
                InputsVm.UpdateBitValue(e.BitIndex, e.BitValue, true);
            }
        }

        #region Override

        /// <summary>
        /// A closed device simply reapplies the stored model. For an open one, the first model is
        /// picked when nothing is selected; otherwise the current model is reapplied.
        /// </summary>
        protected override void DoMount()
        {
            base.DoMount();
            if (Device.Status == DeviceStatus.Closed)
            {
                Model_SelectItemChanged(null, null);
                return;
            }
            if (Model.SelectedIndex == -1)
            {
                Model.SelectedIndex = 0;
            }
            else
            {
                Model_SelectItemChanged(null, null);
            }
        }

        private void Model_SelectItemChanged(object sender, EventArgs e)
        {
            // Ignores a SelectedIndex of -1, which means nothing is selected.
            if (Model.SelectedIndex >= 0)
            {
                _setting.Model = (IOCardModelEnum)Model.SelectedItem.Value;
                Device.UpdateInputsOutputs();
                InputsVm.InitIOInfos();
                OutpusVm.InitIOInfos();
                UpdateControlState();
            }
        }

        /// <summary>
        /// Stores the flag. Turning it on also re-initializes the device, while turning it off does
        /// not.
        /// </summary>
        private void SetIsOffline(bool offline)
        {
            _setting.IsOffline = offline;
            if (offline)
            {
                Device.Initialize();
            }
        }

        /// <summary>
        /// The model, scan interval and offline switch are editable only while the device is
        /// Closed; the bit lists work out their own enabled state from the same status.
        /// </summary>
        public override void UpdateControlState()
        {
            bool isDisconnected = Device.Status == DeviceStatus.Closed;
            Model.IsEnabled = isDisconnected;
            ScanInterval.IsEnabled = isDisconnected;
            IsOffline.IsEnabled = isDisconnected;
            InputsVm.UpdateState();
            OutpusVm.UpdateState();
            base.UpdateControlState();
        }

        /// <summary>
        /// Detaches from the device and the model choice so neither keeps calling into this view
        /// model after cleanup.
        /// </summary>
        protected override void OnClean()
        {
            base.OnClean();
            Device.BitValueChanged -= IoCard_BitValueChanged;
            Model.SelectItemChanged -= Model_SelectItemChanged;
        }

        /// <summary>
        /// After a parameter reset, the model choice is moved to the stored model before the base
        /// handling runs.
        /// </summary>
        protected override void OnPostResetParams()
        {
            var model = _setting.Model;
            Model.SetSelectedItem(model);
            base.OnPostResetParams();
        }

        #endregion Override

        #region Export

        /// <summary>
        /// A command parameter of true exports inputs; anything else, including null, exports
        /// outputs. The proposed name is the display name, the direction and the current date in
        /// year-month-day form, placed on the desktop.
        /// </summary>
        private void OnExportCommandExecuted(object obj)
        {
            bool isInput = false;
            if (obj is bool b)
                isInput = b;
            string filter = "Csv files (*.csv)|*.csv";
            string deskTop = System.Environment.GetFolderPath(System.Environment.SpecialFolder.DesktopDirectory);
            string direction = isInput ? "Input" : "Output";
            string fileName = $"{Device.DisplayName}_{direction}_{DateTime.Now:yyyy-MM-dd}";
            string path = Path.Combine(deskTop, fileName);
            if (DialogUtilities.SaveFile(ref path, filter))
            {
                try
                {
                    _setting.ExportToCSV(path, isInput);
                }
                catch (Exception ex)
                {
                    // A failed export is logged with code 0x0070003B and shown, with its message,
                    // in the device manager window; the exception is not rethrown.
                    RunningLog.WriteError(VPModule.Device, "IOCard", "IOCardViewModel", "0x0070003B", $"Ex:{ex.Message}");
                    var deviceMgrVM = GetDeviceManagerWindow();
                    _messageBoxService.ShowMessageBox("Tips", "0x0070003B" + ex.Message, ownerWindow: deviceMgrVM);
                }
            }
        }

        #endregion Export
    }
}
