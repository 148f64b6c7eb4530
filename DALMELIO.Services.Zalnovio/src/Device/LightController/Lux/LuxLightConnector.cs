/*
 * Connects Lux controllers, picking a TCP or serial pipe from the protocol and sizing it by the
 * model's channel count. Multi-channel intensity requests go straight to the pipe's MultiSetLight.
 */
using DALMELIO.Models.Base.Specific;

namespace DALMELIO.Services.Zalnovio.Device.LightController.Lux
{
    public class LuxLightConnector : LightConnectorBase
    {
        public LuxLightConnector(LightModelEnum model, LightCommunicationProtocolEnum protocol) : base(model, protocol) { }

        protected override IReadWritePipe CreateReadWrite()
        {
            // Network protocols get a TCP pipe; everything else uses the serial pipe.
            if(LightHelper.IsTcpProtocol(this.Protocol))
                return new LuxTcpPipe(GetChNum(this.Model));
            // Both pipe types get the same channel count; for example, Lux_8 gives 8 and Lux_16
            // gives 16.
            return new LuxSerialPipe(GetChNum(this.Model));
        }

        /// <summary>
        /// Unlisted models fall back to 4 channels.
        /// </summary>
        protected static int GetChNum(LightModelEnum model)
        {
            switch (model)
            {
                case LightModelEnum.Lux:
                    return 4;
                case LightModelEnum.Lux_8:
                    return 8;
                case LightModelEnum.Lux_16:
                    return 16;
                default:
                    return 4;
            }
        }

        protected override Models.Base.Specific.ILightRunResult SetChannelsIntensity(LightChannelIndexEnum[] channels, byte[] channelIntensitys)
        {
            // All requested channels go to the pipe in a single MultiSetLight call rather than one
            // SetLight call per channel.
            return (this.ReadWrite as ILightPipe).MultiSetLight(channels, channelIntensitys);
        }
    }
}
