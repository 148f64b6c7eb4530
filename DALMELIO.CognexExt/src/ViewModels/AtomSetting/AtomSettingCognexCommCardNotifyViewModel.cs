/*
 * Builds the settings page for the Cognex communication-card notify atom. It offers a device
 * choice limited to ICognexCC24 devices, choice lists for the notify function and data types, a
 * timeout box, and reference items bound to the setting's fields. InitializeSettingItems creates
 * all of these and adds them to Items in display order. Which items are visible depends on
 * NotifyFunc: UpdateState hides them all and then shows the set for the current function. It runs
 * after initialization, whenever NotifyFunc is set, and from UpdateControlStatus. Device selection
 * writes DeviceID straight into the setting, and OnClean removes that handler.
 */
using System.Collections.Generic;
using DALMELIO.CognexExt.Models.Atoms;
using DALMELIO.Core;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.AtomSetting;
using DALMELIO.Presentation.ViewModels.Common;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Presentation.ViewModels.Property;

namespace DALMELIO.CognexExt.ViewModels.AtomSetting
{
    public class AtomSettingCognexCommCardNotifyViewModel : AtomSettingViewModelBase
    {
        /// <summary>
        /// Cast from InputSetting with "as" and dereferenced throughout, so the input setting must
        /// be an AtomCognexCommCardNotifySetting.
        /// </summary>
        private AtomCognexCommCardNotifySetting _setting;
        private IDeviceService _deviceService;
        public ElementChoiceHeaderViewModel Device { get; set; }
        public StringSettableChoiceHeaderViewModel NotifyFunc { get; set; }
        public StringSettableChoiceHeaderViewModel ResultDataType { get; set; }
        public StringSettableChoiceHeaderViewModel UserDataType { get; set; }

        public AtomRefItemControlViewModel SystemReady { get; set; }
        public AtomRefItemControlViewModel SystemBusy { get; set; }
        public AtomRefItemControlViewModel CameraIndex { get; set; }
        public AtomRefItemControlViewModel AcqId { get; set; }
        public AtomRefItemControlViewModel ResultCode { get; set; }
        public AtomRefItemControlViewModel InspectionPassed { get; set; }
        public AtomRefItemControlViewModel ResultDataAddress { get; set; }
        public AtomRefItemControlViewModel ResultDataSize { get; set; }
        public AtomRefItemControlViewModel ResultData { get; set; }

        public AtomRefItemControlViewModel UserDataAddress { get; set; }
        public AtomRefItemControlViewModel UserDataSize { get; set; }

        public IntTextBoxHeaderViewModel Timeout { get; set; }

        public AtomSettingCognexCommCardNotifyViewModel(IAtom atom) : base(atom)
        {
        }

