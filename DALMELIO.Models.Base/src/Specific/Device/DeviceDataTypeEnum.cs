namespace DALMELIO.Models.Base.Specific.Device
{
    /// <summary>
    /// Kind of data a device visitor pushes to its listeners.
    /// </summary>
    public enum DeviceDataTypeEnum
    {
        ClientInfo,
        StreamClientInfos,
        TcpClientDataChanged,
        MessageClear,
        Reset,
    }
}
