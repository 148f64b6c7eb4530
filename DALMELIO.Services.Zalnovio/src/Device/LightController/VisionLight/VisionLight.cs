/*
 * Provides the default Vision Light connection settings and a visitor that builds a
 * VisionLightConnector. The defaults are applied in the constructor and again after a base reset.
 */
using System.IO.Ports;
using DALMELIO.Models.Base.Specific;

namespace DALMELIO.Services.Zalnovio.Device.LightController.VisionLight
{
    /// <summary>
    /// 视田光源配置
    /// </summary>
    public class VisionLightSetting : LightSettingBase
    {
        public VisionLightSetting()
        {
            SetDefaultSettings();
        }

        /// <summary>
        /// 设置默认设置
        /// </summary>
        private void SetDefaultSettings()
        {
            // The defaults select the VLE2404 model on VLESerialPort at 19200 baud, 8 data bits,
            // no parity, one stop bit; network settings are left to the base.
            Model = LightModelEnum.VLE2404;
            Protocol = LightCommunicationProtocolEnum.VLESerialPort;

            SerialSettings.BaudRate = 19200;
            SerialSettings.StopBits = System.IO.Ports.StopBits.One;
            SerialSettings.DataBits = 8;
            SerialSettings.Parity = System.IO.Ports.Parity.None;
        }

        protected override void OnReset()
        {
            base.OnReset();
            // Called after base.OnReset so these values replace anything the base reset assigns.
            SetDefaultSettings();
        }
    }

    /// <summary>
    /// 视田光源访问者
    /// </summary>
    internal class VisionLightVisitor : LightVisitorBase
    {
        public VisionLightVisitor(DeviceBase device) : base(device)
        {

        }
        protected override ILightConnector CreateLightConnetor()
        {
            return new VisionLightConnector(_model, _communicationProtocol);
        }
    }
}
