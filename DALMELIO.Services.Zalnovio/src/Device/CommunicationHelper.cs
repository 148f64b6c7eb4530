/*
 * Holds limits for communication settings and checks a TCP port number against 0–65535.
 */
namespace DALMELIO.Services.Zalnovio.Device
{
    public class CommunicationHelper
    {
        public const ushort MinTcpPort = 0;
        public const ushort MaxTcpPort = ushort.MaxValue;

        public const int MinSerialStopBits = 0;
        public const int MaxSerialStopBits = 8;

        /// <summary>
        /// For example, 80 passes, while -1 and 65536 fail.
        /// </summary>
        public static bool IsValidPort(int port)
        {
            return port >= MinTcpPort && port <= MaxTcpPort;
        }
    }
}
