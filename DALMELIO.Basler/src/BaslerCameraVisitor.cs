/*
 * Plugs Basler into the shared camera visitor: driver presence and camera discovery come from the
 * helper, and device creation needs the Basler info type.
 */
using Basler.Pylon;
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Core.Enums;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Services.Zalnovio.Device.Camera;

namespace DALMELIO.Basler
{
    public class BaslerCameraVisitor : CameraVistorBase
    {
        public BaslerCameraVisitor(CameraBase cameraBase) : base(cameraBase)
        {
        }

        protected override bool SupportMinGrabberInterval => false;

        protected override bool HasDriver()
        {
            return BaslerCameraHelper.HasDriver;
        }

        protected override IEnumerable<IVPCameraInfo> GetCameraInfos()
        {
            // Select is deferred, so each enumeration of the result wraps the captured list again
            // into new BaslerCameraInfo objects.
            return BaslerCameraHelper.GetCameraInfos().Select(x => new BaslerCameraInfo(x));
        }

        protected override void LoadParamFromCamera()
        {
            base.LoadParamFromCamera();
            // Set after the base load, so this 0.01 step replaces whatever increment the base read
            // from the camera.
            CameraFeatures.Gamma.Increment = 0.01;
        }

       
        protected override IVPCameraDevice CreateCameraDevice(IVPCameraInfo vPCameraInfo)
        {
            // The cast needs the info to be a BaslerCameraInfo, such as those from GetCameraInfos
            // above; any other IVPCameraInfo throws InvalidCastException.
            return new BaslerCameraDevice(CameraFeatures, (BaslerCameraInfo)vPCameraInfo);
        }

    }
}
