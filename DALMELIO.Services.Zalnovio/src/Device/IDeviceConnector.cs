using System.IO.Ports;
using System.Net.Sockets;
using DALMELIO.Core.Utilities;
using Parity = System.IO.Ports.Parity;

namespace DALMELIO.Services.Zalnovio.Device
{
    /// <summary>
    /// 用于描述一个物理连接的定义
    /// </summary>
    public interface IDeviceConnector
    {
        /// <summary>
        /// 当Device为TCP客户端/UDP时，表示远端目标IP地址；
        /// 当Device为TCP服务器时，表示服务器的本地IP地址
        /// </summary>
        string Ip { get; set; }
        /// <summary>
        /// 端口号
        /// </summary>
        int Port { get; set; }
        /// <summary>
        /// 当Device为串口设备时，表示串口号
        /// </summary>
        string PortName { get; set; }
        /// <summary>
        /// 当Device为串口设备时，表示波特率
        /// </summary>
        int BaudRate { get; set; }
        /// <summary>
        /// 当Device为串口设备时，表示数据位，比如7， 8
        /// </summary>
        int DataBits { get; set; }
        /// <summary>
        /// 当Device为串口设备时，表示校验位
        /// </summary>
        Parity Parity { get; set; }
        /// <summary>
        /// 当Device为串口设备时，表示停止位，比如1
        /// </summary>
        StopBits StopBits { get; set; }
        /// <summary>
        /// Returns false on failure instead of throwing, as far as this contract states.
        /// </summary>
        bool Connect();
        void DisConnect();
    }
}
