/*
 * Captures a VisionPro frame grabber's serial number, index, name and GigE IP address once, at
 * construction, into get-only properties. IP is null when the grabber has no GigE access object.
 */
using System;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Interfaces;
using DALMELIO.Infrastructure.Services;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using Cognex.VisionPro;
using DALMELIO.Services.Zalnovio;
namespace DALMELIO.CognexExt.Models.Devices.Camera
{
    public class CognexCameraInfo : IVPCameraInfo, IGigECameraInfo
    {
        public ICogFrameGrabber Grabber { get; }
        public string SN { get; }
        public int Index { get; }
        public string Model { get; }
        public string Ip { get;  }
        /// <summary>
        /// The explicit implementation exposes Ip under the interface's IP name. A null grabber
        /// makes the constructor fail on the SerialNumber read.
        /// </summary>
        string IGigECameraInfo.IP => Ip;

        public CognexCameraInfo(ICogFrameGrabber grabber)
        {
            Grabber =  grabber;
            SN = grabber.SerialNumber;
            Index = grabber.Index;
            Model = grabber.Name;
            Ip = Grabber.OwnedGigEAccess?.CurrentIPAddress;
        }

        public override string ToString()
        {
            return $"Cognex DeviceInfo:Model={Model},Sn={SN},IP={Ip},Index={Index}";
        }
    }
}