        protected override void InitializeSettingItems()
        {
            IAtom atom = Atom;
            // Every item and UpdateState depend on this field, so it must be assigned before
            // anything below.
            _setting = InputSetting as AtomCognexCommCardNotifySetting;
            _deviceService = ServiceManager.Instance.GetService<IDeviceService>();

            List<ElementStringVM> deviceVM = GetAvaliableDevices();
            // FindIndex returns -1 when the saved DeviceID is not among the current devices, for
            // example after a device has been removed.
            Device = new ElementChoiceHeaderViewModel(
                "Atom.CognexCommCardNotify.Device",
                deviceVM.FindIndex(p => p.Value == _setting.DeviceID),
                deviceVM)
            {
                IsNeedTranslateItem = false
            };

            // Getter and setter delegates bind the choice to the setting; OnSetNotifyFunc also
            // re-runs UpdateState because the function decides visibility.
            NotifyFunc = new StringSettableChoiceHeaderViewModel(
                "Atom.CognexCommCardNotify.NotifyFunc",
                CognexCommCardNotifyHelper.AllNotifyFuncs,
                OnSetNotifyFunc,
                () => _setting.NotifyFunc);

            ResultDataType = new StringSettableChoiceHeaderViewModel(
               "Atom.CognexCommCardNotify.ResultDataType",
               CognexCommCardNotifyHelper.AllResultDataTypes,
               OnSetResultDataType,
               () => _setting.ResultDataType);

            UserDataType = new StringSettableChoiceHeaderViewModel(
              "Atom.CognexCommCardNotify.UserDataType",
              CognexCommCardNotifyHelper.AllUserDataTypes,
              OnSetUserDataType,
              () => _setting.UserDataType);

            // MinValue 1 keeps a timeout of 0 or a negative value from being entered.
            Timeout = new IntTextBoxHeaderViewModel(
                "Atom.CognexCommCardNotify.Timeout",
                x => _setting.Timeout = x,
                () => _setting.Timeout)
            {
                MinValue = 1,
            };

            SystemReady = new AtomRefItemControlViewModel(atom, _setting, _setting.SystemReady)
            {
                Description = "Atom.CognexCommCardNotify.SystemReady"
            };
            SystemBusy = new AtomRefItemControlViewModel(atom, _setting, _setting.SystemBusy)
            {
                Description = "Atom.CognexCommCardNotify.SystemBusy"
            };
            CameraIndex = new AtomRefItemControlViewModel(atom, _setting, _setting.CameraIndex)
            {
                Description = "Atom.CognexCommCardNotify.CameraIndex",
            };
            // Set after the initializer, so a camera index below 0 is rejected.
            CameraIndex.MinValue = 0;

            AcqId = new AtomRefItemControlViewModel(atom, _setting, _setting.AcqId)
            {
                Description = "Atom.CognexCommCardNotify.AcqId",
            };
            ResultCode = new AtomRefItemControlViewModel(atom, _setting, _setting.ResultCode)
            {
                Description = "Atom.CognexCommCardNotify.ResultCode",
            };
            InspectionPassed = new AtomRefItemControlViewModel(atom, _setting, _setting.InspectionPassed)
            {
                Description = "Atom.CognexCommCardNotify.InspectionPassed",
            };
            ResultDataAddress = new AtomRefItemControlViewModel(atom, _setting, _setting.ResultDataAddress)
            {
                Description = "Atom.CognexCommCardNotify.ResultDataAddress",
            };
            ResultDataSize = new AtomRefItemControlViewModel(atom, _setting, _setting.ResultDataSize)
            {
                Description = "Atom.CognexCommCardNotify.ResultDataSize",
            };
            ResultData = new AtomRefItemControlViewModel(atom, _setting, _setting.ResultData)
            {
                Description = "Atom.CognexCommCardNotify.ResultData",
            };
            UserDataAddress = new AtomRefItemControlViewModel(atom, _setting, _setting.UserDataAddress)
            {
                Description = "Atom.CognexCommCardNotify.UserDataAddress",
            };
            UserDataSize = new AtomRefItemControlViewModel(atom, _setting, _setting.UserDataSize)
            {
                Description = "Atom.CognexCommCardNotify.UserDataSize",
            };

            // The order added here is the display order, and it differs from the property order;
            // for example ResultDataType comes after ResultDataSize and before ResultCode.
            Items.Add(Device);
            Items.Add(NotifyFunc);
            Items.Add(SystemReady);
            Items.Add(SystemBusy);
            Items.Add(CameraIndex);
            Items.Add(AcqId);
            Items.Add(InspectionPassed);
            Items.Add(ResultDataAddress);
            Items.Add(ResultDataSize);
            Items.Add(ResultDataType);
            Items.Add(ResultCode);
            Items.Add(ResultData);
            Items.Add(UserDataAddress);
            Items.Add(UserDataSize);
            Items.Add(UserDataType);
            Items.Add(Timeout);

            // Subscribed only after Device exists. UpdateState runs last because it touches every
            // optional item.
            Device.SelectItemChanged += Device_SelectItemChanged;
            UpdateState();
        }

        private void Device_SelectItemChanged(object sender, System.EventArgs e)
        {
            if (Device.SelectedItem is ElementStringVM vm)
            {
                _setting.DeviceID = vm.Value;
            }
            else
            {
                // Any selection that is not an ElementStringVM, including none, stores "-1" as the
                // device ID.
                _setting.DeviceID = "-1";
            }
        }

