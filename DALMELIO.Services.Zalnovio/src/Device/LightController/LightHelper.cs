/*
 * Extension methods that classify a light communication protocol as serial or TCP, plus an XOR
 * checksum over bytes or text. LightControllerBase uses the TCP test to decide when an endpoint
 * goes through its open-endpoint registry. The checksum folds the bytes from left to right with
 * exclusive-or.
 */
using System.Text;
using DALMELIO.Models.Base.Specific;

namespace DALMELIO.Services.Zalnovio.Device.LightController
{
    public static class LightHelper
    {
        /// <summary>
        /// Membership comes from an explicit list. Any value that is not listed returns false, TCP
        /// values included, so a protocol can be neither serial nor TCP.
        /// </summary>
        public static bool IsSerialPortProtocol(this LightCommunicationProtocolEnum protocol)
        {
            switch (protocol)
            {
                case LightCommunicationProtocolEnum.SerialPort:
                case LightCommunicationProtocolEnum.LHLMDSerialPort:
                case LightCommunicationProtocolEnum.LHIDCSerialPort:
                case LightCommunicationProtocolEnum.LHLIDCSerialPort:
                case LightCommunicationProtocolEnum.LHDPSSerialPort:
                case LightCommunicationProtocolEnum.VLESerialPort:
                case LightCommunicationProtocolEnum.VLHLCOSerialPort:
                case LightCommunicationProtocolEnum.VLDDYWSerialPort:
                case LightCommunicationProtocolEnum.VLRTSerialPort:
                case LightCommunicationProtocolEnum.UserCustomSerialPort1:
                case LightCommunicationProtocolEnum.UserCustomSerialPort2:
                case LightCommunicationProtocolEnum.UserCustomSerialPort3:
                case LightCommunicationProtocolEnum.UserCustomSerialPort4:
                case LightCommunicationProtocolEnum.UserCustomSerialPort5:
                case LightCommunicationProtocolEnum.UserCustomSerialPort6:
                case LightCommunicationProtocolEnum.UserCustomSerialPort7:
                case LightCommunicationProtocolEnum.UserCustomSerialPort8:
                case LightCommunicationProtocolEnum.UserCustomSerialPort9:
                case LightCommunicationProtocolEnum.UserCustomSerialPort10:
                    return true;
                default:
                    return false;
            }
        }

        public static bool IsTcpProtocol(this LightCommunicationProtocolEnum protocol)
        {
            // Relies on UserCustomTCP1 through UserCustomTCP10 being declared consecutively in the enum. Any
            // member placed between them would also count as TCP.
            if (protocol == LightCommunicationProtocolEnum.TCP
                || (protocol >= LightCommunicationProtocolEnum.UserCustomTCP1
                && protocol <= LightCommunicationProtocolEnum.UserCustomTCP10))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Combines two bytes. The overloads below fold a sequence through this method.
        /// </summary>
        private static byte CRC_XOR(byte first, byte sencond)
        {
            return (byte)(first ^ sencond);
        }

        public static byte CRC_XOR(byte[] bytes)
        {
            // Covers the whole array.
            return CRC_XOR(bytes, 0, bytes.Length);
        }

        public static byte CRC_XOR(byte[] bytes, int offset, int count)
        {
            // The first byte in range seeds the result, so at least one byte is always read. An
            // empty array throws IndexOutOfRangeException, and a count of 0 returns bytes[offset].
            // For example, {0x01, 0x02, 0x04} gives 0x01^0x02^0x04 = 0x07; with offset 1 and count
            // 2 it gives 0x06.
            byte value = bytes[offset];

            for (int i = offset + 1; i < offset + count; i++)
            {
                value = CRC_XOR(value, bytes[i]);
            }

            return value;
        }

        public static byte CRC_XOR(string s)
        {
            // ASCII encoding replaces characters outside 0..127 with '?' before the checksum is
            // computed. For example, "AB" gives 0x41^0x42 = 0x03.
            return CRC_XOR(s, Encoding.ASCII);
        }

        public static byte CRC_XOR(string s, Encoding encoding)
        {
            return CRC_XOR(encoding.GetBytes(s));
        }
    }
}
