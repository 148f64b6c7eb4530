/*
 * Lists connected cameras through CSystem.EnumDevices, but only when a driver install is detected.
 * It also sorts SDK frame pixel types into mono or color, turns SDK error codes into log text, and
 * maps trigger source names to and from DorderixCameraTriggerSourceEnum. DorderixCameraVisitor
 * wraps each listed CCameraInfo in a DorderixCameraInfo, and its GetPixelType asks IsMono first
 * and then IsColor. The driver check and the CameraLink option are each read once and kept for the
 * life of the process, so later changes to either are not seen.
 */
using MvCamCtrl.NET;
using System;
using System.Collections.Generic;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Log;

namespace DALMELIO.DorderixRobot
{
    //
    // Summary:
    //Help class for DorderixCamera.
    public static class DorderixRobotCameraHelper
    {
        /// <summary>
        /// Set only in the static constructor. When it is true, enumeration also asks for layer
        /// flag 8, which DorderixCameraInfo maps to CameraLink.
        /// </summary>
        private static readonly bool _dorderixRobotSupportCameraLink;

        /// <summary>
        /// Null means the install check has not run yet. After the first check it holds that
        /// result.
        /// </summary>
        private static bool? _hasDriver;

        //
        // Summary:
        //The workspace has Dorderix driver or not.
        public static bool HasDriver
        {
            get
            {
                // Only the first read runs the install check. Every later read returns the cached
                // value, even if a driver is installed afterwards.
                if (!_hasDriver.HasValue)
                {
                    _hasDriver = DriverCheck.HasInstallProgram("MVS");
                }

                return _hasDriver.Value;
            }
        }

        //
        // Summary:
        //Static constructor.
        static DorderixRobotCameraHelper()
        {
            // Falls back to false when the Camera resource has no DorderixRobotSupportCameraLink
            // value, so by default only GigE and USB devices are listed.
            _dorderixRobotSupportCameraLink = ResourceManager.GetValue("Camera", "DorderixRobotSupportCameraLink", defaultValue: false);
        }

        //
        // Summary:
        //To get the camera info collection.
        //
        // Returns:
        //list of camerainfo.
        internal static IList<CCameraInfo> GetCameraInfos()
        {
            // The list is created before the driver check. Callers then get an empty, non-null
            // list when there is no driver or when enumeration throws.
            List<CCameraInfo> stDevList = new List<CCameraInfo>();
            if (HasDriver)
            {
                try
                {
                    // 5 is the bitwise OR of the layer flags 1 and 4. DorderixCameraInfo reads these
                    // same values back as GigE (1) and USB (4).
                    uint layerMask = 5u;
                    if (_dorderixRobotSupportCameraLink)
                    {
                        // Adds flag 8, which DorderixCameraInfo maps to CameraLink. With it the mask
                        // becomes 13.
                        layerMask |= 8u;
                    }

                    // EnumDevices fills stDevList through the ref argument. A non-zero code is
                    // only logged as a warning, and the list is still returned.
                    int errorCode = CSystem.EnumDevices(layerMask, ref stDevList);
                    if (errorCode != 0)
                    {
                        RunningLog.WriteWarning(VPModule.VP, "DorderixRobotCamera", "EnumDevices Failed. Ret=" + GetErrorMessage(errorCode));
                    }

                    // The per-device debug lines are written only when debug logging is on, so
                    // normal runs add no log line per camera.
                    if (InstanceLogBase.IsDebugEnable)
                    {
                        foreach (CCameraInfo item in stDevList)
                        {
                            // The text shown here comes from CCameraInfo.ToString, not from
                            // DorderixCameraInfo.
                            RunningLog.WriteDebug(VPModule.VP, "DorderixRobot", "Get camera infos camera SN=" + item.ToString() + ".");
                        }
                    }

                    return stDevList;
                }
                catch (Exception ex)
                {
                    // The exception is logged and not rethrown. Control falls through to the final
                    // return with whatever the list held at that point.
                    RunningLog.WriteError(VPModule.VP, "Camera", "DorderixRobot", "0x00700033", string.Format(" Ex={0}", ex));
                }
            }

            return stDevList;
        }

