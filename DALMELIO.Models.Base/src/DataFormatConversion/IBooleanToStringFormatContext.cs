/*
 * A format context choosing the BooleanToStringModeEnum mode for boolean conversion.
 */
namespace DALMELIO.Models.Base.DataFormatConversion
{
    public interface IBooleanToStringFormatContext : ITypeConversionFormatContext
    {
        BooleanToStringModeEnum Mode { get; }
    }
}
