/*
 * Adapts the generic camera base to OPT devices: it reports the OPT camera type and supplies OPT
 * setting and visitor objects through factory overrides, leaving initialization to the base.
 */
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Services.Zalnovio.Device.Camera;

namespace DALMELIO.OPT
{
    public class OPTCamera : CameraBase
    {
        public OPTCamera() : base("OPTCamera") { }
        public override DeviceTypeEnum DeviceType { get { return DeviceTypeEnum.CameraOPT; } }


        protected override CameraSettingBase CreateCameraSetting()
        {
            return new OPTSetting();
        }
        protected override Models.Base.Specific.Device.Visitors.ICameraVisitor CreateCameraVisitor()
        {
            return new OPTCameraVisitor(this);
        }

        protected override DeviceResultEnum OnInitialize()
        {
            return base.OnInitialize();
        }

    }

    /// <summary>
    /// Index is the device's position in the discovery scan; SN holds the composed label, not the
    /// bare serial number.
    /// </summary>
    public class OPTCameraInfo : IVPCameraInfo, IGigECameraInfo
    {
        public string SN { get; set; }
        public int Index { get; set; }
        public string IP { get; }
    }
}