        //
        // Summary:
        //Whether is mono.
        //
        // Parameters:
        //enPixelType:
        //
        // Returns:
        internal static bool IsMono(MvGvspPixelType enPixelType)
        {
            // The enum values are checked in three bands by numeric value, and each band is
            // compared only against the mono members that fall inside it. A value inside a band
            // that matches none of them is not mono.
            if ((int)enPixelType <= 17301506)
            {
                if (enPixelType != MvGvspPixelType.PixelType_Gvsp_Mono1p && enPixelType != MvGvspPixelType.PixelType_Gvsp_Mono2p && enPixelType != MvGvspPixelType.PixelType_Gvsp_Mono4p && enPixelType != MvGvspPixelType.PixelType_Gvsp_Mono8 && enPixelType != MvGvspPixelType.PixelType_Gvsp_Mono8_Signed)
                {
                    return false;
                }

                return true;
            }

            if ((int)enPixelType <= 17563654)
            {
                if (enPixelType != MvGvspPixelType.PixelType_Gvsp_Mono10_Packed && enPixelType != MvGvspPixelType.PixelType_Gvsp_Mono12_Packed)
                {
                    return false;
                }

                return true;
            }

            if (enPixelType != MvGvspPixelType.PixelType_Gvsp_Mono10 && enPixelType != MvGvspPixelType.PixelType_Gvsp_Mono12 && enPixelType != MvGvspPixelType.PixelType_Gvsp_Mono16 && enPixelType != MvGvspPixelType.PixelType_Gvsp_Mono14)
            {
                return false;
            }

            return true;
        }

        //
        // Summary:
        //Wether is color.
        //
        // Parameters:
        //enPixelType:
        //
        // Returns:
        internal static bool IsColor(MvGvspPixelType enPixelType)
        {
            // Each range test subtracts a base and casts to uint, so values below the base wrap to
            // huge numbers. For example, base 17301512 plus 2 gives 2, which is at most 3, so the
            // result is true. 17301511 gives -1, which becomes 4294967295 and fails.
            if ((int)enPixelType <= 17825811)
            {
                if ((uint)((int)enPixelType - 17301512) <= 3u || (uint)((int)enPixelType - 17563686) <= 7u || (uint)((int)enPixelType - 17825804) <= 7u)
                {
                    return true;
                }

                return false;
            }

            // Above the band boundary, only these three packed types count as color. GetPixelType
            // throws for a type that is neither mono nor color.
            if (enPixelType != MvGvspPixelType.PixelType_Gvsp_YUV422_Packed && enPixelType != MvGvspPixelType.PixelType_Gvsp_YUV422_YUYV_Packed && enPixelType != MvGvspPixelType.PixelType_Gvsp_RGB8_Packed)
            {
                return false;
            }

            return true;
        }

