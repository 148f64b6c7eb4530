/*
 * Declares what every transport, whether TCP, UDP, serial or another, must offer: open, close and
 * state checks, and writes of raw bytes or text.
 */
using DALMELIO.Core.Utilities;

namespace DALMELIO.Services.Zalnovio.Device
{
    /// <summary>
    /// 建立连接，获取读写管道
    /// 对于TCP，该接口在连接建立后直接提供读写能力（也就是一个Stream）
    /// 对于UDP，由于不需要建立连接，也不需要有Socket可用，在连接建立后提供读写能力（也就是一个Stream）
    /// 对于串口，在连接建立后提供读写能力（也就是一个Stream）
    /// 还有其他能提供读写能力的通信方式，都需要实现该接口
    /// </summary>
    public interface IReadWritePipe
    {
        void Write(byte[] data);
        /// <summary>
        /// Text overload; the interface leaves the encoding to each implementation.
        /// </summary>
        void Write(string data);
        bool IsOpened();
        bool Open();
        bool Close();
    }
}
