/*
 * Enumerates MindVision cameras through the MVSDK and turns each raw device record into a
 * MindVisionCameraInfo. The heartbeat settings are read from the Camera resource section once,
 * when the class is first used. The SDK fills fixed-size byte arrays with no length field, so
 * GetValidLength trims trailing zero bytes before each ASCII decode. The driver install check
 * result is cached after the first read of HasDriver.
 */
using System;
using System.Collections.Generic;
using System.Text;
using MVSDK;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Log;

namespace DALMELIO.MindVision
{
    /// <summary>
    /// MindVision 服务类
    /// </summary>
    public static class MindVisionHelper
    {
        /// <summary>
        /// Initializes the <see cref="MindVisionHelper"/> class.
        /// </summary>
        static MindVisionHelper()
        {
            // Defaults of 5000 and 20000 apply when the Camera section lacks these keys; the
            // static constructor runs once, so later changes to the resource do not reach these
            // properties.
            MindVisionHeartBeatInterval = ResourceManager.GetValue<int>("Camera", "2DCameraHeartBeatInterval", 5000);
            MindVisionHeartBeatTimeout = ResourceManager.GetValue<int>("Camera", "2DCameraHeartBeatTimeout", 20000);
        }

        /// <summary>
        /// 心跳时间
        /// </summary>
        public static int MindVisionHeartBeatInterval { get; }

        /// <summary>
        /// 心跳超时间隔
        /// </summary>
        public static int MindVisionHeartBeatTimeout { get; }

        /// <summary>
        /// Null until HasDriver is first read; from then on it holds the install check result, so
        /// the check is not repeated.
        /// </summary>
        private static bool? _hasDriver;

        /// <summary>
        /// 是否安装了 MindVision 的驱动 
        /// </summary>
        public static bool HasDriver
        {
            get
            {
                if (!_hasDriver.HasValue)
                {
                    _hasDriver = DriverCheck.HasInstallProgram("MindVision");
                }
                return _hasDriver.Value;
            }
        }

        internal static IList<IVPCameraInfo> GetCameraInfos()
        {
            List<IVPCameraInfo> cameraList = new List<IVPCameraInfo>();
            // A status other than success, or a null array, gives an empty list rather than an
            // error.
            if (MvApi.CameraEnumerateDevice(out tSdkCameraDevInfo[] cameraInfolist) == CameraSdkStatus.CAMERA_STATUS_SUCCESS)
            {
                if (cameraInfolist != null)
                {
                    int snLength = 0;
                    int portTypeLength = 0;
                    string ipAddr = string.Empty;
                    foreach (tSdkCameraDevInfo tinfo in cameraInfolist)
                    {                        
                        // mindvision sdk 返回的info数据没有长度标志，使用负责转换
                        snLength = GetValidLength(tinfo.acSn);
                        // 端口类型的长度从原来的16个字符扩展到64个，导致他后面的字符串全部混乱，目前是判断是否有GigE而认为是网线
                        portTypeLength = GetValidLength(tinfo.acPortType);
                        // 多网卡Gigabit如下
                        // GigE-00:0C:29:14:AC:64-0-Intel(R) Gigabit CT Desktop Adapter #11 (172.16.27.100)
                        // GigE-00:0C:29:14:AC:5E-0-Intel(R) Gigabit CT Desktop Adapter #8 (239.255.255.250)
                        // 连接目标IP
                        string[] portName = Encoding.ASCII.GetString(tinfo.acPortType, 0, portTypeLength).Split('-');
                        if (portName.Length>0)
                        {
                            ipAddr =portName[portName.Length-1];
                        }                       
                        // The whole raw SDK record is kept in DeviceInfo, so fields not copied out
                        // here stay reachable from the info object.
                        cameraList.Add(new MindVisionCameraInfo()
                        {
                            DeviceInfo = tinfo,
                            IP = ipAddr,
                            SN = Encoding.ASCII.GetString(tinfo.acSn, 0, snLength),
                            Index = (int)tinfo.uInstance
                        });

                        // The descriptive fields below are decoded only when debug logging is on,
                        // and the SN is decoded a second time just for the message.
                        if (InstanceLogBase.IsDebugEnable)
                        {
                            int productLen = GetValidLength(tinfo.acProductSeries);
                            string productStr = Encoding.ASCII.GetString(tinfo.acProductSeries, 0, productLen);
                            productLen = GetValidLength(tinfo.acProductName);
                            string productNameStr = Encoding.ASCII.GetString(tinfo.acProductName, 0, productLen);
                            productLen = GetValidLength(tinfo.acLinkName);
                            string productLinkNameStr = Encoding.ASCII.GetString(tinfo.acLinkName, 0, productLen);
                            productLen = GetValidLength(tinfo.acFriendlyName);
                            string productFriendlyName = Encoding.ASCII.GetString(tinfo.acFriendlyName, 0, productLen);
                            productLen = GetValidLength(tinfo.acSensorType);
                            string productSensorType = Encoding.ASCII.GetString(tinfo.acSensorType, 0, productLen);
                            productLen = GetValidLength(tinfo.acDriverVersion);
                            string productDriverVersion = Encoding.ASCII.GetString(tinfo.acDriverVersion, 0, productLen);

                            RunningLog.WriteDebug(VPModule.Camera, "MindVision",
                                 "Get camera infos camera IP=" + ipAddr +
                                 ", SN=" + Encoding.ASCII.GetString(tinfo.acSn, 0, snLength) + ",  " +
                                 string.Format("Index={0}, ProducteSeries={1}, ProductName={2}, acLinkName={3}, acFriendlyName={4},",
                                 tinfo.uInstance, productStr, productNameStr, productLinkNameStr, productFriendlyName) +
                                "acSensorType=" + productSensorType + ", acDriverVersion=" + productDriverVersion + ".");
                        }
                    }
                }
            }
            return cameraList;
        }

        /// <summary>
        /// 获取有效的字符长度
        /// </summary>
        /// <param name="byteArray"></param>
        /// <returns></returns>
        static int GetValidLength(byte[] byteArray)
        {
            // Scans back from the end and stops at the first non-zero byte, so zeros inside the
            // text are kept; an empty or all-zero array gives 0, and the bytes 'A','B',0,'C',0
            // give 4. A null array throws when its Length is read.
            int length = byteArray.Length;
            while (length > 0 && byteArray[length - 1] == 0)
            {
                length--; // 去除末尾为0的数据 
            }
            return length;
        }
    }

}
