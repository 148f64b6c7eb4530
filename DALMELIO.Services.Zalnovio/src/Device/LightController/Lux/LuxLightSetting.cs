/*
 * Supplies the defaults for the Lux model: serial-port protocol at 115200 baud, 8 data bits, one
 * stop bit and no parity, plus a default network address on port 5000. The constructor sets them,
 * and OnReset reapplies them after base.OnReset.
 */
using System.IO.Ports;

namespace DALMELIO.Services.Zalnovio.Device.LightController.Lux
{
    public class LuxLightSetting : LightSettingBase
    {
        public LuxLightSetting()
        {
            this.SetDefaultSettings();
        }

        protected override void OnReset()
        {
            base.OnReset();
            this.SetDefaultSettings();
        }

        private void SetDefaultSettings()
        {
            this.Model = LightModelEnum.Lux;
            this.Protocol = LightCommunicationProtocolEnum.SerialPort;

            this.SerialSettings.BaudRate = 115200;
            this.SerialSettings.StopBits = StopBits.One;
            this.SerialSettings.DataBits = 8;
            this.SerialSettings.Parity = Parity.None;

            this.NetSettings.IP = "192.168.31.122";
            this.NetSettings.Port = 5000;
        }
    }
}
