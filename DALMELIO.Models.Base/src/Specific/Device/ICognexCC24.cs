using System;

namespace DALMELIO.Models.Base.Specific.Device
{
    /// <summary>
    /// 初始化设备不启动系统。
    /// 一旦通讯建立即启动系统。
    /// 一旦断开，停止系统。
    /// </summary>
    public interface ICognexCC24 : IDevice, ILicenseData, ISerialize
    {
        /// <summary>
        /// Reports the running log of the device.
        /// </summary>
        event EventHandler<DeviceRunningLogEventArgs> DeviceRunningLog;

        /// <summary>
        /// 通知康耐视系统状态。
        /// </summary>
        /// <param name="systemReady">系统ready状态.</param>
        /// <param name="systemBusy">系统busy状态.</param>
        void NotifySystemStatus(bool systemReady, bool systemBusy);

        /// <summary>
        /// 通知康耐视相机就绪，可以开始采集图像.
        /// </summary>
        /// <param name="camIndex">相机序号.</param>
        void NotifyAcquisitionReady(int camIndex);

        /// <summary>
        /// 通知康耐视相机采集图像完成.
        /// </summary>
        /// <param name="camIndex">相机序号.</param>
        /// <param name="acqID">采集ID.</param>
        void NotifyAcquisitionComplete(int camIndex, int acqID);

        /// <summary>
        /// Tells the system that inspection has finished for one acquisition. dataType,
        /// resultDataOffset and dataLength locate the result within the data.
        /// </summary>
        void NotifyInspectionComplete(int camIndex, int acqID, bool inspectionPassed, string result, string dataType , int resultDataOffset, int dataLength, int resultCode);

        /// <summary>
        /// Reports the job id that is currently active.
        /// </summary>
        void NotifyJobState(int jodId);

        /// <summary>
        /// 读开启供视觉系统访问的共享内存中写入的自定义数据,线程安全.
        /// </summary>
        /// <param name="dataType">数据类型.</param>
        /// <param name="dataOffset">数据偏移.</param>
        /// <param name="dataSize">数据长度.</param>
        /// <returns></returns>
        IOperationResult<string> ReadUserData(string dataType, int dataOffset, int dataSize);

        /// <summary>
        /// 读开启供视觉系统访问的共享内存中写入的自定义数据,非线程安全.
        /// </summary>
        /// <param name="dataOffset">数据偏移.</param>
        /// <param name="dataSize">数据长度.</param>
        /// <returns></returns>
        byte[] ReadUserData(int dataOffset, int dataSize);

        /// <summary>
        /// 通知运行.
        /// </summary>
        void NotifyRunning();

        /// <summary>
        /// 通知停止.
        /// </summary>
        void NotifyStopped();

        /// <summary>
        /// Waits up to the timeout for a job id.
        /// </summary>
        IOperationResult<int> WaitJobId(int timeout);
        /// <summary>
        /// Waits up to the timeout for a soft event id.
        /// </summary>
        IOperationResult<int> WaitSoftEventID(int timeout);
        /// <summary>
        /// Waits up to the timeout for user data from one camera, at the given offset and size.
        /// </summary>
        IOperationResult<string> WaitReadUserData(int camIndex, string dataType, int dataOffset, int dataSize, int timeout);
    }
}
