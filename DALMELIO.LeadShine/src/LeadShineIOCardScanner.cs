/*
 * Polls the LeadShine card by whole groups of up to 32 bits. When the scanner starts, it copies
 * the device's input and output lists and arms a one-time output read. On the first scan, it reads
 * every output group, applies output reversal and stores the results without raising events. On
 * every scan, it reads the input groups and applies input reversal. It then raises a bit-changed
 * event only for inputs whose state differs from the stored one. Bit i of group k is stored at
 * flat index k * 32 + i.
 */
using System.Collections.Generic;
using DALMELIO.Services.Zalnovio.Device;
using DALMELIO.Services.Zalnovio.Device.IOCard;
using DALMELIO.Models.Base.Specific.Device;

namespace DALMELIO.LeadShine.IOCard
{
    class LeadShineIOCardScanner : IOCardScanner
    {
        /// <summary>
        /// Raw output flags from the group reads, keyed by flat index k * 32 + i.
        /// </summary>
        protected Dictionary<int, bool> _ioOutputCacheStates;
        /// <summary>
        /// Output states after reversal, filled only during the first scan after each start.
        /// </summary>
        protected Dictionary<int, bool> _ioOutputStates;
        protected List<IOInfo> _ioOutputs;
        private bool _isFirstScan = true;
        public LeadShineIOCardScanner(LeadShineIOCard device) : base(device)
        {
            // Both dictionaries are pre-filled with false for keys 0 to _maxBitsNum minus 1.
            // Outputs whose group read fails therefore keep false instead of being missing.
            _ioOutputs = new List<IOInfo>(_maxBitsNum);

            _ioOutputCacheStates = new Dictionary<int, bool>(_maxBitsNum);
            _ioOutputStates = new Dictionary<int, bool>(_maxBitsNum);
            for (int i = 0; i < _maxBitsNum; i++)
            {
                _ioOutputCacheStates[i] = false;
                _ioOutputStates[i] = false;
            }
        }

        protected override void OnStarted()
        {
            base.OnStarted();
            var device = Device as IOCardBase;
            _ioInputs.Clear();
            _ioInputs.AddRange(device.Inputs);
            _ioOutputs.Clear();
            _ioOutputs.AddRange(device.Outputs);
            // Re-arming here makes every restart read the outputs once more.
            _isFirstScan = true;
        }

        protected override void OnScanning()
        {
            var device = Device as LeadShineIOCard;
            var leadSetting = Device.Setting as LeadShineIOCardSetting;
            if (_isFirstScan)
            {
                var outputs = _ioOutputs;
                var count = outputs.Count;
                if (device != null && count > 0)
                {
                    // Read as integer division: 32 outputs give 0 and 33 give 1, and the loop uses
                    // k <= groupNum.
                    var groupNum = (count - 1) / 32; // + 1 - 1;
                    for (int k = 0; k <= groupNum; k++)
                    {
                        if (device.ReadIOGroup(new LeadShineIOGroupIOInfo { GroupIndex = k, IsOutput = true }, out bool[] value))//读取组IO-输出
                        {
                            for (int i = 0; i < value.Length; i++)
                            {
                                // A group-1 read lands at keys 32 and above. Setting through the
                                // indexer adds any key that was not pre-filled.
                                _ioOutputCacheStates[k * 32 + i] = value[i];
                            }
                        }
                    }

                    for (int k = 0; k < count; k++)
                    {
                        bool value = _ioOutputCacheStates[k];
                        if (leadSetting.Protocol == IOCardProtocolEnum.LeadShine &&
                            leadSetting.leadShineSetting.IsOutputReverse)
                        {
                            value = !value;
                        }
                        // Output states are stored without raising any event, unlike input changes
                        // below.
                        _ioOutputStates[k] = value;
                    }
                }

                _isFirstScan = false;
            }
            // The local copy shadows the field name. It refers to the same list that OnStarted
            // filled.
            var _ioInputs = this._ioInputs;
            var size = _ioInputs.Count;
            if (device != null && size > 0)
            {
                // As in the output loop, <= is used, so 1–32 inputs read group 0 and 33–64 read
                // groups 0 and 1.
                var groupNum = (size - 1) / 32; // + 1 - 1;
                for (int k = 0; k <= groupNum; k++)
                {
                    if (device.ReadIOGroup(new LeadShineIOGroupIOInfo { GroupIndex = k, IsOutput = false }, out bool[] value))//读取组IO-输入
                    {
                        for (int i = 0; i < value.Length; i++)
                        {
                            // A failed group read leaves the previous cached flags in place, so
                            // those inputs keep their last values in this scan.
                            _ioCacheStates[k * 32 + i] = value[i];
                        }
                    }
                }

                for (int i = 0; i < size; i++)
                {
                    bool isActive = _ioCacheStates[i];
                    if (leadSetting.Protocol == IOCardProtocolEnum.LeadShine &&
                        leadSetting.leadShineSetting.IsInputReverse)
                    {
                        isActive = !isActive;
                    }

                    // Only a change raises the event, with false as the third argument; WriteIO
                    // passes true there. For example, with IsInputReverse set, a raw true becomes
                    // false and fires only if the stored state was true.
                    if (_ioStates[i] != isActive)
                    {
                        _ioStates[i] = isActive;
                        device.RaiseBitValueChanged(i, _ioStates[i], false);
                    }
                }
            }
        }
    }
}
