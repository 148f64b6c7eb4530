using System;

namespace DALMELIO.Core
{
    /// <summary>
    /// A platform bitmap held in Control; disposing the wrapper disposes the bitmap.
    /// </summary>
    public interface IBitmap : IImage, IDisposable
    {
        object Control { get; }

        int Width { get; }

        int Height { get; }

        PixelFormat Format { get; }

        string FilePath { get; set; }

        /// <summary>
        /// Pixel data size in bytes.
        /// </summary>
        long Size { get; }

        IBitmap Clone();

        VPColor GetPixel(int x, int y);

        IBitmap GetThumbnailImage(int width, int height);
    }
}
