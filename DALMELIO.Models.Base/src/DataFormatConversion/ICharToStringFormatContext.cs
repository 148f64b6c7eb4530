/*
 * A format context choosing the CharToStringModeEnum mode for char conversion.
 */
namespace DALMELIO.Models.Base.DataFormatConversion
{
    public interface ICharToStringFormatContext : ITypeConversionFormatContext
    {
        CharToStringModeEnum Mode { get; }
    }
}
