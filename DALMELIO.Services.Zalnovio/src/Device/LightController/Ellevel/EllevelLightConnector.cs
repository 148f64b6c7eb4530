namespace DALMELIO.Services.Zalnovio.Device.LightController.Ellevel
{
    /// <summary>
    /// 骐骥Cst光源连接对象
    /// </summary>
    class EllevelLightConnector : DALMELIO.Services.Zalnovio.Device.LightController.Cst.CstLightConnector
    {
        /// <summary>
        /// Connector for the Ellevel model; it reuses the Cst connector and changes only the pipe it
        /// creates.
        /// </summary>
        public EllevelLightConnector(LightModelEnum model, LightCommunicationProtocolEnum protocol)
            : base(model, protocol)
        {
        }

        protected override IReadWritePipe CreateReadWrite()
        {
            // The channel count comes from the model, so the pipe is sized to that model's
            // channels.
            int chNum = GetChNum(Model);
            return new EllevelPipe(chNum);
        }
    }


}
