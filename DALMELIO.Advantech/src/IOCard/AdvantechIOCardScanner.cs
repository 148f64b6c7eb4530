/*
 * Polls an Advantech card's digital inputs in groups of eight and raises a bit-changed event for
 * each input whose logical value differs from the last scan. OnStarted copies the card's input and
 * output lists afresh and arms a one-time read of the output ports. That read seeds the output
 * state tables without raising events. Each scan writes raw group values into a cache, applies the
 * Advantech1 reverse flags, and only then compares against the stored states.
 */
using Automation.BDaq;
using System.Collections.Generic;
using DALMELIO.Core.DataManager;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Services.Zalnovio.Device.IOCard;

namespace DALMELIO.Advantech.IOCard
{
    public class AdvantechIOCardScanner : IOCardScanner
    {
        /// <summary>
        /// Raw output values read from the card, before IsOutputReverse is applied, keyed by bit
        /// index.
        /// </summary>
        protected Dictionary<int, bool> _ioOutputCacheStates;
        /// <summary>
        /// Logical output values after inversion. Both output tables are pre-filled with false for
        /// every index below _maxBitsNum.
        /// </summary>
        protected Dictionary<int, bool> _ioOutputStates;
        protected List<IOInfo> _ioOutputs;
        private bool _isFirstScan = true;
        public AdvantechIOCardScanner(AdvantechIOCard device) : base(device)
        {
            _ioOutputs = new List<IOInfo>(_maxBitsNum);
            _ioOutputCacheStates = new Dictionary<int, bool>(_maxBitsNum);
            _ioOutputStates = new Dictionary<int, bool>(_maxBitsNum);

            for (int i = 0; i < _maxBitsNum; ++i)
            {
                _ioOutputCacheStates[i] = false;
                _ioOutputStates[i] = false;
            }
        }

        /// <summary>
        /// Restarting rereads both lists, so inputs or outputs added to the card since the last
        /// start are picked up, and outputs are read again on the next scan.
        /// </summary>
        protected override void OnStarted()
        {
            base.OnStarted();
            var advDevice = Device as IOCardBase;
            _ioInputs.Clear();
            _ioInputs.AddRange(advDevice.Inputs);
            _ioOutputs.Clear();
            _ioOutputs.AddRange(advDevice.Outputs);
            _isFirstScan = true;
        }

        protected override void OnScanning()
        {
            var advDevice = Device as AdvantechIOCard;
            var advSetting = advDevice.Setting as AdvantechIOCardSetting;

            //首次读取Output 值
            if (_isFirstScan)
            {
                int outputsCount = _ioOutputs.Count;
                if (outputsCount > 0)
                {
                    //按组个数读取
                    int groupCount = outputsCount % 8 == 0 ? outputsCount / 8 : ((outputsCount / 8) + 1);

                    for (int i = 0; i < groupCount; i++)
                    {
                        if (advDevice.ReadIOGroup(
                            new AdvantechGroupIOInfo()
                            {
                                GroupIndex = i,
                                IsOutput = true
                            }, out var states))
                        {
                            for (int j = 0; j < states.Length; j++)
                            {
                                // Bit j of group i lands at index i * 8 + j. A failed group read
                                // leaves that group's cached values as they were.
                                _ioOutputCacheStates[(i * 8) + j] = states[j];
                            }
                        }
                    }

                    for (int i = 0; i < outputsCount; i++)
                    {
                        var value = _ioOutputCacheStates[i];
                        if (advSetting.Protocol == IOCardProtocolEnum.Advantech1)
                        {
                            if (advSetting.Advantech1Setting.IsOutputReverse)
                            {
                                value = !value;
                            }
                        }
                        if (_ioOutputStates[i] != value)
                        {
                            _ioOutputStates[i] = value;
                        }
                    }
                }

                _isFirstScan = false;
            }


            int inputsCount = _ioInputs.Count;

            // Inputs are read on every scan, with groups counted as for outputs, so 3 inputs still
            // read one full group.
            if (advDevice != null && inputsCount > 0)
            {
                // 按组读取
                int groupCount = inputsCount % 8 == 0 ? inputsCount / 8 : ((inputsCount / 8) + 1);

                for (int i = 0; i < groupCount; i++)
                {
                    if (advDevice.ReadIOGroup(
                        new AdvantechGroupIOInfo()
                        {
                            GroupIndex = i,
                            IsOutput = false
                        }, out var states))
                    {
                        for (int j = 0; j < states.Length; j++)
                        {
                            _ioCacheStates[(i * 8) + j] = states[j];
                        }
                    }
                }

                // Only the first inputsCount entries are compared, so extra bits cached from the
                // last group are never reported.
                for (int i = 0; i < inputsCount; i++)
                {
                    var value = _ioCacheStates[i];
                    if (advSetting.Protocol == IOCardProtocolEnum.Advantech1)
                    {
                        if (advSetting.Advantech1Setting.IsInputReverse)
                        {
                            value = !value;
                        }
                    }
                    // An event is raised only when the logical value changes. A failed group read
                    // keeps the old cached values, so it produces no events for those bits.
                    if (_ioStates[i] != value)
                    {
                        _ioStates[i] = value;
                        advDevice.RaiseBitValueChanged(i, _ioStates[i], false);
                    }
                }
            }
        }
    }
}
