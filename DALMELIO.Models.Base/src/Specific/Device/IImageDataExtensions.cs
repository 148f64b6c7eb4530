/*
 * Converts an IImageData into either an IBitmap or an IICogImage, using services from
 * ServiceManager. The image's Type picks the route. Bitmap data is first turned into a bitmap by
 * IImageService, and other data is first turned into a cog image by ICogService. A second service
 * call then bridges to the other form when needed.
 */
using System;
using DALMELIO.Core;

namespace DALMELIO.Models.Base.Specific.Device
{
    /// <summary>
    /// The methods take the image as a plain parameter, so they are called as
    /// IImageDataExtensions.ToIBitmap(data) rather than on the image itself.
    /// </summary>
    public static class IImageDataExtensions
    {
        /// <summary>
        /// 转换成为ICogImage
        /// </summary>
        /// <param name="imageData"></param>
        /// <returns></returns>
        public static IICogImage ToICogImage(IImageData imageData)
        {
            return ImageDataToICogImage(imageData);
        }
        /// <summary>
        /// 转换成为IBitmap
        /// </summary>
        /// <param name="imageData"></param>
        /// <returns></returns>
        public static IBitmap ToIBitmap(IImageData imageData)
        {
            return ImageDataToBitmap(imageData);
        }
        #region Private Methods
        private static IBitmap ImageDataToBitmap(IImageData imageData)
        {
            // Bitmap data takes one step; any other type is converted to a cog image first and
            // then to a bitmap.
            if (imageData.Type == ImageType.Bitmap)
                return ServiceManager.Instance.GetService<IImageService>().ImageDataToBitmap(imageData);
            ICogService cogImageService = ServiceManager.Instance.GetService<ICogService>();
            var cogImage = cogImageService.ImageDataToICogImage(imageData);
            return cogImageService.ICogImageToBitmap(cogImage);
        }
        private static IICogImage ImageDataToICogImage(IImageData imageData)
        {
            // Bitmap data needs two services: IImageService makes the bitmap and ICogService wraps
            // it as a cog image.
            if (imageData.Type == ImageType.Bitmap)
            {
                var bitmapService = ServiceManager.Instance.GetService<IImageService>();
                var cogService = ServiceManager.Instance.GetService<ICogService>();
                var bitmap = bitmapService.ImageDataToBitmap(imageData);
                return cogService.BitmapToICogImage(bitmap);
            }
            return ServiceManager.Instance.GetService<ICogService>().ImageDataToICogImage(imageData);
        }
        #endregion
    }
    
}
