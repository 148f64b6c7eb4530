/*
 * Exposes ClientBase's three construction forms: from an existing TcpClient, from a remote IP and
 * port, or from remote plus local IP and port pairs. Each constructor passes its arguments
 * straight to the base and adds nothing.
 */
using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
using DALMELIO.Core.Utilities;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific.IO;
using DALMELIO.Models.Base.Specific.Log;
using System.Net.Sockets;
using DALMELIO.Models.Base.Specific.Device;

namespace DALMELIO.Services.Zalnovio.Device.Communication
{
    public class Client : ClientBase
    {
        public Client(TcpClient handler) : base(handler)
        { 

        }
        public Client(string ip, int port) : base(ip, port)
        {

        }
        public Client(string remoteIp, int remotePort, string localIp, int localPort) : base(remoteIp, remotePort,localIp, localPort)
        {

        } 

    }
}
