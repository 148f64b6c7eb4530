using System;

namespace DALMELIO.Models.Base.Specific.Device
{
    /// <summary>
    /// A message link such as TCP or serial. Reads and writes return IDeviceRunResult, and port
    /// selects the peer.
    /// </summary>
    public interface ICommunication : IDevice, ILicenseData, ISerialize, IDeviceDataReceivedEvent
    {
        /// <summary>
        /// 数据到来事件。
        /// </summary>
        event EventHandler<DataArrivedEventArgs> DataArrived;

        /// <summary>
        /// 数据发完的事件。
        /// </summary>
        event EventHandler<DataSendedEventArgs> DataSended;

        /// <summary> 
        /// 读数据。
        /// </summary>
        /// <param name="timeOut"></param>
        /// <returns></returns>
        IDeviceRunResult ReadData(int timeOut, int port, out string datas);

        /// <summary>
        /// 写数据。
        /// </summary>
        /// <param name="datas"></param>
        /// <returns></returns>
        IDeviceRunResult WriteData(string datas, int port = 0);
        /// <summary>
        /// The byte form of WriteData. Port 0 is the default.
        /// </summary>
        IDeviceRunResult WriteData(byte[] datas, int port = 0);

        /// <summary>
        /// With the default port 0, clears the buffer of that port.
        /// </summary>
        void ClearCache(int port = 0);
    }
}
