/*
 * Supplies a Separator string to format contexts used for array conversions.
 */
namespace DALMELIO.Models.Base.DataFormatConversion
{
    public interface IArrayTypeConversionFormatContext
    {
        string Separator { get; }
    }
}
