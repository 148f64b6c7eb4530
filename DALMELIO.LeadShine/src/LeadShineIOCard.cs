/*
 * Implements the LeadShine IO card device on top of IOCardBase. It creates its own scanner,
 * setting and visitor. On initialization it pushes the reverse flags and card number into the
 * visitor. Single-bit reads and writes and group reads go to a simulator when the setting is
 * marked offline. Otherwise they go through the visitor, and only while the device status is
 * Opened. Input reversal is applied in ReadIO. WriteIO raises the bit-changed event before handing
 * the value to the visitor.
 */
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Device.Visitors;
using DALMELIO.Services.Zalnovio.Device.IOCard;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Core.Enums;

namespace DALMELIO.LeadShine.IOCard
{
    class LeadShineIOCard : IOCardBase
    {
        public override DeviceTypeEnum DeviceType => DeviceTypeEnum.IOCardLeadShineIO;

        /// <summary>
        /// 创建实例.
        /// </summary>
        public LeadShineIOCard() : base("LeadShineIO")
        {
            // The scanner receives this instance, so its Device property points back at this card.
            // The scanner then calls ReadIOGroup and RaiseBitValueChanged on it.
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

        protected override DeviceResultEnum OnInitialize()
        {
            // Parameters are pushed only while the card is not yet opened. Re-initializing an open
            // card skips straight to the base initialization.
            if (Status != DeviceStatus.Opened)
            {
                // Setting is assumed to be a LeadShineIOCardSetting. The cast uses "as", so any
                // other type gives null and the next line throws.
                var leadSetting = Setting as LeadShineIOCardSetting;
                if (leadSetting.Protocol == IOCardProtocolEnum.LeadShine)
                {
                    var setting = leadSetting.leadShineSetting;
                    // The reverse flags come from the nested LeadShineSetting. The card number on
                    // the third call comes from the outer setting's CardNo.
                    TrySetParamValueToVisitor(DeviceParameterEnum.LeadShineIOCardIsInputReverse, setting.IsInputReverse, "Initialize Set IsInputReverse");
                    TrySetParamValueToVisitor(DeviceParameterEnum.LeadShineIOCardIsOutputReverse, setting.IsOutputReverse, "Initialize Set IsOutputReverse");
                    TrySetParamValueToVisitor(DeviceParameterEnum.IOCardNo, leadSetting.CardNo, "Initialize CardNo");
                }
            }
            // The parameters above reach the visitor before the base initialization runs.
            return base.OnInitialize();
        }
        public override bool WriteIO(IOInfo io, bool value)
        {
            if (RunningLog.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.ANY, DisplayName, $"WriteIO IO={io.GetDescription()} Value={value}");
            }
            var leadSetting = Setting as LeadShineIOCardSetting;
            // In offline mode no hardware call is made. The simulator is created on demand by
            // InitSimulator and answers instead.
            if (leadSetting.IsOffline)
            {
                InitSimulator();
                return _simulator.WriteIO(io, value);
            }
            // The connection is ensured before Status is tested, so a dropped connection can be
            // reopened by this call.
            EnsureDeviceConnected();
            if (Status == DeviceStatus.Opened)
            {
                // The event is raised with the requested value before the write, so listeners see
                // the change even when the write below returns false.
                RaiseBitValueChanged(io.BitIndex, value, true);
                return TrySetParamValueToVisitor(DeviceParameterEnum.WriteData, value, io, "WriteIO");
            }
            return false;
        }

        public override bool ReadIO(IOInfo io)
        {
            var leadSetting = Setting as LeadShineIOCardSetting;
            // ReadIO does not call EnsureDeviceConnected. When the card is not opened, it returns
            // false.
            if (leadSetting.IsOffline)
            {
                InitSimulator();
                _simulator.ReadIO(io, out var value);
                return value;
            }
            if (Status == DeviceStatus.Opened)
            {
                if (TryGetParamValueFromVisitor(DeviceParameterEnum.ReadData, io, out bool value, "ReadIO"))
                {
                    // Reversal is applied only when the visitor read succeeded and the protocol is
                    // LeadShine. For example, a raw true with IsInputReverse set returns false.
                    if (leadSetting.Protocol == IOCardProtocolEnum.LeadShine &&
                        leadSetting.leadShineSetting.IsInputReverse)
                    {
                        value = !value;
                    }
                }
                return value;
            }
            return false;
        }
        /// <summary>
        /// The scanner uses this method to read a whole group at a time. The offline path reads the
        /// simulator group selected by GroupIndex.
        /// </summary>
        internal bool ReadIOGroup(LeadShineIOGroupIOInfo groupInfo, out bool[] values)
        {
            var leadSetting = Setting as LeadShineIOCardSetting;
            if (leadSetting.IsOffline)
            {
                // As in ReadIO, the simulator is initialised here before it is used.
                InitSimulator();
                return _simulator.ReadIO(groupInfo.GroupIndex, out values);
            }
            EnsureDeviceConnected();
            // Values is null on every non-offline path unless the visitor fills it.
            values = null;
            // Short-circuit evaluation means the visitor is queried only when the status is Opened
            // after the connection attempt.
            return Status == DeviceStatus.Opened &&
                TryGetParamValueFromVisitor(DeviceParameterEnum.ReadData, groupInfo, out values, "ReadIOGroup");
        }
    }
}
