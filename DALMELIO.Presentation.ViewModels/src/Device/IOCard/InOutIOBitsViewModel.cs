/*
 * Keeps the bit list for one direction of an I/O card: one item per input or output of the device,
 * a count, and a text line of the bit states. InitIOInfos rebuilds the items when the device's
 * count differs, and UpdateBitValue sets one bit by index and redraws the text. UpdateState
 * enables or disables every item from the device status and its offline setting.
 */
using System.Linq;
using System.Text;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Services.Zalnovio.Device.IOCard;

namespace DALMELIO.Presentation.ViewModels.Device.IOCard
{
    public class InOutIOBitsViewModel : CollectionViewModel<IoInfoViewModel>
    {
        readonly IOCardBase _io;
        string _hexData;
        int _bitNUm;

        public IOCardViewModelBase IOCardVm { get; }

        public bool IsInput { get; }

        public string HexData
        {
            get { return _hexData; }
            private set
            {
                _hexData = value;
                RaisePropertyChanged(nameof(HexData));
            }
        }

        public int BitBum
        {
            get { return _bitNUm; }
            private set
            {
                _bitNUm = value;
                RaisePropertyChanged(nameof(BitBum));
            }
        }

        public InOutIOBitsViewModel(IOCardViewModelBase ioCardVm, bool isInput, IOCardBase io) : base(isInput ? "IOCard.Inputs" : "IOCard.Outputs")
        {
            IOCardVm = ioCardVm;
            IsInput = isInput;
            _io = io;
        }

        /// <summary>
        /// Writes 1 for each true bit and 0 otherwise, with a space every eight bits; for example,
        /// ten bits with only bits 0 and 9 set give "10000000 01".
        /// </summary>
        public void UpdateHexData()
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < Items.Count; i++)
            {
                if (i != 0 && i % 8 == 0)
                {
                    sb.Append(" ");
                }
                int bitValue = Items[i].BitValue != false ? 1 : 0;
                sb.Append(bitValue);
            }
            HexData = sb.ToString();
        }

        public void UpdateState()
        {
            IOCardSettingBase setting = _io.Setting as IOCardSettingBase;
            bool isOffline = _io.Status == Models.Base.Specific.Device.DeviceStatus.Closed;
            bool isOnline = !isOffline;
            bool isOfflineSetting = setting.IsOffline;
            bool isInput = IsInput;
            // Inputs are editable only when the device is closed and marked offline; outputs are
            // editable when the device is open, or when it is closed without the offline flag. For
            // example, a closed device marked offline enables inputs and disables outputs.
            bool enable = ((isInput && isOffline && isOfflineSetting) || (!isInput && (isOnline || isOffline && !isOfflineSetting)));
            foreach (var item in Items)
            {
                item.Value.IsEnabled = enable;
            }
        }


        public void InitIOInfos()
        {
            var ios = IsInput ? _io.Inputs : _io.Outputs;
            // Returns early when the counts already match, so the items survive a model change
            // that keeps the count. Otherwise the list is cleared and rebuilt with one item per
            // device bit, each tagged with the input or output index key.
            if (ios.Count == Items.Count)
            {
                return;
            }
            Clear();
            foreach (var io in ios)
            {
                var ioInfo = new IoInfoViewModel(io, _io, this);
                Add(ioInfo);
                ioInfo.Value.Description = IsInput ? "IOCard.InputBitIndex" : "IOCard.OutputBitIndex";
            }
            if (ios.Count > Items.Count)
            {
                for (int i = Items.Count; i < ios.Count; i++)
                {
                    var ioInfo = new IoInfoViewModel(ios.ElementAt(i), _io, this);
                    Add(ioInfo);
                    ioInfo.Value.Description = IsInput ? "IOCard.InputBitIndex" : "IOCard.OutputBitIndex";
                }
            }
            else
            {
                while (Items.Count > ios.Count)
                {
                    Remove(Items[Items.Count - 1]);
                }
            }
            // Publishes the new count and redraws the bit text after a rebuild.
            BitBum = Items.Count;
            UpdateHexData();
        }

        public void UpdateBitValue(int bitIndex, bool bitValue, bool callback)
        {
            // Out-of-range indices are ignored; for example, index 16 on a 16-item list changes
            // nothing.
            if (bitIndex >= 0 && bitIndex < Items.Count)
            {
                Items[bitIndex].UpdateBitValue(bitValue, callback);
                UpdateHexData();
            }
        }
    }
}
