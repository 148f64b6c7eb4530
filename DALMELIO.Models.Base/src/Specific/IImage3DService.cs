/*
 * Turns flat ushort arrays of 16-bit samples, sized by separate width and height arguments, into
 * colour, 16-bit grey or 8-bit grey bitmaps. One ToGrey16Image overload also takes x, y and z
 * scales and an offset.
 */
using DALMELIO.Core;

namespace DALMELIO.Models.Base.Specific
{
    public interface IImage3DService
    {
        IBitmap ToColorImage(ushort[] image, int width, int height);

        IBitmap ToColorImage2(ushort[] image, int width, int height);

        IBitmap ToGrey16Image(ushort[] image, int width, int height);

        IBitmap ToGrey8Image(ushort[] image, int width, int height);

        IBitmap ToGrey8Image2(ushort[] image, int width, int height);

        IBitmap ToGrey16Image(ushort[] data, int width, int height, double xScale, double yScale, double zScale, double offset);
    }
}
