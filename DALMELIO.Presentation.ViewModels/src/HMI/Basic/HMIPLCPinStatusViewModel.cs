/*
 * Shows the on/off state of one boolean PLC address as a pin-status view model. It fills in the
 * generic pin-status base by listing single-length BOOL entries from the device's
 * ReadAddressInfos. It resolves the selected entry from the InfoId stored in the tool's input
 * setting. A background loop reads the address about every 500 ms and publishes the result through
 * Value and IsError. The AddressChanged handler clears the selection when the address disappears
 * or stops being a single BOOL, and OnClean ends the loop by clearing _isScanning.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using DALMELIO.Core.Threads;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.HMI;
using DALMELIO.Services.Zalnovio.HMI.Tools.Basic;
using DALMELIO.Windows.Infrastructure.Utilities;

namespace DALMELIO.Presentation.ViewModels.HMI.Basic
{
    public class HMIPLCPinStatusViewModel : HMIPinStatusViewModel<IPLC, IPlcDataInfo>
    {
        /// <summary>
        /// Loop flag for ExecutePLCScan: set at each loop start and cleared by OnClean, after which
        /// the loop returns once its current wait ends.
        /// </summary>
        private bool _isScanning = true;
        /// <summary>
        /// Only waited on, never set, so each WaitOne in the scan loop lasts its full timeout.
        /// </summary>
        private AutoResetEvent _autoResetEvent = new(false);
        /// <summary>
        /// Only Device_AddressChanged takes this lock; the scan loop and the property setters run
        /// without it.
        /// </summary>
        private object _lock = new();

        public HMIPLCPinStatusViewModel(IHMITool tool) : base(tool)
        {
            // The loop is registered under a name built from the tool Id, e.g. Id "T1" gives
            // "ExecutePLCScan:T1".
            ThreadManager.Create($"ExecutePLCScan:{HMITool.Id}", ExecutePLCScan, null);
        }

        public string InfoId
        {
            // Requires the tool's input setting to be an HMIPLCPinStatusInputSetting; for any
            // other type the as-cast yields null.
            get => (Setting as HMIPLCPinStatusInputSetting).InfoId;
            set
            {
                var setting = Setting as HMIPLCPinStatusInputSetting;
                // An unchanged value returns early, so no lookup and no notifications happen.
                if (setting.InfoId == value)
                {
                    return;
                }

                setting.InfoId = value;

                if (Device is not null)
                {
                    // Info is re-resolved by exact ID match only while a device is set; an ID not
                    // found gives null.
                    Info = Device.ReadAddressInfos.FirstOrDefault(x => x.ID == value);
                }

                RaisePropertyChanged(nameof(InfoId));
                // InfoName is derived from Info, so it is raised together with InfoId.
                RaisePropertyChanged(nameof(InfoName));
            }
        }

        public override string InfoName
        {
            get
            {
                var setting = Setting as HMIPLCPinStatusInputSetting;
                // Info is resolved lazily here: when it is null and a device is set, the lookup
                // result is cached in Info, so reading the name can change Info.
                if (Device is null)
                {
                    return string.Empty;
                }

                if (Info is null)
                {
                    Info = Device.ReadAddressInfos.FirstOrDefault(x => x.ID == setting.InfoId);
                }

                if (Info is not null)
                {
                    return Info.Name;
                }

                return string.Empty;
            }
        }

        public override IReadOnlyList<IPlcDataInfo> Infos
        {
            get
            {
                if (Device is null)
                {
                    return null;
                }

                // Only single-length BOOL addresses are offered, e.g. a BOOL entry of length 8 is
                // left out; ReadValue's bool cast and Device_AddressChanged keep the same rule.
                return Device.ReadAddressInfos.Where(x => x.DataType == PLCDataTypeEnum.BOOL && x.Length == 1).ToList();
            }
        }

        #region Private Method

        /// <summary>
        /// Acts only when the change concerns this view model's device and its currently selected
        /// address.
        /// </summary>
        private void Device_AddressChanged(IDevice device, string id)
        {
            lock (_lock)
            {
                if (device.Id == DeviceId && id == InfoId)
                {
                    // A removed address clears the selection through the InfoId setter, which
                    // re-resolves Info and raises InfoId and InfoName.
                    if (!Device.Contains(id))
                    {
                        InfoId = string.Empty;
                        return;
                    }

                    var readAddressInfo = Device.ReadAddressInfos.FirstOrDefault(x => x.ID == id);
                    if (readAddressInfo is not null)
                    {
                        // An address that still exists but no longer is a single BOOL is cleared
                        // too.
                        if (readAddressInfo.DataType != PLCDataTypeEnum.BOOL || readAddressInfo.Length != 1)
                        {
                            InfoId = string.Empty;
                        }
                    }
                }
            }
        }

        protected override void RegisterDeviceChangedEvent(IPLC device)
        {
            if (device is not null)
            {
                // Removing before adding keeps at most one subscription when registration runs
                // twice for the same device.
                device.AddressChanged -= Device_AddressChanged;
                device.AddressChanged += Device_AddressChanged;
            }
        }

        protected override void UnregisterDeviceChangedEvent(IPLC device)
        {
            if (device is not null)
            {
                device.AddressChanged -= Device_AddressChanged;
            }
        }

        protected override bool ReadValue()
        {
            if (Device is not null && Info is not null)
            {
                // Expects Device.Read to return a boxed bool; any other result throws, and both
                // callers turn the exception into IsError.
                return (bool)Device.Read(Info);
            }

            return false;
        }

        /// <summary>
        /// Called by the base InitializeSettingItems only after it has checked that Device is not
        /// null.
        /// </summary>
        protected override IPlcDataInfo GetInfo()
        {
            var setting = Setting as HMIPLCPinStatusInputSetting;
            return Device.ReadAddressInfos.FirstOrDefault(x => x.ID == setting.InfoId);
        }

        /// <summary>
        /// Called by the base DeviceId setter after the new device is set, so the InfoId setter
        /// resolves against the new device before Info is forced to null.
        /// </summary>
        protected override void ClearInfo()
        {
            InfoId = string.Empty;
            Info = null;
        }

        private uint ExecutePLCScan(object args)
        {
            _isScanning = true;

            while (_isScanning)
            {
                // With no device or no address selected, nothing is read, but the loop still waits
                // and checks again.
                if (Info is not null && Device is not null)
                {
                    // A non-BOOL address shows false instead of being read.
                    if (Info.DataType == PLCDataTypeEnum.BOOL)
                    {
                        try
                        {
                            // A failed read sets IsError only; Value keeps its last reading and
                            // polling continues.
                            Value = ReadValue();
                            IsError = false;
                        }
                        catch
                        {
                            IsError = true;
                        }
                    }
                    else
                    {
                        Value = false;
                    }
                }
                // Paces polling to roughly one read per 500 ms plus the time the read takes.
                _autoResetEvent.WaitOne(500);
            }

            return 0;
        }
        #endregion

        #region ViewModel
        protected override void OnClean()
        {
            base.OnClean();
            // The scan loop sees the cleared flag only after its current wait, so it can keep
            // running up to about 500 ms after cleanup.
            _isScanning = false;
        }
        #endregion
    }
}
