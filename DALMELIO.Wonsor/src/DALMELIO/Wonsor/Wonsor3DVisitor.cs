/*
 * Adapts the generic 3D camera visitor to Wonsor devices. The visitor answers range queries for
 * the sampling cycle itself and passes every other parameter, and every get and set, to the base
 * visitor. Driver detection and camera enumeration go to Wonsor3DHelper, and each enumerated info
 * is turned into a Wonsor3DDevice. The sampling-cycle maximum comes from the connected device's
 * MaxFrameRate.
 */
using System.Collections.Generic;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Device.Visitors;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Services.Zalnovio.Device.Camera3D;

namespace DALMELIO.Wonsor
{
    internal class Wonsor3DVisitor : Camera3DVisitor
    {
        /// <summary>
        /// This is null when the base device is not a Wonsor3DDevice; the sampling-cycle case
        /// checks for that before reading from it.
        /// </summary>
        private Wonsor3DDevice _3DDevice => _device as Wonsor3DDevice;
        
        public Wonsor3DVisitor(Camera3DWonsor wonsor3DBase) : base(wonsor3DBase)
        {
           
        }
        
        protected override ParamResultEnum OnGetParamRange(DeviceParameterEnum paramName,
                                                 out ParameterRange parameterRange)
        {
            var ret = ParamResultEnum.OK;
            bool isPassOn = false;
            // The range stays null on the Reconnecting path, which is why callers check both the
            // result and the range.
            parameterRange = null;
            switch (paramName)
            {
                case DeviceParameterEnum.Camera3DSamplingCycle:
                    // Without a connected Wonsor3DDevice, the query reports Reconnecting instead
                    // of falling back to the base range.
                    if (IsConnected && _3DDevice != null)
                    {
                        parameterRange = new ParameterRange()
                        {
                            Min = 100,
                            Max = _3DDevice.MaxFrameRate
                        };
                    }
                    else
                    {
                        ret = ParamResultEnum.Reconnecting;
                    }

                    break;
                default:
                    // The base call is deferred until after the debug log, so every request is
                    // logged exactly once with its pass-on flag.
                    isPassOn = true;
                    break;
            }

            if (DALMELIO.Core.Log.InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.Log, "Wonsor", $"OnGetParamRange param={paramName}, passOn={isPassOn}.");
            }
            
            if (isPassOn)
            {
                // The base visitor overwrites the null range assigned above.
                return base.OnGetParamRange(paramName, out parameterRange);
            }

            return ret;
        }

        protected override ParamResultEnum OnSetParamValue(DeviceParameterEnum paramName, object param, object paramValue)
        {
            return base.OnSetParamValue(paramName, param, paramValue);
        }

        protected override ParamResultEnum OnGetParamValue(DeviceParameterEnum paramName, object param, out object paramValue)
        {
            return base.OnGetParamValue(paramName, param, out paramValue);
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
