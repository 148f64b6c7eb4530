/*
 * Wraps one bit of an IO card for display: its names, an editable display name, and a checkbox
 * backed by a cached bit value. A checkbox edit goes through InnerSetBitValue into UpdateBitValue
 * with callback false, which may write the bit to the device. A call with callback true only
 * updates the cache and the view. Every update ends by making the owner recompute its hex data.
 */
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Services.Zalnovio.Device.IOCard;

namespace DALMELIO.Presentation.ViewModels.Device.IOCard
{
    public class IoInfoViewModel : Infrastructure.ViewModels.ViewModel
    {
        public IOInfo IoInfo { get; }

        private readonly IIO _io;
        private readonly InOutIOBitsViewModel _owner;

        public IoInfoViewModel(IOInfo ioInfo, IIO io, InOutIOBitsViewModel owner)
        {
            IoInfo = ioInfo;
            _io = io;
            _owner = owner;
            // The checkbox reads the cached value through GetBitValue and writes through
            // InnerSetBitValue, so every edit made through it is treated as a non-callback update.
            Value = new CheckBoxHeaderViewModel("Value", InnerSetBitValue, GetBitValue);
        }

        public CheckBoxHeaderViewModel Value { get; }

        private bool GetBitValue() => _bitValue;

        public int BitIndex => IoInfo.BitIndex;
        private bool _bitValue;
        public bool BitValue => _bitValue;
        public string Name => IoInfo.Name;

        public string DisplayName
        {
            get => IoInfo.DisplayName;
            set
            {
                if (IoInfo.DisplayName != value)
                {
                    IoInfo.DisplayName = value;
                    // The owner's IsInput flag is passed along so the device can tell whether an
                    // input or an output bit was renamed.
                    _io.RaiseBitDisplayNameChanged(BitIndex, IoInfo.DisplayName, _owner.IsInput);
                    RaisePropertyChanged(nameof(DisplayName));
                }
            }
        }

        public void UpdateBitValue(bool val, bool callback)
        {
            var setting = _io.Setting as IOCardSettingBase;
            // The cache is set before any device check, so the view shows the new value even when
            // the device is closed or no write is made.
            _bitValue = val;
            var isDeviceOpen = _io.Status == DeviceStatus.Opened;
            // A write happens only when the device is open and callback is false. A callback
            // update only refreshes the cache and the view and is not written back.
            if (isDeviceOpen && callback == false)
            {
                // When the setting is offline, only input bits are written. When it is online,
                // only output bits are written. For example, an online input bit is cached and
                // shown but never written.
                if (setting.IsOffline)
                {
                    if (_owner.IsInput)
                    {
                        _io.WriteIO(IoInfo, val);
                    }
                }
                else
                {
                    if (_owner.IsInput == false)
                    {
                        _io.WriteIO(IoInfo, val);
                    }
                }
            }

            // Runs whether or not a write happened, so the checkbox and the owner's hex view
            // always follow the cache.
            Value.RaiseValue();
            _owner.UpdateHexData();
        }

        private void InnerSetBitValue(bool val)
        {
            UpdateBitValue(val, false);
        }
    }
}
