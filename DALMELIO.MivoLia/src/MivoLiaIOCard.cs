/*
 * Card device that, when offline, answers reads and writes from a simulator and otherwise makes
 * sure the card is connected and goes through its visitor. Inversion flags from the settings are
 * applied here for single-bit reads and writes, while group reads return raw values and the
 * scanner inverts them. On initialisation, when the card is not yet opened and the protocol is
 * MivoLia, the inversion flags are also passed to the visitor before the base initialisation runs.
 */
using DALMELIO.MivoLia.IOCard;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Device.Visitors;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Services.Zalnovio.Device.IOCard;

namespace DALMELIO.MivoLia
{
    public class MivoLiaIOCard : IOCardBase
    {
        public override DeviceTypeEnum DeviceType => DeviceTypeEnum.IOCardMivoLia;

        public MivoLiaIOCard() : base("MivoLia")
        {
            // The scanner casts its device back to this type, so it must be constructed with this
            // instance.
            IOCardScanner = new MivoLiaIOCardScanner(this);
        }

        protected override IOCardSettingBase CreateIOCardSetting()
        {
            return new MivoLiaIOCardSetting();
        }

        protected override IDeviceVisitor CreateVisitor()
        {
            return new MivoLiaIOCardVisitor();
        }

        protected override DeviceResultEnum OnInitialize()
        {
            if (Status == DeviceStatus.Opened)
                return base.OnInitialize();

            // Reverse flags are pushed to the visitor only when the protocol is MivoLia and the
            // card is not already initialized.
            if (Setting is MivoLiaIOCardSetting ioCardSetting && ioCardSetting.Protocol == IOCardProtocolEnum.MivoLia)
            {
                MivoLiaSetting cardSetting = ioCardSetting.MivoLiaSetting;
                TrySetParamValueToVisitor(DeviceParameterEnum.MivoLiaIOCardIsInputReverse, cardSetting.IsInputReverse, "Initialize Set IsInputReverse");
                TrySetParamValueToVisitor(DeviceParameterEnum.MivoLiaIOCardIsOutputReverse, cardSetting.IsOutputReverse, "Initialize Set IsOutputReverse");
            }
            return base.OnInitialize();
        }

        public override bool ReadIO(IOInfo io)
        {
            MivoLiaIOCardSetting ioCardSetting = Setting as MivoLiaIOCardSetting;
            if (ioCardSetting.IsOffline)
            {
                InitSimulator();
                _simulator.ReadIO(io, out bool value);
                return value;
            }
            EnsureDeviceConnected();
            if (Status != DeviceStatus.Opened) return false;

            // Inversion is applied only when the visitor read succeeded; otherwise the value from
            // the failed call is returned as it is.
            if (TryGetParamValueFromVisitor(DeviceParameterEnum.ReadData, io, out bool ioValue, "ReadIO")
                && ioCardSetting.Protocol == IOCardProtocolEnum.MivoLia && ioCardSetting.MivoLiaSetting.IsInputReverse)
            {
                ioValue = !ioValue;
            }
            return ioValue;
        }

        public override bool WriteIO(IOInfo io, bool value)
        {
            if (InstanceLogBase.IsDebugEnable)
                RunningLog.WriteDebug(VPModule.IOCard, DisplayName, $"WriteIO IO={io.GetDescription()} Value={value}");

            MivoLiaIOCardSetting ioCardSetting = Setting as MivoLiaIOCardSetting;
            if (ioCardSetting.IsOffline)
            {
                InitSimulator();
                return _simulator.WriteIO(io, value);
            }
            EnsureDeviceConnected();
            if (Status != DeviceStatus.Opened) return false;

            // The event carries the requested logical value and fires before inversion and before
            // the write, so listeners are told even if the write then fails.
            RaiseBitValueChanged(io.BitIndex, value, isOutput: true);
            if (ioCardSetting.Protocol == IOCardProtocolEnum.MivoLia && ioCardSetting.MivoLiaSetting.IsOutputReverse)
            {
                // With IsOutputReverse on, a request for true sends false to the hardware while
                // the event above still reported true.
                value = !value;
            }
            return TrySetParamValueToVisitor(DeviceParameterEnum.WriteData, value, io, "Write IO");
        }

        internal bool ReadIOGroup(MivoLiaGroupIOInfo groupInfo, out bool[] values)
        {
            MivoLiaIOCardSetting ioCardSetting = Setting as MivoLiaIOCardSetting;
            if (ioCardSetting.IsOffline)
            {
                // As in ReadIO and WriteIO, the simulator is initialised here before it is used.
                InitSimulator();
                return _simulator.ReadIO(groupInfo.GroupIndex, out values);
            }
            EnsureDeviceConnected();
            // Callers get null, not an empty array, when the card is not opened.
            values = null;
            if (Status != DeviceStatus.Opened) return false;

            return TryGetParamValueFromVisitor(DeviceParameterEnum.ReadData, groupInfo, out values, "ReadIOGroup");
        }
    }
}
