/*
 * Builds the shared TCP and PLC editors for a response setting and binds every control to the
 * clone setting, so edits land on the copy. Device lists come from the device service: TCP devices
 * that are not data streams, and every PLC. Choosing a PLC rebuilds the read and write address
 * selectors from that device's addresses of the allowed integer types. Text fields write through
 * setter lambdas, and editing the TCP response command also refreshes a preview string.
 */
namespace DALMELIO.Presentation.ViewModels.Response
{
    using System.Collections.Generic;
    using System.Linq;
    using DALMELIO.Core.Collections;
    using DALMELIO.Infrastructure.Utilities;
    using DALMELIO.Models.Base.Specific.Device;
    using DALMELIO.Presentation.ViewModels.Common;
    using DALMELIO.Presentation.ViewModels.Property;
    using DALMELIO.Services.Zalnovio.Response;

    public abstract class ResponseViewModel_DeviceBaseSettings : ResponseViewModel_Base
    {
        private string _tcpSendDataPreview;

        /// <summary>
        /// Typed view of the clone's TCP part, used by every TCP handler and lambda below.
        /// </summary>
        public TCPResponseTypeSetting CloneTCPSetting => CloneSetting.TCPResponseTypeSetting as TCPResponseTypeSetting;

        public ElementChoiceHeaderViewModel TCPDevicesSelectorViewModel { get; set; }

        public StringTextBoxHeaderViewModel TCPReceiveCommandTextViewModel { get; set; }

        public IntTextBoxHeaderViewModel TCPTriggerDelayViewModel { get; set; }

        public StringTextBoxHeaderViewModel TCPResponseCommandTextViewModel { get; set; }

        /// <summary>
        /// Raises a change notification only when the string actually differs.
        /// </summary>
        public string TCPSendDataPreview
        {
            get => _tcpSendDataPreview;
            set
            {
                if (_tcpSendDataPreview != value)
                {
                    _tcpSendDataPreview = value;
                    this.RaisePropertyChanged(nameof(TCPSendDataPreview));
                }
            }
        }

        // 可写入数据类型
        private static List<PLCDataTypeEnum> AllowPlcDataTy = new List<PLCDataTypeEnum>
        {
            PLCDataTypeEnum.WORD,
            PLCDataTypeEnum.DWORD,
            PLCDataTypeEnum.LWORD,
            PLCDataTypeEnum.INT,
            PLCDataTypeEnum.DINT,
            PLCDataTypeEnum.LINT,
        };

        /// <summary>
        /// Typed view of the clone's PLC part; all PLC selectors and text boxes read and write
        /// through it.
        /// </summary>
        public PLCResponseTypeSetting ClonePLCSetting => CloneSetting.PLCResponseTypeSetting as PLCResponseTypeSetting;

        public ElementChoiceHeaderViewModel PLCDevicesSelectorViewModel { get; set; }

        public ElementChoiceHeaderViewModel PLCReadAddressSelectorViewModel { get; set; }

        public IntTextBoxHeaderViewModel PLCReadIntervalViewModel { get; set; }

        public ElementChoiceHeaderViewModel PLCWriteAddressSelectorViewModel { get; set; }

        public StringTextBoxHeaderViewModel PLCReceiveCommandTextViewModel { get; set; }

        public IntTextBoxHeaderViewModel PLCTriggerDelayViewModel { get; set; }

        public StringTextBoxHeaderViewModel PLCWriteDataViewModel { get; set; }

