/*
 * ModBus PLC device that plugs the ModBus setting and visitor into the PLC base and builds display
 * descriptions for PLC data items from their name, address, length and type.
 */
using System.Linq;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Device.Visitors;

namespace DALMELIO.Services.Zalnovio.Device.PLC
{
    /// <summary>
    /// PLC ModBus通信类
    /// </summary>
    public class PLCModBus : PLCDeviceBase
    {
        public PLCModBus() : base("ModBus")
        {
        }

        /// <summary>
        /// ModBus_800 is one of the protocols PlcAddressValidatorManager registers with the general
        /// address validator.
        /// </summary>
        public override PLCProfinetEnum Profinet => PLCProfinetEnum.ModBus_800;

        public override DeviceTypeEnum DeviceType => DeviceTypeEnum.PLCModBus;

        /// <summary>
        /// 设置数据封装对象
        /// </summary>
        /// <returns></returns>
        protected override PLCInputSettingAbstractBase CreatePLCSetting()
        {
            return new ModBus.PLCModBusSetting();
        }

        /// <summary>
        /// 建立访问器
        /// </summary>
        /// <returns></returns>
        protected override IPLCVisitor CreatePLCVisitor()
        {
            return new ModBus.PLCModBusVistor(this);
        }

        /// <summary>
        /// 获取Plc数据信息的描述
        /// </summary>
        /// <param name="plcDataInfo">数据info</param>
        public override string GetIPlcDataInfoDescription(IPlcDataInfo plcDataInfo)
        {
            // A null item gives an empty description rather than an exception.
            if (plcDataInfo == null)
            {
                return string.Empty;
            }

            var plcInputSetting = this.PlcSetting;
            var dataType = plcDataInfo.DataType;
            var dotNetType = PLCHelper.GetType(dataType);

            // Without a chosen model the description is Name_Length_TypeName, e.g. an item Speed
            // of length 1 whose data type maps to Int16 gives Speed_1_Int16.
            if (plcInputSetting.Model == PLCModelEnums.None)
            {
                return $"{plcDataInfo.Name}_{plcDataInfo.Length}_{dotNetType.Name}";
            }
            else
            {
                var plcInfo = PLCConfig.Instance.Models[plcInputSetting.Model];
                if (plcDataInfo is IPlcDataAddressInfo plcAddressInfo)
                {
                    // Address items look up their area, then the data type within it, in the
                    // model's configuration; if either is absent the enum name is used instead,
                    // e.g. Speed_D100_1_ followed by the description.
                    var dataTypeInfo = plcInfo.Areas.FirstOrDefault(x => x.Area == plcAddressInfo.DataArea)
                        ?.DataTypes.FirstOrDefault(x => x.DataType == dataType);
                    var typeDescription = dataTypeInfo?.Description ?? dataType.ToString();
                    return $"{plcDataInfo.Name}_{plcAddressInfo.Address}_{plcDataInfo.Length}_{typeDescription}";
                }
                // Items without an address fall back to the same format as the no-model case.
                return $"{plcDataInfo.Name}_{plcDataInfo.Length}_{dotNetType.Name}";
            }
        }
    }
}
