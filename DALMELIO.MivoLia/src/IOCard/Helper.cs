/*
 * Detects whether a working card of one fixed device type is present by querying WMI Plug and Play
 * entities, caches that answer, and converts between the access-mode enum and the card's integer
 * mode. HasDriver runs the WMI query on first read only and returns the cached result afterwards,
 * so a false result, including one caused by an exception, stays false for the rest of the
 * process. The two converters work as a pair, but only read and plain write survive a round trip.
 */
using System;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Utilities;
using DALMELIO.Models.Base.Specific.Log;

namespace DALMELIO.MivoLia.IOCard
{
    /// <summary>
    /// 访问模式
    /// </summary>
    public enum AccessModeEnum
    {
        [TranslaterDescription("MivoLia.AccessMode.ModeRead")] ModeRead = 0,

        [TranslaterDescription("MivoLia.AccessMode.ModeWrite")]
        ModeWrite = 1,

        [TranslaterDescription("MivoLia.AccessMode.ModeWriteWithReset")]
        ModeWriteWithReset = 2,

        [TranslaterDescription("MivoLia.AccessMode.ModeWriteShared")]
        ModeWriteShared = 3
    }

    internal class Helper
    {
        /// <summary>
        /// Null means not yet checked; once set it holds true or false for the rest of the process,
        /// since nothing here resets it.
        /// </summary>
        private static bool? _hasDriver = null;
        /// <summary>
        /// Indicate whether the driver is available
        /// </summary>
        public static bool HasDriver
        {
            get
            {
                // 通过WMI查询判断设备是否存在
                if (!_hasDriver.HasValue)
                    _hasDriver = CheckDriverWMI();
                
                
                return _hasDriver.GetValueOrDefault();
            }
        }



        /// <summary>
        /// 通过WMI检查驱动是否安装(执行此函数要确认配置文件的CardType要和driver一样)
        /// </summary>
        /// <returns>驱动是否可用</returns>
        public static bool CheckDriverWMI()
        {
            try
            {
                // The LIKE pattern has % on both sides, so it matches any PnP entity whose
                // Description contains the text, and several entries can come back.
                using (var searcher = new System.Management.ManagementObjectSearcher(
                    "SELECT * FROM Win32_PnPEntity WHERE Description LIKE '%PCIe_N1616%'"))
                {
                    var collection = searcher.Get();

                    if (collection.Count > 0)
                    {
                        // 检查设备状态
                        foreach (System.Management.ManagementObject obj in collection)
                        {
                            // Either property may be missing, so ?. yields null instead of
                            // throwing; a null error code never equals "0", so such a device is
                            // not counted as working.
                            string status = obj["Status"]?.ToString();
                            string errorCode = obj["ConfigManagerErrorCode"]?.ToString();

                            // A device counts as working only with error code 0 and a status of OK
                            // or none; e.g. code 22 or status Error skips it and the loop moves on
                            // to the next match.
                            if (errorCode == "0" && (status == "OK" || string.IsNullOrEmpty(status)))
                            {
                                RunningLog.WriteInfo(VPModule.DEVICE, "MivoLiaIO", "PCIe-N1616 device found and driver installed correctly");
                                return true;
                            }
                        }

                        // 如果没有正常状态的设备，但设备存在
                        RunningLog.WriteWarning(VPModule.DEVICE, "MivoLiaIO", "PCIe-N1616 device found but there might be issues with the driver");
                        return false;
                    }
                    else
                    {
                        RunningLog.WriteWarning(VPModule.DEVICE, "MivoLiaIO", "PCIe-N1616 device not found");
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                RunningLog.WriteError(VPModule.DEVICE, "IOCard", "MivoLiaIO", "0x0070003F",
                    $"Exception occurred while checking PCIe-N1616 device: {ex.Message}");
                return false;
            }
        }

        /// <summary>
        /// AccessMode转换为ChouCeMode,MivoLiaMode中除了输入就是输出。
        /// </summary>
        /// <param name="accessMode"></param>
        /// <returns></returns>
        public static int ConvertToMivoLiaMode(AccessModeEnum accessMode)
        {
            // All three write modes collapse to 1, so the card cannot tell them apart; e.g.
            // ModeWriteWithReset becomes 1, which ConvertFromMivoLiaMode turns back into
            // ModeWrite.
            switch (accessMode)
            {
                case AccessModeEnum.ModeRead:
                    return 0;
                case AccessModeEnum.ModeWrite:
                case AccessModeEnum.ModeWriteShared:
                case AccessModeEnum.ModeWriteWithReset:
                    return 1;
                default:
                    throw new ArgumentOutOfRangeException(nameof(accessMode));
            }
        }

        /// <summary>
        /// MivoLiaMode转为AccessMode
        /// </summary>
        /// <param name="mode"></param>
        /// <returns></returns>
        public static AccessModeEnum ConvertFromMivoLiaMode(int mode)
        {
            // Only 0 and 1 are accepted; any other integer throws ArgumentOutOfRangeException
            // instead of falling back to a default mode.
            switch (mode)
            {
                //ChouCe中 0 -输入；1-输出；其他暂时没有使用。
                case 0:
                    return AccessModeEnum.ModeRead;
                case 1:
                    return AccessModeEnum.ModeWrite;
                default:
                    throw new ArgumentOutOfRangeException(nameof(mode));
            }
        }
    }
}
