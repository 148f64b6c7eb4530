/*
 * Polls a MivoLia card's inputs as one group on every scan and raises a bit-changed event for each
 * input whose value, after optional inversion, differs from the last stored state. Outputs are
 * read back only on the first scan after each start, to seed their stored states without raising
 * events. OnStarted copies the card's current input and output lists and re-arms that first scan,
 * so a restart reseeds outputs. The input lists, cache and state tables come from the base
 * scanner; the output tables here are keyed 0 to _maxBitsNum - 1.
 */
using System.Collections.Generic;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Services.Zalnovio.Device.IOCard;

namespace DALMELIO.MivoLia.IOCard
{
    public class MivoLiaIOCardScanner : IOCardScanner
    {
        protected Dictionary<int, bool> _ioOutputCacheStates;
        protected Dictionary<int, bool> _ioOutputStates;

        protected List<IOInfo> _ioOutputs;

        public MivoLiaIOCardScanner(MivoLiaIOCard device) : base(device)
        {
            // Both output tables get every key up front so the indexed reads further down find an
            // entry for each bit.
            _ioOutputs = new List<IOInfo>(_maxBitsNum);
            _ioOutputCacheStates = new Dictionary<int, bool>(_maxBitsNum);
            _ioOutputStates = new Dictionary<int, bool>(_maxBitsNum);
            for (int i = 0; i < _maxBitsNum; i++)
            {
                _ioOutputCacheStates[i] = false;
                _ioOutputStates[i] = false;
            }
        }

        private bool _isFirstScan = true;

        protected override void OnStarted()
        {
            base.OnStarted();

            IOCardBase ioCard = Device as IOCardBase;
            _ioInputs.Clear();
            _ioInputs.AddRange(ioCard.Inputs);

            _ioOutputs.Clear();
            _ioOutputs.AddRange(ioCard.Outputs);

            _isFirstScan = true;
        }

        protected override void OnScanning()
        {
            MivoLiaIOCard ioCard = Device as MivoLiaIOCard;

            MivoLiaIOCardSetting ioCardSetting = ioCard.Setting as MivoLiaIOCardSetting;

            //--------------------OutPut Scan-----------------------
            if (_isFirstScan)
            {
                int outNum = _ioOutputs.Count;
                if (outNum > 0)
                {
                    bool[] outs;
                    //第一次讀取OutputIO的一筆值
                    if (ioCard.ReadIOGroup(
                        new MivoLiaGroupIOInfo() { GroupIndex = 1, IsOutput = true }, out outs))
                    {
                        // Raw hardware values are cached by position; inversion is applied later,
                        // so the cache keeps what the card reported.
                        for (int i = 0; i < outs.Length; i++)
                        {
                            _ioOutputCacheStates[i] = outs[i];
                        }
                    }

                    //set
                    for (int i = 0; i < outNum; i++)
                    {
                        bool ioValue = _ioOutputCacheStates[i];
                        if (ioCardSetting.Protocol == IOCardProtocolEnum.MivoLia && ioCardSetting.MivoLiaSetting.IsOutputReverse)
                        {
                            ioValue = !ioValue;
                        }
                        if (_ioOutputStates[i] != ioValue)  //從硬體讀取的儲存在快取的狀態
                        {
                            _ioOutputStates[i] = ioValue;
                        }
                    }
                }

                // Cleared even when the group read fails; outputs are then not read again until
                // the next start.
                _isFirstScan = false;
            }

            //--------------------Input Scan-----------------------
            int n = _ioInputs.Count;
            if (ioCard != null && n > 0)
            {
                bool[] ins;
                if (ioCard.ReadIOGroup(
                    new MivoLiaGroupIOInfo() { GroupIndex = 1, IsOutput = false }, out ins))
                {
                    for (int i = 0; i < ins.Length; i++)
                    {
                        // If the group read fails the old cache is kept, so the loop below sees no
                        // change and raises no event.
                        _ioCacheStates[i] = ins[i];
                    }
                }

                for (int i = 0; i < n; i++)
                {
                    bool ioValue = _ioCacheStates[i];
                    if (ioCardSetting.Protocol == IOCardProtocolEnum.MivoLia && ioCardSetting.MivoLiaSetting.IsInputReverse)
                    {
                        ioValue = !ioValue;
                    }
                    // Events fire only on a change; with input inversion on, a raw false arriving
                    // where the stored state is false yields true, so that bit raises an event.
                    if (_ioStates[i] != ioValue)
                    {
                        _ioStates[i] = ioValue;
                        //raise bit value event
                        ioCard.RaiseBitValueChanged(i, _ioStates[i], isOutput: false);
                    }
                }
            }
        }
    }
}
