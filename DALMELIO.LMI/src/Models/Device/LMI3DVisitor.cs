/*
 * Turns the host's parameter requests for an LMI camera into calls on an LMI3DDevice and builds
 * that device. Each of the three parameter overrides switches on the parameter name. It handles
 * the LMI-specific names only when the base reports a connection and the held device is an
 * LMI3DDevice, and sets passOn for every other name so the base visitor answers instead. Ranges,
 * the trigger source and the supported trigger list are read live from the sensor each time, so
 * they follow its current state. Checking for a driver and listing cameras are both passed to
 * LMIHelper.
 */
using System.Collections.Generic;

using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Device.Visitors;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Services.Zalnovio.Device.Camera3D;

namespace DALMELIO.LMI.Models.Device
{
    /// <summary>
    /// Maps the host's LMI parameters to the device. The ranges and trigger settings need a
    /// connected LMI3DDevice, and any other parameter goes to the base.
    /// </summary>
    internal class LMI3DVisitor : Camera3DVisitor
    {
        /// <summary>
        /// _device is held by the base. The as cast gives null when it holds any other device type,
        /// which is why every case also checks this for null.
        /// </summary>
        private LMI3DDevice _3DDevice => _device as LMI3DDevice;

        public LMI3DVisitor(Camera3DLMI camera3DLMI) : base(camera3DLMI)
        {
        }

        /// <summary>
        /// The ranges come live from the sensor, so LMIDeviceNotReady is returned when not
        /// connected.
        /// </summary>
        protected override ParamResultEnum OnGetParamRange(DeviceParameterEnum paramName, out ParameterRange parameterRange)
        {
            // ret stays Success unless a handled case finds no connected device, and passOn marks
            // names that go to the base.
            var ret = ParamResultEnum.Success;
            var passOn = false;
            // As an out parameter it must be assigned on every path, and it stays null when
            // LMIDeviceNotReady is returned.
            parameterRange = null;
            switch (paramName)
            {
                // Exposure limits are those of the sensor's main role.
                case DeviceParameterEnum.Camera3DExposure:
                    if (IsConnected && _3DDevice != null)
                    {
                        parameterRange = new ParameterRange
                        {
                            Min = _3DDevice.MinExposure,
                            Max = _3DDevice.MaxExposure
                        };
                    }
                    else
                    {
                        ret = ParamResultEnum.LMIDeviceNotReady;
                    }
                    break;
                // The range given is the frame rate limits, but the device's SamplingCycle setter
                // only applies a value under time triggering.
                case DeviceParameterEnum.Camera3DSamplingCycle:
                    if (IsConnected && _3DDevice != null)
                    {
                        parameterRange = new ParameterRange
                        {
                            Min = _3DDevice.MinFrameRate,
                            Max = _3DDevice.MaxFrameRate
                        };
                    }
                    else
                    {
                        ret = ParamResultEnum.LMIDeviceNotReady;
                    }
                    break;
                case DeviceParameterEnum.Camera3DBatchPoint:
                    if (IsConnected && _3DDevice != null)
                    {
                        // The batch point range is in lines and is derived from the current
                        // trigger source, so the range changes when the source changes.
                        parameterRange = new ParameterRange
                        {
                            Min = _3DDevice.MinHeight,
                            Max = _3DDevice.MaxHeight
                        };
                    }
                    else
                    {
                        ret = ParamResultEnum.LMIDeviceNotReady;
                    }
                    break;
                default:
                    passOn = true;
                    break;
            }

            // The log is written before the base is called, so it records the routing decision
            // even if the base fails.
            if (RunningLog.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.Device, "LMI", $"OnGetParamRange param={paramName}, passOn={passOn}.");
            }

            if (passOn)
            {
                // The base assigns parameterRange itself, replacing the null set above.
                return base.OnGetParamRange(paramName, out parameterRange);
            }
            return ret;
        }

        /// <summary>
        /// Only the trigger source is written here, so exposure, sampling cycle and batch point
        /// writes are handled by the base.
        /// </summary>
        protected override ParamResultEnum OnSetParamValue(DeviceParameterEnum paramName, object param, object paramValue)
        {
            var passOn = false;
            var ret = ParamResultEnum.Success;
            switch (paramName)
            {
                case DeviceParameterEnum.CameraLmi3DTriggerSource:
                    if (IsConnected && _3DDevice != null)
                    {
                        // The cast throws if paramValue is not an LMITriggerSource. While the
                        // sensor is running the setter ignores the value and Success is still
                        // returned.
                        _3DDevice.TriggerSource = (LMITriggerSource)paramValue;
                    }
                    else
                    {
                        // No value reaches the sensor when it is not connected, which differs from
                        // a running sensor, where Success is returned.
                        ret = ParamResultEnum.LMIDeviceNotReady;
                    }
                    break;
                default:
                    passOn = true;
                    break;
            }

            if (RunningLog.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.Device, "LMI", $"OnSetParamValue param={paramName}, passOn={passOn}.");
            }

            if (passOn)
            {
                return base.OnSetParamValue(paramName, param, paramValue);
            }
            return ret;
        }

        protected override ParamResultEnum OnGetParamValue(DeviceParameterEnum paramName, object param, out object paramValue)
        {
            // paramValue stays null whenever LMIDeviceNotReady is returned.
            paramValue = null;
            var passOn = false;
            var ret = ParamResultEnum.Success;
            switch (paramName)
            {
                // The list was filled from the sensor's options during Connect, so it matches the
                // connected sensor.
                case DeviceParameterEnum.Camera3DSupportTriggerModes:
                    if (IsConnected && _3DDevice != null)
                    {
                        // An array copy is returned, so callers cannot change the device's list.
                        paramValue = _3DDevice.SupportTriggerSources.ToArray();
                    }
                    else
                    {
                        ret = ParamResultEnum.LMIDeviceNotReady;
                    }
                    break;
                case DeviceParameterEnum.CameraLmi3DTriggerSource:
                    if (IsConnected && _3DDevice != null)
                    {
                        // The enum value read from the sensor is returned, not the int form that
                        // the device's TriggerMode gives.
                        paramValue = _3DDevice.TriggerSource;
                    }
                    else
                    {
                        ret = ParamResultEnum.LMIDeviceNotReady;
                    }
                    break;
                default:
                    passOn = true;
                    break;
            }

            if (RunningLog.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.Device, "LMI", $"OnGetParamValue param={paramName}, passOn={passOn}.");
            }

            if (passOn)
            {
                return base.OnGetParamValue(paramName, param, out paramValue);
            }
            return ret;
        }

        /// <summary>
        /// Without info the device is built from the visitor's _ip. Info of another type becomes
        /// null through the as cast.
        /// </summary>
        protected override IVPCamera3DDevice CreateCamera3DDevice(IVPCamera3DInfo info)
        {
            if (info == null)
            {
                // The string constructor wraps the IP in an LmiDeviceInfo. Building the device
                // does not connect it, and its heartbeat timer stays stopped until Connect.
                return new LMI3DDevice(_ip);
            }
            return new LMI3DDevice(info as LmiDeviceInfo);
        }

        protected override bool HasDriver()
        {
            // The base decides from this whether an LMI driver is present.
            return LMIHelper.HasDriver;
        }

        protected override IList<IVPCamera3DInfo> GetCamera3DInfos()
        {
            // Discovered cameras come from LMIHelper, and their info is what CreateCamera3DDevice
            // receives.
            return LMIHelper.GetCameras();
        }
    }
}
