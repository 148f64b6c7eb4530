/*
 * Selects which image or record representation a caller works with.
 */
namespace DALMELIO.Core
{
    public enum ImageMode
    {
        VPImage,
        VPRecord,
        CogImage,
        CogRecord
    }
}
