/*
 * Shows the live state of one input bit of an IO device. The bit is chosen by the bit index stored
 * in the tool's input setting. A background thread started in the constructor reads the bit,
 * writes Value and sets IsError when the read throws, then waits 500 ms before the next read,
 * until OnClean clears the scanning flag. The overrides resolve Info from the device's inputs by
 * matching BitIndex and attach the display-name handler that refreshes the bindings.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using DALMELIO.Core.Threads;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.HMI;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Services.Zalnovio.HMI.Tools.Basic;

namespace DALMELIO.Presentation.ViewModels.HMI.Basic
{
    public class HMIIOCardPinStatusViewModel : HMIPinStatusViewModel<IIO, IOInfo>
    {
        /// <summary>
        /// Loop flag for the scan thread; once OnClean clears it, the thread exits after its
        /// current wait.
        /// </summary>
        bool _isScanning = true;
        AutoResetEvent _autoResetEvent = new AutoResetEvent(false);

        public HMIIOCardPinStatusViewModel(IHMITool tool)
            : base(tool)
        {
            ThreadManager.Create("ExecutePLCScan:" + HMITool.Id, ExecutePLCScan);
        }

        private uint ExecutePLCScan(object args)
        {
            _isScanning = true;

            while (_isScanning)
            {
                // No read is made while no device or input bit is selected; Value and IsError keep
                // their last state.
                if (Info != null && Device != null)
                {
                    try
                    {
                        Value = ReadValue();
                        IsError = false;
                    }
                    catch
                    {
                        IsError = true;
                    }
                }

                //扫描速度, 要是不需要很高的反馈速度的话，建议不要比500大
                _autoResetEvent.WaitOne(500);
            }

            return 0;
        }


        #region Binding

        /// <summary>
        /// Stored in the input setting. The setter resolves Info again from the device inputs, and
        /// Info becomes null when no input has that index.
        /// </summary>
        public int BitIndex
        {
            get
            { 
                return (Setting as HMIIOCardPinStatusInputSetting).BitIndex; 
            }
            set
            {
                var setting = Setting as HMIIOCardPinStatusInputSetting;
                if (setting.BitIndex == value)
                    return;

                setting.BitIndex = value;
                if (Device != null)
                    Info = Device.Inputs.FirstOrDefault(x => x.BitIndex == value);
                this.RaisePropertyChanged(() => BitIndex);
                this.RaisePropertyChanged(() => InfoName);
            }
        }

        /// <summary>
        /// Resolves Info lazily when it is still null, so the first read after a device is set also
        /// fills Info.
        /// </summary>
        public override string InfoName
        {
            get
            {
                if (Device == null)
                    return string.Empty;
                if (Info != null)
                    return Info.DisplayName;

                Info = Device.Inputs.FirstOrDefault(x => x.BitIndex == BitIndex);
                if (Info != null)
                    return Info.DisplayName;
                return string.Empty;
            }
        }

        /// <summary>
        /// Builds a new list on every read; null when there is no device.
        /// </summary>
        public override IReadOnlyList<IOInfo> Infos => Device?.Inputs.ToList();

        #endregion


        /// <summary>
        /// The handler is removed before it is added, so registering the same device twice never
        /// doubles it.
        /// </summary>
        protected override void RegisterDeviceChangedEvent(IIO device)
        {
            if (device != null)
            {
                device.BitDisplayNameChanged -= Device_BitDisplayNameChanged;
                device.BitDisplayNameChanged += Device_BitDisplayNameChanged;
            }
        }

        protected override void UnregisterDeviceChangedEvent(IIO device)
        {
            if (device != null)
            {
                device.BitDisplayNameChanged -= Device_BitDisplayNameChanged;
            }
        }

        /// <summary>
        /// Returns false when nothing is selected; an exception from ReadIO reaches the scan loop,
        /// which turns it into IsError.
        /// </summary>
        protected override bool ReadValue()
        {
            return Device != null && Info != null && Device.ReadIO(Info);
        }

        protected override IOInfo GetInfo()
        {
            return Device.Inputs.FirstOrDefault(x => x.BitIndex == BitIndex);
        }

        protected override void ClearInfo()
        {
            BitIndex = -1;
            Info = null;
        }

        private void Device_BitDisplayNameChanged(object sender, IOBitDisplayNameChangedEventArgs e)
        {
            // Captured before the bounce below, because the setter changes the stored index.
            int bitIndex = BitIndex;

            this.RaisePropertyChanged(() => InfoName);
            this.RaisePropertyChanged(() => Infos);
            if (e.BitIndex == BitIndex)
            {
                BitIndex = -1; //防止出现BitIndex属性不会发生改变的情况，导致数据不会刷新
                BitIndex = bitIndex;
            }
        }

        protected override void OnClean()
        {
            base.OnClean();
            _isScanning = false;
        }
    }
}
