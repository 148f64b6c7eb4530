namespace DALMELIO.Models.Base.Specific.Device
{
    /// <summary>
    /// 设备状态。
    /// </summary>
    public enum DeviceStatus
    {
        /// <summary>
        /// 表示设备已经成功打开并连接。
        /// </summary>
        Opened,

        /// <summary>
        /// 表示设备已经关闭。
        /// </summary>
        Closed,

        /// <summary>
        /// 表示设备发生错误。
        /// </summary>
        Error,

        /// <summary>
        /// 表示设备未设置状态。
        /// </summary>
        None,

        /// <summary>
        /// 表示设备已关机。
        /// </summary>
        Off,
    }
}
