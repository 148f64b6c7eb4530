/*
 * Carries one enumerated camera's slot index, identifying strings and raw SDK information to the
 * device framework; ToString joins IP, SN and DeviceName into one display line.
 */
#region

using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Services.Zalnovio.Device.Camera3D;

#endregion

namespace DALMELIO.WonsorSL
{
    internal class WonsorSL3DDeviceInfo : IVPCamera3DInfo
    {
        public int Index { get; set; }
        public string IP { get; set; }
        public string SN { get; set; }
        public string DeviceName { get; set; }
        public WSCAMInformation Info { get; set; }

        public override string ToString() => "WonsorSL3D IP=" + IP + " SN=" + SN + " ModelName = " + DeviceName;
    }
}
