namespace DALMELIO.Models.Base.Specific.Device
{
    /// <summary>
    /// Whether a controller address is read, written or both.
    /// </summary>
    public enum PlcDataReadWriteModeEnum
    {
        ReadWrite = 0,
        ReadOnly,
        WriteOnly,
        DirectlyReadWrite,
        OnlyRead = ReadOnly,
        OnlyWrite = WriteOnly,
        WRITE = WriteOnly,
    }
}
