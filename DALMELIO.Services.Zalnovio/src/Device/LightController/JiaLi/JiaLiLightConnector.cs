
/*
 * Connector that pairs a JiaLiLightPipe with a serial setup that also raises DTR; a pipe that is
 * not a SerialPipe falls back to the base configuration.
 */
namespace DALMELIO.Services.Zalnovio.Device.LightController.JiaLi
{
    /// <summary>
    /// 嘉硎的光源控制连接类
    /// </summary>
    internal class JiaLiLightConnector : LightConnectorBase
    {
        public JiaLiLightConnector(LightModelEnum model, LightCommunicationProtocolEnum protocol) : base(model, protocol) { }

        protected override void Config()
        {
            if (this.ReadWrite is SerialPipe serialPipe)
            {
                serialPipe.SerialPortInni(this.PortName, this.BaudRate, this.DataBits, this.StopBits, this.Parity);
                // DTR is raised only on the serial path, after SerialPortInni has applied the port
                // parameters.
                serialPipe.GetPipe().DtrEnable = true;
            }
            else
            {
                base.Config();
            }
        }

        protected override IReadWritePipe CreateReadWrite()
        {
            return new JiaLiLightPipe();
        }
    }
}
