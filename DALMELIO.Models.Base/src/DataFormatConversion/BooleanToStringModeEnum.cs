/*
 * Names the two modes, ToString and ToByte, for writing a boolean as a string.
 */
namespace DALMELIO.Models.Base.DataFormatConversion
{
    public enum BooleanToStringModeEnum
    {
        ToString,
        ToByte
    }
}
