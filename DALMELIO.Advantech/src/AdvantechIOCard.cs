/*
 * Device class for an Advantech digital I/O card, sitting between the device framework and the
 * hardware. Initialisation copies the active protocol's settings into the device visitor. Reads
 * and writes then go to a simulator when the setting is offline, or otherwise, after
 * EnsureDeviceConnected, through the visitor's ReadData and WriteData parameters. The Advantech1
 * reverse flags are applied here for single-bit reads and writes. ReadIOGroup returns raw group
 * values and leaves inversion to the scanner created in the constructor, which polls inputs by
 * group.
 */
using DALMELIO.Advantech.IOCard;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Device.Visitors;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Services.Zalnovio.Device.IOCard;

namespace DALMELIO.Advantech
{
    public class AdvantechIOCard : IOCardBase
    {
        public override DeviceTypeEnum DeviceType => DeviceTypeEnum.IOCardAdvantechIO;

        public AdvantechIOCard() : base("Advantech")
        {
            // The scanner keeps a back-reference to this card and calls ReadIOGroup and
            // RaiseBitValueChanged on it while polling.
            IOCardScanner = new AdvantechIOCardScanner(this);
        }

        protected override IOCardSettingBase CreateIOCardSetting()
        {
            return new AdvantechIOCardSetting();
        }

        protected override IDeviceVisitor CreateVisitor()
        {
            return new AdvantechIOCardVisitor();
        }

        /// <summary>
        /// Settings are pushed into the visitor only while the card is not yet opened, so
        /// re-initialising an open card leaves its parameters untouched; both paths then end in the
        /// base implementation.
        /// </summary>
        protected override DeviceResultEnum OnInitialize()
        {
            if (Status != DeviceStatus.Opened)
            {
                // Setting is used as an AdvantechIOCardSetting, the type CreateIOCardSetting
                // creates. Only the sub-setting matching Protocol is sent to the visitor; the
                // other is ignored.
                var setting = Setting as AdvantechIOCardSetting;
                if (setting.Protocol == IOCardProtocolEnum.Advantech1)
                {
                    var advantech1Setting = setting.Advantech1Setting;
                    TrySetParamValueToVisitor(DeviceParameterEnum.AdvantechIOCardDeviceDescription, advantech1Setting.DeviceDescription, "Initialize Set DeviceDescription");
                    // Advantech1 sends its module index under the ModuleIndexEnum parameter,
                    // whereas Advantech2 below uses the ModuleIndex parameter.
                    TrySetParamValueToVisitor(DeviceParameterEnum.AdvantechIOCardModuleIndexEnum, advantech1Setting.ModuleIndex, "Initialize Set ModuleIndexEnum");

                    TrySetParamValueToVisitor(DeviceParameterEnum.AdvantechIOCardIsInputReverse, advantech1Setting.IsInputReverse, "Initialize Set IsInputReverse");
                    TrySetParamValueToVisitor(DeviceParameterEnum.AdvantechIOCardIsOutputReverse, advantech1Setting.IsOutputReverse, "Initialize Set IsOutputReverse");
                    TrySetParamValueToVisitor(DeviceParameterEnum.AdvantechIOCardIsUseProfile, advantech1Setting.IsUseProfile, "Initialize Set IsUseProfile");
                    TrySetParamValueToVisitor(DeviceParameterEnum.AdvantechIOCardProfile, advantech1Setting.Profile, "Initialize Set Profile");
                }
                else if (setting.Protocol == IOCardProtocolEnum.Advantech2)
                {
                    var advantech2Setting = setting.Advantech2Setting;
                    TrySetParamValueToVisitor(DeviceParameterEnum.AdvantechIOCardDeviceDescription, advantech2Setting.DeviceDescription, "Initialize Set DeviceDescription");
                    TrySetParamValueToVisitor(DeviceParameterEnum.AdvantechIOCardModuleIndex, advantech2Setting.ModuleIndex, "Initialize Set ModuleIndex");
                    TrySetParamValueToVisitor(DeviceParameterEnum.AdvantechIOCardInputMode, advantech2Setting.InputMode, "Initialize Set DeviceDescription");
                    TrySetParamValueToVisitor(DeviceParameterEnum.AdvantechIOCardOutputMode, advantech2Setting.OutputMode, "Initialize Set DeviceDescription");
                }
                return base.OnInitialize();
            }
            else
            {
                return base.OnInitialize();
            }
        }

