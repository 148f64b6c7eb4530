using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Serialization;
using DALMELIO.Services.Zalnovio.Device.LightController;

namespace DALMELIO.EllevelLight
{
    public class EllevelLightSetting : LightSettingBase
    {
        public bool SpMode { get; set; } = false;

        public EllevelLightSetting()
        {
            SetDefaultSettings();
        }

        protected override void DoDeserialize(XElement ele)
        {
            base.DoDeserialize(ele);
            // Settings saved without the attribute load with the reply mode off.
            SpMode = (ele).GetAttributeValue<bool>("SpMode", false);
        }

        protected override XElement DoSerialize()
        {
            XElement root = base.DoSerialize();

            var ele = root;
            // The reply mode is stored as an attribute on the base settings element.
            ele.SetAttributeValue("SpMode", SpMode);

            return root;
        }

        protected override void OnReset()
        {
            base.OnReset();
            // Reset reapplies the ELLEVEL defaults after the base reset, so they override the base
            // values.
            SetDefaultSettings();
        }

        private void SetDefaultSettings()
        {
            // Defaults are a ELLEVEL4 on the Dcty protocol, 19200 baud 8N1 serial, and TCP port 5000.
            Model = LightModelEnum.Ellevel;
            Protocol = LightCommunicationProtocolEnum.SerialPort;
            SerialSettings.BaudRate = 19200;
            SerialSettings.StopBits = System.IO.Ports.StopBits.One;
            SerialSettings.DataBits = 8;
            SerialSettings.Parity = System.IO.Ports.Parity.None;
            //Net setting
            NetSettings.IP = "192.168.31.122";
            NetSettings.Port = 5000;
        }
    }
}
