/*
 * Holds serial-port settings and converts them to and from one XML element whose attributes carry
 * the values. Deserialize sets every property, falling back to the same defaults as the
 * initializers when an attribute is missing.
 */
using System.IO.Ports;
using System.Xml.Linq;
using DALMELIO.Core.Serialization;

namespace DALMELIO.Models.Base.Specific.Device
{
    public class SerialSetting : ISerialSetting
    {
        public const string SegSerialSetting = nameof(SerialSetting);
        private const string SegPortName = nameof(PortName);
        private const string SegBaudRate = nameof(BaudRate);
        private const string SegDataBits = nameof(DataBits);
        private const string SegParity = nameof(Parity);
        private const string SegStopBits = nameof(StopBits);
        public string PortName { get; set; } = string.Empty;
        public int BaudRate { get; set; } = 19200;
        public int DataBits { get; set; } = 8;
        /// <summary>
        /// Has no initializer, so it starts at the enum's default, which is Parity.None, the same
        /// value Deserialize and Reset fall back to.
        /// </summary>
        public Parity Parity { get; set; }
        public StopBits StopBits { get; set; } = StopBits.One;

        public void Deserialize(XElement ele)
        {
            PortName = XmlHelper.GetAttributeValue<string>(ele, SegPortName, string.Empty);
            BaudRate = XmlHelper.GetAttributeValue<int>(ele, SegBaudRate, 19200);
            DataBits = XmlHelper.GetAttributeValue<int>(ele, SegDataBits, 8);
            Parity = XmlHelper.GetAttributeValue<Parity>(ele, SegParity, Parity.None);
            StopBits = XmlHelper.GetAttributeValue<StopBits>(ele, SegStopBits, StopBits.One);
        }

        /// <summary>
        /// Restores every setting except PortName, which keeps its current value.
        /// </summary>
        public void Reset()
        {
            BaudRate = 19200;
            DataBits = 8;
            Parity = Parity.None;
            StopBits = StopBits.One;
        }

        public XElement Serialize()
        {
            XElement ele = new XElement(SegSerialSetting);
            // A null PortName is written as an empty string.
            ele.SetAttributeValue(SegPortName, PortName ?? string.Empty);
            ele.SetAttributeValue(SegBaudRate, BaudRate);
            ele.SetAttributeValue(SegDataBits, DataBits);
            ele.SetAttributeValue(SegParity, Parity);
            ele.SetAttributeValue(SegStopBits, StopBits);
            return ele;
        }
    }
}
