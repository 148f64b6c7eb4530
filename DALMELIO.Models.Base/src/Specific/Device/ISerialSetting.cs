/*
 * Serial port settings that use Parity and StopBits from System.IO.Ports, together with port name,
 * baud rate, data bits and a Reset method.
 */
using System.IO.Ports;

namespace DALMELIO.Models.Base.Specific.Device
{
    public interface ISerialSetting : ISerialize
    {
        string PortName { get; set; }
        int BaudRate { get; set; }
        int DataBits { get; set; }
        Parity Parity { get; set; }
        StopBits StopBits { get; set; }

        void Reset();
    }
}
