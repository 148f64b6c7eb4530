namespace DALMELIO.Models.Base.Specific.Device
{
    /// <summary>
    /// A TCP link that may act as client or server. The port argument picks the target peer, and -1
    /// sends to all peers.
    /// </summary>
    public interface ITcp
    {
        /// <summary>
        /// 向指定客户端（或所有客户端）写入数据
        /// </summary>
        /// <param name="datas"></param>
        /// <param name="timeout"></param>
        /// <param name="port">为-1时，发送给所有client</param>
        /// <param name="validLength">datas中，前validLength的数据才有效（只作用于server发送数据时）. -1,代表全有效</param>
        /// <returns></returns>
        IDeviceRunResult WriteData(string datas, int timeout, int port = 0, int validLength = -1);
        /// <summary>
        /// 向指定客户端（或所有客户端）写入数据
        /// </summary>
        /// <param name="datas"></param>
        /// <param name="timeout"></param>
        /// <param name="port">为-1时，发送给所有client</param>
        /// <param name="validLength">datas中，前validLength的数据才有效（只作用于server发送数据时）. -1,代表全有效</param>
        /// <returns></returns>
        IDeviceRunResult WriteData(byte[] datas, int timeout, int port = 0, int validLength = -1);
        /// <summary>
        /// When this is true, port and validLength select which client is sent data and how much of
        /// it.
        /// </summary>
        bool IsServer { get; }
    }
}
