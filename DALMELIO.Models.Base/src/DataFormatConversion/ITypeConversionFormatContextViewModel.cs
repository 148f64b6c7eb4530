/*
 * Exposes the format context that stands behind a view model.
 */
namespace DALMELIO.Models.Base.DataFormatConversion
{
    public interface ITypeConversionFormatContextViewModel
    {
        ITypeConversionFormatContext Context { get; }
    }
}
