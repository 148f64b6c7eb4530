/*
 * Polls an IO card's inputs on each scan and raises a bit-change event when a value differs from
 * the last one reported. OnStarted takes a snapshot of the card's input list. Each OnScanning call
 * first reads every input into _ioCacheStates by BitIndex. It then compares the cache with
 * _ioStates, copies over the values that changed and calls RaiseBitValueChanged for each of them.
 */
using System.Collections.Generic;
using DALMELIO.Core.Log;
using DALMELIO.Core.Enums;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.Device;

namespace DALMELIO.Services.Zalnovio.Device.IOCard
{
    /// <summary>
    /// IO卡扫描器.
    /// </summary>
    public class IOCardScanner : DeviceScannerBase
    {
        /// <summary>
        /// Last reported state of each bit; every bit starts as false, so an input that reads true
        /// on the first scan raises one change event.
        /// </summary>
        protected Dictionary<int, bool> _ioStates;
        protected Dictionary<int, bool> _ioCacheStates;
        protected List<IOInfo> _ioInputs;
        protected readonly int _maxBitsNum = 64;

        /// <summary>
        /// 构造函数.
        /// </summary>
        /// <param name="device">IO卡.</param>
        public IOCardScanner(IOCardBase device) : base(device)
        {
            _ioStates = new Dictionary<int, bool>(_maxBitsNum);
            _ioCacheStates = new Dictionary<int, bool>(_maxBitsNum);
            _ioInputs = new List<IOInfo>(_maxBitsNum);

            // Keys 0 to 63 exist from construction, so the dictionary reads in OnScanning find a
            // key for any position below 64.
            for (int i = 0; i < _maxBitsNum; i++)
            {
                _ioStates[i] = false;
                _ioCacheStates[i] = false;
            }
        }

        /// <summary>
        /// 启动.
        /// </summary>
        protected override void OnStarted()
        {
            base.OnStarted();

            var iocard = this.Device as IOCardBase;
            // Copying the list at start means later edits to the card's Inputs take effect only at
            // the next start.
            _ioInputs.Clear();
            _ioInputs.AddRange(iocard.Inputs);

            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.IOCardPlugin,
                                      nameof(IOCardScanner),
                                      "OnStarted .");
            }
        }

        /// <summary>
        /// 扫描线程.
        /// </summary>
        protected override void OnScanning()
        {
            var iocard = this.Device as IOCardBase;
            var inputs = _ioInputs;
            int count = _ioInputs.Count;
            if ((iocard != null) && (count > 0))
            {
                for (int i = 0; i < count; i++)
                {
                    var info = inputs[i];
                    bool value = iocard.ReadIO(info);
                    _ioCacheStates[info.BitIndex] = value;
                }

                // This pass is keyed by list position i, which equals BitIndex when the inputs run
                // from 0 to count-1 in order, as IOCardSettingBase.UpdateInputsOutputs builds
                // them.
                for (int i = 0; i < count; i++)
                {
                    if (_ioStates[i] != _ioCacheStates[i])
                    {
                        _ioStates[i] = _ioCacheStates[i];
                        iocard.RaiseBitValueChanged(i, _ioStates[i], false);
                    }
                }
            }
        }
    }
}
