namespace DALMELIO.Services.Zalnovio.Device
{
    using System.IO.Ports;

    /// <summary>
    /// 设备连接器基类
    /// </summary>
    public abstract class DeviceConnectorBase : IDeviceConnector
    {
        /// <summary>
        /// 连接
        /// </summary>
        /// <returns>连接成功为true</returns>
        public abstract bool Connect();

        /// <summary>
        /// 断开连接
        /// </summary>
        public abstract void DisConnect();

        /// <summary>
        /// 获取设备的IP地址，只对网口有效
        /// </summary>
        public string Ip { get; set; }

        /// <summary>
        /// 获取设备的端口，只对网口有效
        /// </summary>
        public int Port { get; set; }

        /// <summary>
        /// 获取设备的端口名称，只对串口或PCI设备的有效
        /// </summary>
        public string PortName { get; set; }

        /// <summary>
        /// 获取设备的通讯波特率，只对串口，PCI设备或网口UDP设备有效
        /// </summary>
        public int BaudRate { get; set; }

        /// <summary>
        /// 获取设备的通讯数据位，只对串口，PCI设备或网口UDP设备有效
        /// </summary>
        public int DataBits { get; set; }

        /// <summary>
        /// 获取设备的通讯校验位，只对串口，PCI设备或网口UDP设备有效
        /// </summary>
        public Parity Parity { get; set; }

        /// <summary>
        /// 获取设备的通讯停止位，只对串口，PCI设备或网口UDP设备有效
        /// </summary>
        public StopBits StopBits { get; set; }
    }
}
