/*
 * Specializes CameraBase for the Do3Think camera type, supplying its device type, settings object
 * and visitor through overrides.
 */
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Device.Visitors;
using DALMELIO.Services.Zalnovio.Device.Camera;

namespace DALMELIO.Do3Think
{
    public class Do3ThinkCamera : CameraBase
    {
        public Do3ThinkCamera() :
            base("Do3Think")
        { }        

        public override DeviceTypeEnum DeviceType => DeviceTypeEnum.CameraDo3Think;

        protected override CameraSettingBase CreateCameraSetting() => new Do3ThinkSetting();

        /// <summary>
        /// The visitor gets this camera instance, so it is tied to this device.
        /// </summary>
        protected override ICameraVisitor CreateCameraVisitor() => new Do3ThinkVisitor(this);
    }
}
