/*
 * Temporarily sets a camera's trigger mode for the span of a using block. HoldTriggerMode returns
 * a holder that records the current mode and writes the requested one only if it differs. When the
 * holder is disposed, it writes the recorded mode back, but only if it changed the mode.
 */
using DALMELIO.Core.Enums;
using DALMELIO.Models.Base.Specific.Device;
using System;

namespace DALMELIO.Services.Zalnovio.Device.Camera
{
    public static class VPCameraDeviceHelper
    {
        public static IDisposable HoldTriggerMode(this IVPCameraDevice device, CameraTriggerModeEnum triggerMode)
        {
            return new TriggerModeChangeHolder(device, triggerMode);
        }
        class TriggerModeChangeHolder : IDisposable
        {
            private readonly IVPCameraDevice _device;
            private readonly CameraTriggerModeEnum  _oriTriggerMode;
            /// <summary>
            /// True only when the constructor wrote a new mode, so Dispose leaves the device alone
            /// when the requested mode was already active.
            /// </summary>
            private readonly bool _changed;
            public TriggerModeChangeHolder(IVPCameraDevice device, CameraTriggerModeEnum triggerMode)
            {
                _device = device;
                _oriTriggerMode = device.TriggerMode;
                if (_oriTriggerMode != triggerMode)
                {
                    _changed = true;
                    _device.TriggerMode= triggerMode;
                }
            }

            public void Dispose()
            {
                if (_changed)
                {
                    _device.TriggerMode = _oriTriggerMode;
                }
            }
        }
    }
}