        public ResponseViewModel_DeviceBaseSettings(
            string name,
            DALMELIO.Models.Base.Specific.Response.IResponseSetting sourceSetting,
            DALMELIO.Models.Base.Specific.Response.IResponseSetting cloneSetting)
            : base(name, sourceSetting, cloneSetting)
        {
            #region TCP

            // TCP device
            List<ElementStringVM> availableTCPDeviceList = GetAvailableTCPDevices();
            // Device display names are shown untranslated.
            TCPDevicesSelectorViewModel = new ElementChoiceHeaderViewModel("Response.TCP.Devices", 0, availableTCPDeviceList)
            {
                IsNeedTranslateItem = false,
            };

            string selectedTcpID = CloneTCPSetting.TCPId;

            // A stored ID that matches no listed device leaves the selection null without clearing
            // the stored ID, which is overwritten only when the user picks a device.
            if (selectedTcpID != null)
            {
                TCPDevicesSelectorViewModel.SelectedItem = availableTCPDeviceList
                    .FirstOrDefault(x => x.Value == selectedTcpID);
            }
            else
            {
                TCPDevicesSelectorViewModel.SelectedItem = null;
            }

            // Subscribed after the initial selection is restored, so restoring it does not run the
            // handler and write back to the clone.
            TCPDevicesSelectorViewModel.SelectItemChanged += TCPDevicesSelectorViewModel_SelectItemChanged;
            #endregion TCP

            #region PLC

            // PLC device
            List<ElementStringVM> availablePLCDeviceList = GetAvailablePLCDevices();
            // Built with the same pattern as the TCP selector; the PLC ID stored on the clone
            // decides the initial item.
            PLCDevicesSelectorViewModel = new ElementChoiceHeaderViewModel("Response.PLC.Devices", 0, availablePLCDeviceList)
            {
                IsNeedTranslateItem = false,
            };

            string selectedPlcID = ClonePLCSetting.PLCId;

            if (selectedPlcID != null)
            {
                PLCDevicesSelectorViewModel.SelectedItem = availablePLCDeviceList
                    .FirstOrDefault(x => x.Value == selectedPlcID);
            }
            else
            {
                PLCDevicesSelectorViewModel.SelectedItem = null;
            }

            PLCDevicesSelectorViewModel.SelectItemChanged += PLCDevicesSelectorViewModel_SelectItemChanged;

            // Must follow the PLC device selector's creation, since it reads that selector's
            // current item to list addresses.
            UpdatePLCAddressViewModel();

            #endregion PLC

            #region TCP

            // Each text box takes a setter and a getter over the clone, so typed values go
            // straight into the copied setting.
            TCPReceiveCommandTextViewModel = new StringTextBoxHeaderViewModel(
                "Response.TCP.ReceiveCommand",
                (x) => CloneTCPSetting.ReceiveData = x,
                () => CloneTCPSetting.ReceiveData);

            TCPTriggerDelayViewModel = new IntTextBoxHeaderViewModel(
                "Response.TCP.TriggerDelay",
                (x) => CloneTCPSetting.SendInterval = x,
                () => CloneTCPSetting.SendInterval);

            TCPResponseCommandTextViewModel = new StringTextBoxHeaderViewModel(
                "Response.TCP.ResponseCommand",
                (x) =>
                {
                    CloneTCPSetting.SendData = x;
                    // Keeps the preview in step with every edit of the response command.
                    UpdateTCPSendDataPreview();
                },
                () => CloneTCPSetting.SendData);

            // Runs only after the response command text box exists, because the preview reads its
            // Value.
            UpdateTCPSendDataPreview();
            #endregion TCP

            #region PLC
            PLCReceiveCommandTextViewModel = new StringTextBoxHeaderViewModel(
                "Response.PLC.ReceiveCommand",
                (x) => ClonePLCSetting.ReadData = x,
                () => ClonePLCSetting.ReadData);

            PLCReadIntervalViewModel = new IntTextBoxHeaderViewModel(
                "Response.PLC.Devices.ReadInterval",
                (x) => ClonePLCSetting.ReadInterval = x,
                () => ClonePLCSetting.ReadInterval);

            // The trigger delay is stored in the clone's WriteInterval, while the read interval
            // goes to ReadInterval.
            PLCTriggerDelayViewModel = new IntTextBoxHeaderViewModel(
                "Response.PLC.TriggerDelay",
                (x) => ClonePLCSetting.WriteInterval = x,
                () => ClonePLCSetting.WriteInterval);

            PLCWriteDataViewModel = new StringTextBoxHeaderViewModel(
                "Response.PLC.ResponseCommand",
                (x) => ClonePLCSetting.WriteData = x,
                () => ClonePLCSetting.WriteData);
            #endregion PLC
        }

