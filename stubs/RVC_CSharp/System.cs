// Stand-in for the 3D camera vendor's RVC_CSharp SDK: SDK start-up and device discovery.
// No camera is attached here, so discovery lists none and a listed device is never valid.
namespace RVC_CSharp
{
    public enum SystemListDeviceType { X2 }

    public enum CaptureMode { LaserLeft = 0, LaserBack = 1, LaserRight = 2 }

    public enum ProjectorColor { White = 0, Red = 1, Green = 2, Blue = 3 }

    public enum CameraID { }

    public struct Handle
    {
        public uint gid;
    }

    public struct DeviceInfo
    {
        public string name;
        public string sn;
        public string port;
        public bool support_x2;
    }

    public class Device
    {
        public Handle m_handle;

        public bool IsValid()
        {
            return false;
        }

        public bool CheckCanConnected()
        {
            return false;
        }

        public bool GetDeviceInfo(out DeviceInfo info)
        {
            info = new DeviceInfo();
            return false;
        }
    }

    /// <summary>Named as the SDK names it; callers write RVC_CSharp.System.</summary>
    public static class System
    {
        private static bool _isInit;

        public static bool Init()
        {
            _isInit = true;
            return _isInit;
        }

        public static void Shutdown()
        {
            _isInit = false;
        }

        /// <summary>No camera is attached, so nothing is listed.</summary>
        public static Device[] ListDevices(SystemListDeviceType type, int maxCount)
        {
            return new Device[0];
        }
    }
}
