namespace DALMELIO.Models.Base.Specific.Device
{
    /// <summary>
    /// Text encoding used for string values of a controller.
    /// </summary>
    public enum PLCCodeEnum
    {
        PLCDefault = 0,
        ASCII,
        Unicode,
        UTF32,
        UTF7,
        UTF8,
        CIPAssemblyTableNumber,
        WO,
        Default = PLCDefault,
        AscII = ASCII,
    }
}
