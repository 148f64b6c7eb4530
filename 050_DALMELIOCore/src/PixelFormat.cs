namespace DALMELIO.Core
{
    /// <summary>
    /// Range16 and Gray16 both use 16 bits per pixel but are separate formats.
    /// </summary>
    public enum PixelFormat
    {
        Gray8 = 0,
        Gray16 = 1,
        Range16 = 2,
        RGB24 = 3,
        ARGB32 = 4
    }
}
