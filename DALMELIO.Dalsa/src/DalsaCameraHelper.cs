/*
 * Reads the camera settings once when the type loads, checks once for the Sapera driver, and lists
 * cameras through SapManagerBase, wrapping each usable server in a DalsaCameraInfo. GetCameraInfos
 * consults HasDriver itself and returns an empty list when no driver is found, so callers need not
 * check first.
 */
using DALSA.SaperaLT.SapClassBasic;
using System.Collections.Generic;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Log;

namespace DALMELIO.Dalsa
{
    /// <summary>
    /// dalsa 支持 camera link 测试的工具.
    /// </summary>
    public static class DalsaCameraHelper
    {
        /// <summary>
        /// 尝试设置是否支持 camera link.
        /// </summary>
        private static readonly bool _dalsaSupportCameraLink;

        /// <summary>
        /// 仅检测一次是否安装相应的驱动
        /// </summary>
        private static bool? _hasDriver;

        /// <summary>
        /// Initializes static members of the <see cref="DalsaCameraHelper"/> class.
        /// </summary>
        static DalsaCameraHelper()
        {
            // Each value comes from the "Camera" section with the given fallback when the key is
            // absent: false for camera link support, 5000 for the heartbeat timeout and 20000 for
            // the heartbeat interval.
            _dalsaSupportCameraLink = ResourceManager.GetValue<bool>("Camera", "DALSASupportCameraLink", false);
            DALSAHeartBeatTimeout = ResourceManager.GetValue<int>("Camera", "2DCameraHeartBeatTimeout", 5000);
            DALSAHeartBeatInterval = ResourceManager.GetValue<int>("Camera", "2DCameraHeartBeatInterval", 20000);
        }

        #region device heart

        /// <summary>
        /// Gets DALSA 相机的心跳包超时时间.
        /// </summary>
        public static int DALSAHeartBeatTimeout { get; }

        /// <summary>
        /// Gets DALSA 相机的心跳包发送间隔.
        /// </summary>
        public static int DALSAHeartBeatInterval { get; }
        #endregion

        #region Device Detect and find all camera

        /// <summary>
        /// Gets a value indicating whether 是否安装驱动.
        /// </summary>
        public static bool HasDriver
        {
            get
            {
                // The installer check runs only on the first read, and its result is cached in the
                // nullable field for every later read. No lock guards the first read, so two
                // threads reading at once may both run the check.
                if (!_hasDriver.HasValue)
                {
                    _hasDriver = DriverCheck.HasInstallProgram("DALSA");
                }

                return _hasDriver.GetValueOrDefault();
            }
        }

        /// <summary>
        /// 從 dalsa 的 manager 中取得 camera 列表.
        /// 即使有 IsPresent ,在相机和相机卡第一次开机时候，仍然可能无法检测到相机.
        /// </summary>
        /// <returns>取得相机列表.</returns>
        internal static IList<IVPCameraInfo> GetCameraInfos()
        {
            IList<IVPCameraInfo> results = new List<IVPCameraInfo>();

            if (HasDriver)
            {
                // Every Sapera server index is probed. A server with at least one Acq resource
                // counts as present and is listed by serial number alone, so its SN becomes
                // serial#serial. A server with AcqDevice resources but no Acq resource is still
                // listed, by server name and serial, giving name#serial. A server with neither
                // kind of resource is skipped. Example: server 0 with one Acq resource and serial
                // S1 yields "S1#S1".
                int count = SapManagerBase.GetServerCount();
                for (int index = 0; index < count; index++)
                {
                    bool isPresent = SapManagerBase.GetResourceCount(index, SapManagerBase.ResourceType.Acq) > 0;
                    bool isNotConnected = SapManagerBase.GetResourceCount(index, SapManagerBase.ResourceType.AcqDevice) > 0 && SapManagerBase.GetResourceCount(index, SapManagerBase.ResourceType.Acq) == 0;
                    if (isPresent)
                    {
                        string sn = SapManagerBase.GetSerialNumber(index);
                        results.Add(new DalsaCameraInfo(sn, sn) { });
                    }
                    else if (isNotConnected)
                    {
                        string name = SapManagerBase.GetServerName(index);
                        string serialNumber = SapManagerBase.GetSerialNumber(index);
                        results.Add(new DalsaCameraInfo(name, serialNumber) { });
                        if (InstanceLogBase.IsDebugEnable)
                        {
                            RunningLog.WriteDebug(VPModule.HARDWARE, "Dalsa", "GetCameraInfos find camera Name=" + name + ", serialNumber=" + serialNumber + ".");
                        }
                    }
                }
            }

            return results;
        }

        /// <summary>
        /// 獲取dalsa内部错误消息
        /// </summary>
        /// <param name="nErrorCode">错误码.</param>
        /// <returns>错误消息.</returns>
        public static string GetErrorMessage(int nErrorCode)
        {
            return "DalsaCameraHelperFalse";
        }
        #endregion
    }
}
