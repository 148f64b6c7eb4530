using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Device.Visitors;
using DALMELIO.Services.Zalnovio.Device.IOCard;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Core.Enums;

namespace DALMELIO.LeadShine.IOCard
{
    class LeadShineIOCard : IOCardBase
    {
        public override DeviceTypeEnum DeviceType => DeviceTypeEnum.IOCARD_LeadShine;

        /// <summary>
        /// 创建实例.
        /// </summary>
        public LeadShineIOCard() : base("LeadShineIO")
        {
            IOCardScanner = new LeadShineIOCardScanner(this);
        }

        protected override IOCardSettingBase CreateIOCardSetting()
        {
            return new LeadShineIOCardSetting();
        }
        protected override IDeviceVisitor CreateVisitor()
        {
            return new LeadShineIOCardVisitor();
        }

        /// <summary>
        /// Pushes the reverse flags and card number to the visitor only while the device is not yet
        /// OK, so they are set before base initialisation opens the card.
        /// </summary>
        protected override DeviceResultEnum OnInitialize()
        {
            if (Status != DeviceStatus.VP_DEVICE_STATUS_OK)
            {
                var leadSetting = Setting as LeadShineIOCardSetting;
                if (leadSetting.Protocol == IOCardModelEnum.LeadShine)
                {
                    var setting = leadSetting.leadShineSetting;
                    TrySetParamValueToVisitor(DeviceParameterEnum.IS_READ_REVERSE, setting.IsInputReverse, "Initialize Set IsInputReverse");
                    TrySetParamValueToVisitor(DeviceParameterEnum.IS_WRITE_REVERSE, setting.IsOutputReverse, "Initialize Set IsOutputReverse");
                    TrySetParamValueToVisitor(DeviceParameterEnum.IOCARD_CARD_NO, leadSetting.CardNo, "Initialize CardNo");
                }
            }
            return base.OnInitialize();
        }
        public override bool WriteIO(IOInfo io, bool value)
        {
            if (RunningLog.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.ANY, DisplayName, $"WriteIO IO={io.GetDescription()} Value={value}");
            }
            var leadSetting = Setting as LeadShineIOCardSetting;
            // In offline mode every call goes to the simulator and the hardware is never touched.
            if (leadSetting.IsOffline)
            {
                InitSimulator();
                return _simulator.WriteIO(io, value);
            }
            EnsureDeviceConnected();
            if (Status == DeviceStatus.VP_DEVICE_STATUS_OK)
            {
                // The change event is raised before the write is attempted, so listeners see the
                // new value even if the write then fails.
                RaiseBitValueChanged(io.BitIndex, value, true);
                return TrySetParamValueToVisitor(DeviceParameterEnum.IO_OUTPUT, value, io, "WriteIO");
            }
            return false;
        }

        public override bool ReadIO(IOInfo io)
        {
            var leadSetting = Setting as LeadShineIOCardSetting;
            if (leadSetting.IsOffline)
            {
                InitSimulator();
                _simulator.ReadIO(io, out var value);
                return value;
            }
            if (Status == DeviceStatus.VP_DEVICE_STATUS_OK)
            {
                // Inversion is applied only when the read succeeds; on failure the default false
                // is returned without inversion.
                if (TryGetParamValueFromVisitor(DeviceParameterEnum.IO_INPUT, io, out bool value, "ReadIO"))
                {
                    if (leadSetting.Protocol == IOCardModelEnum.LeadShine &&
                        leadSetting.leadShineSetting.IsInputReverse)
                    {
                        value = !value;
                    }
                }
                return value;
            }
            return false;
        }
        internal bool ReadIOGroup(LeadShineIOGroupIOInfo groupInfo, out bool[] values)
        {
            var leadSetting = Setting as LeadShineIOCardSetting;
            if (leadSetting.IsOffline)
            {
                // Unlike ReadIO, the simulator is not initialised here, so it must already exist
                // from an earlier single-line call.
                return _simulator.ReadIO(groupInfo.GroupIndex, out values);
            }
            EnsureDeviceConnected();
            // values is reset so that a non-OK status returns false with a null array.
            values = null;
            return Status == DeviceStatus.VP_DEVICE_STATUS_OK &&
                TryGetParamValueFromVisitor(DeviceParameterEnum.IO_INPUT, groupInfo, out values, "ReadIOGroup");
        }
    }
}
