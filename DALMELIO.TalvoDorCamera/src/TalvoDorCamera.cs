/*
 * Plugs the TalvoDor camera into the shared camera framework: the base class receives the type
 * name, and the two factory overrides supply this camera's own setting and visitor objects.
 */
using DALMELIO.Models.Base.Specific.Device.Visitors;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Services.Zalnovio.Device.Camera;
using DALMELIO.Models.Base.Specific.Log;

namespace DALMELIO.TalvoDorCamera
{
    public class TalvoDorCamera : CameraBase
    {
        public TalvoDorCamera() : base(nameof(TalvoDorCamera)) { }

        public override DALMELIO.Models.Base.Specific.Device.DeviceTypeEnum DeviceType { get { return DeviceTypeEnum.CameraTalvoDorCamera; } }

        protected override CameraSettingBase CreateCameraSetting() { return new TalvoDorCameraSetting(); }

        /// <summary>
        /// The visitor is handed this camera instance.
        /// </summary>
        protected override ICameraVisitor CreateCameraVisitor() { return new TalvoDorCameraVisitor(this); }
    }
}
