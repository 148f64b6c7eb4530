/*
 * Declares how an IO card is connected, disconnected and read or written one bit at a time,
 * leaving every step to subclasses; Read returns the bit through its out parameter.
 */
using DALMELIO.Models.Base.Specific.Device;

namespace DALMELIO.Services.Zalnovio.Device.IOCard
{
    /// <summary>
    /// IOCard连接器抽象类
    /// </summary>
    /// <remarks>
    /// 1.IOCard的连接器
    /// </remarks>
    public abstract class IOCardConnectorBase : IIOCardConnector
    {
        public abstract bool Connect();
        public abstract void DisConnect();
        public abstract bool Read(IOInfo ioInfo, out bool value);
        public abstract bool Write(IOInfo ioInfo, bool value);
    }
}
