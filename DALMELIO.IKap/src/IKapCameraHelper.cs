/*
 * Enumerates IKap devices through the IKapC library and turns them into camera-info objects for
 * the rest of the application. GetCameraInfos checks once whether the IKap driver is installed,
 * initialises the library manager and calls DetectDevice. DetectDevice clears and refills the
 * shared static list m_listDeviceInfo by querying each device index for its class-specific info.
 * GetCameraInfos then reads that list and returns an IKCamera only for entries that carry a board
 * index. DeviceCount reports the size of the list from the last detection.
 */
using System;
using System.Collections.Generic;
using DALMELIO.Models.Base.Specific.Device;
using IKapCDotNet;
using DALMELIO.Services.Zalnovio.Device.Camera;
using DALMELIO.Models.Base.Specific.Log;

namespace DALMELIO.IKap
{

    /// <summary>
    /// 相机侦测类
    /// </summary>
    internal static class IkapCameraHelper
    {
        #region 保存IKapDevice列表
        /// <summary>
        /// Per-device record filled by DetectDevice: nBoardIndex is -1 for GigE Vision and USB3
        /// Vision cameras and the grabber's board index for the other classes, and infoPtr is set
        /// only in the board, CoaXPress and Camera Link branches.
        /// </summary>
        public struct IKDeviceInfo
        {
            /// <summary>
            /// Camera信息,相机类型
            /// </summary>
            public IKapDevice.IKDeviceType nType;

            /// <summary>
            /// 图像卡索引
            /// </summary>
            public int nDevIndex;

            /// <summary>
            /// 设备在该图像卡上的索引
            /// </summary>
            public int nBoardIndex;

            /// <summary>
            /// 设备名称
            /// </summary>
            public string sDevName;

            /// <summary>
            /// IP
            /// </summary>
            public string ip;

            /// <summary>
            /// 序列号
            /// </summary>
            public string serialNo;

            /// <summary>
            /// 相机描述信息
            /// </summary>
            public nint infoPtr;
        }

        #endregion

        #region 属性

        /// <summary>
        /// IKapDevice列表的数量
        /// </summary>
        public static int DeviceCount
        {
            get
            {
                // Counts every detected entry, including those GetCameraInfos filters out, and
                // keeps the last detection's value until DetectDevice runs again.
                return m_listDeviceInfo.Count;
            }
        }

        //IKap驱动是否安装
        public static bool? _hasDriver;

        /// <summary>
        /// IKap驱动是否安装
        /// </summary>
        public static bool HasDriver
        {
            get
            {
                // The install check runs on the first read only; after that the cached result is
                // returned, unless _hasDriver is assigned from outside, which its public access
                // allows.
                if (!_hasDriver.HasValue)
                {
                    _hasDriver = DriverCheck.HasInstallProgram("IKap");
                }
                return _hasDriver.Value;
            }
        }
        #endregion

        #region 公共函数

        public static IList<IVPCameraInfo> GetCameraInfos()
        {
            List<IVPCameraInfo> cameraInfos = new List<IVPCameraInfo>();
            // Without the driver no detection runs, so the loop below reads whatever
            // m_listDeviceInfo already holds, which is empty if detection never ran.
            if (HasDriver)
            {
                // Runs on every call, immediately before DetectDevice queries the manager.
                IKapC.ItkManInitialize();
                // 作相机侦测
                DetectDevice();
            }

            //回传 m_listDeviceInfo 中所有的IKap设备信息
            foreach (IKDeviceInfo iKDeviceInfo in m_listDeviceInfo)
            {
                // 因为 The interface device and the image acquisition device not be the same device. So can't Open  X.Device.
                if (iKDeviceInfo.nBoardIndex != -1)
                {
                    // 初始化 IKIndex
                    var iKInfo = new IKCamera();
                    // Only entries with a board index reach here, so GigE Vision and USB3 Vision
                    // cameras, stored with -1, are never returned, while board, CoaXPress and
                    // Camera Link entries are.
                    iKInfo.nBoardIndex = iKDeviceInfo.nBoardIndex;
                    iKInfo.nDevIndex = iKDeviceInfo.nDevIndex;
                    iKInfo.nType = iKDeviceInfo.nType;
                    iKInfo.sDevName = iKDeviceInfo.sDevName;

                    iKInfo.Ip = iKDeviceInfo.ip;
                    iKInfo.serialNo = iKDeviceInfo.serialNo;
                    // 当前名称未来可能不只一个，故需要为这种特殊情况作一次转换
                    iKInfo.SN = $"{iKDeviceInfo.sDevName}_{iKDeviceInfo.nBoardIndex}_{iKInfo.nDevIndex}_{iKDeviceInfo.serialNo}";
                    // SN joins name, board index, device index and serial with underscores, so a
                    // device named Cam on board 0 at index 2 with serial S1 gets Cam_0_2_S1, and
                    // two devices sharing a name still differ by their indices.
                    cameraInfos.Add(iKInfo);
                }
            }
            return cameraInfos;
        }