        /// <summary>
        /// Detaches the selection handlers added in the constructor and address rebuild, then
        /// cleans each child editor.
        /// </summary>
        protected override void OnClean()
        {
            base.OnClean();

            TCPDevicesSelectorViewModel.SelectItemChanged -= TCPDevicesSelectorViewModel_SelectItemChanged;

            PLCDevicesSelectorViewModel.SelectItemChanged -= PLCDevicesSelectorViewModel_SelectItemChanged;

            if (PLCReadAddressSelectorViewModel != null)
            {
                PLCReadAddressSelectorViewModel.SelectItemChanged -= PLCReadAddressSelectorViewModel_SelectItemChanged;
            }

            this.TCPDevicesSelectorViewModel?.Clean();
            this.PLCDevicesSelectorViewModel?.Clean();
            this.PLCReadAddressSelectorViewModel?.Clean();
            this.PLCReadIntervalViewModel?.Clean();
            this.PLCWriteAddressSelectorViewModel?.Clean();
            this.TCPReceiveCommandTextViewModel?.Clean();
            this.TCPTriggerDelayViewModel?.Clean();
            this.TCPResponseCommandTextViewModel?.Clean();
            this.PLCReceiveCommandTextViewModel?.Clean();
            this.PLCTriggerDelayViewModel?.Clean();
            this.PLCWriteDataViewModel?.Clean();
        }

        private void TCPDevicesSelectorViewModel_SelectItemChanged(object sender, System.EventArgs e)
        {
            // Stores the chosen device's value as text in the clone's TCPId.
            CloneTCPSetting.TCPId = TCPDevicesSelectorViewModel.SelectedItem.GetValue().ToString();
        }

        private void PLCDevicesSelectorViewModel_SelectItemChanged(object sender, System.EventArgs e)
        {
            ClonePLCSetting.PLCId = PLCDevicesSelectorViewModel.SelectedItem.GetValue().ToString();
            // The address selectors depend on the device, so both are rebuilt for the newly chosen
            // PLC.
            UpdatePLCAddressViewModel();
        }

        /// <summary>
        /// Replaces both address selectors with new instances listing the selected PLC's allowed
        /// addresses; with no PLC selected both lists are empty. Stored read and write addresses
        /// are re-matched against the new lists, so switching to a PLC that lacks them shows no
        /// selection while the stored values stay on the clone. Virtual so subclasses can extend
        /// the rebuild.
        /// </summary>
        protected virtual void UpdatePLCAddressViewModel()
        {
            // PLC read address
            List<ElementStringVM> plcReadAddresses = new List<ElementStringVM>();

            if (PLCDevicesSelectorViewModel.SelectedItem != null)
            {
                string selectedPlcID = PLCDevicesSelectorViewModel.SelectedItem.GetValue().ToString();
                plcReadAddresses = GetAvailablePLCAddresses(selectedPlcID);
            }

            // The old selector is detached and cleaned before being replaced, so its events no
            // longer reach this object.
            if (PLCReadAddressSelectorViewModel != null)
            {
                PLCReadAddressSelectorViewModel.SelectItemChanged -= PLCReadAddressSelectorViewModel_SelectItemChanged;
                PLCReadAddressSelectorViewModel?.Clean();
            }

            PLCReadAddressSelectorViewModel = new ElementChoiceHeaderViewModel("Response.PLC.Addresses", 0, plcReadAddresses)
            {
                IsNeedTranslateItem = false,
            };

            // A null stored read address leaves the selector empty; otherwise the first item with
            // the same address string is selected.
            string selectedAddress_R = ClonePLCSetting.ReadAddress;

            if (selectedAddress_R != null)
            {
                PLCReadAddressSelectorViewModel.SelectedItem = plcReadAddresses
                    .FirstOrDefault(x => x.Value == selectedAddress_R);
            }
            else
            {
                PLCReadAddressSelectorViewModel.SelectedItem = null;
            }

            PLCReadAddressSelectorViewModel.SelectItemChanged += PLCReadAddressSelectorViewModel_SelectItemChanged;

            // A new instance replaced the property, so the view must be told to rebind.
            this.RaisePropertyChanged(nameof(PLCReadAddressSelectorViewModel));

            // PLC write address
            List<ElementStringVM> plcWriteAddresses = new List<ElementStringVM>();

            // The write list is built separately from the same device and filter, so the two
            // selectors never share item objects.
            if (PLCDevicesSelectorViewModel.SelectedItem != null)
            {
                string selectedPlcID = PLCDevicesSelectorViewModel.SelectedItem.GetValue().ToString();
                plcWriteAddresses = GetAvailablePLCAddresses(selectedPlcID);
            }

            if (PLCWriteAddressSelectorViewModel != null)
            {
                PLCWriteAddressSelectorViewModel.SelectItemChanged -= PLCWriteAddressSelectorViewModel_SelectItemChanged;
                PLCWriteAddressSelectorViewModel?.Clean();
            }

            PLCWriteAddressSelectorViewModel = new ElementChoiceHeaderViewModel("Response.PLC.ResponseCommand", 0, plcWriteAddresses)
            {
                IsNeedTranslateItem = false,
            };

            string selectedAddress_W = ClonePLCSetting.WriteAddress;
            if (selectedAddress_W != null)
            {
                PLCWriteAddressSelectorViewModel.SelectedItem = plcWriteAddresses
                    .FirstOrDefault(x => x.Value == selectedAddress_W);
            }
            else
            {
                PLCWriteAddressSelectorViewModel.SelectedItem = null;
            }

            PLCWriteAddressSelectorViewModel.SelectItemChanged += PLCWriteAddressSelectorViewModel_SelectItemChanged;

            this.RaisePropertyChanged(nameof(PLCWriteAddressSelectorViewModel));
        }

