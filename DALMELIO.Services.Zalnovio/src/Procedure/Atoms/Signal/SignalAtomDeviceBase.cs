/*
 * Gives device-driven signal atoms a lookup of their configured device. The device service is
 * fetched once from the service manager and cached, and the device id comes from the atom's
 * setting when that setting implements IAtomDeviceSetting. The lookup finds the first device whose
 * Id matches and casts it to the type requested.
 */
using System.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.Signal
{
    public abstract class SignalAtomDeviceBase : SignalAtomBase
    {
        private IDeviceService _deviceService;
        protected IDeviceService DeviceService
        {
            get
            {
                // A null service is not cached, so the next read asks the service manager again.
                if (_deviceService == null)
                {
                    _deviceService = ServiceManager.Instance.GetService<IDeviceService>();
                }
                return _deviceService;
            }
        }

        /// <summary>
        /// 获取可用的设备对象
        /// </summary>
        protected virtual T GetDevice<T>(string deviceId) where T : IDevice
        {
            // A null or empty id returns default(T), which is null for reference types.
            if (string.IsNullOrEmpty(deviceId))
            {
                return default(T);
            }

            IDevice device = null;
            IReadableList<IDevice> list = DeviceService.Devices;
            if (list.Count > 0)
            {
                // The first device with a matching Id is used; with no match, device stays null
                // and the cast returns null.
                device = list.FirstOrDefault(p => p.Id == deviceId);
            }

            return (T)device;
        }

        protected virtual IDevice GetDevice()
        {
            return this.GetDevice<IDevice>();
        }

        protected virtual T GetDevice<T>() where T : IDevice
        {
            // When the setting does not implement IAtomDeviceSetting, the id is null and the
            // lookup returns default(T).
            return this.GetDevice<T>((this.Setting as IAtomDeviceSetting)?.DeviceID);
        }
    }
}
