/*
 * Wraps an image object with its size, type and success flag, or only an error message; disposing
 * it disposes the wrapped object when that object is disposable.
 */
using System;

namespace DALMELIO.Models.Base.Specific.Device
{
    public class ImageDataImpl : IImageData
    {
        public object Control { get; }

        public ImageDataImpl(object control,
            int w, int h, ImageType imageType,
            bool sucess = true, string? errorMsg = null)
        {
            Control = control;
            Width = w;
            Height = h;
            Type = imageType;
            IsSuccess = sucess;
            ErrorMsg = errorMsg;
        }

        /// <summary>
        /// Leaves Control null, both sizes 0 and IsSuccess false, so an instance built this way
        /// reports failure.
        /// </summary>
        public ImageDataImpl(string errorMsg)
        {
            ErrorMsg = errorMsg;
        }


        public int Width { get; }

        public int Height { get; }

        public ImageType Type { get; }

        public bool IsSuccess { get; }

        public string? ErrorMsg { get; }

        public void Dispose()
        {
            (Control as IDisposable)?.Dispose();
        }
    }
}
