/*
 * Hides ITypeConverter.Convert with a variant that returns string instead of object.
 */
namespace DALMELIO.Models.Base.DataFormatConversion
{
    public interface IToStringConverter : ITypeConverter
    {
        new string Convert(object sourceValue, ITypeConversionFormatContext formatContext);
    }
}
