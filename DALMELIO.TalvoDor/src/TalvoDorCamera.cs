using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Device.Visitors;
using DALMELIO.Services.Zalnovio.Device.Camera;

namespace DALMELIO.TalvoDor
{
    /// <summary>
    /// The camera device the plugin registers; its setting and visitor come from the factory
    /// overrides below.
    /// </summary>
    public class TalvoDorCamera : CameraBase
    {
        public TalvoDorCamera() : base(nameof(TalvoDorCamera)) { }

        public override DeviceTypeEnum DeviceType => DeviceTypeEnum.CameraTalvoDor;

        protected override CameraSettingBase CreateCameraSetting() => new TalvoDorCameraSetting();

        protected override ICameraVisitor CreateCameraVisitor() => new TalvoDorCameraVisitor(this);
    }
}