        #endregion

        #region 私有函数
        /// <summary>
        /// 相机侦测 - 相机侦测 调用IKap接口。
        /// </summary>
        private static void DetectDevice()
        {
            //重置所有相机设备之属性
            m_listDeviceInfo.Clear();

            //侦测相机设备符合IKap相机接口
            UInt32 deviceTotal = 0;
            // A failed count query leaves the list empty, because it was already cleared above.
            if (IKapC.ItkManGetDeviceCount(ref deviceTotal) != IKapC.ITKSTATUS_OK)
            {
                return;
            }
            // One info object per device class is created before the loop, and the same instance
            // is passed to the library for every index of that class.
            var devInfo = new ITKDEV_INFO();
            var clDevInfo = new ITK_CL_DEV_INFO();/*Camera Link*/
            var cxpDevInfo = new ITK_CXP_DEV_INFO();/*CoaXPress*/
            var gigEDevInfo = new ITKGIGEDEV_INFO();/*GigEVision Camera*/
            var gvbDevInfo = new ITK_GVB_DEV_INFO();/*GigEVision Board*/
            var u3vDevInfo = new ITK_U3V_DEV_INFO();/*USB3 Vision camera*/

            // devIndex is the library's device index across all classes; it is stored as nDevIndex
            // after a cast to int.
            for (UInt32 devIndex = 0; devIndex < deviceTotal; devIndex++)
            {
                IKDeviceInfo item = new IKDeviceInfo();
                // 根据 device index 获取对应的 device info, 并放入列表
                IKapC.ItkManGetDeviceInfo(devIndex, devInfo);

                // The class string picks the branch: exact matches for GigEVision, USB3Vision,
                // GigEVisionBoard and CoaXPress, with any other value handled as Camera Link.
                if (devInfo.DeviceClass.CompareTo("GigEVision") == 0)
                {
                    // GigE Vision Camera

                    if (IKapC.ItkManGetGigEDeviceInfo(devIndex, gigEDevInfo) != IKapC.ITKSTATUS_OK)
                    {
                        // A failed class-specific query ends detection here: devices found at
                        // earlier indices stay in the list, while this one and all later ones are
                        // left out.
                        return;
                    }


                    item.nType = IKapDevice.IKDeviceType.DEVICE_GIGEVISION;
                    item.nDevIndex = (int)devIndex;
                    item.nBoardIndex = -1;
                    item.ip = gigEDevInfo.Ip;
                    item.serialNo = devInfo.SerialNumber;
                    item.sDevName = devInfo.FullName;

                    RunningLog.WriteInfo(Core.Enums.VPModule.System, "IKap", $"DetectDevice-Find DeviceCount={deviceTotal}, SerialNo={devInfo.SerialNumber},GigEVision Camera Name={devInfo.FullName},BorardIndex={item.nBoardIndex},nDevIndex={devIndex},IP={gigEDevInfo.Ip}.");
                }
                else if (devInfo.DeviceClass.CompareTo("USB3Vision") == 0)
                {
                    // USB3.0 Vision Camera

                    if (IKapC.ItkManGetU3VDeviceInfo(devIndex, u3vDevInfo) != IKapC.ITKSTATUS_OK)
                    {
                        return;
                    }

                    item.nType = IKapDevice.IKDeviceType.DEVICE_U3V;
                    item.nDevIndex = (int)devIndex;
                    item.nBoardIndex = -1;
                    item.ip = string.Empty;
                    item.serialNo = devInfo.SerialNumber;
                    item.sDevName = devInfo.FullName;

                    RunningLog.WriteInfo(Core.Enums.VPModule.System, "IKap", $"DetectDevice-Find DeviceCount={deviceTotal}, SerialNo={devInfo.SerialNumber},USB3Vision Camera Name={devInfo.FullName},BorardIndex={item.nBoardIndex},nDevIndex={devIndex}.");

                }
                else if (devInfo.DeviceClass.CompareTo("GigEVisionBoard") == 0)
                {
                    // Camera-GigE Frame Grabber。 GigE相机和GigE的图像卡粘连在一起

                    if (IKapC.ItkManGetGVBDeviceInfo(devIndex, gvbDevInfo) != IKapC.ITKSTATUS_OK)
                    {
                        return;
                    }

                    item.nType = IKapDevice.IKDeviceType.DEVICE_GIGEVISIONBOARD;
                    item.nDevIndex = (int)devIndex;
                    // For a GigE Vision board the board index comes from the board info, so this
                    // entry passes the filter in GetCameraInfos and keeps the camera's IP.
                    item.nBoardIndex = (int)gvbDevInfo.BoardIndex;
                    item.sDevName = devInfo.FullName;
                    item.ip = gvbDevInfo.Ip;
                    item.serialNo = devInfo.SerialNumber;
                    // The pointer is taken from gvbDevInfo, the instance shared by every
                    // board-class index.
                    item.infoPtr = IKapC.get_itk_gvb_dev_info_IntPtr(gvbDevInfo);

                    RunningLog.WriteInfo(Core.Enums.VPModule.System, "IKap", $"DetectDevice-Find DeviceCount={deviceTotal}, SerialNo={devInfo.SerialNumber},GigEVisionBoard Camera Name={devInfo.FullName},BorardIndex={item.nBoardIndex},nDevIndex={devIndex},IP={gvbDevInfo.Ip}.");

                }
                else if (devInfo.DeviceClass.CompareTo("CoaXPress") == 0)
                {
                    if (IKapC.ItkManGetCXPDeviceInfo(devIndex, cxpDevInfo) != IKapC.ITKSTATUS_OK)
                    {
                        return;
                    }

                    item.nType = IKapDevice.IKDeviceType.DEVICE_CXP;
                    item.nDevIndex = (int)devIndex;
                    item.nBoardIndex = (int)cxpDevInfo.BoardIndex;

                    item.sDevName = devInfo.FullName;
                    // CoaXPress devices carry no IP here, so ip is an empty string.
                    item.ip = string.Empty;
                    item.serialNo = devInfo.SerialNumber;
                    item.infoPtr = IKapC.get_itk_cxp_dev_info_IntPtr(cxpDevInfo);

                    RunningLog.WriteInfo(Core.Enums.VPModule.System, "IKap", $"DetectDevice-Find DeviceCount={deviceTotal},  SerialNo={devInfo.SerialNumber},CoaXPress Camera Name={devInfo.FullName},BorardIndex={item.nBoardIndex},nDevIndex={devIndex}.");
                }
                else
                {
                    //DEVICE_CML		         
                    IKapC.ItkManGetCLDeviceInfo(devIndex, clDevInfo);
                    // This fallback takes every class not matched above and always adds an entry,
                    // using the Camera Link info as the source of the board index.
                    item.nType = IKapDevice.IKDeviceType.DEVICE_CML;
                    item.nDevIndex = (int)devIndex;
                    item.nBoardIndex = (int)clDevInfo.BoardIndex;
                    item.sDevName = devInfo.FullName;
                    item.ip = string.Empty;
                    item.serialNo = devInfo.SerialNumber;
                    item.infoPtr = IKapC.get_itk_cl_dev_info_IntPtr(clDevInfo);

                    RunningLog.WriteInfo(Core.Enums.VPModule.System, "IKap", $"DetectDevice-Find CL or other Camera , SerialNo={devInfo.SerialNumber},Name={devInfo.FullName},BorardIndex={item.nBoardIndex},nDevIndex={devIndex}.");
                }

                //将侦测到的相机加入列表。
                m_listDeviceInfo.Add(item);
            }

        }
        #endregion

        /// <summary>
        /// 相机列表
        /// </summary>
        public static List<IKDeviceInfo> m_listDeviceInfo = new List<IKDeviceInfo>();
    }
}
