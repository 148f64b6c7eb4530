using DALMELIO.Models.Base.Specific.Device.Visitors;

namespace DALMELIO.Services.Zalnovio.Device.Communication
{
    /// <summary>
    /// TCP通信类， 继承自TcpBase，用于实现通过TCP协议进行远程通信的功能
    /// </summary>
    public class Tcp : TcpBase
    {
        /// <summary>
        /// 构造函数，初始化一个Tcp实例
        /// </summary>
        /// <param name="name">设备名称</param>
        public Tcp(string name) : base(name)
        {
        }
        /// <summary>
        /// 无参数的构造函数，使用默认名称"Tcp"初始化实例
        /// </summary>
        public Tcp() : base("Tcp")
        {
        }
        /// <summary>
        /// 创建并返回一个TCP访问器实例
        /// </summary>
        /// <returns>IDeviceVisitor接口实现的TCP访问器实例</returns>
        protected override IDeviceVisitor CreateVisitor()
        {
            // Each Tcp device supplies its own visitor bound to itself, the way a serial device
            // owns a SerialPortVisitor.
            return new TcpVisitor(this);
        }
    }
}
