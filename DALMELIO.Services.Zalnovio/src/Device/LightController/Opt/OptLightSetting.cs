/*
 * Supplies the OPT light's default connection settings and its visitor, which creates an
 * OptLightConnector. The defaults are applied in the constructor and again on reset.
 */
using System.IO.Ports;
using DALMELIO.Models.Base.Specific;

namespace DALMELIO.Services.Zalnovio.Device.LightController.Opt
{
    /// <summary>
    /// OPT光源配置
    /// </summary>
    public class OptLightSetting : LightSettingBase
    {
        public OptLightSetting()
        {
            SetDefaultSettings();
        }

        protected override void OnReset()
        {
            base.OnReset();
            // Called after base.OnReset so the defaults below win over anything the base reset
            // sets.
            SetDefaultSettings();
        }

        /// <summary>
        /// 设置默认设置
        /// </summary>
        private void SetDefaultSettings()
        {
            // Defaults are the OPT_4 model on the plain SerialPort protocol at 9600 baud, 8 data
            // bits, no parity, one stop bit, with network port 8000.
            Model = LightModelEnum.OPT_4;
            Protocol = LightCommunicationProtocolEnum.SerialPort;

            SerialSettings.BaudRate = 9600;
            SerialSettings.StopBits = System.IO.Ports.StopBits.One;
            SerialSettings.DataBits = 8;
            SerialSettings.Parity = System.IO.Ports.Parity.None;

            NetSettings.Port = 8000;
        }
    }

    /// <summary>
    /// OPT光源访问者
    /// </summary>
    internal class OptLightVisitor : LightVisitorBase
    {

        public OptLightVisitor(DeviceBase device) : base(device)
        {

        }

        protected override ILightConnector CreateLightConnetor()
        {
            return new OptLightConnector(_model, _communicationProtocol);
        }
    }
}
