/*
 * Defines the LinkHou light's default connection settings and its visitor. The constructor and
 * OnReset both apply the same defaults. The visitor creates a LinkHouLightConnector from the model
 * and protocol it holds.
 */
using System.IO.Ports;

using DALMELIO.Models.Base.Specific;

namespace DALMELIO.Services.Zalnovio.Device.LightController.LinkHou
{

    /// <summary>
    /// 连侯光源配置
    /// </summary>
    public class LinkHouLightSetting : LightSettingBase
    {
        public LinkHouLightSetting()
        {
            SetDefaultSettings();
        }

        /// <summary>
        /// 设置默认设置
        /// </summary>
        private void SetDefaultSettings()
        {
            // The defaults select the LH_LC_24 model on the LHLMDSerialPort protocol, at 115200
            // baud, 8 data bits, no parity, one stop bit, with network port 8000.
            Model = LightModelEnum.LH_LC_24;
            Protocol = LightCommunicationProtocolEnum.LHLMDSerialPort;

            SerialSettings.BaudRate = 115200;
            SerialSettings.StopBits = System.IO.Ports.StopBits.One;
            SerialSettings.DataBits = 8;
            SerialSettings.Parity = System.IO.Ports.Parity.None;

            NetSettings.Port = 8000;
        }

        protected override void OnReset()
        {
            base.OnReset();
            // Runs after base.OnReset so these defaults overwrite whatever the base reset leaves
            // in Model, Protocol and the serial and network settings.
            SetDefaultSettings();
        }
    }


    /// <summary>
    /// 连侯光源访问者
    /// </summary>
    internal class LinkHouLightVisitor : LightVisitorBase
    {
        public LinkHouLightVisitor(DeviceBase device) : base(device)
        {

        }
        protected override ILightConnector CreateLightConnetor()
        {
            return new LinkHouLightConnector(_model, _communicationProtocol);
        }
    }
}
