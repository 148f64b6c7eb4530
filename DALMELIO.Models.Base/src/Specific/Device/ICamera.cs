/*
 * Camera device contract: snap an image within a timeout, receive arrived images, clear the cache.
 */
using System;

namespace DALMELIO.Models.Base.Specific.Device
{
    public interface ICamera : IDevice, ILicenseData, ISerialize
    {
        event EventHandler<ImageArrivedEventArgs> ImageArrived;

        IImageData Snap(uint timeout);

        void ClearCache();
    }
}
