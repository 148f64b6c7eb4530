/*
 * Groups of ROIs in an MPA view, numbered 0–3; Location is the default value.
 */
namespace DALMELIO.Services.Zalnovio.MPA
{
    public enum ROIGroupType
    {
        Location,
        GrayScale,
        Sharpness,
        Similarity
    }
}
