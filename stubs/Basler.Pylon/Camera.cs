// Stand-in for the camera maker's .NET SDK (Basler.Pylon): camera discovery, the camera object with
// its parameter collection and stream grabber, written from DALMELIO.Basler's calls. No camera can
// be had here: discovery finds none, a camera object cannot be opened, and a camera that is not
// open has no parameters and grabs nothing.
using System;
using System.Collections.Generic;

namespace Basler.Pylon
{
    /// <summary>Keys of the text properties a camera info carries.</summary>
    public static class CameraInfoKey
    {
        public const string SerialNumber = "SerialNumber";
        public const string VendorName = "VendorName";
        public const string ModelName = "ModelName";
        public const string DeviceVersion = "DeviceVersion";
        public const string DeviceIpAddress = "IpAddress";
        public const string DeviceType = "DeviceType";
    }

    /// <summary>Values of the DeviceType camera info property (the transport layer).</summary>
    public static class DeviceType
    {
        public const string GigE = "BaslerGigE";
        public const string Usb = "BaslerUsb";
    }

    /// <summary>Text properties describing one camera, read by key.</summary>
    public interface ICameraInfo
    {
        string this[string key] { get; }
    }

    public static class CameraFinder
    {
        /// <summary>Lists the cameras on all transport layers: none are attached here.</summary>
        public static List<ICameraInfo> Enumerate()
        {
            return new List<ICameraInfo>();
        }
    }

    public class Camera
    {
        public Camera(ICameraInfo cameraInfo)
        {
            Parameters = new ParameterCollection();
            StreamGrabber = new StreamGrabber(this);
        }

        public bool IsOpen { get; private set; }

        public bool IsConnected => IsOpen;

        public ParameterCollection Parameters { get; }

        public StreamGrabber StreamGrabber { get; }

        /// <summary>Raised when an open camera is unplugged; never, as none opens here.</summary>
        public event EventHandler ConnectionLost { add { } remove { } }

        /// <summary>Opens the device the info names. No device is attached, so this always fails.</summary>
        public void Open()
        {
            throw new InvalidOperationException("Open failed: the pylon device is not attached.");
        }

        public void ExecuteSoftwareTrigger()
        {
            ThrowIfNotOpen();
        }

        public void Close()
        {
            StreamGrabber.Stop();
            IsOpen = false;
        }

        internal void ThrowIfNotOpen()
        {
            if (!IsOpen)
            {
                throw new InvalidOperationException("The camera is not open.");
            }
        }
    }
}
