
/*
 * Holds the Modbus PLC input settings, with defaults of Modbus TCP, CDAB data format, port 502 and
 * slot 1. The constructor and the reset apply the same default values.
 */
namespace DALMELIO.Services.Zalnovio.Device.PLC.ModBus
{
    /// <summary>
    /// Plc设置
    /// </summary>
    public class PLCModBusSetting : PLCInputSettingBase
    {
        /// <summary>
        /// 构造类
        /// </summary>
        public PLCModBusSetting()
        {
            this.Model = PLCModelEnums.ModBus;
            this.CommunicationProtocol = PLCCommunicationProtocolEnum.ModBusTcp;
            this.DataFormat = PLCDataFormatEnum.CDAB;
            this.NetConfig.Port = 502;
            this.Slot = 1;
        }

        /// <summary>
        /// 重置操作
        /// </summary>
        protected override void OnReset()
        {
            base.OnReset();
            // The defaults are reapplied after the base reset, so Modbus values replace whatever
            // the base reset leaves.
            this.Model = PLCModelEnums.ModBus;
            this.CommunicationProtocol = PLCCommunicationProtocolEnum.ModBusTcp;
            this.DataFormat = PLCDataFormatEnum.CDAB;
            this.NetConfig.Port = 502;
            this.Slot = 1;
        }

    }
}
