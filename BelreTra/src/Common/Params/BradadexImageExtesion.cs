using BelreTra.Common;
using System.Drawing;

namespace BelreTra.Common.Params
{
    /// <summary>
    /// Extension entry points that build a fresh BradadexTypesTool per call, so callers share no lock or
    /// cached buffer size.
    /// </summary>
    public static class BradadexImageExtesion
    {
        /// <summary>
        /// 转MvpImage
        /// </summary>
        /// <param name="bitmap"></param>
        /// <returns></returns>
        public static BradadexImage ToBradadexImage(this Bitmap bitmap)
        {
            BradadexTypesTool convertTool = new BradadexTypesTool();
            // Overload resolution picks GetBradadexImage(Bitmap) over the one with the optional channel
            // parameter, so the channel count follows the bitmap's pixel format.
            BradadexImage image = convertTool.GetBradadexImage(bitmap);
            return image;
        }

        /// <summary>
        /// 转Bitmap
        /// </summary>
        /// <param name="image"></param>
        /// <returns></returns>
        public static Bitmap ToBitmap(this BradadexImage image)
        {
            BradadexTypesTool convertTool = new BradadexTypesTool();
            Bitmap bitmap = convertTool.ToBitmap(image);
            return bitmap;
        }
    }
}
