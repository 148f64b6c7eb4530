/*
 * Connects the shared camera visitor base to Do3Think. It answers the driver check, discovery and
 * device creation through Do3ThinkHelper and Do3ThinkCameraDevice, and adjusts features after the
 * base loads parameters.
 */
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Services.Zalnovio.Device.Camera;

namespace DALMELIO.Do3Think
{
    public class Do3ThinkVisitor : CameraVistorBase
    {
        public Do3ThinkVisitor(CameraBase cameraBase) : base(cameraBase)
        {
        }

        protected override bool HasDriver()
        {
            return Do3ThinkHelper.HasDriver;
        }

        protected override void LoadParamFromCamera()
        {
            base.LoadParamFromCamera();

            if (this.IsOpen)
            {
                var f = CameraFeatures;

                // Applied only while the camera is open, after the base has loaded its values;
                // gain and gamma then step by 0.1.
                f.Gain.Increment = 0.1;
                f.Gamma.Increment = 0.1;

                // A frame-transfer trigger source read from the camera is shown as Unknown.
                if (_device.TriggerSource == CameraTriggerSourceEnum.TriggerByFrameTransfer)
                {
                    _device.TriggerSource = CameraTriggerSourceEnum.Unknown;
                }
            }
        }

        protected override IVPCameraDevice CreateCameraDevice(IVPCameraInfo vPCameraInfo)
        {
            // The cast yields null when the info is not a Do3ThinkCameraInfo; the device is built
            // with that value either way.
            return new Do3ThinkCameraDevice(this.CameraFeatures, vPCameraInfo as Do3ThinkCameraInfo);
        }

        protected override System.Collections.Generic.IEnumerable<IVPCameraInfo> GetCameraInfos()
        {
            return Do3ThinkHelper.GetCameraInfos();
        }
    }
}