        //
        // Summary:
        //Get the error message.
        //
        // Parameters:
        //nErrorCode:
        //errorCode
        //
        // Returns:
        public static string GetErrorMessage(int nErrorCode)
        {
            // Zero returns an empty string with no ErrorCode suffix. Callers can append the result
            // to a message without adding noise.
            if (nErrorCode == 0)
            {
                return string.Empty;
            }

            string message = string.Empty;
            // Codes not listed here leave message empty, and the hex fallback below then applies.
            switch (nErrorCode)
            {
                case int.MinValue:
                    message = " Error or invalid handle ";
                    break;
                case -2147483647:
                    message = " Not supported function ";
                    break;
                case -2147483646:
                    message = " Cache is full ";
                    break;
                case -2147483645:
                    message = " Function calling order error ";
                    break;
                case -2147483644:
                    message = " Incorrect parameter ";
                    break;
                case -2147483642:
                    message = " Applying resource failed ";
                    break;
                case -2147483641:
                    message = " No data ";
                    break;
                case -2147483640:
                    message = " Precondition error, or running environment changed ";
                    break;
                case -2147483639:
                    message = " Version mismatches ";
                    break;
                case -2147483638:
                    message = " Insufficient memory ";
                    break;
                case -2147483393:
                    message = " Unknown error ";
                    break;
                case -2147483392:
                    message = " General error ";
                    break;
                case -2147483386:
                    message = " Node accessing condition error ";
                    break;
                case -2147483133:
                    message = " No permission ";
                    break;
                case -2147483132:
                    message = " Device is busy, or network disconnected ";
                    break;
                case -2147483130:
                    message = " Network error ";
                    break;
                case 16385:
                    message = "异常的图像，该帧被丢弃";
                    break;
                case 16386:
                    message = "缓存列表溢出，清除最旧的一帧";
                    break;
                case 16387:
                    message = "缓存列表为空，该帧被丢弃";
                    break;
                case 16388:
                    message = "断流恢复";
                    break;
                case 16389:
                    message = "断流,恢复失败,取流被中止";
                    break;
                case 16390:
                    message = "设备异常,取流被中止";
                    break;
                case 32769:
                    message = " Device disconnected ";
                    break;
                case 32770:
                    message = " SDK与驱动版本不匹配 ";
                    break;
            }

            if (string.IsNullOrEmpty(message))
            {
                // X8 prints the raw bits as eight hex digits. For example, 16385 becomes
                // "ErrorCode:00004001" and int.MinValue becomes "ErrorCode:80000000".
                message = string.Format("ErrorCode:{0:X8}", nErrorCode);
            }
            else
            {
                // A known code keeps its text and adds the hex code. For example, 32769 becomes "
                // Device disconnected ,ErrorCode:00008001".
                message = string.Format("{0},ErrorCode:{1:X8}", message, nErrorCode);
            }

            return message;
        }

        //
        // Summary:
        //Convert string to dorderix trigger source.
        //
        // Parameters:
        //str:
        //
        // Returns:
        public static DorderixCameraTriggerSourceEnum ConvertTriggerSourceFromString(string str)
        {
            // Comparisons are exact and case-sensitive. Counter0 is matched against a literal, not
            // a CameraFeatureNames constant, and any unmatched string falls back to Software.
            if (str == CameraFeatureNames.TriggerSource.Software)
            {
                return DorderixCameraTriggerSourceEnum.Software;
            }

            if (str == CameraFeatureNames.TriggerSource.Line0)
            {
                return DorderixCameraTriggerSourceEnum.Line0;
            }
            else if (str == CameraFeatureNames.TriggerSource.Line2)
            {
                return DorderixCameraTriggerSourceEnum.Line2;
            }
            else if (str == "Counter0")
            {
                return DorderixCameraTriggerSourceEnum.Counter0;
            }

            return DorderixCameraTriggerSourceEnum.Software;
        }

        //
        // Summary:
        //Convert dorderixTriggerSource to string.
        //
        // Parameters:
        //triggerSource:
        //
        // Returns:
        public static string ConvertTriggerSourceToString(DorderixCameraTriggerSourceEnum triggerSource)
        {
            // Enum values outside the four named members map to the Software name, the same
            // fallback ConvertTriggerSourceFromString uses.
            return triggerSource switch
            {
                DorderixCameraTriggerSourceEnum.Software => CameraFeatureNames.TriggerSource.Software,
                DorderixCameraTriggerSourceEnum.Line0 => CameraFeatureNames.TriggerSource.Line0,
                DorderixCameraTriggerSourceEnum.Line2 => CameraFeatureNames.TriggerSource.Line2,
                DorderixCameraTriggerSourceEnum.Counter0 => "Counter0",
                _ => CameraFeatureNames.TriggerSource.Software,
            };
        }
    }
}
