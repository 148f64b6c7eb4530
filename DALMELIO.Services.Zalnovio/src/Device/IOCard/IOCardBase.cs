/*
 * Base for IO card devices that reads and writes single IO bits, either through the device visitor
 * when the card is open or through an in-memory simulator when the setting is marked offline. The
 * setting made by CreateIOCardSetting and kept by CreateSetting holds the input and output lists
 * and the offline flag, so CreateSetting must have run before any IO member is used. OnInitialize
 * fills empty IO lists, sends model and protocol to the visitor, then either opens the card
 * offline at once or starts the hardware and the scanner; OnUnInitialize undoes this. Bit value
 * changes go to subscribers asynchronously, display-name changes inline.
 */
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Device.Visitors;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
using System.Collections.Generic;
using System;

namespace DALMELIO.Services.Zalnovio.Device.IOCard
{
    /// <summary>
    /// IOCard设备基类
    /// </summary>
    /// <remarks>
    /// 1.IOCard的设备基类中实现了 <see cref="IIO"/>中的功能。
    /// 2.离线模式下时需要显示的维护设备IO。
    /// </remarks>
    public abstract class IOCardBase : DeviceBase, IIO
    {
        /// <summary>
        /// Assigned only by CreateSetting; Inputs, Outputs, ReadIO, WriteIO and the initialize
        /// methods all dereference it.
        /// </summary>
        private IOCardSettingBase _setting;
        /// <summary>
        /// Stands in for the hardware in offline mode; InitSimulator sizes it to the input count.
        /// </summary>
        protected readonly IOCardOfflineSimulator _simulator;

        protected abstract IOCardSettingBase CreateIOCardSetting();

        #region 事件
        public event EventHandler<IOBitValueChangedEventArgs> BitValueChanged;
        public event EventHandler<IOBitDisplayNameChangedEventArgs> BitDisplayNameChanged;
        #endregion 事件

        #region 公开属性
        /// <summary>
        /// 输入端口
        /// </summary>
        public ICollection<IOInfo> Inputs
        {
            get { return this._setting.Inputs; }
        }

        /// <summary>
        /// 输出端口
        /// </summary>
        public ICollection<IOInfo> Outputs
        {
            get { return this._setting.Outputs; }
        }
        #endregion 公开属性

        /// <summary>
        /// 设备组
        /// </summary>
        public sealed override DeviceGroupEnum DeviceGroup => DeviceGroupEnum.IOCard;
        /// <summary>
        /// 序列化器特征代码
        /// </summary>
        public sealed override FeatureCodeType FeatureCode => FeatureCodeType.IO;
        /// <summary>
        /// IOCard扫描器
        /// </summary>
        //!IOCard扫描代理，不同型号IOCard需不同实现。
        protected IOCardScanner IOCardScanner { get; set; }

        #region 构造函数
        protected IOCardBase(string name) : base(name)
        {
            this._simulator = new IOCardOfflineSimulator();

            // The scanner is given this card; OnInitialize sets its interval from the setting and
            // starts it only after the hardware reports started.
            this.IOCardScanner = new IOCardScanner(this);
        }
        #endregion 构造函数

        /// <summary>
        /// Sealed, so subclasses provide their setting through CreateIOCardSetting; whatever they
        /// return is kept in _setting.
        /// </summary>
        protected sealed override IDeviceInputSetting CreateSetting()
        {
            this._setting = this.CreateIOCardSetting();

            return this._setting;
        }

        /// <summary>
        /// 读取IO值
        /// </summary>
        /// <param name="io"></param>
        /// <returns></returns>
        public virtual bool ReadIO(IOInfo io)
        {
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.Device, this.DisplayName, $"ReadIO IOInfo={io.DisplayName}.");
            }

            // Offline reads come from the simulator and never touch the device; InitSimulator
            // first makes sure the simulator matches the current input count.
            if (this._setting.IsOffline)
            {
                this.InitSimulator();
                this._simulator.ReadIO(io, out var temp);
                return temp;
            }

            this.EnsureDeviceConnected();

            // Only an opened card is read; otherwise false is returned, so false can mean either a
            // low bit or a card that is not open.
            if (this.Status == DeviceStatus.Opened)
            {
                this.TryGetParamValueFromVisitor(DeviceParameterEnum.ReadData, io, out bool value, "ReadIO");

                return value;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 输出IO
        /// </summary>
        /// <param name="io"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public virtual bool WriteIO(IOInfo io, bool value)
        {
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.Device, this.DisplayName, $"WriteIO IO={io.GetDescription()} Value={value}");
            }

            // Offline writes go to the simulator only; no BitValueChanged is raised on this path.
            if (this._setting.IsOffline)
            {
                this.InitSimulator();

                return this._simulator.WriteIO(io, value);
            }

            this.EnsureDeviceConnected();

            if (this.Status == DeviceStatus.Opened)
            {
                // Raised with isOutput true before the visitor write is attempted, so subscribers
                // see the requested value whatever the write returns.
                this.RaiseBitValueChanged(io.BitIndex, value, true);

                return this.TrySetParamValueToVisitor(DeviceParameterEnum.WriteData, value, io, $"Write IO");
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 扫描插卡数据
        /// </summary>
        public void UpdateInputsOutputs()
        {
            // Reloads the IO lists from the setting, then resizes the simulator to the new input
            // count.
            this._setting.UpdateInputsOutputs();
            this.InitSimulator();
        }

        protected void InitSimulator()
        {
            // Re-initialised only when the size differs: with 16 inputs and 16 simulated values
            // nothing changes; if the inputs become 32, Init(32) runs.
            if (this._simulator.Values.Count != this.Inputs.Count)
            {
                this._simulator.Init(Inputs.Count);
            }
        }

        protected override DeviceResultEnum OnInitialize()
        {
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.Device, this.DisplayName, "OnInitialize.");
            }

