/*
 * Builds the card device: its constructor attaches the scanner that polls it, and the factory
 * overrides supply the matching setting and visitor types. OnInitialize copies the
 * protocol-specific fields of SybeLorCardSetting into visitor parameters before the base
 * initialization runs. Single-bit reads, writes and the scanner's group reads choose between the
 * simulator and the visitor from IsOffline on each call. The online paths call
 * EnsureDeviceConnected before checking that Status is Opened.
 */
using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
using DALMELIO.SybeLor.IOCard;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Device.Visitors;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Services.Zalnovio.Device.IOCard;

namespace DALMELIO.SybeLor
{
    /// <summary>
    /// Device wrapper for the card. When the setting is offline, reads and writes go to the
    /// simulator. Otherwise they go to the visitor after a connection check. Signal inversion is
    /// applied here, and only for the SybeLor1 protocol.
    /// </summary>
    public class SybeLorCard : IOCardBase
    {
        public override DeviceTypeEnum DeviceType
        {
            get { return DeviceTypeEnum.IOCardSybeLor; }
        }

        public SybeLorCard()
            : base("SybeLor")
        {
            // The scanner keeps a reference to this card and calls ReadIOGroup and
            // RaiseBitValueChanged on it.
            this.IOCardScanner = new SybeLorCardScanner(this);
        }

        protected override IOCardSettingBase CreateIOCardSetting()
        {
            return new SybeLorCardSetting();
        }
        protected override IDeviceVisitor CreateVisitor()
        {
            return new SybeLorCardVisitor();
        }

        /// <summary>
        /// Parameters are pushed only while the device is not yet Opened, and both branches then
        /// fall through to base.OnInitialize. A protocol other than SybeLor1 or SybeLor2 pushes
        /// nothing.
        /// </summary>
        protected override DeviceResultEnum OnInitialize()
        {
            if (Status != DeviceStatus.Opened)
            {
                SybeLorCardSetting SybeLorCardSetting = Setting as SybeLorCardSetting;

                // SybeLor1 passes reverse flags and profile settings; SybeLor2 passes input and
                // output modes instead.
                if (SybeLorCardSetting.Protocol == IOCardProtocolEnum.SybeLor1)
                {
                    SybeLor1Setting SybeLor1Setting = SybeLorCardSetting.SybeLor1Setting;

                    this.TrySetParamValueToVisitor(DeviceParameterEnum.SybeLorIOCardDeviceDescription, SybeLor1Setting.DeviceDescription, "Initialize Set DeviceDescription");
                    this.TrySetParamValueToVisitor(DeviceParameterEnum.SybeLorIOCardModuleIndexEnum, SybeLor1Setting.ModuleIndex, "Initialize Set ModuleIndexEnum");
                    this.TrySetParamValueToVisitor(DeviceParameterEnum.SybeLorIOCardIsInputReverse, SybeLor1Setting.IsInputReverse, "Initialize Set IsInputReverse");
                    this.TrySetParamValueToVisitor(DeviceParameterEnum.SybeLorIOCardIsOutputReverse, SybeLor1Setting.IsOutputReverse, "Initialize Set IsOutputReverse");
                    this.TrySetParamValueToVisitor(DeviceParameterEnum.SybeLorIOCardIsUseProfile, SybeLor1Setting.IsUseProfile, "Initialize Set IsUseProfile");
                    this.TrySetParamValueToVisitor(DeviceParameterEnum.SybeLorIOCardProfile, SybeLor1Setting.Profile, "Initialize Set Profile");
                }
                else if (SybeLorCardSetting.Protocol == IOCardProtocolEnum.SybeLor2)
                {
                    SybeLor2Setting SybeLor2Setting = SybeLorCardSetting.SybeLor2Setting;

                    this.TrySetParamValueToVisitor(DeviceParameterEnum.SybeLorIOCardDeviceDescription, SybeLor2Setting.DeviceDescription, "Initialize Set DeviceDescription");
                    this.TrySetParamValueToVisitor(DeviceParameterEnum.SybeLorIOCardModuleIndex, SybeLor2Setting.ModuleIndex, "Initialize Set ModuleIndex");
                    this.TrySetParamValueToVisitor(DeviceParameterEnum.SybeLorIOCardInputMode, SybeLor2Setting.InputMode, "Initialize Set DeviceDescription");
                    this.TrySetParamValueToVisitor(DeviceParameterEnum.SybeLorIOCardOutputMode, SybeLor2Setting.OutputMode, "Initialize Set DeviceDescription");
                }
                return base.OnInitialize();
            }
            return base.OnInitialize();
        }

