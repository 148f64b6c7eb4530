/*
 * Provides static helpers for SSZN 3D cameras. It checks once whether the driver program is
 * installed and lists reachable devices by IP address. GetCameras depends on GetIPAddressList.
 * That method calls the native online search, which reports the device count in a pinned
 * one-element array and returns a pointer to packed 4-byte addresses. Each address is then wrapped
 * in an SsznDeviceInfo with its search index.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Log;

namespace DALMELIO.Services.Zalnovio.Device.Camera3D.SSZN
{
    public static class SSZNHelper
    {
        /// <summary>
        /// Stays null until HasDriver is first read. After that it holds the cached answer.
        /// </summary>
        private static bool? _hasDriver;
        public static bool HasDriver
        {
            get
            {
                // The installed-program check runs only on the first read, and later reads return
                // the stored result.
                _hasDriver ??= DriverCheck.HasInstallProgram("EdgeImaging");
                return _hasDriver.Value;
            }
        }

        /// <summary>
        /// 枚举设备
        /// </summary>
        /// <returns></returns>
        public static IList<IVPCamera3DInfo> GetCameras()
        {
            List<IVPCamera3DInfo> deviceInfoList = new List<IVPCamera3DInfo>();

            int deviceCount;
            byte[][] ieAddressList;
            // The list comes back empty when the search throws or finds no device.
            if (GetIPAddressList(out deviceCount, out ieAddressList) &&
                deviceCount > 0)
            {
                for (int i = 0; i < deviceCount; i++)
                {
                    byte addrClassD = ieAddressList[i][0];
                    byte addrClassC = ieAddressList[i][1];
                    byte addrClassB = ieAddressList[i][2];
                    byte addrClassA = ieAddressList[i][3];
                    string deviceIP = string.Format("{0}.{1}.{2}.{3}",addrClassD, addrClassC, addrClassB, addrClassA);
                    SsznDeviceInfo device = new SsznDeviceInfo(deviceIP);
                    // Index records the device's position in the search result.
                    device.Index = i;
                    deviceInfoList.Add(device);

                    RunningLog.WriteInfo(VPModule.SYSTEM, "SsznCamera3D", $"Find SSZN device IP={deviceIP}, ID={i}.");
                }
            }
            return deviceInfoList;
        }

        /// <summary>
        /// 枚举设备
        /// </summary>
        /// <param name="deviceCount"></param>
        /// <param name="ipAddressList"></param>
        /// <returns></returns>
        public static bool GetIPAddressList(out int deviceCount, out byte[][] ipAddressList)
        {
            deviceCount = 0;
            ipAddressList = null;
            // A one-element array is pinned so the native search can write the device count into
            // managed memory through a pointer.
            int[] deviceCountArray = new int[1];
            try
            {
                using (var pinObj = new PinnedObject(deviceCountArray))
                {
                    // The returned pointer is read as a packed run of 4-byte addresses, one per
                    // device found.
                    IntPtr ptr = SR7LinkFunc.SR7IF_SearchOnline(pinObj.Pointer, 3000);

                    if (deviceCountArray[0] > 0)
                    {
                        deviceCount = deviceCountArray[0];
                        ipAddressList = new byte[deviceCount][];

                        for (int i = 0; i < deviceCountArray[0]; i++)
                        {
                            byte[] array = new byte[4];
                            // Device i's address starts at byte 4 × i, so the third device is read
                            // from offset 8.
                            int start = 4 * i;
                            Marshal.Copy(ptr + start, array, 0, 4);
                            ipAddressList[i] = array;
                        }
                    }
                }

                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.SYSTEM, "SSZN3DCamera", $"Get IP address list");
                }
                // Returns true even when no device was found, and false only when an exception is
                // caught and logged.
                return true;
            }
            catch (Exception exp)
            {
                RunningLog.WriteError(VPModule.SYSTEM, "Camera3D", "SSZN", "0x00700019", $" Ex:{exp}");
                return false;
            }
        }
    }
}
