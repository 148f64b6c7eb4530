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
            // Any protocol that is not serial falls back to the TCP pipe.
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
            switch (model)
            {
                case LightModelEnum.ELLEVEL4:
                    return 4;
                case LightModelEnum.ELLEVEL2:
                    return 2;
                case LightModelEnum.ELLEVEL6:
                    return 6;
                case LightModelEnum.ELLEVEL8:
                    return 8;
                case LightModelEnum.ELLEVEL12:
                    return 12;
                case LightModelEnum.ELLEVEL16:
                    return 16;
                default: 
                    return 4;
            }
        }

        protected override ILightRunResult SetChannelsIntensity(LightChannelIndexEnum[] channels, byte[] channelIntensitys)
        {
            // This cast only holds for the serial pipe; with the TCP pipe it throws an
            // InvalidCastException.
            return ((EllevelPipe)ReadWrite).MultiSetLight(channels, channelIntensitys);
        }

    }
}
