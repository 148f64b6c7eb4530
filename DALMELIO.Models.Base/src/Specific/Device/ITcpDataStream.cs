/*
 * TCP link whose ReadData returns raw bytes from the given port within a timeout.
 */
namespace DALMELIO.Models.Base.Specific.Device
{
    /// <summary>
    /// 写数据类型为原始数据的TCP通讯。
    /// </summary>
    public interface ITcpDataStream : ITcp
    {
        IDeviceRunResult ReadData(int timeOut, int port, out byte[] datas);
    }
}
