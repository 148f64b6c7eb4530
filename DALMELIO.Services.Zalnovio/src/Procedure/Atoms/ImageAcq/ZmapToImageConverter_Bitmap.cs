/*
 * Turns a 16-bit height map into a 16-bit grey bitmap by passing the data, size, X/Y/Z scales and
 * offset to IImage3DService, which is resolved on each call. The converter reports the Bitmap
 * convert type and IBitmap as its output type.
 */
using DALMELIO.Core;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using System;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.ImageAcq
{
    /// <summary>
    /// ZMap转成Bitmap
    /// </summary>
    public class ZmapToImageConverter_Bitmap : IZmapToImageConverter
    {
        public ZmapToImageConvertType ConvertType => ZmapToImageConvertType.Bitmap;

        public object Convert(string atomID, ushort[] data, int width, int height, double xScale, double yScale, double zScale, double offset)
        {
            var image3DService = ServiceManager.Instance.GetService<IImage3DService>();
            return image3DService.ToGrey16Image(data, width, height, xScale, yScale, zScale, offset);
        }

        public Type OutputImageType { get; } = typeof(IBitmap);
    }
}
