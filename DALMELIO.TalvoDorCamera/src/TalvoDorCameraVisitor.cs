/*
 * Connects the TalvoDor driver helper to the shared camera visitor base. It reports whether a
 * driver exists, lists camera infos and wraps each info as a TalvoDorCameraDevice. It also narrows
 * the gain and gamma step sizes after parameters load.
 */
using System.Collections.Generic;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Services.Zalnovio.Device.Camera;

namespace DALMELIO.TalvoDorCamera
{
    internal class TalvoDorCameraVisitor : CameraVistorBase
    {
        public TalvoDorCameraVisitor(CameraBase cameraBase) : base(cameraBase)
        {
        }

        protected override bool HasDriver()
        {
            return TalvoDorCameraHelper.HasDriver;
        }

        protected override IVPCameraDevice CreateCameraDevice(IVPCameraInfo vPCameraInfo)
        {
            // The cast throws InvalidCastException if the info is not a TalvoDorCameraInfo.
            return new TalvoDorCameraDevice(CameraFeatures, (TalvoDorCameraInfo)vPCameraInfo);
        }

        protected override IEnumerable<IVPCameraInfo> GetCameraInfos()
        {
            return TalvoDorCameraHelper.GetCameraInfos();
        }

        protected override void LoadParamFromCamera()
        {
            base.LoadParamFromCamera();
            // Runs after the base load and only while the camera is open, so gain and gamma then
            // step by 0.01.
            if (IsOpen)
            {
                var features = CameraFeatures;
                features.Gain.Increment = 0.01;
                features.Gamma.Increment = 0.01;
            }


        }

    }
}
