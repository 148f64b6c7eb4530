using System.Collections.Generic;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Device.Visitors;
using DALMELIO.Services.Zalnovio.Device.Camera3D;

namespace DALMELIO.Wonsor3DLaser
{
    /// <summary>
    /// Finds the cameras and creates the device through Wonsor3DHelper; the parameters are the
    /// ones Camera3DVisitor handles, with the sampling-cycle range taken from the camera.
    /// </summary>
    internal class Wonsor3DVisitor : Camera3DVisitor
    {
        private Wonsor3DDevice _3DDevice => _device as Wonsor3DDevice;

        public Wonsor3DVisitor(Camera3DWonsor camera) : base(camera)
        {
        }

        protected override ParamResultEnum OnGetParamRange(DeviceParameterEnum paramName, out ParameterRange parameterRange)
        {
            if (paramName != DeviceParameterEnum.Camera3DSamplingCycle)
            {
                return base.OnGetParamRange(paramName, out parameterRange);
            }
            parameterRange = null;
            if (!IsConnected || _3DDevice == null)
            {
                return ParamResultEnum.Reconnecting;
            }
            parameterRange = new ParameterRange { Min = 100, Max = _3DDevice.MaxFrameRate };
            return ParamResultEnum.OK;
        }

        protected override bool HasDriver()
        {
            return Wonsor3DHelper.HasDriver;
        }

        protected override IVPCamera3DDevice CreateCamera3DDevice(IVPCamera3DInfo info)
        {
            return new Wonsor3DDevice(info as Wonsor3DDeviceInfo);
        }

        protected override IList<IVPCamera3DInfo> GetCamera3DInfos()
        {
            return Wonsor3DHelper.GetCamera();
        }
    }
}
