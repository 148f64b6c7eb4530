/*
 * Connects an OPT light controller by choosing a pipe from the protocol. OptTcpPipe is used for
 * TCP protocols and OptSerialPipe for serial ones. Batch intensity changes are passed straight to
 * the pipe's MultiSetLight.
 */
using DALMELIO.Models.Base.Specific;

namespace DALMELIO.Services.Zalnovio.Device.LightController.Opt
{
    /// <summary>
    /// OPT光源连接器
    /// </summary>
    internal class OptLightConnector : LightConnectorBase
    {
        /// <summary>
        /// 设置通道亮度命令
        /// </summary>
        private static readonly byte[] Cmd_WriteIntensity = new byte[] { 0xFF, 0x01, /*通道*/ 0x00, /*高位*/0x00, /*低位*/0x00, /*校验*/0x00 };

        /// <summary>
        /// 读取通道亮度命令
        /// </summary>
        private static readonly byte[] Cmd_ReadIntensity = new byte[] { 0xFF, 0x11, /*通道*/ 0x00, /*高位*/0x00, /*低位*/0x00, /*校验*/0x00 };



        public OptLightConnector(LightModelEnum model, LightCommunicationProtocolEnum protocol):base(model,protocol)
        {

        }

        protected override IReadWritePipe CreateReadWrite()
        {
            // Protocol checks go through LightHelper; a protocol that is neither TCP nor serial
            // yields null.
            if(LightHelper.IsTcpProtocol(Protocol))
            {
                return new OptTcpPipe();
            }
            else if (LightHelper.IsSerialPortProtocol(Protocol))
            {
                return new OptSerialPipe();
            }
            return null;
        }


        public override bool Connect()
        {
           // The result of base.Connect is returned unchanged.
           var ret = base.Connect();
            if(ret)
            {
                var lightPipe = ReadWrite as ILightPipe;
            }
            return ret;
        }

        protected override ILightRunResult SetChannelsIntensity(LightChannelIndexEnum[] channels, byte[] channelIntensitys)
        {
            // The pipe is cast with as, so a pipe that is not an ILightPipe leads to a
            // NullReferenceException here.
            return (ReadWrite as ILightPipe).MultiSetLight(channels, channelIntensitys);
        }
    }
}