            // An already opened card skips setup and goes straight to the base initialize.
            if (this.Status != DeviceStatus.Opened)
            {
                // The lists are reloaded if either one is empty.
                if (this.Inputs.Count == 0 || this.Outputs.Count == 0)
                {
                    this.UpdateInputsOutputs();
                }

                // Model and protocol are sent before the offline check, so the visitor gets them
                // in both modes.
                this.TrySetParamValueToVisitor(DeviceParameterEnum.IOCardModel, this._setting.Model, "Initialize Set Model");
                this.TrySetParamValueToVisitor(DeviceParameterEnum.IOCardProtocol, this._setting.Protocol, "Initialize Set Prototol");

                // Offline: marked opened without starting the card or scanner, and the base
                // initialize is not called on this path.
                if (this._setting.IsOffline)
                {
                    this.Status = DeviceStatus.Opened;

                    return DeviceResultEnum.Success;
                }

                // The scan interval is applied before the scanner starts. The start request is
                // then read back, and only a true read-back opens the card and starts the scanner;
                // otherwise Failed is returned with Status unchanged.
                this.IOCardScanner.ScanInterval = this._setting.ScanInterval;
                this.TrySetParamValueToVisitor(DeviceParameterEnum.IOCardStart, true, "Initialize Start IoCard");
                this.TryGetParamValueFromVisitor(DeviceParameterEnum.IOCardStart, null, out bool temp, "Initialize Get IoCardStart");
                if (temp)
                {
                    this.Status = DeviceStatus.Opened;
                    this.IOCardScanner.Start();
                }
                else
                {
                    return DeviceResultEnum.Failed;
                }
            }

            return base.OnInitialize();
        }

        protected override DeviceResultEnum OnUnInitialize()
        {
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.Device, this.DisplayName, "OnUnInitialize.");
            }

            // Only an opened card is stopped; any other status goes straight to the base
            // uninitialize.
            if (this.Status == DeviceStatus.Opened)
            {
                if (this._setting.IsOffline)
                {
                    this.Status = DeviceStatus.None;

                    return DeviceResultEnum.Success;
                }

                // A stop request followed by a read-back; the scanner is stopped whatever the
                // read-back says.
                this.TrySetParamValueToVisitor(DeviceParameterEnum.IOCardStart, false, "UnInitialize Stop IOCardStart");
                this.TryGetParamValueFromVisitor(DeviceParameterEnum.IOCardStart, null, out bool temp, "UnInitialize Get IOCardStart");

                this.IOCardScanner.Stop();

                // Success only when the card reports stopped; if it still reports started, Failed
                // is returned and Status stays Opened.
                if (!temp)
                {
                    this.Status = DeviceStatus.None;
                    return DeviceResultEnum.Success;
                }
                else
                {
                    return DeviceResultEnum.Failed;
                }
            }

            return base.OnUnInitialize();
        }

        /// <summary>
        /// 位值改变
        /// </summary>
        /// <param name="bitIndex"></param>
        /// <param name="bitValue"></param>
        public void RaiseBitValueChanged(int bitIndex, bool bitValue, bool isOutput = false)
        {
            this.OnBitValueChanged(new IOBitValueChangedEventArgs(bitIndex, bitValue, isOutput));
        }

        /// <summary>
        /// 位显示名称
        /// </summary>
        /// <param name="bitIndex"></param>
        /// <param name="displayName"></param>
        public void RaiseBitDisplayNameChanged(int bitIndex, string displayName, bool isOutput = false)
        {
            this.OnBitDisplayNameChanged(new IOBitDisplayNameChangedEventArgs(bitIndex, displayName, isOutput));
        }

        /// <summary>
        /// Each subscriber is started on its own through BeginInvoke, so the caller does not wait
        /// and order is not fixed; OnBitDisplayNameChanged below instead runs its handlers inline
        /// on the caller's thread.
        /// </summary>
        protected virtual void OnBitValueChanged(IOBitValueChangedEventArgs e)
        {
            var handle = this.BitValueChanged;
            if (handle != null)
            {
                foreach (EventHandler<IOBitValueChangedEventArgs> handler in handle.GetInvocationList())
                {
                    handler.BeginInvoke(this, e, null, null);
                }
            }
        }

        protected virtual void OnBitDisplayNameChanged(IOBitDisplayNameChangedEventArgs e)
        {
            this.BitDisplayNameChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Case-insensitive substring match of condition against the display name or the decimal
        /// bit index; null or empty condition, or null info, gives false.
        /// </summary>
        public bool Math(string condition, IOInfo info)
        {
            if (string.IsNullOrEmpty(condition) || info == null)
            {
                return false;
            }

            var name = info.DisplayName;
            var number = info.BitIndex.ToString();

            if (name == null && number == null)
            {
                return false;
            }

            // Example: condition "door" matches display name "Door Sensor"; condition "1" matches
            // bit index 12 through its text "12".
            var isNameContains = name == null ? false : name.IndexOf(condition, StringComparison.OrdinalIgnoreCase) >= 0;
            var isNoContains = number == null ? false : number.IndexOf(condition, StringComparison.OrdinalIgnoreCase) >= 0;

            return isNameContains || isNoContains;
        }
    }
}
