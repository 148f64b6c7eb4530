/*
 * Number formatting settings read by NumberToStringConverter; PaddingChar is a string and may hold
 * several characters, which the converter repeats as a whole.
 */
namespace DALMELIO.Models.Base.DataFormatConversion
{
    public interface INumberToStringFormatContext : ITypeConversionFormatContext
    {
        bool IsRegularFormat { get; }
        int TotalWidth { get; }
        int NumberDecimalDigits { get; }
        string PaddingChar { get; }
        PaddingModeEnum PaddingMode { get; }
    }
}
