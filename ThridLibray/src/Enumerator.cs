using System;
using System.Collections.Generic;
using System.Collections;


namespace ThridLibray
{
    /// <summary>
    /// Provides enumeration of GigE Vision® and USB3 Vision® Devices.
    /// 
    /// OpenDevice参数可以直接传EnumerateDevices()方法返回的列表项
    /// 对应的Index
    /// </summary>
    public class Enumerator
    {
        /// <summary>
        /// @brief  Show Exception
        /// when open or create device failed
        /// should use this function first in demo  
        /// </summary>
        public static void ShowException()
        {
            Catcher.bThrowExcption = true;
        }

        /// <summary>
        /// Enumerate all DaHua camera and grabber devices
        /// and get list of DeviceInfo objects for the devices found. 
        /// The device list may be empty. 
        /// The amount of found devices is represented by the amount of DeviceInfo objects.
        /// </summary>
        static public List<IDeviceInfo> EnumerateDevices()
        {
            List<IDeviceInfo> oRet = new List<IDeviceInfo>();
            try
            {
                oRet = s_Enumerator.EnumerateDevicesList();
            }
            catch (Exception e)
            {
                if (e.InnerException != null)
                {
                    Catcher.Show(e.InnerException);
                }
                else
                {
                    Catcher.Show(e);
                }
            }
            return oRet;
        }

        /// <summary>
        /// nDeviceType takes the DeviceType bit flags.
        /// </summary>
        static public List<IDeviceInfo> EnumerateDevices(UInt32 nDeviceType)
        {
            List<IDeviceInfo> oRet = new List<IDeviceInfo>();
            try
            {
                oRet = s_Enumerator.EnumerateDevicesList(nDeviceType);
            }
            catch (Exception e)
            {
                if (e.InnerException != null)
                {
                    Catcher.Show(e.InnerException);
                }
                else
                {
                    Catcher.Show(e);
                }
            }
            return oRet;
        }

        /// <summary>
        /// Unlike the List overloads, these array forms do not catch exceptions, so failures reach
        /// the caller.
        /// </summary>
        static public IDeviceInfo[] EnumerateDevicesArray()
        {
            return s_Enumerator.EnumerateDevicesArray();
        }

        static public IDeviceInfo[] EnumerateDevicesArray(UInt32 nDeviceType)
        {
            return s_Enumerator.EnumerateDevicesArray(nDeviceType);
        }

        /// <summary>
        /// 通过设备列表的索引号枚举创建设备
        /// </summary>
        /// <param name="idx">索引号</param>
        static public IDevice GetDeviceByIndex(int idx)
        {
            return s_Enumerator.GetDeviceByIndex(idx);
        }

        static public IDevice GetDeviceByKey(string key)
        {
            return s_Enumerator.GetDeviceByKey(key);
        }

        /// <summary>
        /// 根据IP地址打开设备
        /// </summary>
        /// <param name="ip">IP地址</param>
        static public IDevice GetDeviceByGigeIP(string ip)
        {
            return s_Enumerator.GetDeviceByGigeIP(ip);
        }

        static public bool GigeInterfaceInfo(int idx, out string macAddress, out string ipAddress, out string subnetMask, out string defaultGateway)
        {
            return s_Enumerator.GigeInterfaceInfo(idx, out macAddress, out ipAddress, out subnetMask, out defaultGateway);
        }

        static public IGigeInterfaceInfo GigeInterfaceInfo(int idx)
        {
            return s_Enumerator.GigeInterfaceInfo(idx);
        }

        static public bool GigeCameraNetInfo(int idx, out string macAddress, out string ipAddress, out string subnetMask, out string defaultGateway)
        {
            return s_Enumerator.GigeCameraNetInfo(idx, out macAddress, out ipAddress, out subnetMask, out defaultGateway);
        }

        static public IGigeDeviceInfo GigeCameraInfo(int idx)
        {
            return s_Enumerator.GigeCameraInfo(idx);
        }

        static public bool GigeForceIP(int idx, string ipAddress, string subnetMask, string defaultGateway)
        {
            return s_Enumerator.GigeForceIP(idx, ipAddress, subnetMask, defaultGateway);
        }
        #region Usb

        static public IDeviceInfo getDeviceInfoByKey(string strKey)
        {
            return s_Enumerator.getDeviceInfoByKey(strKey);
        }

        /// <summary>
        /// 通过枚举列表索引号获取接口信息
        /// </summary>
        /// <param name="idx">枚举列表索引号</param>
        static public IUsbInterfaceInfo UsbInterfaceInfo(int idx)
        {
            return s_Enumerator.UsbInterfaceInfo(idx);
        }

        static public IUsbDeviceInfo UsbCameraInfo(int idx)
        {
            return s_Enumerator.UsbCameraInfo(idx);
        }

        /// <summary>
        /// 根据UserID枚举打开设备
        /// </summary>
        /// <param name="strDeviceUserID">设备ID</param>
        static public IDevice GetDeviceByUserID(string strDeviceUserID)
        {
            return s_Enumerator.GetDeviceByUserID(strDeviceUserID);
        }
        #endregion

        /// <summary>
        /// Read GigE Camera Access Permission
        /// 功能：获取GigE相机的占用权（独占或控制）
        /// 细节：0->Exclusive; 1->Control; 2->AnyResult
        /// </summary>        
        static public ECameraAccessPermission GetGigEAccessPermission(int idx)
        {
            return s_Enumerator.GetGigEAccessPermission(idx);
        }
        /// <summary>
        /// Initialized once per AppDomain as a static field, so all callers share the same
        /// enumeration state.
        /// </summary>
        private static ThridLibray.IEnumerator s_Enumerator = new EnumeratorEx();
    }
}
