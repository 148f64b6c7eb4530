/*
 * Carries text that arrived from a TCP peer together with the remote endpoint it came from, fixed
 * at construction.
 */
using DALMELIO.Models.Base.Specific.Device;
using System.Net;

namespace DALMELIO.Services.Zalnovio.Device.Communication
{
    public class TcpDataArrivedEventArgs : DataArrivedEventArgs
    {
        public IPEndPoint EndPoint { get; private set; }
        public TcpDataArrivedEventArgs(IPEndPoint endPoint,string data)
            : base(data)
        {
            this.EndPoint = endPoint;
        }
    }
}
