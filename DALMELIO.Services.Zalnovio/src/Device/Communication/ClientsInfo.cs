/*
 * Holds one connected peer's endpoint as an IP string and port, filled from a ClientBase's remote
 * endpoint, and gives a Tag key for it.
 */
using DALMELIO.Models.Base.Specific.Device;

namespace DALMELIO.Services.Zalnovio.Device.Communication
{
    public class ClientsInfo
    {
        public uint ClientPort { get; set; }
        public string ClientIP { get; set; } = string.Empty;
        private string mTag = "";
        /// <summary>
        /// While ClientIP is non-empty, each read of Tag rebuilds it as IP, colon, port (port 80
        /// gives "…:80") and overwrites any value set earlier; a set Tag is returned only while
        /// ClientIP is empty.
        /// </summary>
        public string Tag
        {
            get
            {
                if (!string.IsNullOrEmpty(this.ClientIP))
                {
                    this.mTag = this.ClientIP + ":" + this.ClientPort.ToString();
                }
                return this.mTag;
            }
            set { this.mTag = value; }
        }

        public ClientsInfo()
        {

        }
        public ClientsInfo(ClientBase client) : this()
        {
            this.ClientIP = client.RemoteEndPoint.Address.ToString();
            this.ClientPort = (uint)client.RemoteEndPoint.Port;
        }
    }
}