        /// <summary>
        /// Offline reads come from the simulator, which is created on first use, and they are never
        /// inverted. Online, the value is inverted only when the visitor read succeeds and
        /// SybeLor1 input reverse is on. The result is false whenever the device is not online.
        /// </summary>
        public override bool ReadIO(IOInfo io)
        {
            SybeLorCardSetting setting = Setting as SybeLorCardSetting;
            // IsOffline is read on every call, so changing the setting switches the path without
            // re-creating the device.
            if (setting.IsOffline)
            {
                InitSimulator();
                this._simulator.ReadIO(io, out bool value);
                return value;
            }
            else
            {
                // Connection is attempted before the status check, so a call can reconnect a
                // dropped device before reading.
                EnsureDeviceConnected();
                if (Status == DeviceStatus.Opened)
                {
                    if (TryGetParamValueFromVisitor<bool>(DeviceParameterEnum.ReadData, io, out bool value, "ReadIO"))
                    {
                        if (setting.Protocol == IOCardProtocolEnum.SybeLor1)
                        {
                            if (setting.SybeLor1Setting.IsInputReverse)
                            {
                                value = !value;
                            }
                        }
                    }
                    // The value is returned whether or not the visitor read succeeded; only the
                    // inversion depends on that success.
                    return value;
                }
                return false;

            }
        }

        /// <summary>
        /// Offline writes go to the simulator without inversion. Online writes are inverted for
        /// SybeLor1 output reverse just before they reach the visitor.
        /// </summary>
        public override bool WriteIO(IOInfo io, bool value)
        {
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(default(VPModule), DisplayName, $"WriteIO IO={io.GetDescription()} Value={value}");
            }
            SybeLorCardSetting setting = Setting as SybeLorCardSetting;
            if (setting.IsOffline)
            {
                InitSimulator();
                return this._simulator.WriteIO(io, value);
            }
            else
            {
                EnsureDeviceConnected();
                if (Status == DeviceStatus.Opened)
                {
                    // The event carries the requested value before inversion and is raised before
                    // the visitor write, whatever that write then returns.
                    this.RaiseBitValueChanged(io.BitIndex, value, true);
                    if (setting.Protocol == IOCardProtocolEnum.SybeLor1)
                    {
                        if (setting.SybeLor1Setting.IsOutputReverse)
                        {
                            value = !value;
                        }
                    }
                    // Returns the visitor result, so false means the write did not go through.
                    return this.TrySetParamValueToVisitor(DeviceParameterEnum.WriteData, value, io, "Write IO");
                }
                return false;
            }
        }

        /// <summary>
        /// Returns raw group values with no inversion; SybeLorCardScanner applies the reverse flags
        /// itself after the read.
        /// </summary>
        internal bool ReadIOGroup(SybeLorGroupIOInfo groupInfo, out bool[] values)
        {
            SybeLorCardSetting setting = Setting as SybeLorCardSetting;
            if (setting.IsOffline)
            {
                InitSimulator();
                return this._simulator.ReadIO(groupInfo.GroupIndex, out values);
            }
            else
            {
                EnsureDeviceConnected();
                // values is set to null first because the && skips the visitor call when Status is
                // not Opened, and an out parameter must be assigned on every path.
                values = null;
                return Status == DeviceStatus.Opened && TryGetParamValueFromVisitor(DeviceParameterEnum.ReadData, groupInfo, out values, "ReadIOGroup");
            }
        }
    }
}
