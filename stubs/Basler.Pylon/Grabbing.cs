// Stand-in for the camera maker's .NET SDK (Basler.Pylon): the stream grabber, grab results, pixel
// types and the pixel data converter, written from DALMELIO.Basler's calls. No camera opens here,
// so the grabber never starts and no grab result is ever made.
using System;

namespace Basler.Pylon
{
    public enum GrabStrategy { OneByOne }

    public enum GrabLoop { ProvidedByStreamGrabber, ProvidedByUser }

    public enum TimeoutHandling { ThrowException, Return }

    public enum PixelType
    {
        Mono1packed, Mono2packed, Mono4packed, Mono8, Mono8signed, Mono10, Mono10packed, Mono10p,
        Mono12, Mono12packed, Mono12p, Mono16,
        BayerGR8, BayerRG8, BayerGB8, BayerBG8, BayerGR10, BayerRG10, BayerGB10, BayerBG10,
        BayerGR12, BayerRG12, BayerGB12, BayerBG12, BayerGR16, BayerRG16, BayerGB16, BayerBG16,
        BayerGR12Packed, BayerRG12Packed, BayerGB12Packed, BayerBG12Packed,
        BayerGR10p, BayerRG10p, BayerGB10p, BayerBG10p, BayerGR12p, BayerRG12p, BayerGB12p, BayerBG12p,
        RGB8packed, BGR8packed, RGBA8packed, BGRA8packed, RGB10packed, BGR10packed, RGB12packed,
        BGR12packed, RGB16packed, BGR10V1packed, BGR10V2packed, RGB12V1packed,
        YUV411packed, YUV422packed, YUV422_YUYV_Packed, YUV444packed,
        RGB8planar, RGB10planar, RGB12planar, RGB16planar,
    }

    /// <summary>The outcome of one grab: the image's size and format, or why it failed.</summary>
    public interface IGrabResult : IDisposable
    {
        bool IsValid { get; }

        bool GrabSucceeded { get; }

        long ID { get; }

        long BlockID { get; }

        long Timestamp { get; }

        long PayloadSize { get; }

        long ImageNumber { get; }

        int Width { get; }

        int Height { get; }

        PixelType PixelTypeValue { get; }

        int ErrorCode { get; }

        string ErrorDescription { get; }
    }

    public class ImageGrabbedEventArgs : EventArgs
    {
        internal ImageGrabbedEventArgs(IGrabResult grabResult, bool isClone)
        {
            GrabResult = grabResult;
            IsClone = isClone;
        }

        public IGrabResult GrabResult { get; }

        internal bool IsClone { get; }

        /// <summary>Disposes the grab result where the handler was given a copy of it.</summary>
        public void DisposeGrabResultIfClone()
        {
            if (IsClone)
            {
                GrabResult?.Dispose();
            }
        }
    }

    public class StreamGrabber
    {
        private readonly Camera _camera;

        internal StreamGrabber(Camera camera)
        {
            _camera = camera;
        }

        public bool IsGrabbing { get; private set; }

        /// <summary>Raised on the grabber's thread for each image; never, as no camera opens here.</summary>
        public event EventHandler<ImageGrabbedEventArgs> ImageGrabbed { add { } remove { } }

        public void Start(GrabStrategy strategy, GrabLoop grabLoop)
        {
            _camera.ThrowIfNotOpen();
            IsGrabbing = true;
        }

        public void Start(long maxImages, GrabStrategy strategy, GrabLoop grabLoop)
        {
            Start(strategy, grabLoop);
        }

        public void Stop()
        {
            IsGrabbing = false;
        }

        /// <summary>Waits for the next image of a user-run grab loop.</summary>
        public IGrabResult RetrieveResult(int timeoutMs, TimeoutHandling timeoutHandling)
        {
            // Results come only from a started grabber, which needs an open camera; none opens here.
            throw new InvalidOperationException("The stream grabber is not grabbing.");
        }
    }

    /// <summary>Converts grabbed image data into another pixel type.</summary>
    public class PixelDataConverter
    {
        public PixelType OutputPixelFormat { get; set; } = PixelType.BGRA8packed;

        /// <summary>Bytes needed for a width by height image of the given 8-bit output type.</summary>
        public long GetBufferSizeForConversion(PixelType pixelType, int width, int height)
        {
            switch (pixelType)
            {
                case PixelType.Mono8:
                    return (long)width * height;
                case PixelType.RGB8packed:
                case PixelType.BGR8packed:
                    return (long)width * height * 3;
                case PixelType.RGBA8packed:
                case PixelType.BGRA8packed:
                    return (long)width * height * 4;
                default:
                    throw new NotSupportedException($"Conversion to {pixelType} is not supported.");
            }
        }

        /// <summary>
        /// Writes the grab result's image into buffer as OutputPixelFormat. Grab results come only
        /// from an open camera, and none opens here.
        /// </summary>
        public void Convert(IntPtr buffer, long bufferSize, IGrabResult grabResult)
        {
            throw new InvalidOperationException("No grabbed image data is available to convert.");
        }
    }
}