        /// <summary>
        /// Returns the bit state itself rather than a success flag, and returns false when the card
        /// is not opened.
        /// </summary>
        public override bool ReadIO(IOInfo io)
        {
            var advS = Setting as AdvantechIOCardSetting;
            if (advS.IsOffline)
            {
                    InitSimulator();
                    _simulator.ReadIO(io, out var result);
                    return result;
            }
           

            EnsureDeviceConnected();
            if (Status == DeviceStatus.Opened)
            {
                // The visitor reports the bit through the out value isGroup, which is what this
                // method returns, whether or not result is true.
                var result = TryGetParamValueFromVisitor(
                    DeviceParameterEnum.ReadData,
                    io,
                    out bool isGroup,
                    nameof(ReadIO)
                );

                // Inversion is applied only after a successful read, and only for Advantech1 with
                // IsInputReverse set; Advantech2 values are returned as read. Example: a raw true
                // with IsInputReverse set is returned as false.
                if (result && advS.Protocol == IOCardProtocolEnum.Advantech1)
                {
                    if (advS.Advantech1Setting.IsInputReverse)
                    {
                        isGroup = !isGroup;
                    }
                }
                return isGroup;
            }
            return false;
        }

        public override bool WriteIO(IOInfo io, bool value)
        {
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.System, DisplayName, $"WriteIO IO={io.GetDescription()} Value={value}");
            }
            var advS = Setting as AdvantechIOCardSetting;
            if (advS.IsOffline)
            {
                InitSimulator();
                return _simulator.WriteIO(io, value);
            }

            EnsureDeviceConnected();
            if (Status == DeviceStatus.Opened)
            {
                // Listeners are told the logical value before any output inversion and before the
                // hardware write, so the event fires whatever the write's outcome.
                RaiseBitValueChanged(io.BitIndex, value, true);
                // With Advantech1 and IsOutputReverse set, a logical true is written to the card
                // as false, mirroring the input inversion in ReadIO.
                if (advS.Protocol == IOCardProtocolEnum.Advantech1)
                {
                    if (advS.Advantech1Setting.IsOutputReverse)
                    {
                        value = !value;
                    }
                }
                var result = TrySetParamValueToVisitor(
                   DeviceParameterEnum.WriteData,
                   value,
                   io,
                   "Write IO"
                );
                return result;
            }
            return false;
        }

        /// <summary>
        /// Reads one whole group of bits for the scanner. Values come back raw, without the reverse
        /// flags, and are null when the card is not opened.
        /// </summary>
        internal bool ReadIOGroup(AdvantechGroupIOInfo groupInfo, out bool[] values)
        {
            var advS = Setting as AdvantechIOCardSetting;
            if (advS.IsOffline)
            {
                // As in ReadIO, the simulator is initialised here before it is used.
                InitSimulator();
                return _simulator.ReadIO(groupInfo.GroupIndex, out values);
            }

            EnsureDeviceConnected();
            // values must be assigned before any return on this path, so it starts as null and
            // stays null unless the visitor fills it.
            values = null;
            if (Status == DeviceStatus.Opened)
            {
                var result = TryGetParamValueFromVisitor(
                    DeviceParameterEnum.ReadData,
                    groupInfo,
                    out values,
                    nameof(ReadIOGroup)
                );
                return result;
            }
            return false;
        }
    }
}
