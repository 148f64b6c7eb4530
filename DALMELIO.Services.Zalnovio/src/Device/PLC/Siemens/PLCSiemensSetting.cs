/*
 * Holds the default settings for a Siemens PLC: S1200 model, S7 protocol and port 102, applied by
 * the constructor and by OnReset after the base reset. GetRealAddress turns a numeric start
 * address and a struct item into a dotted address.
 */
using DALMELIO.Models.Base.Specific.Device;

namespace DALMELIO.Services.Zalnovio.Device.PLC.Siemens
{
    public class PLCSiemensSetting : PLCInputSettingBase
    {
        public PLCSiemensSetting()
        {
            Model = PLCModelEnums.SiemensS1200;
            CommunicationProtocol = PLCCommunicationProtocolEnum.SiemensS7;
            NetConfig.Port = 102;
        }

        /// <summary>
        /// 获取指定AddressA的实际地址,如Siemens 的 M300.3 (Bool数据类型)
        /// </summary>
        /// <param name="startAddress"></param>
        /// <param name="plcStructItemInfo"></param>
        /// <returns></returns>
        public override string GetRealAddress(string startAddress, IPlcStructItemInfo plcStructItemInfo)
        {
            if (string.IsNullOrEmpty(startAddress) || string.IsNullOrWhiteSpace(startAddress))
                return string.Empty;

            // Only an integer start address is accepted; any other text gives an empty string.
            // Bool items add the bit index, so start 300 with Index 4 and BitIndex 3 gives
            // "300.4.3", while other types give "300.4".
            if (!int.TryParse(startAddress, out int address))
                return string.Empty;
            
            if (plcStructItemInfo.DataType == PLCDataTypeEnum.Bool)
            {
                return $"{address}.{plcStructItemInfo.Index}.{plcStructItemInfo.BitIndex}";
            }
            else
            {
                return $"{address}.{plcStructItemInfo.Index}";
            }
        }

        protected override void OnReset()
        {
            base.OnReset();
            
            NetConfig.Port = 102;
            Model = PLCModelEnums.SiemensS1200;
            CommunicationProtocol = PLCCommunicationProtocolEnum.SiemensS7;
        }
    }
}
