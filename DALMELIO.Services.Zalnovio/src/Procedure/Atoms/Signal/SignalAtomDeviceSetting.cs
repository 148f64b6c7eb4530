/*
 * Base setting for device-driven signal atoms, adding the device id that SignalAtomDeviceBase
 * reads to find its device.
 */
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.Signal
{
    public abstract class SignalAtomDeviceSetting : AtomInputSettingBase, IAtomDeviceSetting
    {
        protected const string SegDeviceId = "DeviceId";

        public string DeviceID { get; set; }
    }
}
