/*
 * Lists image file formats. Unknown is -1, and the other extra names are aliases of Bmp or Jpg.
 */
namespace DALMELIO.Core
{
    public enum ImageFormat
    {
        Bmp = 0,
        Jpg = 1,
        Png = 2,

        // Other names callers use.
        BMP = Bmp,
        Bitmap = Bmp,
        JPEG = Jpg,
        Unknown = -1,
    }
}
