/*
 * Builds the read-write pipe for an ELLEVEL controller and sends multi-channel brightness through
 * it. The model's channel count comes from GetChNum, and the protocol picks the pipe type: a
 * serial port gets an EllevelPipe, which also needs the model to choose its command format, while
 * any other protocol gets an EllevelTcpPipe.
 */
using DALMELIO.Models.Base.Specific;
using DALMELIO.Services.Zalnovio.Device;
using DALMELIO.Services.Zalnovio.Device.LightController;
using DALMELIO.Services.Zalnovio.Device.LightController.Cst;

namespace DALMELIO.EllevelLight
{
    public class EllevelLightConnector : CstLightConnector
    {
        public EllevelLightConnector(LightModelEnum model, LightCommunicationProtocolEnum protocol) : base(model, protocol)
        {

        }

        protected override IReadWritePipe CreateReadWrite()
        {
            // Only the serial-port check decides here, so every protocol that LightHelper does not
            // treat as serial ends up on the TCP pipe.
            if (LightHelper.IsSerialPortProtocol(Protocol))
            {
                return new EllevelPipe(GetChNum(Model), Model);
            }
            else
            {
                return new EllevelTcpPipe(GetChNum(Model));
            }
        }

        /// <summary>
        /// Unknown models count as 4 channels, the same as the ELLEVEL4 default.
        /// </summary>
        protected static int GetChNum(LightModelEnum model)
        {
            // For example, Ellevel_12 yields 12, so the serial pipe's ChangeSpMode writes one
            // command for each of channels 1 to 12.
            switch (model)
            {
                case LightModelEnum.Ellevel:
                    return 4;
                case LightModelEnum.Ellevel_2:
                    return 2;
                case LightModelEnum.Ellevel_6:
                    return 6;
                case LightModelEnum.Ellevel_8:
                    return 8;
                case LightModelEnum.Ellevel_12:
                    return 12;
                case LightModelEnum.Ellevel_16:
                    return 16;
                default: 
                    return 4;
            }
        }

        protected override ILightRunResult SetChannelsIntensity(LightChannelIndexEnum[] channels, byte[] channelIntensitys)
        {
            // The serial pipe sends all channels in one write; the TCP pipe sets them one by one.
            if (ReadWrite is EllevelTcpPipe tcpPipe)
                return tcpPipe.MultiSetLight(channels, channelIntensitys);
            // CreateReadWrite here returns only these two pipe types, and this cast relies on
            // ReadWrite being one of them.
            return ((EllevelPipe)ReadWrite).MultiSetLight(channels, channelIntensitys);
        }

    }
}
