using System;

namespace DALMELIO.Core
{
    /// <summary>
    /// Image wrapper whose native object sits in Control; it is disposable, so the owner must
    /// dispose it.
    /// </summary>
    public interface IICogImage : IDisposable, IImage
    {
        object Control { get; }
        /// <summary>
        /// Width (Pixels/Point) of the ICogImage.
        /// </summary>
        int Width { get; }

        /// <summary>
        /// The height (Pixels/Point) of the ICogImage.
        /// </summary>
        int Height { get; }

        /// <summary>
        /// Image data size (Bytes) of the ICogImage.
        /// </summary>
        int Size { get; }

        /// <summary>
        /// Pixel format of the ICogImage.
        /// </summary>
        PixelFormat Format { get; }

        /// <summary>
        /// Synchronizes idb index with HVImage.
        /// </summary>
        int IdbIndex { get; set; }

        /// <summary>
        /// Idb comment of the ICogImage.
        /// </summary>
        string Comment { get; set; }

        /// <summary>
        /// Idb file path of the ICogImage.
        /// </summary>
        string FilePath { get; set; }
        /// <summary>
        /// True when the pixel data is 16-bit, either as Range16 or as Gray16.
        /// </summary>
        bool Is16RangeOr16Gray { get; }

        IBitmap ToBitmap();

        IVPImage ToVPImage();

        /// <summary>
        /// Gets the image pixel information of the specified x and y from ICogImage.
        /// </summary>
        /// <param name="x">X coordinate of ICogImage.</param>
        /// <param name="y">Y coordinate of ICogImage.</param>
        /// <returns>VPColor structure.</returns>
        VPColor GetPixel(int x, int y);

    }
}
