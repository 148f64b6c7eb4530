/*
 * Mirrors the card's inputs and outputs in per-bit dictionaries and turns scanned input changes
 * into device events. Inputs and outputs are copied from the device in OnStarted. OnScanning then
 * reads values group by group through SybeLorCard.ReadIOGroup into raw cache tables, applies
 * reversal, and compares the result with the stored states. Output states are only filled in, with
 * no events, while input changes are raised through the device's RaiseBitValueChanged.
 */
using System.Collections.Generic;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Services.Zalnovio.Device.IOCard;

namespace DALMELIO.SybeLor.IOCard
{
    /// <summary>
    /// Polls the card. After each start, the first scan reads output states once into
    /// _ioOutputStates. Every scan then reads inputs by group, applies SybeLor1 input reverse, and
    /// raises a change for each bit that differs from the last scan.
    /// </summary>
    public class SybeLorCardScanner : IOCardScanner
    {
        /// <summary>
        /// Raw output values as read, before any reverse is applied.
        /// </summary>
        protected Dictionary<int, bool> _ioOutputCacheStates;
        /// <summary>
        /// Output values after SybeLor1 output reverse; they are set only during the first scan
        /// after a start.
        /// </summary>
        protected Dictionary<int, bool> _ioOutputStates;
        protected List<IOInfo> _ioOutputs;
        /// <summary>
        /// OnStarted resets this to true, so every restart re-reads the outputs once.
        /// </summary>
        private bool _isFirstScan = true;
        public SybeLorCardScanner(SybeLorCard device)
            : base(device)
        {
            this._ioOutputs = new List<IOInfo>(this._maxBitsNum);
            this._ioOutputCacheStates = new Dictionary<int, bool>(this._maxBitsNum);
            this._ioOutputStates = new Dictionary<int, bool>(this._maxBitsNum);
            // Pre-fills keys 0 to _maxBitsNum-1 so the indexed reads in OnScanning find a key; a
            // bit index at or above _maxBitsNum would throw KeyNotFoundException there.
            for (int i = 0; i < _maxBitsNum; i++)
            {
                this._ioOutputCacheStates[i] = false;
                this._ioOutputStates[i] = false;
            }
        }
        protected override void OnStarted()
        {
            base.OnStarted();
            IOCardBase iocardDevice = this.Device as IOCardBase;
            // Refilled on each start so the scan follows the device's current input and output
            // lists.
            _ioInputs.Clear();
            _ioInputs.AddRange(iocardDevice.Inputs);
            _ioOutputs.Clear();
            _ioOutputs.AddRange(iocardDevice.Outputs);
            _isFirstScan=true;
        }
        protected override void OnScanning()
        {
            SybeLorCard device = this.Device as SybeLorCard;
            SybeLorCardSetting deviceSetting = device.Setting as SybeLorCardSetting;
   
            if (_isFirstScan)
            { 
                int outputsCount = this._ioOutputs?.Count ?? 0;
                if (outputsCount > 0)
                {
                    // The group count is the ceiling of count/8: 20 outputs give 20/8 + 1 = 3
                    // groups, while 16 give exactly 2.
                    int iosGroupLength = outputsCount % 8 == 0 ? outputsCount / 8 : (outputsCount / 8) + 1;
                    for (int group = 0; group < iosGroupLength; group++)
                    {
                        if (device.ReadIOGroup(new SybeLorGroupIOInfo
                        {
                            GroupIndex = group,
                            IsOutput = true
                        }, out var groupValues))
                        {
                            for (int i = 0; i < groupValues.Length; i++)
                            {
                                _ioOutputCacheStates[group * 8 + i] = groupValues[i];
                            }
                        }
                    }
                    for (int i = 0; i < outputsCount; i++)
                    {
                        var currentValue = _ioOutputCacheStates[i];
                        if (deviceSetting.Protocol == IOCardProtocolEnum.SybeLor1)
                        {
                            if (deviceSetting.SybeLor1Setting.IsOutputReverse)
                            {
                                currentValue = !currentValue;
                            }
                        }
                        if (_ioOutputStates[i] != currentValue)
                        {
                            _ioOutputStates[i] = currentValue;
                        }
                    }
                }
                _isFirstScan = false;
            }

            int inputsCount = this._ioInputs?.Count ?? 0;
            if (device != null && inputsCount > 0)
            {
                // Same ceiling as for outputs, so the number of group reads per scan grows with
                // the input list, not with _maxBitsNum.
                int iosGroupLength = inputsCount % 8 == 0 ? inputsCount / 8 : (inputsCount / 8) + 1;
                for (int group = 0; group < iosGroupLength; group++)
                {
                    if (device.ReadIOGroup(new SybeLorGroupIOInfo
                    {
                        GroupIndex = group,
                        IsOutput = false
                    }, out var groupValues))
                    {
                        for (int i = 0; i < groupValues.Length; i++)
                        {
                            // The slot offset uses the length of the returned array. A group whose
                            // read fails keeps its previous values, so no change is reported for
                            // it.
                            _ioCacheStates[group * groupValues.Length + i] = groupValues[i];
                        }
                    }
                }
                for (int i = 0; i < inputsCount; i++)
                {
                    // Example: raw bit 3 is true and SybeLor1 input reverse is on, so the value
                    // becomes false. If _ioStates[3] was true, it is updated and exactly one event
                    // is raised for bit 3.
                    var currentValue = _ioCacheStates[i];
                    if (deviceSetting.Protocol == IOCardProtocolEnum.SybeLor1)
                    {
                        if (deviceSetting.SybeLor1Setting.IsInputReverse)
                        {
                            currentValue = !currentValue;
                        }
                    }
                    if (_ioStates[i] != currentValue)
                    {
                        _ioStates[i] = currentValue;
                        device.RaiseBitValueChanged(i, _ioStates[i], false);
                    }
                }
            }
        }
    }
}
