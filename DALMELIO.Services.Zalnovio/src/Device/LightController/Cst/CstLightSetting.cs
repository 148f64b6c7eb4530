/*
 * Supplies the defaults for the CST model: serial-port protocol at 19200 baud, 8 data bits, one
 * stop bit and no parity. The constructor applies them, and OnReset reapplies them after
 * base.OnReset, so a reset ends on these values.
 */
using System.IO.Ports;

namespace DALMELIO.Services.Zalnovio.Device.LightController.Cst
{
    public class CstLightSetting : LightSettingBase
    {
        public CstLightSetting()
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
            this.Model = LightModelEnum.CST;
            this.Protocol = LightCommunicationProtocolEnum.SerialPort;

            this.SerialSettings.BaudRate = 19200;
            this.SerialSettings.StopBits = StopBits.One;
            this.SerialSettings.DataBits = 8;
            this.SerialSettings.Parity = Parity.None;
        }
    }
}
