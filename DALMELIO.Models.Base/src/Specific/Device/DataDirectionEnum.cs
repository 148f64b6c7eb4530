namespace DALMELIO.Models.Base.Specific.Device
{
    /// <summary>
    /// 数据方向：设备接收的数据或设备发出的数据。
    /// </summary>
    public enum DataDirectionEnum
    {
        Receive,
        Send,
    }
}
