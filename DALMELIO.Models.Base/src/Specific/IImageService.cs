/*
 * Gathers image work across the IBitmap, IImageSource, IVPImage and IImageData types: file and zip
 * loading, conversions, filling writeable bitmaps, thumbnails and pixel-format changes.
 */
using System;

using DALMELIO.Core;
using DALMELIO.Models.Base.Specific.Device;

namespace DALMELIO.Models.Base.Specific
{
    public interface IImageService
    {
        IBitmap LoadBitmapFromFile(string filePath, bool support32 = true);

        IBitmap ImageDataToBitmap(IImageData imageData);

        IImageSource ImageToBitmapImage(IBitmap img);

        IBitmap ImageSourceToBitmap(IImageSource imageSource);

        IBitmap CreateBitmap(object bitmap);

        IBitmap CreateBitmap(int width, int height, PixelFormat pixelFormat);

        void SaveImageSource(IImageSource imageSource, string path);

        IImageSource LoadImageSource(string path);

        IImageSource BitmapToWriteableBitmap(IBitmap bit);

        /// <summary>
        /// CreateThumbnailImage returns an IDisposable, so the caller holds an object to dispose.
        /// That is also the type one FillWriteableBitmap overload accepts.
        /// </summary>
        IDisposable CreateThumbnailImage(IBitmap bmp, int compressRaitio);

        void FillWriteableBitmap(IImageSource imageSource, IDisposable bmp);

        void FillWriteableBitmap(IImageSource imageSource, IBitmap bmp);

        /// <summary>
        /// The overloads with out isNewImage must assign the flag before returning, so the caller
        /// can always read it.
        /// </summary>
        void FillWriteableBitmap(IImageSource imageSource, IBitmap bmp, out bool isNewImage);

        void FillWriteableBitmap(IImageSource imageSource, IVPImage image, object palette, bool needNewImage);

        void FillWriteableBitmap(IImageSource imageSource, IVPImage image, object palette, bool needNewImage, out bool isNewImage);

        IImageSource CreateImageSource(object imageSource);

        IBitmap DrawNotCameraText(IBitmap bmp, double ratio = 0.1);

        /// <summary>
        /// The six TransForm methods cover every ordered pair of 8, 24 and 32 bits per pixel, and
        /// each takes and returns an IBitmap.
        /// </summary>
        IBitmap TransForm24to8(IBitmap bitmap);

        IBitmap TransForm8to24(IBitmap bitmap);

        IBitmap TransForm32to8(IBitmap bitmap);

        IBitmap TransForm8to32(IBitmap bitmap);

        IBitmap TransForm32to24(IBitmap bitmap);

        IBitmap TransForm24to32(IBitmap bitmap);

        IVPImage BitmapToVPImage(IBitmap bm);

        IBitmap VPImageToBitmap(IVPImage image);

        IVPImage ImageDataToVPImage(IImageData imageData);

        /// <summary>
        /// newCommandStr is an out parameter, so it is assigned on every normal return, whatever
        /// the command passed in.
        /// </summary>
        IBitmap LoadCalibBitmapFromZip(string filePath, string command, out string newCommandStr);

        bool IsBitmap(Type type);

        IZMapData CreateZMapData(ushort[] data, int width, int height, float xResolution, float yResolution, float zResolution);
    }
}
