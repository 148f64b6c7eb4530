/*
 * ROI shapes numbered 0–2 in declaration order; Line is the default value.
 */
namespace DALMELIO.Services.Zalnovio.MPA
{
    public enum ROIType
    {
        Line,
        Rect,
        Circle,
    }
}
