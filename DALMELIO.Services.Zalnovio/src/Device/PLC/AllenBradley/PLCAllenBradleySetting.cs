/*
 * Holds the default settings for an Allen-Bradley PLC: AB Net protocol, CDAB data format, port
 * 44818 and slot 1. The constructor and OnReset apply the same values, and OnReset calls the base
 * reset first, so these defaults replace whatever the base reset restores.
 */
using DALMELIO.Models.Base.Specific.Device;

namespace DALMELIO.Services.Zalnovio.Device.PLC.AllenBradley
{
    public class PLCAllenBradleySetting : PLCInputSettingBase
    {

        public PLCAllenBradleySetting()
        {
            // 默认基本字段
            Model = PLCModelEnums.AllenBradley;
            CommunicationProtocol = PLCCommunicationProtocolEnum.AllenBradleyNet;
            DataFormat = PLCDataFormatEnum.CDAB;
            NetConfig.Port = 44818;
            Slot = 1;
        }

        protected override void OnReset()
        {
            base.OnReset();
            
            // 默认基本字段
            Model = PLCModelEnums.AllenBradley;
            CommunicationProtocol = PLCCommunicationProtocolEnum.AllenBradleyNet;
            DataFormat = PLCDataFormatEnum.CDAB;
            NetConfig.Port = 44818;
            Slot = 1;
        }
    }
}
