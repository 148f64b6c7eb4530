/*
 * The side, Left or Right, on which padding is added; Left is the default value.
 */
namespace DALMELIO.Models.Base.DataFormatConversion
{
    public enum PaddingModeEnum
    {
        Left,
        Right
    }
}