        private void OnSetNotifyFunc(string val)
        {
            _setting.NotifyFunc = val;
            UpdateState();
        }

        /// <summary>
        /// The data-type setters only store the value; they do not affect visibility, so no
        /// UpdateState call is needed.
        /// </summary>
        private void OnSetResultDataType(string val)
        {
            _setting.ResultDataType = val;
        }
        private void OnSetUserDataType(string val)
        {
            _setting.UserDataType = val;
        }

        protected override void UpdateControlStatus()
        {
            base.UpdateControlStatus();

            // Re-applies the NotifyFunc visibility after the base status update, which could
            // otherwise leave items in the wrong state.
            UpdateState();
        }

        private void UpdateState()
        {

            // Each optional item is hidden first; Device and NotifyFunc are never hidden. An
            // unrecognized function string falls through the switch and leaves all of them hidden.
            SystemReady.IsVisible = false;
            SystemBusy.IsVisible = false;
            CameraIndex.IsVisible = false;
            AcqId.IsVisible = false;
            InspectionPassed.IsVisible = false;
            ResultDataAddress.IsVisible = false;
            ResultDataSize.IsVisible = false;
            ResultDataType.IsVisible = false;
            ResultCode.IsVisible = false;
            ResultData.IsVisible = false;
            UserDataAddress.IsVisible = false;
            UserDataSize.IsVisible = false;
            UserDataType.IsVisible = false;
            Timeout.IsVisible = false;

            // Each case shows exactly its own items and returns. For example,
            // "AcquisitionComplete" shows only CameraIndex and AcqId. Timeout is shown for
            // InspectionComplete, JobID, SoftEventID and UserReadData.
            switch (_setting.NotifyFunc)
            {
                // SystemStatus needs only the ready and busy references and has no timeout.
                case "SystemStatus":
                    SystemReady.IsVisible = true;
                    SystemBusy.IsVisible = true;
                    return;
                case "AcquisitionReady":
                    CameraIndex.IsVisible = true;
                    return;
                case "AcquisitionComplete":
                    CameraIndex.IsVisible = true;
                    AcqId.IsVisible = true;
                    return;
                case "InspectionComplete":
                    CameraIndex.IsVisible = true;
                    AcqId.IsVisible = true;
                    InspectionPassed.IsVisible = true;
                    ResultDataAddress.IsVisible = true;
                    ResultDataSize.IsVisible = true;
                    ResultDataType.IsVisible = true;
                    ResultCode.IsVisible = true;
                    ResultData.IsVisible = true;
                    Timeout.IsVisible = true;
                    return;
                case "JobID":
                    Timeout.IsVisible = true;
                    return;
                case "SoftEventID":
                    Timeout.IsVisible = true;
                    return;
                case "UserReadData":
                    CameraIndex.IsVisible = true;
                    UserDataAddress.IsVisible = true;
                    UserDataSize.IsVisible = true;
                    UserDataType.IsVisible = true;
                    Timeout.IsVisible = true;
                    return;
            }
        }

        private List<ElementStringVM> GetAvaliableDevices()
        {
            List<ElementStringVM> ret = new List<ElementStringVM>();
            // The service's device sequence is copied into a new list before the loop, so the loop
            // runs over that list.
            var curDevices = new List<IDevice>(_deviceService.Devices);
            for (int i = 0; i < curDevices.Count; i++)
            {
                // Only ICognexCC24 devices are offered, each with Id as its value and DisplayName
                // as its text; the list is empty when none exist.
                if (curDevices[i] is ICognexCC24 device)
                {
                    ret.Add(new ElementStringVM()
                    {
                        Value = device.Id,
                        Description = device.DisplayName
                    });

                }
            }
            return ret;
        }

        protected override void OnClean()
        {
            // The Device handler is removed before the base clean runs.
            Device.SelectItemChanged -= Device_SelectItemChanged;
            base.OnClean();
        }
    }
}
