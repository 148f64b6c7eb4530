/*
 * Supplies the defaults for the JK_APS_4 model: serial-port protocol at 9600 baud, 8 data bits,
 * one stop bit and no parity. The constructor applies them, and OnReset reapplies them after
 * base.OnReset, so a reset ends on these values.
 */
using System.IO.Ports;

namespace DALMELIO.Services.Zalnovio.Device.LightController.JiaLi
{
    public class JialiLightSetting : LightSettingBase
    {
        public JialiLightSetting()
        {
            this.SetDefaultSettings();
        }

        private void SetDefaultSettings()
        {
            this.Model = LightModelEnum.JK_APS_4;
            this.Protocol = LightCommunicationProtocolEnum.SerialPort;

            this.SerialSettings.BaudRate = 9600;
            this.SerialSettings.StopBits = StopBits.One;
            this.SerialSettings.DataBits = 8;
            this.SerialSettings.Parity = Parity.None;
        }

        protected override void OnReset()
        {
            base.OnReset();
            this.SetDefaultSettings();
        }
    }
}
