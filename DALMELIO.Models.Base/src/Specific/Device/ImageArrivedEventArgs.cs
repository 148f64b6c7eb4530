/*
 * Carries an arrived image and its index, either as standard event arguments or as a plain message
 * object.
 */
using System;

namespace DALMELIO.Models.Base.Specific.Device
{
    public class ImageArrivedEventArgs : EventArgs
    {
        public IImageData ImageData { get; }

        /// <summary>
        /// Stays int.MinValue when the one-argument constructor is used, so that value marks an
        /// image that arrived without an index.
        /// </summary>
        public int Index { get; } = int.MinValue;

        public ImageArrivedEventArgs(IImageData imageData)
        {
            ImageData = imageData;
        }
        public ImageArrivedEventArgs(IImageData imageData, int index)
        {
            ImageData = imageData;
            Index = index;
        }

    }

    public class HardImageImageArrivedMessage
    {
        public HardImageImageArrivedMessage(IImageData image, int index)
        {
            Image = image;
            Index = index;
        }
        public IImageData Image { get; }

        public int Index { get; }
    }
}
