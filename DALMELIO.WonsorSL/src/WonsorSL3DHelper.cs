/*
 * Enumerates WonsorSL cameras through the native SDK and checks whether the driver package is
 * installed. GetCameras passes a shared five-entry WSCAMInformation array by ref to
 * SL_INIT_CreateCam, which also reports the device count, and wraps each reported entry in a
 * WonsorSL3DDeviceInfo. ReadConfigFile points the SDK at config.ini in a WonsorSL folder below the
 * application directory.
 */
#region

using System;
using System.Collections.Generic;
using DALMELIO.Core.Enums;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Log;
using System.IO;

#endregion

namespace DALMELIO.WonsorSL
{
    public static class WonsorSL3DHelper
    {
        #region Private Field

        private static bool _hasDriver = false;

        #endregion
         

        #region Static

        private static WSCAMInformation[] infos = new WSCAMInformation[5];

        public static bool HasDriver
        {
            get
            {
                // Only a true result is cached; after a failed check, each read queries the
                // installer again and logs the error again.
                if (!_hasDriver)
                {
                    _hasDriver = true;
                    _hasDriver = DriverCheck.HasInstallProgram("Cam Driver");
                    if (!_hasDriver)
                    {
                        RunningLog.WriteError(VPModule.System, "Camera3D", "WonsorSL",
                            "0x0070003F", "LoadDriver Failed");
                    }
                }
                return _hasDriver;
            }
        }

        /// <summary>
        /// 抓取相机资源。
        /// 初始化失败时返回 null。
        /// </summary>
        public static IList<IVPCamera3DInfo> GetCameras()
        {
            var deviceCount = 0;
            var cameras = new List<IVPCamera3DInfo>();
            try
            {
                WSWrapper.SL_INIT_CreateCam(ref infos, ref deviceCount, false);

                // The SDK call sets deviceCount, which bounds the loop; with zero devices the
                // empty list is returned, not null.
                for (var i = 0; i < deviceCount; i++)
                {
                    // IP holds the product type and serial number joined by a space; for example,
                    // "X" and "42" give "X 42".
                    cameras.Add(new WonsorSL3DDeviceInfo
                    {
                        DeviceName = infos[i].ProductType,
                        IP = infos[i].ProductType + " " + infos[i].SerialNum,
                        Index = i,
                        Info = infos[i]
                    });
                    RunningLog.WriteInfo(VPModule.System, "WonsorSL",
                        $"GetCameras {(cameras[i] as WonsorSL3DDeviceInfo).DeviceName}: {infos[i].productType}, {(cameras[i] as WonsorSL3DDeviceInfo).IP}: {infos[i].serialNum}, {(cameras[i] as WonsorSL3DDeviceInfo).Info}:infos[i]");
                }
            }
            catch (Exception ex)
            {
                cameras = null;
                RunningLog.WriteError(VPModule.System, "WonsorSL", "0x00700000", "初始化相机失败！+" + ex.Message);
            }
            return cameras;
        }

        //加载WonsorSL SDK配置参数文件config.ini
        private static void ReadConfigFile(int handle = 0)
        {
            // With a base directory of C:\App\ the steps give C:\App, then
            // C:\App\WonsorSL\config.ini, then C:\App\WonsorSL, and finally the same
            // C:\App\WonsorSL\config.ini.
            var exePath = Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory); // 获取当前执行应用程序exe目录        
            var pPath = Path.Combine(exePath, @"WonsorSL\config.ini"); //拼接路径
            var path = Path.GetDirectoryName(pPath);
            string pathFinal = Path.Combine(path, "config.ini"); //拼接文件名

            WSWrapper.SL_GET_LoadCamConfig(handle, pathFinal);
        }
        #endregion
    }
}
