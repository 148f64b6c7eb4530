using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace DALMELIO.Basler
{
    /// <summary>
    /// Helper for creating and updating bitmaps.
    /// </summary>
    /// <remarks>
    /// Creates bitmaps and updates bitmaps in a fromat compatible with Pylon image buffers.
    /// Note: This class is not safe for multi-threading.
    /// </remarks>
	public class BitmapFactory
    {
        #region protected static methods
        /// <summary>
        /// Get pixel format of bitmap.
        /// </summary>
        /// <param name="color">true if color bitmap, false if monochrome</param>
        /// <returns>Pixel format of bitmap</returns>
        private static PixelFormat GetFormat(bool color)
        {
            // Mono maps to 8-bit indexed, colour to 32-bit RGB; IsCompatible compares against
            // exactly these formats.
            if (!color)
            {
                return PixelFormat.Format8bppIndexed;
            }
            else
            {
                return PixelFormat.Format32bppRgb;
            }
        }
        /// <summary>
        /// Get image stride for bitmap.
        /// </summary>
        /// <param name="width">Image width</param>
        /// <param name="color">true if color bitmap, false if monochrome</param>
        /// <returns>Image stride</returns>
        private static int GetStride(int width, bool color)
        {
            // Bytes per row with no padding: one byte per mono pixel, four per colour pixel.
            // Example: width 1000 gives 1000 or 4000.
            if (!color)
            {
                return width;
            }
            else
            {
                return width * 4;
            }
        }
        #endregion

        #region public static methods
        /// <summary>
        /// Determine if existing bitmap is compatible for storing image buffer.
        /// </summary>
        /// <param name="bitmap">bitmap to test</param>
        /// <param name="width">Image buffer width</param>
        /// <param name="height">Image buffer height</param>
        /// <param name="color">true if color bitmap, false if monochrome</param>
        /// <returns>true if bitmap is compatible with image buffer, false otherwise</returns>
        public static bool IsCompatible(Bitmap bitmap, int width, int height, bool color)
        {
            if (bitmap == null ||
                bitmap.Height != height ||
                bitmap.Width != width ||
                bitmap.PixelFormat != GetFormat(color))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Create bitmap
        /// </summary>
        /// <param name="bitmap">Created bitmap</param>
        /// <param name="width">Image buffer width</param>
        /// <param name="height">Image buffer height</param>
        /// <param name="color">true if color bitmap, false if monochrome</param>
        public static void CreateBitmap(out Bitmap bitmap, int width, int height, bool color)
        {
            // An 8-bit indexed bitmap needs a palette to display grey levels.
            bitmap = new Bitmap(width, height, GetFormat(color));

            if (bitmap.PixelFormat == PixelFormat.Format8bppIndexed)
            {
                var palette = bitmap.Palette;
                // Grey ramp: entry i maps to red, green and blue all equal to i, so 0 is black and
                // 255 white.
                for (int i = 0; i < 256; i++)
                {
                    palette.Entries[i] = Color.FromArgb(i, i, i);
                }
                // The Palette getter returns a copy, so the edited palette must be assigned back
                // to take effect.
                bitmap.Palette = palette;
            }
        }

        /// <summary>
        /// Update bitmap using image buffer.
        /// </summary>
        /// <param name="bitmap">Bitmap to update. Must be compatible with supplied image buffer.</param>
        /// <param name="buffer">Buffer containing latest image.</param>
        /// <param name="width">Image buffer width</param>
        /// <param name="height">Image buffer height</param>
        /// <param name="color">true if color bitmap, false if monochrome</param>
        /// <exception cref="Exception">If bitmap is not compatible with image buffer.</exception>
        public static void UpdateBitmap(Bitmap bitmap, byte[] buffer, int width, int height, bool color)
        {
            // Compatibility requires same width, height and pixel format as CreateBitmap would
            // produce.
            if (!IsCompatible(bitmap, width, height, color))
            {
                throw (new Exception("Cannot update incompatible bitmap."));
            }

            BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.ReadWrite, bitmap.PixelFormat);

            IntPtr ptrBmp = bitmapData.Scan0;

            // copy image
            int line = GetStride(width, color);
            // When the buffer row length equals the bitmap stride, the whole image is copied in
            // one block.
            if (line == bitmapData.Stride)
            {
                Marshal.Copy(buffer, 0, ptrBmp, bitmapData.Stride * bitmap.Height);
            }
            else
            {
                // Otherwise rows are copied one by one, skipping the bitmap row padding. Example:
                // width 1001 mono gives buffer rows of 1001 bytes but a stride of 1004.
                for (int i = 0; i < bitmap.Height; i++)
                {
                    // Only width bytes are copied per row, regardless of line length.
                    Marshal.Copy(buffer, i * line, new IntPtr(ptrBmp.ToInt64() + i * bitmapData.Stride), width);
                }
            }

            // Must run after the copy; the bitmap cannot be used while locked.
            bitmap.UnlockBits(bitmapData);
        }
        #endregion
    }
}
