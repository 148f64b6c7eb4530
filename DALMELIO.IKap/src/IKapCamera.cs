/*
 * Specializes CameraBase for one camera type by overriding its device type and its settings and
 * visitor factories, and adds a settable gamma flag.
 */
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Device.Visitors;
using DALMELIO.Services.Zalnovio.Device.Camera;

namespace DALMELIO.IKap
{
    /// <summary>
    /// Reports itself as DeviceTypeEnum.CameraIKap and supplies IKapSetting and IKapCameraVisitor through
    /// the factory overrides.
    /// </summary>
    public class IKapCamera : CameraBase,  IParameterSpecialCamera
    {

        public IKapCamera() :
            base("IKapCamera")
        {

        }

        public override DeviceTypeEnum DeviceType => DeviceTypeEnum.CameraIKap;
        /// <summary>
        /// Plain auto-property that defaults to false; nothing in this class reads it.
        /// </summary>
        public bool IsGammaEnabled { get; set; }

        protected override CameraSettingBase CreateCameraSetting()
        { 
            return new IKapSetting(); 
        }
 

        protected override ICameraVisitor CreateCameraVisitor()
        {
            // Hands the visitor this camera instance.
            return new IKapCameraVisitor(this);
        }

        protected override DeviceResultEnum OnInitialize()
        {

            // Adds no steps of its own and returns the base result unchanged.
            return base.OnInitialize();
        }        
    }
}
