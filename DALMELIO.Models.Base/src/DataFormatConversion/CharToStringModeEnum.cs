/*
 * Names the three modes for writing a char: ToString, ToDec or ToHex.
 */
namespace DALMELIO.Models.Base.DataFormatConversion
{
    public enum CharToStringModeEnum
    {
        ToString,
        ToDec,
        ToHex
    }
}
