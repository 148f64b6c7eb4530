using DALMELIO.Models.Base.Specific.Device;
using IKapCDotNet;

namespace DALMELIO.IKap
{
    /// <summary>
    /// One IKap camera found by IkapCameraHelper: where it sits (board and device index), its names,
    /// and the handle ConnectDevice opens it into.
    /// </summary>
    internal class IKCamera : IVPCameraInfo
    {
        public string SN { get; set; }

        public int Index { get; set; }

        public int nBoardIndex;

        public int nDevIndex;

        public IKapDevice.IKDeviceType nType;

        public string sDevName;

        public string Ip;

        public string serialNo;

        /// <summary>
        /// Camera handle, filled by ItkDevOpen.
        /// </summary>
        public ITKDEVICE g_hCamera = new ITKDEVICE();

        /// <summary>
        /// Device index the camera was opened at.
        /// </summary>
        public int g_index;
    }
}
