namespace DALMELIO.Models.Base.Specific.Device
{
    /// <summary>
    /// Kind of payload carried by a data received event.
    /// </summary>
    public enum ReceiveDataTypeEnum
    {
        String = 0,
        DataArray,
        DataStream,
        Grab,
        IVPImage,
        Camera3D,
    }
}
