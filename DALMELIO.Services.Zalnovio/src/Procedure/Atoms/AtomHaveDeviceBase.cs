/*
 * Gives procedure atoms that act on one device a way to find that device and to gate each run on
 * its state. The device ID comes from the atom's setting through GetDeviceId and is matched
 * against the device service's list, which is fetched once and cached. DoRun is sealed, so a run
 * first passes PreCheckDeviceStatus (unless NeedChechDeviceStatus returns false) and only then
 * reaches the subclass's OnDoRun. ValidateDevice and Search reuse the same lookup, for build
 * messages and for name matching.
 */
using System;
using System.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Log;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Core.Enums;
using DALMELIO.Infrastructure.Utilities;
namespace DALMELIO.Services.Zalnovio.Procedure.Atoms
{
    /// <summary>
    /// 业务流程指令,,需要有一个指定的设备
    /// </summary>
    public abstract class AtomHaveDeviceBase : AtomTimeConsumingBase, IInwardSearch
    {
        /// <summary>
        /// Cached device service, filled by the DeviceService getter on first access.
        /// </summary>
        private IDeviceService _deviceService;

        /// <summary>
        /// 设备服务
        /// </summary>
        private IDeviceService DeviceService
        {
            get
            {
                // The service is looked up only while the cache is null, so if GetService returns
                // null the lookup is simply retried on the next access.
                if (_deviceService == null)
                {
                    _deviceService = ServiceManager.Instance.GetService<IDeviceService>();
                }
                return _deviceService;
            }
        }

        /// <summary>
        /// Matches on exact ID equality and returns default(T), which is null for interface types,
        /// when the list is empty, no device has that ID, or the matching device is not a T.
        /// </summary>
        protected T GetDevice<T>(string deviceId) where T : IDevice
        {
            IDevice device = null;
            var devices = DeviceService.Devices;
            if (devices.Count > 0)
            {
                device = devices.FirstOrDefault(p => p.Id == deviceId);
            }
            // The is-check is false for null, so a missing device also falls through to
            // default(T).
            if (device is T)
            {
                return (T)device;
            }
            return default(T);
        }

        public IDevice GetDevice()
        {
            return GetDevice<IDevice>();
        }

        /// <summary>
        /// 获取设备
        /// </summary>
        /// <returns></returns>
        public T GetDevice<T>() where T : IDevice
        {
            // GetDeviceId throws ArgumentException when the setting lacks IHaveDeviceSetting, and
            // that exception passes through here.
            var deviceId = GetDeviceId();
            return GetDevice<T>(deviceId);
        }

        /// <summary>
        /// 验证是否有合法的设备服务
        /// </summary>
        /// <returns></returns>
        protected virtual bool ValidateDevice()
        {
            // A missing device is reported as a build error, and the same null test gives the
            // result.
            var device = GetDevice();
            if (device == null)
            {
                AppendBuildMessage("0x00450042", string.Empty, InfoType.Error);
            }

            return device != null;
        }

        /// <summary>
        /// 查找
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        public virtual bool Search(string condition)
        {
            // Only the device name is searched, and an atom whose device cannot be found never
            // matches.
            return MatchDeviceName(condition);
        }

        protected bool MatchDeviceName(String condition)
        {
            // GetDevice may return null, in which case there is no match.
            return GetDevice()?.MatchName(condition) == true;
        }

        protected virtual string GetDeviceId()
        {
            if (Setting is IHaveDeviceSetting setting)
            {
                return setting.DeviceID;
            }
            throw new ArgumentException("Setting not impl interface IHaveDeviceSetting");
        }

        /// <summary>
        /// Subclasses put their work in OnDoRun so that this check cannot be bypassed; a failed
        /// check records the error with its translated message and stops the atom without calling
        /// OnDoRun.
        /// </summary>
        protected sealed override AtomStatus DoRun()
        {
            if (NeedChechDeviceStatus())
            {
                var (valid, errMsg) = PreCheckDeviceStatus();
                if (!valid)
                {
                    SetErrorInfo("0x00450043", errMsg, null);
                    return AtomStatus.Stop;
                }
            }
            return OnDoRun();
        }
        /// <summary>
        /// Default does no work and lets the procedure continue.
        /// </summary>
        protected virtual AtomStatus OnDoRun()
        {
            return AtomStatus.Continue;
        }

        /// <summary>
        /// 检查设备状态
        /// </summary>
        /// <returns></returns>
        protected virtual (bool valid, string errMsg) PreCheckDeviceStatus()
        {
            // Checks run in a fixed order (exists, licensed, connected), and the first failure
            // returns false with a translated message that includes the device's display name.
            var device = GetDevice();
            if (device == null)
            {
                if (InstanceLogBase.IsInfoEnable)
                {
                    RunningLog.WriteError(VPModule.Procedure, Name, Owner, "0x00450044", string.Empty);
                }

                return (false, TranslateHelper.GetTranslation("Atom.Device.NotFound", false));
            }
            if (!device.IsLicenseEnabled)
            {
                if (InstanceLogBase.IsInfoEnable)
                {
                    RunningLog.WriteInfo(VPModule.Procedure, Name, Owner, $"CheckDeviceStatus: Device {device.DisplayName} License not valid");
                }
                return (false, string.Format(TranslateHelper.GetTranslation("Atom.Device.NoLicense", false), device.DisplayName));
            }
            // A device that is not Opened gets one reconnect attempt, and Status is read again
            // below, so a device that reconnects here passes the check.
            if (device.Status != DeviceStatus.Opened)
            {
                if (InstanceLogBase.IsInfoEnable)
                {
                    RunningLog.WriteInfo(VPModule.Procedure, Name, Owner, $"CheckDeviceStatus:Device {device.DisplayName} not opened, status={device.Status}, and TryEnsureDeviceConnect");
                }
                device.TryEnsureDeviceConnect();
            }
            // After the reconnect attempt, Closed and Error each get their own message.
            if (device.Status == DeviceStatus.Closed)
            {
                if (InstanceLogBase.IsInfoEnable)
                {
                    RunningLog.WriteInfo(VPModule.Procedure, Name, Owner, $"CheckDeviceStatus:Device {device.DisplayName} is closed, status={device.Status}");
                }
                return (false, string.Format(TranslateHelper.GetTranslation("Atom.Device.NotConnected", false), device.DisplayName));
            }
            if (device.Status == DeviceStatus.Error)
            {
                if (InstanceLogBase.IsInfoEnable)
                {
                    RunningLog.WriteInfo(VPModule.Procedure, Owner, $"CheckDeviceStatus:Device {device.DisplayName} ErrorHappened, status={device.Status}");
                }
                return (false, string.Format(TranslateHelper.GetTranslation("Atom.Device.ErrorHappened", false), device.DisplayName));
            }

            // Any other status that is still not Opened, for example one between Closed and
            // Opened, is reported as not connected.
            if (device.Status != DeviceStatus.Opened)
            {
                if (InstanceLogBase.IsInfoEnable)
                {
                    RunningLog.WriteInfo(VPModule.Procedure, Owner, $"CheckDeviceStatus:Device {device.DisplayName} not opened, status={device.Status}");
                }
                return (false, string.Format(TranslateHelper.GetTranslation("Atom.Device.NotConnected", false), device.DisplayName));
            }

            return (true, string.Empty);
        }

        /// <summary>
        /// 检查设备状态
        /// </summary>
        /// <returns></returns>
        protected virtual bool NeedChechDeviceStatus()
        {
            // Override to return false so that DoRun skips the device check and goes straight to
            // OnDoRun.
            return true;
        }
    }
}
