/*
 * Bundles one write request for TcpBase to pass to its visitor: the payload, plus either a port or
 * a client IP and port, with an optional timeout and valid length.
 */
using DALMELIO.Models.Base.Specific.Device;

namespace DALMELIO.Services.Zalnovio.Device.Communication
{
    /// <summary>
    /// 写数据参数
    /// </summary>
    public class WriteDataInfo
    {
        /// <summary>
        /// 数据
        /// </summary>
        public object Data { get; }

        /// <summary>
        /// 端口
        /// </summary>
        public int Port { get; }

        /// <summary>
        /// IP地址
        /// </summary>
        public string IP { get; }

        /// <summary>
        /// 有效长度，不限制为-1
        /// </summary>
        public int ValidLength { get; } = -1;

        /// <summary>
        /// 超时时间
        /// </summary>
        public int Timeout { get; } = int.MinValue;

        /// <summary>
        /// Leaves Timeout at its int.MinValue initializer and IP null, so only the port identifies
        /// the target.
        /// </summary>
        public WriteDataInfo(object data, int port, int length = -1)
        {
            this.Port = port;
            this.Data = data;
            this.ValidLength = length;
        }

        public WriteDataInfo(object data, int port, int timeout, int length = -1)
        {
            this.Port = port;
            this.Data = data;
            this.Timeout = timeout;
            this.ValidLength = length;
        }

        public WriteDataInfo(object data, ClientsInfo clientsInfo, int length = -1)
        {
            this.Data = data;
            // A null clientsInfo gives Port 0 and a null IP, and this constructor never sets
            // Timeout.
            this.Port = (int?)clientsInfo?.ClientPort ?? default;
            this.IP = clientsInfo?.ClientIP;
            this.ValidLength = length;

        }
    }
}
