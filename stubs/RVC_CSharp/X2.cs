// Stand-in for the 3D camera vendor's RVC_CSharp SDK: the X2 camera. With no camera attached
// a created X2 never opens, loads no options and captures nothing.
namespace RVC_CSharp
{
    public struct Size
    {
        public int width;
        public int height;
    }

    public class Image
    {
        public Size GetSize()
        {
            return new Size();
        }

        public global::System.IntPtr GetDataPtr()
        {
            return global::System.IntPtr.Zero;
        }
    }

    public class DepthMap
    {
        public global::System.IntPtr GetDataPtr()
        {
            return global::System.IntPtr.Zero;
        }
    }

    public class X2
    {
        public struct CaptureOptions
        {
            public CaptureMode capture_mode;
            public ProjectorColor projector_color;
            public int exposure_time_3d;
            public float gain_3d;
            public int hdr_exposure_times;
            public int[] hdr_exposuretime_content;
            public float[] hdr_gain_3d;
        }

        private readonly Device _device;

        private X2(Device device)
        {
            _device = device;
        }

        public static X2 Create(Device device)
        {
            return new X2(device);
        }

        public bool IsValid()
        {
            return _device != null && _device.IsValid();
        }

        /// <summary>Opening needs a valid device, which is never found here.</summary>
        public bool Open()
        {
            return IsValid();
        }

        public bool IsOpen()
        {
            return false;
        }

        public bool IsPhysicallyConnected()
        {
            return false;
        }

        public void Close() { }

        public void Destroy() { }

        public bool LoadCaptureOptionParameters(out CaptureOptions options)
        {
            options = new CaptureOptions();
            return false;
        }

        public bool SaveCaptureOptionParameters(CaptureOptions options)
        {
            return false;
        }

        public bool Capture()
        {
            return false;
        }

        public Image GetImage(CameraID id)
        {
            return new Image();
        }

        public DepthMap GetDepthMap()
        {
            return new DepthMap();
        }
    }
}
