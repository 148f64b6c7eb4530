/*
 * Finds OPT cameras through the SciCam SDK and turns each one into a camera-info record. Discovery
 * fills a shared static device list from the SDK, then rebuilds a shared static info list from it,
 * unpacking GigE and USB3 entries into labelled records. GetCameraInfos runs a fresh discovery and
 * returns that same list instance, so a later discovery clears and refills what earlier callers
 * hold. Driver presence is checked separately and cached after the first query.
 */
using SciCamera.Net;
using System;
using System.Collections.Generic;
using System.Net;
using DALMELIO.Core.Enums;
using DALMELIO.Models.Base.Specific.Log;

namespace DALMELIO.OPT
{
    public static class OPTCameraHelper
    {
        public static bool? _hasDriver = null;
        /// <summary>
        /// 驱动匹配检查
        /// </summary>
        /// <returns></returns>
        public static bool HasDriver
        {
            get
            {
                // The install check runs once per process; later reads return the cached answer
                // even if the program is installed or removed in the meantime.
                if (_hasDriver == null)
                {
                    _hasDriver = Models.Base.Specific.Device.DriverCheck.HasInstallProgram("OPT Camera Viewer");
                }

                return (bool)_hasDriver;
            }
        }

        public static IList<Models.Base.Specific.Device.IVPCameraInfo> GetCameraInfos()
        {
            DiscoveryDevices();
            return _infos;
        }

        #region abstract method

        /// <summary>
        ///  获取相机SN码和Info
        /// </summary>
        public static void DiscoveryDevices()
        {
            RunningLog.WriteInfo(VPModule.UnDefined, "OPTCamera", "Execute discoveryDevices.");

            UInt32 ret = SciCam.DiscoveryDevices(ref _stDevList, SciCam.SCI_DISCOVER_TYPE.ALL);

            // Clearing before the status checks means a failed or empty scan leaves the list empty
            // rather than holding the previous results.
            _infos.Clear();
            if (SciCam.OK != ret)
            {
                return;
            }

            if (0 == _stDevList.count)
            {
                return;
            }

            RunningLog.WriteInfo(VPModule.UnDefined, "OPTCamera", string.Format("DiscoveryDevices count:{0}", _stDevList.count));
            for (int i = 0; i < _stDevList.count; ++i)
            {
                // get the device info
                SciCam.SCI_DEVICE_INFO stDeviceInfo = _stDevList.pDevInfo[i];
                SciCam.SciCamTLType stType = stDeviceInfo.tlType;

                // GigE device
                if (SciCam.SciCamTLType.GIGE == stType)
                {
                    // The SDK keeps the transport-specific details as raw bytes, so they are
                    // unpacked into the GigE structure before its fields can be read.
                    SciCam.SCI_DEVICE_GIGE_INFO stGigEDeviceInfo = (SciCam.SCI_DEVICE_GIGE_INFO)SciCam.ByteToStruct(stDeviceInfo.info.gigeInfo, typeof(SciCam.SCI_DEVICE_GIGE_INFO));

                    string modelName = stGigEDeviceInfo.modelName;
                    string SerialNumber = stGigEDeviceInfo.serialNumber;
                    string IP = I4tos(stGigEDeviceInfo.ip);
                    string SN = string.Format("[{0}] GigE: {1}({3})#{2}", i, modelName, SerialNumber, IP);

                    OPTCameraInfo cameraInfo = new OPTCameraInfo();
                    cameraInfo.SN = SN;
                    cameraInfo.Index = i;

                    // GigE records are added only if no existing entry has an identical label; the
                    // USB3 records below are added without this check.
                    if (NotContains(SN, _infos))
                    {
                        _infos.Add(cameraInfo);
                    }
                }
                else if (SciCam.SciCamTLType.U3V == stType)
                {
                    SciCam.SCI_DEVICE_USB3_INFO stUsb3DeviceInfo = (SciCam.SCI_DEVICE_USB3_INFO)SciCam.ByteToStruct(stDeviceInfo.info.usb3Info, typeof(SciCam.SCI_DEVICE_USB3_INFO));

                    string modelName = stUsb3DeviceInfo.modelName;
                    string SerialNumber = stUsb3DeviceInfo.serialNumber;
                    string SN = string.Format("[{0}] U3V: {1}({2})", i, modelName, SerialNumber);

                    OPTCameraInfo cameraInfo = new OPTCameraInfo();
                    cameraInfo.SN = SN;
                    cameraInfo.Index = i;

                    _infos.Add(cameraInfo);
                }

            }

        }

        /// <summary>
        /// Linear scan using exact, case-sensitive string equality; an empty list yields true.
        /// </summary>
        private static bool NotContains(string sn, List<Models.Base.Specific.Device.IVPCameraInfo> infos)
        {
            bool notContains = true;
            foreach (var item in infos)
            {
                if (item.SN == sn)
                {
                    notContains = false;
                    break;
                }
            }
            return notContains;
        }

        private static string I4tos(UInt32 ip)
        {
            return new IPAddress(ip).ToString();
        }

        #endregion

        public static SciCam.SCI_DEVICE_INFO_LIST _stDevList = new SciCam.SCI_DEVICE_INFO_LIST();
        public static List<Models.Base.Specific.Device.IVPCameraInfo> _infos = new List<Models.Base.Specific.Device.IVPCameraInfo>();
    }
}
