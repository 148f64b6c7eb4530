using System.Xml.Linq;
using DALMELIO.Core.Serialization;

namespace DALMELIO.Models.Base.Specific.Device
{
    public class NetSetting : INetSetting, ISerialize
    {

        public const string SegNetSetting = "NetSetting";

        private const string SegIP = "IP";
        private const string SegPort = "Port";

        public virtual void Deserialize(XElement ele)
        {
            this.IP = ele.GetAttributeValue(SegIP, "127.0.0.1");
            this.Port = ele.GetAttributeValue(SegPort, 8081);
        }

        public void Reset()
        {
            IP = "127.0.0.1";
            Port = 8081;
        }

        public virtual XElement Serialize()
        {
            var xml = new XElement(SegNetSetting);
            // A null IP is written as an empty attribute rather than omitted.
            xml.SetAttributeValue(SegIP, this.IP ?? string.Empty);
            xml.SetAttributeValue(SegPort, Port);

            return xml;
        }

        public string IP { get; set; } = "127.0.0.1";

        public int Port { get; set; } = 8081;
    }
}