        /// <summary>
        /// Writes the chosen address string into the clone's ReadAddress.
        /// </summary>
        private void PLCReadAddressSelectorViewModel_SelectItemChanged(object sender, System.EventArgs e)
        {
            ClonePLCSetting.ReadAddress = PLCReadAddressSelectorViewModel.SelectedItem.GetValue().ToString();
        }

        private void PLCWriteAddressSelectorViewModel_SelectItemChanged(object sender, System.EventArgs e)
        {
            // Same as the read handler, but writes the clone's WriteAddress.
            ClonePLCSetting.WriteAddress = PLCWriteAddressSelectorViewModel.SelectedItem.GetValue().ToString();
        }

        /// <summary>
        /// Copies the device collection before iterating, then keeps devices that implement ITcp
        /// but not ITcpDataStream, mapping display name to description and ID to value.
        /// </summary>
        protected List<ElementStringVM> GetAvailableTCPDevices()
        {
            List<ElementStringVM> availableTCPDeviceList = new List<ElementStringVM>();
            List<IDevice> devices = new List<IDevice>(_deviceService.Devices);

            foreach (var device in devices)
            {
                if (device is ITcp && !(device is ITcpDataStream))
                {
                    availableTCPDeviceList.Add(new ElementStringVM()
                    {
                        Description = device.DisplayName,
                        Value = device.Id,
                    });
                }
            }

            return availableTCPDeviceList;
        }

        /// <summary>
        /// Same snapshot-and-filter pattern as the TCP list, keeping every device that implements
        /// IPLC.
        /// </summary>
        protected List<ElementStringVM> GetAvailablePLCDevices()
        {
            List<ElementStringVM> availableTCPDeviceList = new List<ElementStringVM>();
            List<IDevice> devices = new List<IDevice>(_deviceService.Devices);

            foreach (var device in devices)
            {
                if (device is IPLC)
                {
                    availableTCPDeviceList.Add(new ElementStringVM()
                    {
                        Description = device.DisplayName,
                        Value = device.Id,
                    });
                }
            }

            return availableTCPDeviceList;
        }

        /// <summary>
        /// Finds the first PLC whose ID equals plcId and lists its addresses whose data type is in
        /// AllowPlcDataTy (WORD, DWORD, LWORD, INT, DINT, LINT); an unknown or null ID yields an
        /// empty list. For example, a PLC with one INT address and one address of another type
        /// yields a single item.
        /// </summary>
        protected List<ElementStringVM> GetAvailablePLCAddresses(string plcId)
        {
            List<ElementStringVM> availableAddressList = new List<ElementStringVM>();
            List<IDevice> devices = new List<IDevice>(_deviceService.Devices);

            foreach (var dev in devices)
            {
                if (dev is IPLC plc
                    && plc.Id == plcId)
                {
                    foreach (var addr in plc.AddressInfos)
                    {
                        if (AllowPlcDataTy.Contains(addr.DataType))
                        {
                            availableAddressList.Add(new ElementStringVM()
                            {
                                Description = addr.Name,
                                Value = addr.Address,
                            });
                        }
                    }

                    // Scanning stops at the first PLC with a matching ID.
                    break;
                }
            }

            return availableAddressList;
        }

        /// <summary>
        /// Joins the response command, a translated label and the literal 1/0 with commas; a
        /// command of OK gives OK,&lt;label&gt;,1/0.
        /// </summary>
        private void UpdateTCPSendDataPreview()
        {
            this.TCPSendDataPreview = $"{this.TCPResponseCommandTextViewModel.Value},{TranslateHelper.GetTranslation("Response.TCP.ResponseCommand.RecipeNO", false)},1/0";
        }
    }
}
